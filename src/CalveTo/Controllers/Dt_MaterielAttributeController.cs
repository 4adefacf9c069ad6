/*
 * Serves materiel attribute records at api/Dt_MaterielAttribute using only the generic
 * ApiBaseController actions bound to IDt_MaterielAttributeService and Dt_MaterielAttribute; the
 * constructor also stores the injected HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IBusinessServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Dt_MaterielAttribute")]
    [ApiController]
    public class Dt_MaterielAttributeController : ApiBaseController<IDt_MaterielAttributeService, Dt_MaterielAttribute>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_MaterielAttributeController(IDt_MaterielAttributeService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

    }
}
