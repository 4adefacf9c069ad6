/*
 * Binds ApiBaseController to ISys_TestService under api/test and adds one anonymous GET endpoint
 * that runs the service's transaction commit test.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/test")]
    [ApiController]
    public class Sys_TestController : ApiBaseController<ISys_TestService, Sys_Test>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_TestController(ISys_TestService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 事务提交测试
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("TranTest")]
        [AllowAnonymous]
        public WebResponseContent TranTest()
        {
            // Takes no input; the service's WebResponseContent is returned as is.
            return Service.TranTest();
        }
    }
}
