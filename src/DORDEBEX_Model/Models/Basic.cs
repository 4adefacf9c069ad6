/*
 * Entity classes mapped by SqlSugar. The warehouse tables cover master data, locations, stock,
 * boxing, tasks and outbound orders, and live in DORDEBEX_Model.Models. The station tables live in
 * DORDEBEXWCS_Model.Models. The namespace decides the database, because ServiceBase.Db and
 * AddDbSetup both route by it. Stock and boxing headers reach their detail rows through Navigate
 * properties that IncludesAllFirstLayer loads; the detail rows point back by StockId or BoxingId.
 */
using SqlSugar;

namespace DORDEBEX_Model.Models
{
    public class Dt_AreaInfo : BaseEntity
    {
        public string AreaCode { get; set; }
        public string AreaName { get; set; }
    }

    public class Dt_MaterielInfo : BaseEntity
    {
        public string MaterielCode { get; set; }
        public string MaterielName { get; set; }
    }

    public class Dt_MaterielAttribute : BaseEntity
    {
        public string MaterielCode { get; set; }
        public string AttributeName { get; set; }
        public string AttributeValue { get; set; }
    }

    public class Dt_RoadWayInfo : BaseEntity
    {
        public string RoadwayNo { get; set; }
        /// <summary>
        /// Refers to an area by numeric id, whereas DtStockInfo refers to one by AreaCode text.
        /// </summary>
        public int AreaId { get; set; }
    }

    public class Dt_Strategy : BaseEntity
    {
        public string StrategyName { get; set; }
        public string Remark { get; set; }
    }

    public class Dt_UnitInfo : BaseEntity
    {
        public string UnitCode { get; set; }
        public string UnitName { get; set; }
    }

    public class Dt_WareAreaInfo : BaseEntity
    {
        public string WareAreaCode { get; set; }
        public string WareAreaName { get; set; }
    }

    public class PointStackerRelation : BaseEntity
    {
        public string PointCode { get; set; }
        public string StackerCode { get; set; }
    }

    public class ProductionModel : BaseEntity
    {
        public string ModelCode { get; set; }
        public string MaterielCode { get; set; }
    }

    /// <summary>
    /// CreateLocation builds codes as row-column-layer, each padded to three digits, e.g.
    /// 001-002-003.
    /// </summary>
    public class DtLocationInfo : BaseEntity
    {
        public string LocationCode { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int Layer { get; set; }
        public int LocationType { get; set; }
        public int AreaId { get; set; }
        /// <summary>
        /// CreateLocation fills this with (row + 1) / 2 as text, so rows 1 and 2 share roadway "1".
        /// GetLocationByStockType groups its counts by this value.
        /// </summary>
        public string RoadwayNo { get; set; }
        /// <summary>
        /// 0 空闲，1 锁定，2 有货
        /// </summary>
        public int LocationStatus { get; set; }
        /// <summary>
        /// 0 启用，1 禁用
        /// </summary>
        public int EnableStatus { get; set; }
    }

