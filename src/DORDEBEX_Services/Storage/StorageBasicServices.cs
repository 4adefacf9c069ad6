/*
 * Location, stock and palletizing services built on ServiceBase. Each gets the generic CRUD plus
 * its own operations, all on the WMS connection because their entities sit in
 * DORDEBEX_Model.Models. CreateLocation generates a full row by column by layer grid and inserts
 * it only when none of its codes exist yet. initializeLocation empties one location by deleting
 * stock details and headers, resetting its status and logging the change. GetLocationByStockType
 * counts loaded locations per roadway, and AddBoxingInfoAsync writes a header and then its details
 * under the new id.
 */
using DORDEBEX_Core;
using DORDEBEX_Model.Models;

namespace DORDEBEX_IStorageBasicService
{
    public interface ILocationInfoService : IService<DtLocationInfo>
    {
        WebResponseContent CreateLocation(int x, int y, int z, int locType, int areaId);
        Task<WebResponseContent> initializeLocation(int locationID);
    }

    public interface IStockInfoService : IService<DtStockInfo>
    {
        Task<Dictionary<string, int>> GetLocationByStockType(bool stockType, string areaCode);
    }

    public interface IBoxingInfoService : IService<DtBoxingInfo>
    {
        Task<WebResponseContent> AddBoxingInfoAsync(DtBoxingInfo boxingInfo);
    }
}

namespace DORDEBEX_StorageBasicServices
{
    public class LocationInfoService : ServiceBase<DtLocationInfo>, DORDEBEX_IStorageBasicService.ILocationInfoService
    {
        /// <summary>
        /// The nested loops produce x*y*z locations, e.g. 2, 3, 4 gives 24 with codes from
        /// 001-001-001 to 002-003-004. A zero or negative size gives an empty list.
        /// </summary>
        public WebResponseContent CreateLocation(int x, int y, int z, int locType, int areaId)
        {
            var locations = new List<DtLocationInfo>();
            for (var row = 1; row <= x; row++)
                for (var column = 1; column <= y; column++)
                    for (var layer = 1; layer <= z; layer++)
                        locations.Add(new DtLocationInfo { LocationCode = $"{row:D3}-{column:D3}-{layer:D3}", Row = row, Column = column, Layer = layer, LocationType = locType, AreaId = areaId, RoadwayNo = ((row + 1) / 2).ToString() });
            var codes = locations.Select(l => l.LocationCode).ToHashSet();
            // Checks all new codes in one query and refuses the whole batch on any clash, naming
            // only the first existing code.
            var exists = Db.Queryable<DtLocationInfo>().Where(l => codes.Contains(l.LocationCode)).ToList();
            if (exists.Count > 0)
                return WebResponseContent.Instance.Error($"货位编号已存在：{exists[0].LocationCode}");
            // Data is the number of inserted rows.
            return WebResponseContent.Instance.OK("货位创建成功", Db.Insertable(locations).ExecuteCommand());
        }

        public async Task<WebResponseContent> initializeLocation(int locationID)
        {
            var location = (await Db.Queryable<DtLocationInfo>().Where(l => l.Id == locationID).ToListAsync()).FirstOrDefault();
            if (location == null)
                return WebResponseContent.Instance.Error("货位不存在");
            // IncludesAllFirstLayer fills StockInfoDetails, so the details can be deleted before
            // their headers and none are left pointing at removed stock.
            var stocks = await Db.Queryable<DtStockInfo>().Where(s => s.LocationId == locationID).IncludesAllFirstLayer().ToListAsync();
            Db.Deleteable(stocks.SelectMany(s => s.StockInfoDetails).ToList()).ExecuteCommand();
            Db.Deleteable(stocks).ExecuteCommand();
            var before = location.LocationStatus;
            // 0 is the free state in the LocationStatus comment; EnableStatus is left as it was.
            location.LocationStatus = 0;
            Db.Updateable(location).ExecuteCommand();
            // The change time is local DateTime.Now.
            Db.Insertable(new DtLocationStatusChangeRecord { LocationId = location.Id, LocationCode = location.LocationCode, BeforeStatus = before, AfterStatus = 0, Remark = "初始化货位", CreateDate = DateTime.Now }).ExecuteCommand();
            return WebResponseContent.Instance.OK("货位初始化成功");
        }
    }

    public class StockInfoService : ServiceBase<DtStockInfo>, DORDEBEX_IStorageBasicService.IStockInfoService
    {
        public async Task<Dictionary<string, int>> GetLocationByStockType(bool stockType, string areaCode)
        {
            // Keeps stock in the given area with the matching full flag whose joined location has
            // status 2, the loaded state; stockType true selects full pallets.
            var stocks = await Db.Queryable<DtStockInfo>().Where(s => s.AreaCode == areaCode && s.IsFull == stockType && s.LocationInfo.LocationStatus == 2).IncludesAllFirstLayer().ToListAsync();
            // Maps each roadway to its stock count, e.g. three full pallets in roadway 1 and one
            // in roadway 2 give {"1": 3, "2": 1}.
            return stocks.GroupBy(s => s.LocationInfo.RoadwayNo).ToDictionary(g => g.Key, g => g.Count());
        }
    }

    public class BoxingInfoService : ServiceBase<DtBoxingInfo>, DORDEBEX_IStorageBasicService.IBoxingInfoService
    {
        public async Task<WebResponseContent> AddBoxingInfoAsync(DtBoxingInfo boxingInfo)
        {
            if (string.IsNullOrEmpty(boxingInfo.PalletCode) || boxingInfo.BoxingInfoDetails == null || boxingInfo.BoxingInfoDetails.Count == 0)
                return WebResponseContent.Instance.Error("托盘号或电芯不能为空");
            // A header that already exists for this pallet refuses the request, keeping one boxing
            // record per pallet.
            if ((await Db.Queryable<DtBoxingInfo>().Where(b => b.PalletCode == boxingInfo.PalletCode).ToListAsync()).Count > 0)
                return WebResponseContent.Instance.Error("该托盘已组盘");
            // The header is inserted first to get its identity. Each detail then receives that id
            // as BoxingId before the details are inserted in one call.
            var boxingId = Db.Insertable(boxingInfo).ExecuteReturnIdentity();
            boxingInfo.BoxingInfoDetails.ForEach(d => d.BoxingId = boxingId);
            Db.Insertable(boxingInfo.BoxingInfoDetails).ExecuteCommand();
            return WebResponseContent.Instance.OK("组盘成功", boxingId);
        }
    }
}
