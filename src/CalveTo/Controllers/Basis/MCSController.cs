/*
 * Relays four anonymous POST calls to IMCSService: test completion notices, location change
 * requests, access status changes and cell information requests. Each body is bound as a plain
 * object with no DTO, so the service, not the controller, decides how to read its fields, and the
 * controller adds nothing to the request or the response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NewLife;
using SqlSugar.Extensions;
using DORDEBEX_Core;
using DORDEBEX_DTO;
using DORDEBEX_IStoragIntegrationServices;
using DORDEBEX_IStorageOutOrderServices;
using DORDEBEX_IStorageTaskServices;
using DORDEBEX_Model;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MCSController : Controller
    {
        #region
        /// <summary>
        /// Set once by the constructor and used by all four actions.
        /// </summary>
        private readonly IMCSService _MCSService;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public MCSController(  IMCSService  MCSService
            , IHttpContextAccessor httpContextAccessor
            )
        {
            _httpContextAccessor = httpContextAccessor;
            _MCSService =  MCSService;
        }
        #endregion
        [HttpPost]
        [Route("NotifyFinishTest")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent NotifyFinishTest([FromBody] object input)
        {
            // Binding to object means the framework checks nothing about the body's fields before
            // it reaches the service; it returns whatever WebResponseContent the service builds.
            return _MCSService.NotifyFinishTest(input);
        }
        [HttpPost]
        [Route("RequestChangeLocation")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent RequestChangeLocation([FromBody] object input)
        {
            // Same untyped binding as NotifyFinishTest; the service receives the deserialized JSON
            // value unchanged.
            return _MCSService.RequestChangeLocation(input);
        }
        [HttpPost]
        [Route("ModifyAccessStatus")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent ModifyAccessStatus([FromBody] object input)
        {
            return _MCSService.ModifyAccessStatus(input);
        }
        /// <summary>
        /// Callers reach this action through the Route string RequestCellInfo; the method name
        /// RequsetCellInfo plays no part in the URL.
        /// </summary>
        [HttpPost]
        [Route("RequestCellInfo")]
        [AllowAnonymous]//允许匿名访问
        public object RequsetCellInfo([FromBody] object input)
        {
            // Returns the service's object without wrapping it in a WebResponseContent, so the
            // caller sees the service's own shape.
            return _MCSService.RequsetCellInfo(input);
        }

    }
}
