/*
 * Binds ApiBaseController to IDt_WareAreaInfoService and the Dt_WareAreaInfo entity, with no
 * actions declared here.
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

namespace CalveTo.Controllers
{
    /// <summary>
    /// A literal route rather than the [controller] token, so the URL api/Dt_WareAreaInfo does not
    /// depend on the class name.
    /// </summary>
    [Route("api/Dt_WareAreaInfo")]
    [ApiController]
    public class Dt_WareAreaInfoController : ApiBaseController<IDt_WareAreaInfoService, Dt_WareAreaInfo>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_WareAreaInfoController(IDt_WareAreaInfoService service, IHttpContextAccessor httpContextAccessor)
            : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }
    }
}
