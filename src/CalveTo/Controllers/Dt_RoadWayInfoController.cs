/*
 * Serves roadway records at api/Dt_RoadWayInfo using only the generic ApiBaseController actions
 * bound to IDt_RoadWayInfoService and Dt_RoadWayInfo; the constructor also stores the injected
 * HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IBusinessServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Dt_RoadWayInfo")]
    [ApiController]
    public class Dt_RoadWayInfoController : ApiBaseController<IDt_RoadWayInfoService, Dt_RoadWayInfo>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_RoadWayInfoController(IDt_RoadWayInfoService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

    }
}
