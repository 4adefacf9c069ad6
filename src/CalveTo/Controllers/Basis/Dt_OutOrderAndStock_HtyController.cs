/*
 * Binds ApiBaseController to the Dt_OutOrderAndStock_Hty service and entity under
 * api/Dt_OutOrderAndStock_Hty and declares no actions of its own, so any endpoints at that route
 * come from the base class.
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
    public class Dt_OutOrderAndStock_HtyController : ApiBaseController<IDt_OutOrderAndStock_HtyService, Dt_OutOrderAndStock_Hty>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// The service goes to the base constructor, which exposes it to actions as Service; the
        /// HTTP context accessor is kept in this class's own field.
        /// </summary>
        public Dt_OutOrderAndStock_HtyController(IDt_OutOrderAndStock_HtyService service, IHttpContextAccessor httpContextAccessor)
            : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }
    }
}
