/*
 * Passes cell state queries to ICellStateService: the single-cell lookup returns the service's
 * untyped object as is, while the tray-level lookup returns a WebResponseContent.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using DORDEBEX_Core;
using DORDEBEX_DTO;
using DORDEBEX_IStoragIntegrationServices;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CellStateController : Controller
    {
        #region
        private readonly ICellStateService _cellStateService;
        public CellStateController(ICellStateService cellStateService)
        {
            _cellStateService = cellStateService;
        }
        #endregion

        /// <summary>
        /// Reached at api/CellState/GetCellState; the [controller] token in the class route becomes
        /// the class name without its Controller suffix.
        /// </summary>
        [HttpPost("GetCellState")]
        public Task<object> GetCellStateAsync([FromBody] CellStateDto input)
        {
            return _cellStateService.GetCellStateAsync(input);
        }

        [HttpPost("GetTrayCellState")]
        public Task<WebResponseContent> GetTrayCellStateAsync([FromBody] TrayCellsStatusDto input)
        {
            // The JSON body is bound to TrayCellsStatusDto and handed to the service's
            // GetTrayCellStatusAsync.
            return _cellStateService.GetTrayCellStatusAsync(input);
        }
    }
}
