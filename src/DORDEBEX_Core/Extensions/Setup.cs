/*
 * Collects the startup extension methods: reflection-based options binding, two SqlSugar
 * connections with code-first tables, CORS, Swagger with a bearer scheme, MiniProfiler, in-memory
 * IP rate limiting, a hosted seeder and a text-to-PNG helper. These read App.Configuration, so
 * InternalApp.ConfigureApplication(builder) must run first. AddSqlsugarSetup must also run before
 * AddDbSetup and before any service touches SqlSugarHelper. AutofacModuleRegister wires the
 * service classes, and InitializationHostService seeds a role and an admin user when the user
 * table is empty.
 */
using System.Reflection;
using Autofac;
using AspNetCoreRateLimit;
using DORDEBEX_Core.Helper;
using DORDEBEX_Core.Options;
using DORDEBEX_Core.Utilities;
using DORDEBEX_Model.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.OpenApi;
using SkiaSharp;

namespace DORDEBEX_Core.Extensions
{
    public static class SetupExtensions
    {
        public static void AddAllOptionRegister(this IServiceCollection services)
        {
            // Fetches the generic method by name so it can be closed over each discovered options
            // type at runtime.
            var register = typeof(SetupExtensions).GetMethod(nameof(AddConfigurableOptions));
            // Scans only the assembly that defines IConfigurableOptions; option classes in other
            // assemblies are not bound.
            foreach (var type in typeof(IConfigurableOptions).Assembly.GetTypes().Where(t => t.IsClass && typeof(IConfigurableOptions).IsAssignableFrom(t)))
                register.MakeGenericMethod(type).Invoke(null, new object[] { services });
        }

        public static void AddConfigurableOptions<T>(this IServiceCollection services) where T : class, IConfigurableOptions
            => services.Configure<T>(App.Configuration.GetSection(typeof(T).Name[..^"Options".Length]));

        public static void AddMemoryCacheSetup(this IServiceCollection services) => services.AddMemoryCache();

        public static void AddSqlsugarSetup(this IServiceCollection services)
        {
            // Assigns the static connections that ServiceBase.Db and the seeder read; both are
            // null until this runs.
            SqlSugarHelper.DbWMS = SqlSugarHelper.Create(App.Configuration.GetConnectionString("WMS"));
            SqlSugarHelper.DbWCS = SqlSugarHelper.Create(App.Configuration.GetConnectionString("WCS"));
        }

        public static void AddDbSetup(this IServiceCollection services)
        {
            // Creates or updates tables for the types that SqlSugarHelper.EntityTypes returns for
            // each namespace, putting WMS models on the WMS connection and WCS models on the WCS
            // connection.
            SqlSugarHelper.DbWMS.CodeFirst.InitTables(SqlSugarHelper.EntityTypes("DORDEBEX_Model.Models"));
            SqlSugarHelper.DbWCS.CodeFirst.InitTables(SqlSugarHelper.EntityTypes("DORDEBEXWCS_Model.Models"));
        }

        public static void AddInitializationHostServiceSetup(this IServiceCollection services) => services.AddHostedService<InitializationHostService>();

        public static void AddCorsSetup(this IServiceCollection services) => services.AddCors(options =>
            options.AddPolicy(App.Configuration["Cors:PolicyName"], policy => policy.WithOrigins(App.Configuration["Cors:IPs"].Split(',')).AllowAnyHeader().AllowAnyMethod()));

        public static void AddMiniProfilerSetup(this IServiceCollection services) => services.AddMiniProfiler(options => options.RouteBasePath = "/profiler");

        public static void AddSwaggerSetup(this IServiceCollection services) => services.AddSwaggerGen(c =>
        {
            c.SwaggerDoc("v1", new OpenApiInfo { Title = "CalveTo", Version = "v1" });
            // Declares an HTTP bearer scheme and requires it on every operation, so Swagger UI
            // sends the token it is given.
            c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme { Type = SecuritySchemeType.Http, Scheme = "bearer", BearerFormat = "JWT" });
            c.AddSecurityRequirement(document => new OpenApiSecurityRequirement { [new OpenApiSecuritySchemeReference("Bearer", document)] = new List<string>() });
        });

        /// <summary>
        /// With Ignore, an exception in a background service is logged and the host keeps running
        /// instead of stopping.
        /// </summary>
        public static void AddJobSetup(this IServiceCollection services) => services.Configure<HostOptions>(options => options.BackgroundServiceExceptionBehavior = BackgroundServiceExceptionBehavior.Ignore);

        public static void AddHttpContextSetup(this IServiceCollection services) => services.AddHttpContextAccessor();

        public static void AddIpPolicyRateLimitSetup(this IServiceCollection services, IConfiguration configuration)
        {
            // Rules come from the IpRateLimiting section and counters are held in memory, so
            // limits apply per process.
            services.Configure<IpRateLimitOptions>(configuration.GetSection("IpRateLimiting"));
            services.AddInMemoryRateLimiting();
            services.AddSingleton<IRateLimitConfiguration, RateLimitConfiguration>();
        }

        /// <summary>
        /// Draws the text at 28 px, left-aligned from x 12 on baseline y 30, on a white 100 by 40
        /// canvas, and returns it as a base64 PNG; text wider than the canvas is cut off.
        /// </summary>
        public static string CreateBase64Imgage(this string code)
        {
            using var surface = SKSurface.Create(new SKImageInfo(100, 40));
            surface.Canvas.Clear(SKColors.White);
            using var font = new SKFont(SKTypeface.Default, 28);
            using var paint = new SKPaint { Color = SKColors.DarkBlue, IsAntialias = true };
            surface.Canvas.DrawText(code, 12, 30, SKTextAlign.Left, font, paint);
            using var png = surface.Snapshot().Encode(SKEncodedImageFormat.Png, 100);
            return Convert.ToBase64String(png.ToArray());
        }
    }

    public class AutofacModuleRegister : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Registers every type in DORDEBEX_Services whose name ends in "Service" against all
            // its interfaces, one instance per lifetime scope; hosted services are left out of
            // this registration.
            builder.RegisterAssemblyTypes(Assembly.Load("DORDEBEX_Services"))
                .Where(t => t.Name.EndsWith("Service") && !typeof(IHostedService).IsAssignableFrom(t))
                .AsImplementedInterfaces().InstancePerLifetimeScope();
        }
    }

    public class InitializationHostService : IHostedService
    {
        public Task StartAsync(CancellationToken cancellationToken)
        {
            var db = SqlSugarHelper.DbWMS;
            // Seeds only when the user table is empty, so later starts leave existing accounts
            // alone.
            if (db.Queryable<Sys_User>().ToList().Count > 0) return Task.CompletedTask;
            // The role is created only when no role has Id 1, because the seeded admin refers to
            // RoleId 1.
            if (db.Queryable<Sys_Role>().Where(r => r.Id == 1).ToList().Count == 0)
                db.Insertable(new Sys_Role { RoleName = "超级管理员" }).ExecuteCommand();
            // The password is stored in PasswordHelper hash form, the same form Login compares
            // against.
            db.Insertable(new Sys_User { UserName = "admin", UserPwd = PasswordHelper.Hash("123456"), RoleId = 1, RoleName = "超级管理员" }).ExecuteCommand();
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
