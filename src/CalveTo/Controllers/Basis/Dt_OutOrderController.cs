/*
 * Serves outbound orders: on top of the base controller for Dt_OutOrder it adds three anonymous
 * endpoints, two that create production or transfer outbound orders from a SaveModel and one that
 * looks up the stock for an order number. Each action calls the IDt_OutOrderService that the
 * constructor hands to the base class and reads back as Service.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NewLife;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Helper;
using DORDEBEX_IBusinessServices;
using DORDEBEX_IServices;
using DORDEBEX_IStorageBasicServices;
using DORDEBEX_Model.Models;
using Microsoft.AspNetCore.Mvc.Filters;
using DORDEBEX_Model;
using DORDEBEX_IStorageOutOrderServices;


namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class Dt_OutOrderController : ApiBaseController<IDt_OutOrderService, Dt_OutOrder>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Dt_OutOrderController(IDt_OutOrderService service, IHttpContextAccessor httpContextAccessor)
            : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        [HttpPost]
        [Route("AddOutOrderProduction")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent AddOutOrderProduction([FromBody] SaveModel saveModel)
        {
            // Runs synchronously; the body is bound to the shared SaveModel type, and the service
            // decides which fields an outbound production order needs.
            return Service.AddOutOrderProduction(saveModel);
        }

        [HttpPost]
        [Route("AddOutOrderTransfer")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent AddOutOrderTransfer([FromBody] SaveModel saveModel)
        {
            return Service.AddOutOrderTransfer(saveModel);
        }

        /// <summary>
        /// Accepts both GET and POST; orderNo has no binding attribute, so it is read from the
        /// query string, for example GetOutboundStockAsync?orderNo=A1.
        /// </summary>
        [HttpPost]
        [HttpGet]
        [Route("GetOutboundStockAsync")]
        [AllowAnonymous]//允许匿名访问
        public async Task<WebResponseContent> GetOutboundStockAsync(string orderNo)
        {
            return await Service.GetOutboundStockAsync(orderNo);
        }

    }
}
