/*
 * Serves stock records at api/StockInfo through the generic ApiBaseController actions. It adds an
 * anonymous GET that asks IStockInfoService for a string-to-count dictionary, filtered by stock
 * type and area code.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/StockInfo")]
    [ApiController]
    public class StockInfoController : ApiBaseController<IStockInfoService, DtStockInfo>
    {

        public StockInfoController(IStockInfoService service) : base(service)
        {
        }
        [HttpGet,AllowAnonymous]
        [Route("GetLocationByStockType")]
        public Task<Dictionary<string,int>> GetLocationByStockType(bool stockType,string areaCode)
        {
            // Both query values go unchanged to the service, whose task is returned without
            // awaiting.
            return Service.GetLocationByStockType(stockType,areaCode);
        }
    }
}
