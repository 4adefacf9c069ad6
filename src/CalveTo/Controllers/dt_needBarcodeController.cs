/*
 * Serves dt_needBarcode records at api/dt_needBarcode using only the generic ApiBaseController
 * actions bound to Idt_needBarcodeService and dt_needBarcode; the constructor also stores the
 * injected HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IBusinessServices;
using DORDEBEXWCS_BasicInfoService;
using DORDEBEXWCS_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/dt_needBarcode")]
    [ApiController]
    public class dt_needBarcodeController : ApiBaseController<Idt_needBarcodeService, dt_needBarcode>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public dt_needBarcodeController(Idt_needBarcodeService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        } 
    }
}
