/*
 * Generic MVC controller that maps four POST routes onto the injected TService. The JSON body
 * binds to PageDataOptions, a TEntity or an array of keys, and the service's result is returned
 * through Json().
 */
using Microsoft.AspNetCore.Mvc;

namespace DORDEBEX_Core.BaseController
{
    public class ApiBaseController<TService, TEntity> : Controller where TService : IService<TEntity> where TEntity : class, new()
    {
        protected TService Service { get; }

        public ApiBaseController(TService service)
        {
            Service = service;
        }

        [HttpPost, Route("GetPageData")]
        public ActionResult GetPageData([FromBody] PageDataOptions options) => Json(Service.GetPageData(options));

        /// <summary>
        /// Only AddData is virtual, so a derived controller can override this route alone.
        /// </summary>
        [HttpPost, Route("AddData")]
        public virtual ActionResult AddData([FromBody] TEntity entity) => Json(Service.AddData(entity));

        [HttpPost, Route("UpdateData")]
        public ActionResult UpdateData([FromBody] TEntity entity) => Json(Service.UpdateData(entity));

        [HttpPost, Route("DelData")]
        public ActionResult DelData([FromBody] object[] keys) => Json(Service.DeleteData(keys));
    }
}
