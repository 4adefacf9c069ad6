/*
 * Test fixture that deletes *.db files in the working directory, starts the MES stub as a separate
 * dotnet process and boots the API in memory through WebApplicationFactory. It logs in once and
 * keeps an authorized client, then waits until the configured MES URL answers. Helpers post JSON
 * and parse the replies, and seed or read the WMS database directly through SqlSugarHelper.DbWMS.
 * Dispose kills the MES process and disposes the factory.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using DORDEBEX_Core;
using DORDEBEX_Core.Helper;
using DORDEBEX_Model.Models;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalveTo.Tests
{
    public class ApiFixture : IDisposable
    {
        /// <summary>
        /// Five levels above the test output directory. For
        /// tests/CalveTo.Tests/bin/&lt;Configuration&gt;/&lt;TFM&gt;/ that is the repository root.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        private readonly WebApplicationFactory<Program> _factory = new();
        private readonly Process _mes;

        public ApiFixture()
        {
            // Runs before CreateClient starts the host, so the app begins with no leftover
            // database files.
            foreach (var file in Directory.GetFiles(".", "*.db"))
                File.Delete(file);
            _mes = Start("stubs/MES", "MES.dll", Path.Combine(Root, "stubs/MES"));
            Client = Anonymous();
            // The login is awaited with .Result inside the constructor, and the token goes on
            // every Client request as a Bearer header.
            Client.DefaultRequestHeaders.Authorization = new("Bearer", Login("admin", "123456").Result);
            using var probe = new HttpClient();
            // Polls up to 50 times, 200 ms apart (about 10 s), until a GET stops faulting. Any
            // HTTP response, even an error status, ends the wait.
            for (var i = 0; i < 50 && probe.GetAsync(App.Configuration["MES:Url"]).ContinueWith(t => t.IsFaulted).Result; i++)
                Thread.Sleep(200);
        }

        public HttpClient Client { get; }

        public HttpClient Anonymous() => _factory.CreateClient(new() { BaseAddress = new Uri("http://localhost/api/") });

        public static Process Start(string project, string dll, string workingDirectory)
        {
            // Reuses the test project's output subpath, e.g. bin/Debug/<TFM>, under the other
            // project. That project must therefore be built with the same configuration and target
            // framework.
            var output = Path.GetRelativePath(Root + "/tests/CalveTo.Tests", AppContext.BaseDirectory);
            return Process.Start(new ProcessStartInfo("dotnet", Path.Combine(Root, project, output, dll)) { WorkingDirectory = workingDirectory, RedirectStandardOutput = true });
        }

        /// <summary>
        /// The cast gives null when the response has no data.token.
        /// </summary>
        public async Task<string> Login(string userName, string password) => (string)(await Post("Sys_User/login", new { userName, password })).SelectToken("data.token");

        public async Task<JToken> Post(string url, object body = null, HttpClient client = null)
        {
            // A null body is sent as the JSON literal null. The reply is parsed whatever its
            // status code, so a non-JSON error body throws here.
            var response = await (client ?? Client).PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), null, "application/json"));
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        public async Task<JToken> Data(string url, object body = null) => (await Post(url, body))["data"];

        public async Task<JToken> Get(string url) => JToken.Parse(await Client.GetStringAsync(url));

        /// <summary>
        /// Each call adds one location, stock and detail row. The location code comes from the
        /// pallet (P1 gives P1-L), AreaId is always 9, and the roadway also goes into AreaCode.
        /// Returns the new location's Id.
        /// </summary>
        public static int AddStock(string pallet, string roadway, int locationStatus, string materiel = "M", int quantity = 1, DateTime? outboundTime = null)
        {
            var db = SqlSugarHelper.DbWMS;
            var locationId = db.Insertable(new DtLocationInfo { LocationCode = pallet + "-L", AreaId = 9, RoadwayNo = roadway, LocationStatus = locationStatus }).ExecuteReturnIdentity();
            var stockId = db.Insertable(new DtStockInfo { PalletCode = pallet, LocationId = locationId, LocationCode = pallet + "-L", AreaCode = roadway, IsFull = true, OutboundTime = outboundTime }).ExecuteReturnIdentity();
            db.Insertable(new DtStockInfoDetail { StockId = stockId, SerialNumber = pallet + "-C", MaterielCode = materiel, Quantity = quantity }).ExecuteCommand();
            return locationId;
        }

        /// <summary>
        /// Reads the database directly with first-level navigations loaded, without going through
        /// the API.
        /// </summary>
        public static List<T> Rows<T>(Expression<Func<T, bool>> where) where T : class, new() => SqlSugarHelper.DbWMS.Queryable<T>().Where(where).IncludesAllFirstLayer().ToList();

        public void Dispose()
        {
            _mes.Kill();
            _factory.Dispose();
        }
    }
}
