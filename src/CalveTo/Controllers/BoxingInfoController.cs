/*
 * Exposes boxing-information records over HTTP at api/BoxingInfo. Inherited generic actions come
 * from ApiBaseController, bound to IBoxingInfoService and DtBoxingInfo, and one added POST action
 * passes a request body straight to the service.
 */
using Autofac.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers {
    [Route("api/[controller]")]
    [ApiController]
    public class BoxingInfoController : ApiBaseController<IBoxingInfoService, DtBoxingInfo>
    {
        public BoxingInfoController(IBoxingInfoService service) : base(service)
        {
        }
        /// <summary>
        /// 添加装箱信息
        /// </summary>
        /// <returns></returns>
        [HttpPost,Route("AddBoxingInfo"),AllowAnonymous]
        public Task<WebResponseContent> AddBoxingInfoAsync([FromBody] DtBoxingInfo boxingInfo)
        {
            // No checks happen here; the body goes to the service as is, and AllowAnonymous lets
            // callers reach it without authentication.
            return Service.AddBoxingInfoAsync(boxingInfo);
        }
    }
}
