/*
 * Binds ApiBaseController to the tenant service under api/tenant and adds an anonymous GET
 * endpoint that sets up server information for a tenant from its name and a production line type
 * number.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/tenant")]
    [ApiController]
    public class Sys_TenantController : ApiBaseController<ISys_TenantService, Sys_Tenant>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_TenantController(ISys_TenantService tenantService, IHttpContextAccessor httpContextAccessor) : base(tenantService)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 初始化数据服务器的信息
        /// </summary>
        /// <param name="tenantName">公司名字全名</param>
        /// <param name="tenantType">客户所选择的生产线类型</param>
        /// <returns></returns>
        [HttpGet]
        [Route("initTenantInfo")]
        [AllowAnonymous]
        public WebResponseContent InitTenantInfo(string tenantName, int tenantType)
        {
            // Both values are read from the query string, for example
            // initTenantInfo?tenantName=Name&tenantType=1; a missing tenantType binds as 0.
            return Service.InitTenantInfo(tenantName, tenantType);
        }
    }
}
