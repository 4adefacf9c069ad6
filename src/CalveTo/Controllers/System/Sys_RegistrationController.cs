/*
 * Handles company registration under api/Sys_Registration on top of the base controller for
 * Sys_CompanyRegistration, adding one anonymous endpoint that passes a RegistrationDTO to the
 * registration service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_Core.Configuration;
using DORDEBEX_DTO;
using DORDEBEX_DTO.System;
using DORDEBEX_IServices;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class Sys_RegistrationController : ApiBaseController<ISys_CompanyRegistrationService, Sys_CompanyRegistration>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public Sys_RegistrationController(ISys_CompanyRegistrationService service, IHttpContextAccessor httpContextAccessor) : base(service)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpPost]
        [Route("RegisterCompany")]
        [AllowAnonymous]//允许匿名访问
        public WebResponseContent RegisterCompany([FromBody] RegistrationDTO registration)
        {
            // The JSON body is bound to RegistrationDTO, and the service's WebResponseContent is
            // returned directly without a Json wrapper.
            return Service.RegisterCompany(registration);
        }
    }
}
