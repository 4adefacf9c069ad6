/*
 * Accepts OCV inbound and outbound requests at api/AgingInOrOut/OCVInput and
 * api/AgingInOrOut/OCVOutput and hands each bound DTO to the injected aging input service. Both
 * actions return the service's task without awaiting it, so the response, or any exception,
 * appears when ASP.NET Core awaits that task.
 */
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using DORDEBEX_Core;
using DORDEBEX_DTO;
using DORDEBEX_IStoragIntegrationServices;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AgingInOrOutController : Controller
    {
        #region
        /// <summary>
        /// Set once by the constructor and used by both actions; the controller keeps no other
        /// state.
        /// </summary>
        private readonly IAgingInOrOutInputService _agingInOrOutInputService;

        public AgingInOrOutController(IAgingInOrOutInputService agingInOrOutInputService)
        {
            _agingInOrOutInputService = agingInOrOutInputService;
        }
        #endregion

        /// <summary>
        /// OCV入库
        /// </summary>
        /// <returns></returns>
        [HttpPost("OCVInput")]
        public Task<WebResponseContent> GetOCVInputAsync([FromBody] AgingInputDto input)
        {
            return _agingInOrOutInputService.GetOCVInputAsync(input);
        }

        /// <summary>
        /// OCV出库
        /// </summary>
        /// <returns></returns>
        [HttpPost("OCVOutput")]
        public Task<WebResponseContent> GetOCVOutputAsync([FromBody] AgingOutputDto input)
        {
            return _agingInOrOutInputService.GetOCVOutputAsync(input);
        }
    }
}
