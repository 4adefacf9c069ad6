/*
 * Serves menu data for the current user and edits to menu entries under api/Menu. Read actions
 * wrap the service result in Json; saving first checks that the current user is a super
 * administrator.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/Menu")]
    [ApiController]
    public class Sys_MenuController : ApiBaseController<ISys_MenuService, Sys_Menu>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_MenuController(ISys_MenuService menuService, IHttpContextAccessor httpContextAccessor) : base(menuService)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 1、获取当前用户菜单的树目录
        /// 2、AngularJs 前台框架只能Post
        /// </summary>
        [HttpGet, HttpPost]
        [Route("getTreeMenu")]
        public IActionResult GetTreeMenu()
        {
            // Accepts GET as well as POST; the service works out the tree from the current user,
            // so the request carries no parameters.
            return Json(Service.GetCurrentMenuActionList());
        }

        [HttpGet, HttpPost]
        [Route("getTreePhoneMenu")]
        public IActionResult GetTreePhoneMenu()
        {
            // Same pattern as getTreeMenu, but returns the list from the service's phone-menu
            // variant.
            return Json(Service.GetCurrentMenuPhoneActionList());
        }

        /// <summary>
        /// 重写是为了将返回类型变成ActionResult
        /// </summary>
        [HttpPost]
        [Route("getMenu")]
        public IActionResult GetMenu()
        {
            // POST only, unlike the two tree-menu actions above.
            return Json(Service.GetMenu());
        }

        /// <summary>
        /// EasyUi Tree加载方式 获取子菜单列表
        /// </summary>
        /// <param name="menuId">菜单Id</param>
        /// <returns></returns>
        [HttpPost]
        [Route("getTreeItem")]
        public async Task<IActionResult> GetTreeItem(int menuId)
        {
            // menuId is read from the query string, for example getTreeItem?menuId=12.
            return Json(Service.GetTreeItem(menuId)); ;
        }

        [HttpPost]
        [Route("save")]
        public ActionResult Save([FromBody] Sys_Menu menu)
        {
            // Only super administrators reach Service.Save; for anyone else the menu is not saved.
            if (App.User.IsSuperAdmin)
                return Json(Service.Save(menu));

            // Non-administrators get an error response whose message says only a super
            // administrator may modify the data.
            return Json(WebResponseContent.Instance.Error("仅限超级管理员修改数据"));
        }
    }
}
