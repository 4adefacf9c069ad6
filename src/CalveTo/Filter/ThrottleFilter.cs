/*
 * Action filter that refuses a repeat call of the same action with the same arguments within a set
 * number of seconds. The key joins the action display name with a string built from the arguments.
 * A static dictionary shared by all instances holds each key's last run time, and a call that
 * comes too early gets an OK result carrying an error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using DORDEBEX_Core;
public class ThrottleFilter : IAsyncActionFilter
{
    private readonly int _intervalInSeconds;

    public ThrottleFilter(int intervalInSeconds)
    {
        _intervalInSeconds = intervalInSeconds;
    }

    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        var actionName = context.ActionDescriptor.DisplayName;
        var parameterString = GenerateParameterString(context.ActionArguments);
        var key = $"{actionName}_{parameterString}";

        // Example with an interval of 5: a call at 10:00:00 stores its time. A repeat at 10:00:03
        // is 3 seconds on and is refused without moving the stored time; one at 10:00:06 passes.
        if (_lastExecutionTimes.TryGetValue(key, out var lastExecutionTime))
        {
            var elapsedTime = DateTime.Now - lastExecutionTime;
            if (elapsedTime.TotalSeconds < _intervalInSeconds)
            {
                context.Result = new OkObjectResult(new WebResponseContent().Error("请求过于频繁，请稍后再试"));
                return;
            }
        }

        // The time is stored before the action runs, so the window starts at the attempt whatever
        // the action then does.
        _lastExecutionTimes[key] = DateTime.Now;
        await next();
    }

    /// <summary>
    /// Null or empty arguments give an empty string, so the key is just the action name followed by
    /// an underscore.
    /// </summary>
    private string GenerateParameterString(IDictionary<string, object> arguments)
    {
        if (arguments == null || arguments.Count == 0)
        {
            return "";
        }

        var parameters = new List<string>();
        foreach (var argument in arguments)
        {
            var paramName = argument.Key;
            var paramValue = argument.Value;

            // 判断参数值的类型，根据实际情况生成字符串表达式
            string paramString;
            if (paramValue == null)
            {
                paramString = "null";
            }
            else if (IsSimpleType(paramValue.GetType()))
            {
                // Primitives, string and decimal are written with ToString.
                paramString = paramValue.ToString();
            }
            else
            {
                // 对于复杂类型的参数，可以使用某种序列化方式进行转换
                paramString = System.Text.Json.JsonSerializer.Serialize(paramValue);
            }

            parameters.Add($"{paramName}={paramString}");
        }

        return string.Join("&", parameters);
    }

    private bool IsSimpleType(Type type)
    {
        // DateTime, Guid, enums and other non-primitive types are not simple here, so they fall
        // through to JSON serialization.
        return type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
    }

    /// <summary>
    /// Static, so throttle times are shared across all requests and filter instances for the life
    /// of the process.
    /// </summary>
    private static readonly ConcurrentDictionary<string, DateTime> _lastExecutionTimes = new ConcurrentDictionary<string, DateTime>();
}
