/*
 * Tables for users, roles, menus, role permissions, dictionary entries, config pairs, tenants and
 * company registrations, all on the WMS connection by namespace. RoleNodes is a plain shape in a
 * separate namespace. Sys_UserService reads and writes Sys_User, and the startup seeder creates
 * the first Sys_Role and Sys_User rows.
 */
namespace DORDEBEX_Model.Models
{
    public class Sys_User : BaseEntity
    {
        public string UserName { get; set; }
        /// <summary>
        /// Holds the PasswordHelper hash when written by AddData, ModifyPwd or ModifyUserPwd. Login
        /// compares against it, and GetCurrentUserInfo clears it before returning.
        /// </summary>
        public string UserPwd { get; set; }
        public string UserTrueName { get; set; }
        public int RoleId { get; set; }
        /// <summary>
        /// Stored on the user rather than derived from RoleId; UpdateInfo sets it directly.
        /// </summary>
        public string RoleName { get; set; }
        public string Address { get; set; }
        public int Gender { get; set; }
        public string Remark { get; set; }
    }

    public class Sys_Role : BaseEntity
    {
        public string RoleName { get; set; }
        public int ParentId { get; set; }
    }

    /// <summary>
    /// Links a role to a menu with an AuthValue string.
    /// </summary>
    public class Sys_RoleAuth : BaseEntity
    {
        public int RoleId { get; set; }
        public int MenuId { get; set; }
        public string AuthValue { get; set; }
    }

    public class Sys_Menu : BaseEntity
    {
        public string MenuName { get; set; }
        public int ParentId { get; set; }
        public string Url { get; set; }
        public string Auth { get; set; }
        /// <summary>
        /// 0 web菜单，1 手机菜单
        /// </summary>
        public int MenuType { get; set; }
    }

    public class Sys_Dictionary : BaseEntity
    {
        public string DicNo { get; set; }
        public string DicName { get; set; }
        public string DicValue { get; set; }
    }

    public class Sys_Config : BaseEntity
    {
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
    }

    public class Sys_Tenant : BaseEntity
    {
        public string TenantName { get; set; }
        public int TenantType { get; set; }
        public string DbName { get; set; }
    }

    public class Sys_Test : BaseEntity
    {
        public string Name { get; set; }
    }

    public class Sys_CompanyRegistration : BaseEntity
    {
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
    }
}

namespace DORDEBEX_Model.Models.System
{
    /// <summary>
    /// A flat node with Id, ParentId and name; it does not derive from BaseEntity.
    /// </summary>
    public class RoleNodes
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string RoleName { get; set; }
    }
}
