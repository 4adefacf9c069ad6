/*
 * Serves area records at api/Dt_AreaInfo using only the generic ApiBaseController actions bound to
 * IDt_AreaInfoService and Dt_AreaInfo; the constructor also keeps the injected HTTP context
 * accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IBusinessServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Dt_AreaInfo")]
    [ApiController]
    public class Dt_AreaInfoController : ApiBaseController<IDt_AreaInfoService, Dt_AreaInfo>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_AreaInfoController(IDt_AreaInfoService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

    }
}
