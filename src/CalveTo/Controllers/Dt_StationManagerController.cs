/*
 * Serves station manager records at api/Dt_StationManager using only the generic ApiBaseController
 * actions bound to IDt_StationManagerService and Dt_StationManager; the constructor also stores
 * the injected HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEXWCS_BasicInfoService;
using DORDEBEXWCS_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Dt_StationManager")]
    [ApiController]
    public class Dt_StationManagerController : ApiBaseController<IDt_StationManagerService, Dt_StationManager>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_StationManagerController(IDt_StationManagerService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

    }
}
