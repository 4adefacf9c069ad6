/*
 * Forwards tray-cell and whole-tray unbinding requests to IUnbindService, binding each JSON body
 * to its own DTO and returning the service's untyped task result without awaiting it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using DORDEBEX_DTO;
using DORDEBEX_IStoragIntegrationServices;

namespace CalveTo.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class UnbindController : Controller
    {
        #region
        /// <summary>
        /// Set once by the constructor and shared by both unbinding actions.
        /// </summary>
        private readonly IUnbindService _unBindService;
        public UnbindController(IUnbindService  unBindService)
        {
            _unBindService = unBindService;
        }
        #endregion

        [HttpPost("TrayCellUnbind")]
        public Task<object> TrayCellUnbindAsync([FromBody] TrayCellUnbindDto input)
        {
            return _unBindService.TrayCellUnbindAsync(input);
        }

        [HttpPost("TrayUnbind")]
        public Task<object> TrayUnbindAsync([FromBody] TrayUnbindDto input)
        {
            return _unBindService.TrayUnbindAsync(input);
        }
    }
}
