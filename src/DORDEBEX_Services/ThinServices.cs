/*
 * Binds entity types to the generic ServiceBase, which supplies all their data access, through
 * empty interface and class pairs. None of the pairs adds a member. Each interface gives
 * dependency injection a per-entity type to resolve. Most pairs are declared side by side in one
 * namespace. The four interfaces in DORDEBEX_IStorageBasicService are implemented by classes in
 * DORDEBEX_StorageBasicServices, which the using directive above makes visible.
 */
using DORDEBEX_Core;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;
using DORDEBEXWCS_Model.Models;

namespace DORDEBEX_IBusinessServices
{
    /// <summary>
    /// Area, material attribute, material and roadway entities get plain CRUD through these
    /// interfaces.
    /// </summary>
    public interface IDt_AreaInfoService : IService<Dt_AreaInfo> { }
    public interface IDt_MaterielAttributeService : IService<Dt_MaterielAttribute> { }
    public interface IDt_MaterielInfoService : IService<Dt_MaterielInfo> { }
    public interface IDt_RoadWayInfoService : IService<Dt_RoadWayInfo> { }

    /// <summary>
    /// Each class only names its entity and interface; behaviour comes wholly from ServiceBase.
    /// </summary>
    public class Dt_AreaInfoService : ServiceBase<Dt_AreaInfo>, IDt_AreaInfoService { }
    public class Dt_MaterielAttributeService : ServiceBase<Dt_MaterielAttribute>, IDt_MaterielAttributeService { }
    public class Dt_MaterielInfoService : ServiceBase<Dt_MaterielInfo>, IDt_MaterielInfoService { }
    public class Dt_RoadWayInfoService : ServiceBase<Dt_RoadWayInfo>, IDt_RoadWayInfoService { }
}

namespace DORDEBEX_IStorageBasicServices
{
    /// <summary>
    /// Strategy, unit and warehouse-area entities, again with no members beyond IService.
    /// </summary>
    public interface IDt_StrategyService : IService<Dt_Strategy> { }
    public interface IDt_UnitInfoService : IService<Dt_UnitInfo> { }
    public interface IDt_WareAreaInfoService : IService<Dt_WareAreaInfo> { }

    public class Dt_StrategyService : ServiceBase<Dt_Strategy>, IDt_StrategyService { }
    public class Dt_UnitInfoService : ServiceBase<Dt_UnitInfo>, IDt_UnitInfoService { }
    public class Dt_WareAreaInfoService : ServiceBase<Dt_WareAreaInfo>, IDt_WareAreaInfoService { }
}

namespace DORDEBEXWCS_BasicInfoService
{
    /// <summary>
    /// Station and barcode entities come from the DORDEBEXWCS_Model.Models namespace rather than
    /// DORDEBEX_Model.Models.
    /// </summary>
    public interface IDt_StationManagerService : IService<Dt_StationManager> { }
    /// <summary>
    /// The lower-case interface and class names match the dt_needBarcode entity name as written.
    /// </summary>
    public interface Idt_needBarcodeService : IService<dt_needBarcode> { }

    public class Dt_StationManagerService : ServiceBase<Dt_StationManager>, IDt_StationManagerService { }
    public class dt_needBarcodeService : ServiceBase<dt_needBarcode>, Idt_needBarcodeService { }
}

namespace DORDEBEX_IStorageBasicService
{
    /// <summary>
    /// Declared here without implementations; the matching classes are in the
    /// DORDEBEX_StorageBasicServices namespace below.
    /// </summary>
    public interface ILocationStatusChangeRecordService : IService<DtLocationStatusChangeRecord> { }
    public interface IPointStackerRelationService : IService<PointStackerRelation> { }
    public interface IStockInfoDetailService : IService<DtStockInfoDetail> { }
    public interface IStockQuantityChangeRecordService : IService<DtStockQuantityChangeRecord> { }
}

namespace DORDEBEX_StorageBasicServices
{
    /// <summary>
    /// Unlike the four interfaces above, IProductionService is declared next to its implementation.
    /// </summary>
    public interface IProductionService : IService<ProductionModel> { }

    public class ProductionService : ServiceBase<ProductionModel>, IProductionService { }
    /// <summary>
    /// These four classes implement the interfaces from DORDEBEX_IStorageBasicService.
    /// </summary>
    public class LocationStatusChangeRecordService : ServiceBase<DtLocationStatusChangeRecord>, ILocationStatusChangeRecordService { }
    public class PointStackerRelationService : ServiceBase<PointStackerRelation>, IPointStackerRelationService { }
    public class StockInfoDetailService : ServiceBase<DtStockInfoDetail>, IStockInfoDetailService { }
    public class StockQuantityChangeRecordService : ServiceBase<DtStockQuantityChangeRecord>, IStockQuantityChangeRecordService { }
}

namespace DORDEBEX_IStorageOutOrderServices
{
    /// <summary>
    /// Outbound order detail, order production and order-with-stock history entities.
    /// </summary>
    public interface IDt_OutOrderDtailService : IService<Dt_OutOrderDetail> { }
    public interface IDt_OutOrderProductionService : IService<Dt_OutOrderProduction> { }
    public interface IDt_OutOrderAndStock_HtyService : IService<Dt_OutOrderAndStock_Hty> { }

    public class Dt_OutOrderDtailService : ServiceBase<Dt_OutOrderDetail>, IDt_OutOrderDtailService { }
    public class Dt_OutOrderProductionService : ServiceBase<Dt_OutOrderProduction>, IDt_OutOrderProductionService { }
    public class Dt_OutOrderAndStock_HtyService : ServiceBase<Dt_OutOrderAndStock_Hty>, IDt_OutOrderAndStock_HtyService { }
}

namespace DORDEBEX_IServices
{
    /// <summary>
    /// Adds the config service to the same namespace as the system services, again with inherited
    /// CRUD only.
    /// </summary>
    public interface ISys_ConfigService : IService<Sys_Config> { }

    public class Sys_ConfigService : ServiceBase<Sys_Config>, ISys_ConfigService { }
}
