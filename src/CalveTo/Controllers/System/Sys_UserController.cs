/*
 * Serves user account actions under api/Sys_User: anonymous login, the current user's information,
 * password changes, profile updates, a verification image and a token parsing endpoint. Most
 * actions pass their bound values straight to ISys_UserService and wrap the result in Json; the
 * verification image and token actions build their responses here.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core.Extensions;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_Core.Options;
using DORDEBEX_Core.Utilities;
using DORDEBEX_Core.Authorization;
using DORDEBEX_Model;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Sys_User")]
    [ApiController]
    public class Sys_UserController : ApiBaseController<ISys_UserService, Sys_User>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_UserController(ISys_UserService userService, IHttpContextAccessor httpContextAccessor) : base(userService)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 后台用户名密码登录
        /// </summary>
        /// <param name="loginInfo">loginInfo</param>
        [HttpPost]
        [Route("login")]
        [AllowAnonymous]//允许匿名访问
        public IActionResult Login([FromBody] LoginInfo loginInfo)
        {
            // The credentials arrive as a JSON body bound to LoginInfo; the service's result is
            // returned through Json.
            return Json(Service.Login(loginInfo));
        }

        /// <summary>
        /// 获取当前用户基础信息
        /// </summary>
        [HttpPost]
        [Route("getCurrentUserInfo")]
        public WebResponseContent GetCurrentUser()
        {
            // The service identifies the user from the current request, so no parameters are
            // passed.
            return Service.GetCurrentUserInfo();
        }

        /// <summary>
        /// 正在使用用户修改自身密码
        /// </summary>
        [HttpPost]
        [Route("modifyPwd")]
        public IActionResult ModifyPwd(string oldPwd, string newPwd)
        {
            // oldPwd and newPwd have no binding attribute and are read from the query string.
            return Json(Service.ModifyPwd(oldPwd, newPwd));
        }

        /// <summary>
        /// 直接根据用户Id修改该用户的密码
        /// </summary>
        [HttpPost]
        [Route("modifyUserPwd")]
        public IActionResult ModifyUserPwd(string password, string userName)
        {
            // Unlike modifyPwd, no old password is passed; the target account is chosen by
            // userName, and both values come from the query string.
            return Json(Service.ModifyUserPwd(password, userName));
        }

        /// <summary>
        /// 自行修改用户的信息
        /// </summary>
        [HttpPost]
        [Route("UpdateInfo")]
        public IActionResult UpdateInfo(int user_Id, string roleName, string userName, string userTrueName, string address, int gender, string remark)
        {
            // All seven values come from the query string; missing user_Id or gender bind as 0.
            return Json(Service.UpdateInfo(user_Id, roleName, userName, userTrueName, address, gender, remark));
        }

        /// <summary>
        /// 用于做验证码识别的标识
        /// </summary>
        [HttpGet]
        [Route("getVierificationCode")]
        [AllowAnonymous]//允许匿名访问
        public IActionResult GetVierificationCode()
        {
            string code = "1234";
            // The response holds base64Str, the image CreateBase64Imgage builds from code, and
            // uuidStr, a new GUID made on each call.
            return Json(new
            {
                base64Str = code.CreateBase64Imgage(),
                uuidStr = System.Guid.NewGuid()
            });
        }

        /// <summary>
        /// for test
        /// </summary>
        [HttpGet]
        [Route("SerializeJwt")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent SerializeJwt(string code)
        {
            // The result of JwtHelper.SerializeJwt goes into the data part of an OK response with
            // no message.
            return WebResponseContent.Instance.OK(null, JwtHelper.SerializeJwt(code));
        }
    }
}
