/*
 * Role, menu, dictionary, tenant, company-registration and test services, all built on the shared
 * ServiceBase and its Db client. Role permissions are stored as one Sys_RoleAuth row per role and
 * menu, holding a comma-separated action list. Actions turns that text into a list, and both the
 * role tree and the menu action lists use it. SavePermission writes the list back with the same
 * comma format. Super admins skip the role rows and read each menu's own Auth text instead.
 */
using AutoMapper;
using DORDEBEX_Core;
using DORDEBEX_Core.Helper;
using DORDEBEX_DTO.System;
using DORDEBEX_Model.Models;
using DORDEBEX_Model.Models.System;

namespace DORDEBEX_IServices
{
    public interface ISys_RoleService : IService<Sys_Role>
    {
        List<RoleNodes> GetAllChildren(int roleId);
        WebResponseContent GetCurrentTreePermission();
        WebResponseContent GetUserTreePermission(int roleId);
        WebResponseContent SavePermission(List<UserPermissionDTO> userPermissions, int roleId);
    }

    public class Sys_RoleService : ServiceBase<Sys_Role>, ISys_RoleService
    {
        /// <summary>
        /// Splits a comma-separated action string and drops empty pieces, so "Search,Add,,Delete"
        /// gives three items and null gives an empty list; internal so the menu service can reuse
        /// it.
        /// </summary>
        internal static List<string> Actions(string auth) => (auth ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>
        /// Collects the role and all its descendants breadth-first, and returns an empty list if
        /// the id is unknown.
        /// </summary>
        public List<RoleNodes> GetAllChildren(int roleId)
        {
            var roles = Db.Queryable<Sys_Role>().ToList();
            var result = roles.Where(r => r.Id == roleId).ToList();
            // The loop rereads result.Count, so appended roles are scanned too; with 1→2→3 as
            // parent links, [1] grows to [1,2] then [1,2,3] and stops. The Contains check keeps a
            // role from being added twice.
            for (var i = 0; i < result.Count; i++)
                result.AddRange(roles.Where(r => r.ParentId == result[i].Id && !result.Contains(r)));
            return result.Select(r => new RoleNodes { Id = r.Id, ParentId = r.ParentId, RoleName = r.RoleName }).ToList();
        }

        /// <summary>
        /// Super admins get every menu with its full Auth value; everyone else gets the saved
        /// permissions of their role.
        /// </summary>
        public WebResponseContent GetCurrentTreePermission() => App.User.IsSuperAdmin ? TreePermission(Db.Queryable<Sys_Menu>().ToList().Select(m => (m.Id, m.Auth))) : GetUserTreePermission(App.User.RoleId);

        public WebResponseContent GetUserTreePermission(int roleId) => TreePermission(Db.Queryable<Sys_RoleAuth>().Where(a => a.RoleId == roleId).ToList().Select(a => (a.MenuId, a.AuthValue)));

        private WebResponseContent TreePermission(IEnumerable<(int MenuId, string Auth)> auths)
        {
            var menus = Db.Queryable<Sys_Menu>().ToList();
            // An inner join on menu id, so auth rows whose menu no longer exists are dropped from
            // the result.
            return WebResponseContent.Instance.OK(null, auths.Join(menus, a => a.MenuId, m => m.Id, (a, m) => new UserPermissionDTO { Id = m.Id, Pid = m.ParentId, Text = m.MenuName, Actions = Actions(a.Auth) }).ToList());
        }

        /// <summary>
        /// Replaces rather than merges: every row of the role is deleted first, so an empty list
        /// leaves the role with no permissions.
        /// </summary>
        public WebResponseContent SavePermission(List<UserPermissionDTO> userPermissions, int roleId)
        {
            Db.Deleteable(Db.Queryable<Sys_RoleAuth>().Where(a => a.RoleId == roleId).ToList()).ExecuteCommand();
            // Null Actions are stored as an empty string, which Actions later reads back as an
            // empty list.
            Db.Insertable(userPermissions.Select(p => new Sys_RoleAuth { RoleId = roleId, MenuId = p.Id, AuthValue = string.Join(",", p.Actions ?? new List<string>()) }).ToList()).ExecuteCommand();
            return WebResponseContent.Instance.OK("保存成功");
        }
    }

    public interface ISys_MenuService : IService<Sys_Menu>
    {
        WebResponseContent GetCurrentMenuActionList();
        WebResponseContent GetCurrentMenuPhoneActionList();
        WebResponseContent GetMenu();
        WebResponseContent GetTreeItem(int menuId);
        WebResponseContent Save(Sys_Menu menu);
    }

    public class Sys_MenuService : ServiceBase<Sys_Menu>, ISys_MenuService
    {
        private readonly IMapper _mapper;

        public Sys_MenuService(IMapper mapper)
        {
            _mapper = mapper;
        }

        public WebResponseContent GetCurrentMenuActionList() => GetMenuActionList(0);

        public WebResponseContent GetCurrentMenuPhoneActionList() => GetMenuActionList(1);