    /// <summary>
    /// Audit row that initializeLocation writes with the status before and after the reset.
    /// </summary>
    public class DtLocationStatusChangeRecord : BaseEntity
    {
        public int LocationId { get; set; }
        public string LocationCode { get; set; }
        public int BeforeStatus { get; set; }
        public int AfterStatus { get; set; }
        public string Remark { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// Stock header for one pallet: LocationId keys the LocationInfo navigation, and detail rows
    /// point back through StockId.
    /// </summary>
    public class DtStockInfo : BaseEntity
    {
        public string PalletCode { get; set; }
        public int LocationId { get; set; }
        public string LocationCode { get; set; }
        public string AreaCode { get; set; }
        public bool IsFull { get; set; }
        public DateTime? OutboundTime { get; set; }
        /// <summary>
        /// OneToOne: this entity's LocationId is matched to DtLocationInfo's primary key. Queries
        /// such as GetLocationByStockType filter through it.
        /// </summary>
        [Navigate(NavigateType.OneToOne, nameof(LocationId))]
        public DtLocationInfo LocationInfo { get; set; }
        /// <summary>
        /// OneToMany: each DtStockInfoDetail.StockId is matched to this entity's primary key.
        /// initializeLocation loads the list to delete the details.
        /// </summary>
        [Navigate(NavigateType.OneToMany, nameof(DtStockInfoDetail.StockId))]
        public List<DtStockInfoDetail> StockInfoDetails { get; set; }
    }

    public class DtStockInfoDetail : BaseEntity
    {
        public int StockId { get; set; }
        public string SerialNumber { get; set; }
        public string MaterielCode { get; set; }
        public int Quantity { get; set; }
    }

    public class DtStockQuantityChangeRecord : BaseEntity
    {
        public string PalletCode { get; set; }
        public string MaterielCode { get; set; }
        public int BeforeQuantity { get; set; }
        public int AfterQuantity { get; set; }
    }

    /// <summary>
    /// Palletizing header; AddBoxingInfoAsync allows one per PalletCode.
    /// </summary>
    public class DtBoxingInfo : BaseEntity
    {
        public string PalletCode { get; set; }
        /// <summary>
        /// OneToMany on DtBoxingInfoDetail.BoxingId, which AddBoxingInfoAsync fills with the
        /// header's new identity.
        /// </summary>
        [Navigate(NavigateType.OneToMany, nameof(DtBoxingInfoDetail.BoxingId))]
        public List<DtBoxingInfoDetail> BoxingInfoDetails { get; set; }
    }

    public class DtBoxingInfoDetail : BaseEntity
    {
        public int BoxingId { get; set; }
        public string SerialNumber { get; set; }
    }

    public class Dt_Task : BaseEntity
    {
        /// <summary>
        /// 1 出库，2 移库
        /// </summary>
        public int TaskType { get; set; }
        public int TaskState { get; set; }
        public string PalletCode { get; set; }
        public string SourceAddress { get; set; }
        public string TargetAddress { get; set; }
    }

    /// <summary>
    /// Adds no columns; as a separate class it maps to its own table with Dt_Task's columns.
    /// </summary>
    public class Dt_Task_Hty : Dt_Task
    {
    }

    public class Dt_OutOrder : BaseEntity
    {
        public string OrderNo { get; set; }
        /// <summary>
        /// 1 生产出库，2 调拨出库
        /// </summary>
        public int OrderType { get; set; }
        public int OrderStatus { get; set; }
    }

    public class Dt_OutOrderDetail : BaseEntity
    {
        public int OrderId { get; set; }
        public string MaterielCode { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// Adds no columns; it is mapped as its own table with the Dt_OutOrderDetail columns.
    /// </summary>
    public class Dt_OutOrderProduction : Dt_OutOrderDetail
    {
    }

    /// <summary>
    /// Links an order number to a pallet, location, material and quantity.
    /// </summary>
    public class Dt_OutOrderAndStock : BaseEntity
    {
        public string OrderNo { get; set; }
        public string PalletCode { get; set; }
        public string LocationCode { get; set; }
        public string MaterielCode { get; set; }
        public int Quantity { get; set; }
    }

    public class Dt_OutOrderAndStock_Hty : Dt_OutOrderAndStock
    {
    }
}

namespace DORDEBEXWCS_Model.Models
{
    /// <summary>
    /// Derives from the warehouse BaseEntity, but its namespace places its table on the WCS
    /// connection.
    /// </summary>
    public class Dt_StationManager : DORDEBEX_Model.BaseEntity
    {
        public string StationCode { get; set; }
        public string StationName { get; set; }
        public string Roadway { get; set; }
    }

    /// <summary>
    /// Also in the WCS namespace, so it is read and written through the WCS connection.
    /// </summary>
    public class dt_needBarcode : DORDEBEX_Model.BaseEntity
    {
        public string Barcode { get; set; }
        public string StationCode { get; set; }
    }
}
