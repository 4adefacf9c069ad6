/*
 * Serves stock quantity change records at api/StockQuantityChangeRecord using only the generic
 * ApiBaseController actions bound to IStockQuantityChangeRecordService and
 * DtStockQuantityChangeRecord.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/StockQuantityChangeRecord")]
    [ApiController]
    public class StockQuantityChangeRecordController : ApiBaseController<IStockQuantityChangeRecordService, DtStockQuantityChangeRecord>
    {

        public StockQuantityChangeRecordController(IStockQuantityChangeRecordService service) : base(service)
        {
        }
    }
}
