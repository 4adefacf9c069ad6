/*
 * Forwards a process application request and the inbound and outbound data backfill calls for a
 * pallet to IProcessApplyService. Each action awaits the service task before returning its
 * WebResponseContent.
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
    public class ProcessApplyController : Controller
    {
        #region
        private readonly IProcessApplyService _processApplyService;
        public ProcessApplyController(IProcessApplyService processApplyService)
        {
            _processApplyService = processApplyService;
        }
        #endregion

        /// <summary>
        /// Reached at api/ProcessApply/ProcessApply: the class route gives the first part and the
        /// HttpPost template the last.
        /// </summary>
        [HttpPost("ProcessApply")]
        public async Task<WebResponseContent> ProcessApplyAsync([FromBody] ProcessApplyDto input)
        {
            return await _processApplyService.GetProcessApplyAsync(input);
        }

        /// <summary>
        /// 入库数据回填wcs
        /// </summary>
        /// <param name="palletCode"></param>
        /// <param name="areaID"></param>
        [HttpPost("StockInDataBack")]
        public async Task<WebResponseContent> StockInDataBackfillInterfaceAsync(string palletCode, int areaID)
        {
            // palletCode and areaID have no binding attribute, so they come from the query string,
            // as in StockInDataBack?palletCode=P01&areaID=3; a missing areaID binds as 0.
            return await _processApplyService.StockInDataBackfillInterfaceAsync(palletCode,areaID);
        }

        /// <summary>
        /// 出库数据回填wcs
        /// </summary>
        /// <param name="palletCode"></param>
        /// <param name="areaID"></param>
        [HttpPost("StockOutDataBack")]
        public async Task<WebResponseContent> StockOutDataBackfillInterfaceAsync(string palletCode, int areaID)
        {
            // Takes the same query parameters as StockInDataBack and differs only in the service
            // method it calls.
            return await _processApplyService.StockOutDataBackfillInterfaceAsync(palletCode, areaID);
        }
    }
}
