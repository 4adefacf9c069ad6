/*
 * Serves PointStackerRelation records at api/PointStackerRelation using only the generic
 * ApiBaseController actions bound to IPointStackerRelationService.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers {
    [Route("api/[controller]")]
    [ApiController]
    public class PointStackerRelationController : ApiBaseController<IPointStackerRelationService, PointStackerRelation>
    {
        public PointStackerRelationController(IPointStackerRelationService service) : base(service)
        {
        }
    }
}