        /// <summary>
        /// menuType 0 serves the current user's standard menus and 1 their phone menus; only menus
        /// of that type are returned, even if the role has rights on others.
        /// </summary>
        private WebResponseContent GetMenuActionList(int menuType)
        {
            var user = App.User;
            var menus = Db.Queryable<Sys_Menu>().Where(m => m.MenuType == menuType).ToList();
            var auths = user.IsSuperAdmin
                ? menus.ToDictionary(m => m.Id, m => m.Auth)
                : Db.Queryable<Sys_RoleAuth>().Where(a => a.RoleId == user.RoleId).ToList().ToDictionary(a => a.MenuId, a => a.AuthValue);
            // Menus with no entry in auths are left out, so a non-admin sees only menus their role
            // holds rows for.
            return WebResponseContent.Instance.OK(null, menus.Where(m => auths.ContainsKey(m.Id)).Select(m =>
            {
                var dto = _mapper.Map<MenuDTO>(m);
                dto.Permission = Sys_RoleService.Actions(auths[m.Id]);
                return dto;
            }).ToList());
        }

        public WebResponseContent GetMenu() => WebResponseContent.Instance.OK(null, Db.Queryable<Sys_Menu>().ToList());

        public WebResponseContent GetTreeItem(int menuId) => WebResponseContent.Instance.OK(null, Db.Queryable<Sys_Menu>().Where(m => m.ParentId == menuId).ToList());

        public WebResponseContent Save(Sys_Menu menu)
        {
            // Id 0 marks a new menu; the generated identity is copied back so the returned menu
            // carries it.
            if (menu.Id == 0)
                menu.Id = Db.Insertable(menu).ExecuteReturnIdentity();
            else
                Db.Updateable(menu).ExecuteCommand();
            return WebResponseContent.Instance.OK("保存成功", menu);
        }
    }

    public interface ISys_DictionaryService : IService<Sys_Dictionary>
    {
        object GetVueDictionary(string[] dicNos);
    }

    public class Sys_DictionaryService : ServiceBase<Sys_Dictionary>, ISys_DictionaryService
    {
        /// <summary>
        /// Groups rows by DicNo. A requested number with no rows is simply absent from the result,
        /// and DicValue is emitted as key while DicName is emitted as value.
        /// </summary>
        public object GetVueDictionary(string[] dicNos) => Db.Queryable<Sys_Dictionary>().Where(d => dicNos.Contains(d.DicNo)).ToList()
            .GroupBy(d => d.DicNo).Select(g => new { dicNo = g.Key, data = g.Select(d => new { key = d.DicValue, value = d.DicName }) }).ToList();
    }

    public interface ISys_TenantService : IService<Sys_Tenant>
    {
        WebResponseContent InitTenantInfo(string tenantName, int tenantType);
    }

    public class Sys_TenantService : ServiceBase<Sys_Tenant>, ISys_TenantService
    {
        public WebResponseContent InitTenantInfo(string tenantName, int tenantType)
        {
            var tenant = new Sys_Tenant { TenantName = tenantName, TenantType = tenantType };
            // Inserted first because the database name is built from the generated id, e.g. id 7
            // gives WMS_Tenant7.db; the update then stores that name.
            tenant.Id = Db.Insertable(tenant).ExecuteReturnIdentity();
            tenant.DbName = $"WMS_Tenant{tenant.Id}.db";
            Db.Updateable(tenant).ExecuteCommand();
            // Opens a connection to the tenant's own database file and creates tables for the
            // entity types in the DORDEBEX_Model.Models namespace.
            SqlSugarHelper.Create($"Data Source={tenant.DbName}").CodeFirst.InitTables(SqlSugarHelper.EntityTypes("DORDEBEX_Model.Models"));
            return WebResponseContent.Instance.OK("租户初始化成功", tenant);
        }
    }

    public interface ISys_CompanyRegistrationService : IService<Sys_CompanyRegistration>
    {
        WebResponseContent RegisterCompany(RegistrationDTO registration);
    }

    public class Sys_CompanyRegistrationService : ServiceBase<Sys_CompanyRegistration>, ISys_CompanyRegistrationService
    {
        private readonly IMapper _mapper;

        public Sys_CompanyRegistrationService(IMapper mapper)
        {
            _mapper = mapper;
        }

        public WebResponseContent RegisterCompany(RegistrationDTO registration)
        {
            if (string.IsNullOrWhiteSpace(registration.CompanyName))
                return WebResponseContent.Instance.Error("公司名称不能为空");
            // Duplicate check is an exact name match; it runs only after blank names are rejected.
            if (Db.Queryable<Sys_CompanyRegistration>().Where(c => c.CompanyName == registration.CompanyName).ToList().Count > 0)
                return WebResponseContent.Instance.Error("该公司已注册");
            // The response data is the new record's identity, not the record.
            return WebResponseContent.Instance.OK("注册成功", Db.Insertable(_mapper.Map<Sys_CompanyRegistration>(registration)).ExecuteReturnIdentity());
        }
    }

    public interface ISys_TestService : IService<Sys_Test>
    {
        WebResponseContent TranTest();
    }

    public class Sys_TestService : ServiceBase<Sys_Test>, ISys_TestService
    {
        public WebResponseContent TranTest()
        {
            try
            {
                // Both rows go in one transaction: either both are committed, or any exception
                // rolls them back and its message is returned as the error.
                Db.Ado.BeginTran();
                Db.Insertable(new List<Sys_Test> { new() { Name = "事务测试1" }, new() { Name = "事务测试2" } }).ExecuteCommand();
                Db.Ado.CommitTran();
                return WebResponseContent.Instance.OK("事务提交成功");
            }
            catch (Exception ex)
            {
                Db.Ado.RollbackTran();
                return WebResponseContent.Instance.Error(ex.Message);
            }
        }
    }
}
