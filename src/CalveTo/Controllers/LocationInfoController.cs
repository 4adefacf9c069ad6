/*
 * Serves storage-location records at api/LocationInfo through the generic ApiBaseController
 * actions. It adds two POST actions, one creating a location from coordinates and one resetting a
 * location by its id, and both hand the work to ILocationInfoService.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers
{

    [Route("api/LocationInfo")]
    [ApiController]
    public class LocationInfoController : ApiBaseController<ILocationInfoService, DtLocationInfo>
    {

        public LocationInfoController(ILocationInfoService service) : base(service)
        {

        }
        /// <summary>
        /// 创建货位
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("CreateLocation")]
        public WebResponseContent CreateLocation(int x, int y, int z, int locType, int areaId)
        {
            // The coordinates, location type and area id arrive as separate simple parameters and
            // are passed unchanged; the service decides validity and builds the response.
            return Service.CreateLocation(x, y, z, locType, areaId);
        }
        /// <summary>
        /// 初始化解绑
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("initializeLocation")]
        public async Task<WebResponseContent> initializeLocation(int locationID)
        {
            return await Service.initializeLocation(locationID);
        }
    }
}
