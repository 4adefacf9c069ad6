/*
 * Works pallet stock and storage locations for two kinds of callers. MCSService reads named fields
 * from untyped input and queries or updates stock and locations in the WMS database through
 * SqlSugarHelper.DbWMS. RequestChangeLocation does its target search, task insert and both
 * location updates inside one transaction. ProcessApplyService returns stock by pallet, area and
 * location status, and forwards process requests to MES. The aging, cell-state and unbind services
 * only post their DTOs to MES paths through HttpHelper.PostMesAsync and hand back its result.
 */
using DORDEBEX_Core;
using DORDEBEX_Core.Helper;
using DORDEBEX_Core.Utilities;
using DORDEBEX_DTO;
using DORDEBEX_Model.Models;
using Newtonsoft.Json.Linq;
using SqlSugar;
using SqlSugar.Extensions;

namespace DORDEBEX_IStoragIntegrationServices
{
    public interface IMCSService
    {
        WebResponseContent NotifyFinishTest(object input);
        WebResponseContent RequestChangeLocation(object input);
        WebResponseContent ModifyAccessStatus(object input);
        object RequsetCellInfo(object input);
    }

    public class MCSService : IMCSService
    {
        /// <summary>
        /// A property rather than a field, so each call uses whatever scope SqlSugarHelper.DbWMS
        /// holds at that moment.
        /// </summary>
        private static SqlSugarScope Db => SqlSugarHelper.DbWMS;

        /// <summary>
        /// The property lookup ignores case, and a missing property yields an empty string through
        /// ObjToString. Example: {"palletcode":" P1 "} gives "P1" after the trim.
        /// </summary>
        private static string Value(object input, string name) => JObject.FromObject(input).GetValue(name, StringComparison.OrdinalIgnoreCase).ObjToString();

        private static DtStockInfo FindStock(object input)
        {
            var palletCode = Value(input, "PalletCode");
            // Loads first-level navigations, so callers can use LocationInfo and StockInfoDetails.
            // If several stocks share the pallet code, only the first returned is used.
            return Db.Queryable<DtStockInfo>().Where(s => s.PalletCode == palletCode).IncludesAllFirstLayer().ToList().FirstOrDefault();
        }

        public WebResponseContent NotifyFinishTest(object input)
        {
            var stock = FindStock(input);
            if (stock == null)
                return WebResponseContent.Instance.Error("托盘不存在");
            // A set OutboundTime that is not in the future is one of the conditions
            // StockCheckingAsync uses to create an outbound task for this stock.
            stock.OutboundTime = DateTime.Now;
            Db.Updateable(stock).ExecuteCommand();
            return WebResponseContent.Instance.OK("已记录测试完成");
        }

