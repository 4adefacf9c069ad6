/*
 * Binds ApiBaseController to ISys_ConfigService and the Sys_Config entity under api/Sys_Config,
 * declaring no actions here.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Model.Models;
using DORDEBEX_IServices;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class Sys_ConfigController : ApiBaseController<ISys_ConfigService, Sys_Config>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_ConfigController(ISys_ConfigService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            // The service itself is handed to the base class; only the accessor is stored in this
            // class.
            _httpContextAccessor = httpContextAccessor;
        }
    }
}
