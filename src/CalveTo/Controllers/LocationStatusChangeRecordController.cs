/*
 * Serves location status change records at api/LocationStatusChangeRecord using only the generic
 * ApiBaseController actions bound to ILocationStatusChangeRecordService and
 * DtLocationStatusChangeRecord.
 */
using Microsoft.AspNetCore.Mvc;
using DORDEBEX_Core;
using DORDEBEX_Core.BaseController;
using DORDEBEX_IStorageBasicService;
using DORDEBEX_Model.Models;

namespace CalveTo.Controllers {
    [Route("api/LocationStatusChangeRecord")]
    [ApiController]
    public class LocationStatusChangeRecordController : ApiBaseController<ILocationStatusChangeRecordService, DtLocationStatusChangeRecord>
    {
        public LocationStatusChangeRecordController(ILocationStatusChangeRecordService service) : base(service)
        {
        }
    }
}
