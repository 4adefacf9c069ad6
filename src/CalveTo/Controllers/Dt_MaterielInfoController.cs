/*
 * Serves materiel records at api/Dt_MaterielInfo using only the generic ApiBaseController actions
 * bound to IDt_MaterielInfoService and Dt_MaterielInfo; the constructor also stores the injected
 * HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IBusinessServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Dt_MaterielInfo")]
    [ApiController]
    public class Dt_MaterielInfoController : ApiBaseController<IDt_MaterielInfoService, Dt_MaterielInfo>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_MaterielInfoController(IDt_MaterielInfoService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

    }
}
