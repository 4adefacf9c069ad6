/*
 * Creates outbound orders, proposes pallets to fill them, and turns stock that has become due into
 * outbound tasks. Production orders keep their lines as Dt_OutOrderProduction and transfer orders
 * as Dt_OutOrderDetail, and OrderType records which was used. MyBackgroundService calls
 * StockCheckingAsync every ten seconds through a new DI scope. It shares location status values
 * with the integration services: stock at status-2 locations is candidate stock, and tasks set a
 * location to 1.
 */
using DORDEBEX_Core;
using DORDEBEX_Core.Helper;
using DORDEBEX_DTO.Order;
using DORDEBEX_IStorageTaskServices;
using DORDEBEX_Model.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Linq;

namespace DORDEBEX_IStorageOutOrderServices
{
    public interface IDt_OutOrderService : IService<Dt_OutOrder>
    {
        WebResponseContent AddOutOrderProduction(SaveModel saveModel);
        WebResponseContent AddOutOrderTransfer(SaveModel saveModel);
        Task<WebResponseContent> GetOutboundStockAsync(string orderNo);
    }

    public class Dt_OutOrderService : ServiceBase<Dt_OutOrder>, IDt_OutOrderService
    {
        public WebResponseContent AddOutOrderProduction(SaveModel saveModel) => AddOutOrder<Dt_OutOrderProduction>(saveModel, 1);

        public WebResponseContent AddOutOrderTransfer(SaveModel saveModel) => AddOutOrder<Dt_OutOrderDetail>(saveModel, 2);

        /// <summary>
        /// OrderType 1 stores lines as Dt_OutOrderProduction and 2 as Dt_OutOrderDetail.
        /// GetOutboundStockAsync picks the table to read by the same values, so the two methods
        /// must stay in step.
        /// </summary>
        private WebResponseContent AddOutOrder<TDetail>(SaveModel saveModel, int orderType) where TDetail : Dt_OutOrderDetail, new()
        {
            // MainData is mapped by property name. Any OrderType it carries is overwritten with
            // the orderType argument below.
            var order = JObject.FromObject(saveModel.MainData).ToObject<Dt_OutOrder>();
            if (string.IsNullOrEmpty(order.OrderNo))
                return WebResponseContent.Instance.Error("单号不能为空");
            if (Db.Queryable<Dt_OutOrder>().Where(o => o.OrderNo == order.OrderNo).ToList().Count > 0)
                return WebResponseContent.Instance.Error("单号已存在");
            order.OrderType = orderType;
            // The new header's identity becomes OrderId on every line. A null DetailData gives a
            // header with no lines.
            var orderId = Db.Insertable(order).ExecuteReturnIdentity();
            var details = (saveModel.DetailData ?? new()).Select(d => JObject.FromObject(d).ToObject<TDetail>()).ToList();
            details.ForEach(d => d.OrderId = orderId);
            Db.Insertable(details).ExecuteCommand();
            return WebResponseContent.Instance.OK("出库单添加成功", orderId);
        }

        public async Task<WebResponseContent> GetOutboundStockAsync(string orderNo)
        {
            var order = (await Db.Queryable<Dt_OutOrder>().Where(o => o.OrderNo == orderNo).ToListAsync()).FirstOrDefault();
            if (order == null)
                return WebResponseContent.Instance.Error("出库单不存在");
            // Production lines are cast to the base detail type so both branches produce
            // List<Dt_OutOrderDetail>. The cast holds because AddOutOrder's constraint makes
            // Dt_OutOrderProduction derive from Dt_OutOrderDetail.
            var lines = order.OrderType == 1
                ? (await Db.Queryable<Dt_OutOrderProduction>().Where(d => d.OrderId == order.Id).ToListAsync()).Cast<Dt_OutOrderDetail>().ToList()
                : await Db.Queryable<Dt_OutOrderDetail>().Where(d => d.OrderId == order.Id).ToListAsync();
            // Candidates are all stocks at status-2 locations, offered to every line in ascending
            // Id order.
            var stocks = (await Db.Queryable<DtStockInfo>().Where(s => s.LocationInfo.LocationStatus == 2).IncludesAllFirstLayer().ToListAsync()).OrderBy(s => s.Id).ToList();
            var result = new List<OutboundStockDto>();
            foreach (var line in lines)
            {
                // Pallets are taken in Id order until covered reaches the line quantity. Each
                // pallet contributes its whole matching quantity, so coverage can overshoot.
                // Example: need 5 with pallets holding 3, 0 and 4 gives entries of 3 and 4
                // (covered 7). Pallets are not reserved between lines, and a shortfall just yields
                // fewer entries.
                var covered = 0;
                foreach (var stock in stocks.TakeWhile(_ => covered < line.Quantity))
                {
                    var quantity = stock.StockInfoDetails.Where(d => d.MaterielCode == line.MaterielCode).Sum(d => d.Quantity);
                    if (quantity == 0)
                        continue;
                    covered += quantity;
                    result.Add(new OutboundStockDto { PalletCode = stock.PalletCode, LocationCode = stock.LocationCode, MaterielCode = line.MaterielCode, Quantity = quantity });
                }
            }
            return WebResponseContent.Instance.OK(null, result);
        }
    }
}

namespace DORDEBEX_IStorageTaskServices
{
    public interface IDt_TaskService : IService<Dt_Task>
    {
        Task<WebResponseContent> StockCheckingAsync();
    }
}

namespace DORDEBEX_StorageTaskServices
{
    public class Dt_TaskService : ServiceBase<Dt_Task>, IDt_TaskService
    {
        public async Task<WebResponseContent> StockCheckingAsync()
        {
            // Captured once, so every stock is compared with the same instant.
            var now = DateTime.Now;
            // Due stock has an OutboundTime (NotifyFinishTest sets it) that is not later than now,
            // and sits at a status-2 location.
            var stocks = await Db.Queryable<DtStockInfo>().Where(s => s.OutboundTime != null && s.OutboundTime <= now && s.LocationInfo.LocationStatus == 2).IncludesAllFirstLayer().ToListAsync();
            foreach (var stock in stocks)
            {
                Db.Insertable(new Dt_Task { TaskType = 1, PalletCode = stock.PalletCode, SourceAddress = stock.LocationCode }).ExecuteCommand();
                // Moving the location to status 1 drops the stock from the next run's query, so
                // each due stock yields one TaskType 1 task.
                stock.LocationInfo.LocationStatus = 1;
                Db.Updateable(stock.LocationInfo).ExecuteCommand();
            }
            return WebResponseContent.Instance.OK($"生成出库任务 {stocks.Count} 个");
        }
    }

    /// <summary>
    /// Hosted service that runs StockCheckingAsync in a loop, pausing ten seconds between runs,
    /// until the host stops.
    /// </summary>
    public class MyBackgroundService : BackgroundService
    {
        private readonly IServiceScopeFactory _scopeFactory;

        public MyBackgroundService(IServiceScopeFactory scopeFactory)
        {
            _scopeFactory = scopeFactory;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // A fresh scope each cycle lets scoped services be resolved from this
                    // long-lived service, and disposes them after the run.
                    using (var scope = _scopeFactory.CreateScope())
                        await scope.ServiceProvider.GetRequiredService<IDt_TaskService>().StockCheckingAsync();
                }
                catch (Exception ex)
                {
                    // Errors are only printed, so one failed run does not end the loop.
                    ConsoleHelper.WriteErrorLine(ex.ToString(), ConsoleColor.Red);
                }
                // Cancellation during the delay throws outside the try, which ends ExecuteAsync.
                await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
            }
        }
    }
}
