/*
 * Binds ApiBaseController to the outbound order production service and the Dt_OutOrderProduction
 * entity under api/Dt_OutOrderProduction, adding no actions, so the base class supplies whatever
 * endpoints that route offers.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NewLife;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Helper;
using DORDEBEX_IBusinessServices;
using DORDEBEX_IServices;
using DORDEBEX_IStorageBasicServices;
using DORDEBEX_Model.Models;
using Microsoft.AspNetCore.Mvc.Filters;
using DORDEBEX_Core.Authorization;
using DORDEBEX_Model;
using DORDEBEX_IStorageOutOrderServices;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class Dt_OutOrderProductionController : ApiBaseController<IDt_OutOrderProductionService, Dt_OutOrderProduction>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Forwards the service to the base class, where actions reach it as Service, and keeps the
        /// HTTP context accessor locally.
        /// </summary>
        public Dt_OutOrderProductionController(IDt_OutOrderProductionService service, IHttpContextAccessor httpContextAccessor)
            : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }
    }
}
