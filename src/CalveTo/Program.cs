using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.NewtonsoftJson;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SimpleRedis;
using System.Reflection;
using System.Text;
using DORDEBEX_Cache;
using DORDEBEX_Core;
using DORDEBEX_Core.Authorization;
using DORDEBEX_Core.Core;
using DORDEBEX_Core.Extensions;
using DORDEBEX_Core.Filter;
using DORDEBEX_Core.Helper;
using DORDEBEX_Core.Middlewares;
using DORDEBEX_DTO.Order;
using DORDEBEX_StorageTaskServices;
using CalveTo.Filter;
using ConfigurationBinder = Microsoft.Extensions.Configuration.ConfigurationBinder;

internal class Program
{
    private static async Task Main(string[] args)
    {
        var builder = Microsoft.AspNetCore.Builder.WebApplication.CreateBuilder(args);



        //Autofac , 在第三方容器的注册, 注意这样会替换依赖注入管理对象, 如果有使用第三方IOC 容器不要增加这段代码,以免发生依赖注入失败的情况
        builder.Host
                .UseServiceProviderFactory(new AutofacServiceProviderFactory())
                .ConfigureContainer<ContainerBuilder>(t =>
                {
                    // AutofacModuleRegister supplies the service registrations, and the second
                    // module adds controller property injection.
                    t.RegisterModule(new AutofacModuleRegister());
                    t.RegisterModule<AutofacPropertityModuleReg>();
                })
                .ConfigureAppConfiguration((hostingContext, config) =>
                {
                    //强制让CreateDefaultBuilder 会加载 appsettings.json 、开发/生产、 User Secrets 和环境变量的默认值
                    InternalApp.ConfigureApplication(hostingContext.Configuration);
                    //不要加载默认的appsettings.json 文件
                    config.Sources.Clear();
                    // Sources are cleared first, so this file, optional and not reloaded, is the
                    // only configuration source left here.
                    config.AddJsonFile("appsettings.json", true, false);
                    
                });
        // ConfigureApplication runs again after Build, with the app instance.
        InternalApp.ConfigureApplication(builder);
        //装载配置
        builder.Services.AddSingleton(new AppSettings(builder.Configuration));
        builder.Services.AddAllOptionRegister();
        builder.Services.AddMemoryCacheSetup();
        builder.Services.AddSqlsugarSetup();
        builder.Services.AddInitializationHostServiceSetup();
        builder.Services.AddDbSetup();
        builder.Services.AddAutoMapperSetup();
        builder.Services.AddCorsSetup();
        builder.Services.AddMiniProfilerSetup();
        builder.Services.AddSwaggerSetup();
        builder.Services.AddJobSetup();
        builder.Services.AddHttpContextSetup();
        // ApiAuthorizeFilter runs as a global filter on every MVC action.
        builder.Services.AddMvc(options =>
        {
            //【授权】
            options.Filters.Add(typeof(ApiAuthorizeFilter));
        });
        builder.Services.AddAuthorizationSetup();
        builder.Services.AddIpPolicyRateLimitSetup(builder.Configuration);
        builder.Services.AddScoped<UseServiceDIAttribute>();
        builder.Services.AddSession();
        builder.Services.AddHttpClient();




        //注册控制器 ,而不是使用WebApplication.CreateBuilder的AddControllers
        builder.Services.AddControllers(options =>
        {
            // GlobalExceptionsFilter applies to every controller action.
            options.Filters.Add(typeof(GlobalExceptionsFilter));
        })//全局配置Json序列化处理
        .AddNewtonsoftJson(options =>
        {
            //序列化循环引用
            options.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            //设置时间格式
            options.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            // The camel-case resolver above also rewrites dictionary keys, e.g. "AreaA" becomes
            // "areaA". Dates use this pattern with no offset.
            options.SerializerSettings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            options.SerializerSettings.NullValueHandling = NullValueHandling.Include;
            // DateTime values are converted to local time when serialized.
            options.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Local;
            // Enums are written as their names instead of numbers.
            options.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        });


        // ServiceBasedControllerActivator, set below, resolves controllers from the container,
        // which the property injection module depends on.
        builder.Services.AddEndpointsApiExplorer();
        //解决服务激活的问题
        builder.Services.Replace(ServiceDescriptor.Transient<IControllerActivator, ServiceBasedControllerActivator>());

        //dotnet run 启动错误，可以使用强制加载 VC 运行库 解决乱码问题
        //https://learn.microsoft.com/zh-CN/dotnet/standard/base-types/code-pages-and-encodings#more-about-encodings
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        //全局Swagger描述信息配置
        builder.Services.AddSwaggerGen(c =>
        {
            //swagger接口描述
            var basePath = Assembly.GetExecutingAssembly().GetName().Name! + ".xml";
            var xmlPath = Path.Combine(AppContext.BaseDirectory, basePath);
            // The XML file is optional; without it, Swagger simply shows no descriptions.
            if (File.Exists(xmlPath))
            {
                c.IncludeXmlComments(xmlPath, false);
            }
        });
        builder.Services.AddHostedService<MyBackgroundService>();

        //redis缓存
        builder.Services.AddConfigurableOptions<CacheSettingsOptions>();
        // The CacheSettings section must exist, otherwise this is null and the next line throws.
        var cacheSettings = AppSettings.Configuration.GetSection("CacheSettings").Get<CacheSettingsOptions>();
        //判断是否注册缓存
        if (cacheSettings.UseRedis)
        {
            // Address "cache:6379" and Db 2 give "server=cache:6379;db=2".
            string connectionString = $"server={cacheSettings.RedisSettings.Address};db={cacheSettings.RedisSettings.Db}";
            builder.Services.AddSimpleRedis(connectionString);
            builder.Services.AddScoped<ISimpleCacheService, RedisCacheService>();
        }
        else
        {
            builder.Services.AddScoped<ISimpleCacheService, MemoryCacheService>();
        }


        var app = builder.Build();
        // This check only prints a line at startup; it never stops the app.
        using (var scope = app.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var redisService = services.GetService<ISimpleCacheService>();
            if (redisService == null)
            {
                ConsoleHelper.WriteErrorLine("Redis 服务未成功注册", ConsoleColor.Red);
            }
            else
            {
                ConsoleHelper.WriteSuccessLine("Redis 服务已成功注册", ConsoleColor.Green);
            }
        }



        //配置mini profiler
        //profiler资源请求地址 /profiler/results
        app.UseMiniProfiler();
        InternalApp.ConfigureApplication(app);
        //配置基础功能
        app.UseApplicationSetup();
        // session中间件
        app.UseSession();

        //配置Swagger中间件
        app.UseSwaggerMiddle(() => Assembly.GetExecutingAssembly().GetManifestResourceStream("CalveTo.index.html"));
        //配置IP限流中间件
        app.UseIpLimitMiddle();
        app.UseApiLogMiddleware();
        //配置Cors请求
        app.UseCors(AppSettings.app(new string[] { "Cors", "PolicyName" }));



        app.UseStaticFiles();
        app.UseCookiePolicy();
        app.UseStatusCodePages();
        // Routing must come before authentication and authorization, and MapControllers after
        // them, for endpoint authorization to apply.
        app.UseRouting();
        //授权认证
        app.UseAuthentication();
        app.UseAuthorization();
        app.MapControllers();
        CacheSettingsOptions cacheOptions = App.GetOptions<CacheSettingsOptions>();
        // Runs before Run starts serving, so the cache is filled before the first request.
        if (cacheOptions.UseRedis && cacheOptions.RedisSettings.ClearRedis)
        {
            ISimpleCacheService redis = app.Services.CreateScope().ServiceProvider.GetService<DORDEBEX_Cache.ISimpleCacheService>();
            // Existing keys under CalveTo: are removed before reloading.
            redis.DelByPattern("CalveTo:");
            ConsoleHelper.WriteInfoLine("正在缓存库存信息", ConsoleColor.White);
            // Only rows whose location has LocationStatus 2 are cached; first-layer includes load
            // LocationInfo and StockInfoDetails.
            var stockInfoList = await SqlSugarHelper.DbWMS.Queryable<DORDEBEX_Model.Models.DtStockInfo>().Where(x => x.LocationInfo.LocationStatus == 2).IncludesAllFirstLayer().ToListAsync();
            foreach (var item in stockInfoList)
            {
                // Keeps only the first detail, so every cached stock row must have at least one
                // detail.
                item.StockInfoDetails = new List<DORDEBEX_Model.Models.DtStockInfoDetail>() { item.StockInfoDetails[0] };
                // PalletCode is the hash field, so a later row with the same pallet code
                // overwrites an earlier one.
                redis.HashAdd<DORDEBEX_Model.Models.DtStockInfo>("CalveTo:DtStockInfo", item.PalletCode, item);
            }
            ConsoleHelper.WriteInfoLine("缓存库存信息完成", ConsoleColor.White);
        }

        app.Run();
    }

}
