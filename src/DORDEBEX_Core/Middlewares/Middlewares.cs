/*
 * Extension methods that add pieces to the ASP.NET Core host: a startup banner, Swagger with a
 * supplied index page, IP rate limiting and a per-request timing log.
 */
using System.Diagnostics;
using AspNetCoreRateLimit;
using DORDEBEX_Core.Helper;
using Microsoft.AspNetCore.Builder;

namespace DORDEBEX_Core.Middlewares
{
    public static class MiddlewareSetup
    {
        /// <summary>
        /// Runs on ApplicationStarted, when app.Urls holds the bound addresses.
        /// </summary>
        public static void UseApplicationSetup(this WebApplication app) => app.Lifetime.ApplicationStarted.Register(() => ConsoleHelper.WriteSuccessLine($"CalveTo 已启动：{string.Join(", ", app.Urls)}", ConsoleColor.Green));

        public static void UseSwaggerMiddle(this IApplicationBuilder app, Func<Stream> streamHtml)
        {
            app.UseSwagger();
            app.UseSwaggerUI(c => c.IndexStream = streamHtml);
        }

        public static void UseIpLimitMiddle(this IApplicationBuilder app) => app.UseIpRateLimiting();

        public static void UseApiLogMiddleware(this IApplicationBuilder app) => app.Use(async (context, next) =>
        {
            var watch = Stopwatch.StartNew();
            // The timing spans next(), so status code and milliseconds cover every later
            // middleware. If that throws, no line is logged.
            await next();
            ConsoleHelper.WriteInfoLine($"{context.Request.Method} {context.Request.Path} {context.Response.StatusCode} {watch.ElapsedMilliseconds}ms", ConsoleColor.Gray);
        });
    }
}
