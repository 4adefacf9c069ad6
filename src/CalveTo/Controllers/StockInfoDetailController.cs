/*
 * Serves stock detail records at api/StockInfoDetail using only the generic ApiBaseController
 * actions bound to IStockInfoDetailService and DtStockInfoDetail.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/StockInfoDetail")]
    [ApiController]
    public class StockInfoDetailController : ApiBaseController<IStockInfoDetailService, DtStockInfoDetail>
    {

        public StockInfoDetailController(IStockInfoDetailService service) : base(service)
        {

        }
    }
}
