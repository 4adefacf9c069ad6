/*
 * MVC filters that reject unauthenticated requests with 401 and turn unhandled action exceptions
 * into the shared JSON response envelope.
 */
using DORDEBEX_Core.Helper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace DORDEBEX_Core.Filter
{
    public class ApiAuthorizeFilter : IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            // Endpoints marked anonymous and requests already authenticated by the bearer handler
            // pass through; anything else is short-circuited with a WebResponseContent error body.
            if (context.ActionDescriptor.EndpointMetadata.OfType<IAllowAnonymous>().Any() || context.HttpContext.User.Identity?.IsAuthenticated == true)
                return;
            context.Result = new JsonResult(WebResponseContent.Instance.Error("未登录或登录已过期")) { StatusCode = StatusCodes.Status401Unauthorized };
        }
    }

    public class GlobalExceptionsFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            ConsoleHelper.WriteErrorLine(context.Exception.ToString(), ConsoleColor.Red);
            // Replies with HTTP 200, Status false and only the exception message; the full stack
            // trace goes to the console alone.
            context.Result = new JsonResult(WebResponseContent.Instance.Error(context.Exception.Message));
            // Marking the exception handled stops it from reaching later exception handling.
            context.ExceptionHandled = true;
        }
    }

    public class UseServiceDIAttribute : ActionFilterAttribute
    {
    }
}
