/*
 * Plain request and transfer shapes with no logic: equipment, tray and cell operations; menu,
 * registration and permission payloads; and outbound stock rows.
 */
namespace DORDEBEX_DTO
{
    public class AgingInputDto
    {
        public string EquipmentCode { get; set; }
        public string TrayBarcode { get; set; }
        public List<string> SerialNos { get; set; }
    }

    public class AgingOutputDto
    {
        public string EquipmentCode { get; set; }
        public string TrayBarcode { get; set; }
    }

    public class CellStateDto
    {
        public string SerialNo { get; set; }
    }

    public class TrayCellsStatusDto
    {
        public string TrayBarcode { get; set; }
    }

    public class ProcessApplyDto
    {
        public string EquipmentCode { get; set; }
        public string TrayBarcode { get; set; }
    }

    public class TrayCellUnbindDto
    {
        public string TrayBarcode { get; set; }
        public List<string> SerialNos { get; set; }
    }

    public class TrayUnbindDto
    {
        public string TrayBarcode { get; set; }
    }
}

namespace DORDEBEX_DTO.System
{
    /// <summary>
    /// Carries Sys_Menu's id, name, parent and url, but holds permissions as a list of strings
    /// instead of Sys_Menu's single Auth string.
    /// </summary>
    public class MenuDTO
    {
        public int Id { get; set; }
        public string MenuName { get; set; }
        public int ParentId { get; set; }
        public string Url { get; set; }
        public List<string> Permission { get; set; }
    }

    /// <summary>
    /// Has the same three fields as Sys_CompanyRegistration, without its Id.
    /// </summary>
    public class RegistrationDTO
    {
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
    }

    /// <summary>
    /// Uses Pid and Text for the parent id and label, with Actions listing the permitted action
    /// strings.
    /// </summary>
    public class UserPermissionDTO
    {
        public int Id { get; set; }
        public int Pid { get; set; }
        public string Text { get; set; }
        public List<string> Actions { get; set; }
    }
}

namespace DORDEBEX_DTO.Order
{
    /// <summary>
    /// Has the same pallet, location, material and quantity fields as Dt_OutOrderAndStock, without
    /// OrderNo.
    /// </summary>
    public class OutboundStockDto
    {
        public string PalletCode { get; set; }
        public string LocationCode { get; set; }
        public string MaterielCode { get; set; }
        public int Quantity { get; set; }
    }
}