        public WebResponseContent RequestChangeLocation(object input)
        {
            var stock = FindStock(input);
            if (stock == null)
                return WebResponseContent.Instance.Error("托盘不存在");
            var source = stock.LocationInfo;
            // An early return or an exception would skip CommitTran. Each exit therefore rolls
            // back first, so no task and no status change is left half-written.
            Db.Ado.BeginTran();
            try
            {
                // The target must be another location in the same area and roadway, with
                // LocationStatus 0 and EnableStatus 0; the first one returned wins.
                var target = Db.Queryable<DtLocationInfo>().Where(l => l.AreaId == source.AreaId && l.RoadwayNo == source.RoadwayNo && l.Id != source.Id && l.LocationStatus == 0 && l.EnableStatus == 0).ToList().FirstOrDefault();
                if (target == null)
                {
                    // Rolls back before returning, since the method leaves without reaching
                    // CommitTran.
                    Db.Ado.RollbackTran();
                    return WebResponseContent.Instance.Error("同巷道没有可用货位");
                }
                Db.Insertable(new Dt_Task { TaskType = 2, PalletCode = stock.PalletCode, SourceAddress = source.LocationCode, TargetAddress = target.LocationCode }).ExecuteCommand();
                // Both locations get LocationStatus 1, the same value StockCheckingAsync writes
                // when it creates an outbound task.
                source.LocationStatus = 1;
                target.LocationStatus = 1;
                Db.Updateable(source).ExecuteCommand();
                Db.Updateable(target).ExecuteCommand();
                Db.Ado.CommitTran();
                return WebResponseContent.Instance.OK("移库任务已生成", target.LocationCode);
            }
            catch
            {
                Db.Ado.RollbackTran();
                // A bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }

        public WebResponseContent ModifyAccessStatus(object input)
        {
            var locationCode = Value(input, "LocationCode");
            var location = Db.Queryable<DtLocationInfo>().Where(l => l.LocationCode == locationCode).ToList().FirstOrDefault();
            if (location == null)
                return WebResponseContent.Instance.Error("货位不存在");
            // A missing or non-numeric EnableStatus becomes 0. That is the value
            // RequestChangeLocation requires of a move target.
            location.EnableStatus = Value(input, "EnableStatus").ObjToInt();
            Db.Updateable(location).ExecuteCommand();
            return WebResponseContent.Instance.OK("货位状态已修改");
        }

        public object RequsetCellInfo(object input)
        {
            var stock = FindStock(input);
            // The declared type is object, but both branches return a WebResponseContent; on
            // success its data is the pallet's detail list.
            return stock == null ? WebResponseContent.Instance.Error("托盘不存在") : WebResponseContent.Instance.OK(null, stock.StockInfoDetails);
        }
    }

    public interface IProcessApplyService
    {
        Task<WebResponseContent> GetProcessApplyAsync(ProcessApplyDto input);
        Task<WebResponseContent> StockInDataBackfillInterfaceAsync(string palletCode, int areaID);
        Task<WebResponseContent> StockOutDataBackfillInterfaceAsync(string palletCode, int areaID);
    }

    public class ProcessApplyService : IProcessApplyService
    {
        /// <summary>
        /// Sends the DTO to the MES path and returns its WebResponseContent unchanged.
        /// </summary>
        public Task<WebResponseContent> GetProcessApplyAsync(ProcessApplyDto input) => HttpHelper.PostMesAsync("/ProcessApply", input);

        /// <summary>
        /// Stock-in matches locations with status 2, stock-out those with status 1. Example: pallet
        /// P1 in area 3 at a status-2 location is found by StockInDataBackfillInterfaceAsync("P1",
        /// 3) but not by the stock-out call.
        /// </summary>
        public Task<WebResponseContent> StockInDataBackfillInterfaceAsync(string palletCode, int areaID) => DataBackfillAsync(palletCode, areaID, 2);

        public Task<WebResponseContent> StockOutDataBackfillInterfaceAsync(string palletCode, int areaID) => DataBackfillAsync(palletCode, areaID, 1);

        private static async Task<WebResponseContent> DataBackfillAsync(string palletCode, int areaID, int locationStatus)
        {
            // The filter goes through the LocationInfo navigation, so a stock without a location
            // never matches. If several rows match, only the first is returned.
            var stocks = await SqlSugarHelper.DbWMS.Queryable<DtStockInfo>().Where(s => s.PalletCode == palletCode && s.LocationInfo.AreaId == areaID && s.LocationInfo.LocationStatus == locationStatus).IncludesAllFirstLayer().ToListAsync();
            return stocks.Count == 0 ? WebResponseContent.Instance.Error("没有符合条件的库存") : WebResponseContent.Instance.OK(null, stocks[0]);
        }
    }

    public interface IAgingInOrOutInputService
    {
        Task<WebResponseContent> GetOCVInputAsync(AgingInputDto input);
        Task<WebResponseContent> GetOCVOutputAsync(AgingOutputDto input);
    }

    public class AgingInOrOutInputService : IAgingInOrOutInputService
    {
        public Task<WebResponseContent> GetOCVInputAsync(AgingInputDto input) => HttpHelper.PostMesAsync("/AgingInput", input);

        public Task<WebResponseContent> GetOCVOutputAsync(AgingOutputDto input) => HttpHelper.PostMesAsync("/AgingOutput", input);
    }

    public interface ICellStateService
    {
        Task<object> GetCellStateAsync(CellStateDto input);
        Task<WebResponseContent> GetTrayCellStatusAsync(TrayCellsStatusDto input);
    }

    public class CellStateService : ICellStateService
    {
        /// <summary>
        /// The await only widens the result to Task&lt;object&gt; for the interface; the value is
        /// still PostMesAsync's WebResponseContent.
        /// </summary>
        public async Task<object> GetCellStateAsync(CellStateDto input) => await HttpHelper.PostMesAsync("/CellState", input);

        public Task<WebResponseContent> GetTrayCellStatusAsync(TrayCellsStatusDto input) => HttpHelper.PostMesAsync("/TrayCellsStatus", input);
    }

    public interface IUnbindService
    {
        Task<object> TrayCellUnbindAsync(TrayCellUnbindDto input);
        Task<object> TrayUnbindAsync(TrayUnbindDto input);
    }

    public class UnbindService : IUnbindService
    {
        public async Task<object> TrayCellUnbindAsync(TrayCellUnbindDto input) => await HttpHelper.PostMesAsync("/TrayCellUnbind", input);

        public async Task<object> TrayUnbindAsync(TrayUnbindDto input) => await HttpHelper.PostMesAsync("/TrayUnbind", input);
    }
}
