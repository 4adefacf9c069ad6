/*
 * Starts a background loop that calls StockCheckingAsync on IDt_TaskService every ten seconds. The
 * method returns a completed task at once, so its caller never waits for the loop.
 */
using DORDEBEX_Core;
using DORDEBEX_IStorageTaskServices;

namespace CalveTo.Filter
{
    /// <summary>
    /// 库存自动下架中间件
    /// </summary>
    public static class StockOutMiddleware
    {
        /// <summary>
        /// 筛选过期库存
        /// </summary>
        public static Task InvokeAsync()
        {
            Task.Run(() =>
            {
                while (true)
                {
                    // The service is resolved again on each pass, and the null-conditional call
                    // skips a pass if resolution yields null.
                    IDt_TaskService taskService = App.GetService<IDt_TaskService>(true);
                    taskService?.StockCheckingAsync();
                    Thread.Sleep(10000); // 阻塞 10 秒
                }

            });
            return Task.CompletedTask;
        }
    }
}
