/*
 * Serves ProductionModel records at api/Production through the generic ApiBaseController actions
 * bound to IProductionService. It overrides AddData only to pass the body on to the base
 * implementation.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_StorageBasicServices;
using DORDEBEX_Model.Models;
using DORDEBEX_Core;

namespace CalveTo.Controllers {
    [Route("api/[controller]")]
    [ApiController]
    public class ProductionController : ApiBaseController<IProductionService, ProductionModel>
    {
        public ProductionController(IProductionService service) : base(service)
        {
        }

        /// <summary>
        /// 添加物料数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override ActionResult AddData([FromBody] ProductionModel entity)
        {
            // Behaviour is the same as the base AddData; the override adds no logic of its own.
            return base.AddData(entity);
        }
    }
}
