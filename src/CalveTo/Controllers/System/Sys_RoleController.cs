/*
 * Serves role data under api/Sys_Role: the child roles of the current user's role, permission
 * trees for the current login or a given role, and saving a role's permissions. The current user
 * is read from App.User, and every result goes back wrapped in Json.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_DTO;
using DORDEBEX_DTO.System;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;
using DORDEBEX_Model.Models.System;

namespace CalveTo.Controllers
{
    [Route("api/Sys_Role")]
    [ApiController]
    public class Sys_RoleController : ApiBaseController<ISys_RoleService, Sys_Role>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_RoleController(ISys_RoleService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpPost]
        [Route("getUserChildRoles")]
        public IActionResult GetUserChildRoles()
        {
            // The starting role is always the current user's role; the request supplies no role
            // id.
            int roleId = App.User.RoleId;
            var list = Service.GetAllChildren(roleId);

            // Super administrators get the child list exactly as the service returns it.
            if (App.User.IsSuperAdmin)
            {
                return Json(WebResponseContent.Instance.OK(null, list));
            }

            // For other users, entries whose Id equals their own role are copied with ParentId 0,
            // making them roots. With roleId 5 and an entry {Id 5, ParentId 2}, a copy {Id 5,
            // ParentId 0} with the same RoleName is added; if no entry has Id 5, nothing is added.
            var curRoleNode = list.Where(x => x.Id == roleId).Select(s => new RoleNodes()
            {
                Id = s.Id,
                ParentId = 0,
                RoleName = s.RoleName
            }).ToList();
            // ToList builds the copies before AddRange; appending to list while the Where query
            // was still enumerating it would throw.
            list.AddRange(curRoleNode);
            return Json(WebResponseContent.Instance.OK(null, list));
        }

        /// <summary>
        /// 用于查询当前登录的权限树
        /// </summary>
        [HttpPost]
        [Route("getCurrentTreePermission")]
        public IActionResult GetCurrentTreePermission()
        {
            return Json(Service.GetCurrentTreePermission());
        }

        /// <summary>
        /// 用于查询指定ID的角色权限
        /// </summary>
        [HttpPost]
        [Route("getUserTreePermission")]
        public IActionResult GetUserTreePermission(int roleId)
        {
            // roleId comes from the query string and picks whose permissions are returned.
            return Json(Service.GetUserTreePermission(roleId));
        }

        /// <summary>
        /// 保存角色权限
        /// </summary>
        /// <param name="userPermissions">要保存的权限</param>
        /// <param name="roleId">要保存权限的角色Id</param>
        /// <returns></returns>
        [HttpPost]
        [Route("savePermission")]
        public IActionResult SavePermission([FromBody] List<UserPermissionDTO> userPermissions, int roleId)
        {
            // The permissions arrive as a JSON array in the body, while roleId comes from the
            // query string.
            return Json(Service.SavePermission(userPermissions, roleId));
        }
    }
}
