/*
 * Gives process-wide static access to configuration, the root service provider and the current
 * request's user. It also holds the JSON response envelope, the paging types and a generic CRUD
 * base that the services build on. Configuration and RootServices stay null until the
 * InternalApp.ConfigureApplication overloads assign them, so those calls must come before any
 * reader. ServiceBase chooses one of two SqlSugarHelper connections from the entity's namespace
 * and wraps each result in a new WebResponseContent. App.User builds a fresh UserInfo from the
 * request's claims on every read.
 */
using DORDEBEX_Core.Configuration;
using DORDEBEX_Core.Helper;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SqlSugar;

namespace DORDEBEX_Core
{
    public static class App
    {
        /// <summary>
        /// HttpContextAccessor keeps the current context in async-local storage shared by all
        /// instances, so this private one sees the request's HttpContext once
        /// AddHttpContextAccessor has been registered, as AddHttpContextSetup does.
        /// </summary>
        private static readonly HttpContextAccessor Accessor = new();

        public static IConfiguration Configuration { get; internal set; }
        public static IServiceProvider RootServices { get; internal set; }

        public static UserInfo User
        {
            get
            {
                var principal = Accessor.HttpContext?.User;
                // A missing claim, no active request or non-numeric text all give 0; with no
                // HttpContext the result is UserId 0, RoleId 0 and UserName null.
                int Claim(string type) => int.TryParse(principal?.FindFirst(type)?.Value, out var value) ? value : 0;
                return new UserInfo { UserId = Claim("Uid"), UserName = principal?.FindFirst("UserName")?.Value, RoleId = Claim("RoleId") };
            }
        }

        /// <summary>
        /// Resolves from the root provider, not a request scope; with mustBuild true a missing
        /// registration throws, and with false it returns null.
        /// </summary>
        public static T GetService<T>(bool mustBuild = true) where T : class => mustBuild ? RootServices.GetRequiredService<T>() : RootServices.GetService<T>();

        /// <summary>
        /// Options classes registered by AddConfigurableOptions are bound from the section named
        /// after the type without its Options suffix.
        /// </summary>
        public static T GetOptions<T>() where T : class => RootServices.GetRequiredService<IOptions<T>>().Value;
    }

    public class AppSettings
    {
        /// <summary>
        /// Static but assigned only by the constructor, so app() fails until some AppSettings
        /// instance has been created.
        /// </summary>
        public static IConfiguration Configuration { get; private set; }

        public AppSettings(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Joins the parts with ':' to form the configuration path, e.g. app("Jwt", "Key") reads
        /// "Jwt:Key"; a missing key yields null.
        /// </summary>
        public static string app(params string[] sections) => Configuration[string.Join(":", sections)];
    }

    public class WebResponseContent
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        /// <summary>
        /// Each access creates a new object, so no two responses share state; OK or Error then
        /// fills it and returns it for chaining.
        /// </summary>
        public static WebResponseContent Instance => new();

        public WebResponseContent OK(string message = null, object data = null)
        {
            Status = true;
            Message = message;
            Data = data;
            return this;
        }

        /// <summary>
        /// Leaves Data unchanged, which is null on an instance taken from Instance.
        /// </summary>
        public WebResponseContent Error(string message)
        {
            Status = false;
            Message = message;
            return this;
        }
    }

    /// <summary>
    /// Defaults to page 1 with 30 rows per page.
    /// </summary>
    public class PageDataOptions
    {
        public int Page { get; set; } = 1;
        public int Rows { get; set; } = 30;
    }

    public class PageGridData<T>
    {
        public int Total { get; set; }
        public List<T> Rows { get; set; }
    }

    public class SaveModel
    {
        public Dictionary<string, object> MainData { get; set; }
        public List<Dictionary<string, object>> DetailData { get; set; }
    }

    public interface IService<T> where T : class, new()
    {
        PageGridData<T> GetPageData(PageDataOptions options);
        WebResponseContent AddData(T entity);
        WebResponseContent UpdateData(T entity);
        WebResponseContent DeleteData(object[] keys);
    }

    public class ServiceBase<T> : IService<T> where T : class, new()
    {
        /// <summary>
        /// WCS 实体在 WCS 库，其余在 WMS 库
        /// </summary>
        protected SqlSugarScope Db => typeof(T).Namespace.StartsWith("DORDEBEXWCS") ? SqlSugarHelper.DbWCS : SqlSugarHelper.DbWMS;

        /// <summary>
        /// Loads every row of T and then counts and pages in memory: Page 2 with Rows 30 skips 30
        /// and takes the next 30. A Page of 0 or less gives a negative count, which Skip treats as
        /// zero.
        /// </summary>
        public PageGridData<T> GetPageData(PageDataOptions options)
        {
            var rows = Db.Queryable<T>().ToList();
            return new PageGridData<T> { Total = rows.Count, Rows = rows.Skip((options.Page - 1) * options.Rows).Take(options.Rows).ToList() };
        }

        /// <summary>
        /// Virtual so a subclass can change the entity first, as Sys_UserService does when it
        /// hashes the password; Data is the identity value returned by the insert.
        /// </summary>
        public virtual WebResponseContent AddData(T entity) => WebResponseContent.Instance.OK("添加成功", Db.Insertable(entity).ExecuteReturnIdentity());

        /// <summary>
        /// Returns Error "数据不存在" when the update affected no rows.
        /// </summary>
        public WebResponseContent UpdateData(T entity) => Db.Updateable(entity).ExecuteCommand() > 0 ? WebResponseContent.Instance.OK("修改成功") : WebResponseContent.Instance.Error("数据不存在");

        /// <summary>
        /// Always reports success; Data holds the deleted row count, which is 0 when no key
        /// matched.
        /// </summary>
        public WebResponseContent DeleteData(object[] keys) => WebResponseContent.Instance.OK("删除成功", Db.Deleteable<T>().In(keys).ExecuteCommand());
    }
}

namespace DORDEBEX_Core.Configuration
{
    public class UserInfo
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int RoleId { get; set; }
        /// <summary>
        /// RoleId 1 is treated as super admin, and the startup seeder gives the admin user that
        /// role id.
        /// </summary>
        public bool IsSuperAdmin => RoleId == 1;
    }
}

namespace DORDEBEX_Core.Options
{
    /// <summary>
    /// Marker interface: AddAllOptionRegister binds every class that implements it to a
    /// configuration section.
    /// </summary>
    public interface IConfigurableOptions
    {
    }
}

namespace DORDEBEX_Core.Core
{
    public static class InternalApp
    {
        /// <summary>
        /// The IConfiguration and WebApplicationBuilder overloads set Configuration during startup;
        /// the WebApplication overload sets RootServices after the app is built, so GetService and
        /// GetOptions work only after that call.
        /// </summary>
        public static void ConfigureApplication(IConfiguration configuration) => App.Configuration = configuration;

        public static void ConfigureApplication(Microsoft.AspNetCore.Builder.WebApplicationBuilder builder) => App.Configuration = builder.Configuration;

        public static void ConfigureApplication(Microsoft.AspNetCore.Builder.WebApplication app) => App.RootServices = app.Services;
    }
}
