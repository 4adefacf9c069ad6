/*
 * Binds ApiBaseController to the dictionary service and adds one anonymous endpoint that returns
 * the dictionaries named in a list of dictionary numbers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Helper;
using DORDEBEX_IServices;
using DORDEBEX_IStorageBasicServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Sys_Dictionary")]
    [ApiController]
    public class Sys_DictionaryController : ApiBaseController<ISys_DictionaryService, Sys_Dictionary>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_DictionaryController(ISys_DictionaryService service, IHttpContextAccessor httpContextAccessor)
            : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpPost]
        [Route("GetVueDictionary")]
        [AllowAnonymous]//允许匿名访问
        public IActionResult GetVueDictionary([FromBody] string[] dicNos)
        {
            // The service result is serialized with UtilConvert.Serialize and returned through
            // Content, so the response body is that serializer's string rather than output of the
            // MVC JSON formatter.
            return Content(UtilConvert.Serialize(Service.GetVueDictionary(dicNos)));
        }
    }
}
