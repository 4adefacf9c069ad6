/*
 * Drives the web API end to end through the shared ApiFixture, and checks what each route answers
 * or writes. Each test sends JSON through the fixture's client, then checks the response body or
 * reads rows straight from the databases with Rows, AddStock and SqlSugarHelper. xUnit creates one
 * ApiFixture for the whole class, so the tests pick distinct pallet codes, area codes and names to
 * keep their queries to their own rows. Error covers the repeated case of expecting a given
 * message field, and Location reloads a location row so that changes made by the server are
 * visible. The last test starts a second copy of the app with an edited settings file and checks
 * what it puts into Redis.
 */
using DORDEBEX_Core;
using DORDEBEX_Core.Helper;
using DORDEBEX_Model.Models;
using DORDEBEXWCS_Model.Models;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using static CalveTo.Tests.ApiFixture;

namespace CalveTo.Tests
{
    public class ApiTests : IClassFixture<ApiFixture>
    {
        private readonly ApiFixture _api;

        public ApiTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Posts through the given client, or lets the fixture choose when client is null, and
        /// compares the message field exactly; the HTTP status is not checked here.
        /// </summary>
        private async Task Error(string url, object body, string message, HttpClient client = null) => Assert.Equal(message, (string)(await _api.Post(url, body, client))["message"]);

        /// <summary>
        /// Indexing [0] makes a missing id throw rather than yield null, and each call queries
        /// again so the server's latest status is read.
        /// </summary>
        private static DtLocationInfo Location(int id) => Rows<DtLocationInfo>(l => l.Id == id)[0];

        [Fact]
        public async Task Start_ServesSwagger()
        {
            // The JSON document must list an MCS route, and the UI page must reference its script
            // bundle.
            Assert.Contains("/api/MCS/RequestCellInfo", await _api.Client.GetStringAsync("/swagger/v1/swagger.json"));
            Assert.Contains("swagger-ui-bundle.js", await _api.Client.GetStringAsync("/swagger/index.html"));
        }

        [Fact]
        public async Task Crud_PagesAddsUpdatesDeletesWithToken()
        {
            // The value Data returns for AddData is the new row's id, which the update and delete
            // below reuse.
            var id = (int)await _api.Data("Dt_AreaInfo/AddData", new { areaCode = "C1" });
            await _api.Post("Dt_AreaInfo/UpdateData", new { id, areaName = "改" });
            // Asking for one row assumes the paging order puts this area first.
            Assert.Equal("改", (string)(await _api.Post("Dt_AreaInfo/GetPageData", new { rows = 1 }))["rows"][0]["areaName"]);
            // DelData takes an array of ids and answers with the number removed, here 1.
            Assert.Equal(1, (int)await _api.Data("Dt_AreaInfo/DelData", new[] { id }));
            await _api.Post("Dt_StationManager/AddData", new { stationCode = "S1" });
            // Stations live in the WCS database, and Single counts the whole table there.
            Assert.Single(SqlSugarHelper.DbWCS.Queryable<Dt_StationManager>().ToList());
            await _api.Post("Production/AddData", new { modelCode = "PM" });
            Assert.Single(Rows<ProductionModel>(p => p.ModelCode == "PM"));
        }

        [Fact]
        public async Task Account_LoginPasswordsInfoCaptchaAndJwt()
        {
            await Error("Sys_User/login", new { userName = "admin", password = "x" }, "用户名或密码错误");
            await _api.Post("Sys_User/AddData", new { userName = "acc", userPwd = "p1" });
            // modifyUserPwd resets by user name without the old password, so logging in with p2
            // afterwards proves the change.
            await _api.Post("Sys_User/modifyUserPwd?password=p2&userName=acc");
            Assert.NotNull(await _api.Login("acc", "p2"));
            // modifyPwd acts on the fixture's logged-in user, and a wrong old password must be
            // refused.
            await Error("Sys_User/modifyPwd?oldPwd=bad&newPwd=x", null, "旧密码不正确");
            await _api.Post("Sys_User/UpdateInfo?user_Id=1&userName=admin&userTrueName=管理员");
            var user = await _api.Data("Sys_User/getCurrentUserInfo");
            // The updated true name must come back, while the password field must be a JSON null
            // and not merely missing.
            Assert.True((string)user["userTrueName"] == "管理员" && user["userPwd"].Type == JTokenType.Null);
            Assert.StartsWith("iVBORw0KGgo", (string)(await _api.Get("Sys_User/getVierificationCode"))["base64Str"]);
            // A fresh admin token is passed to SerializeJwt, which must read the user name back
            // out of it.
            Assert.Equal("admin", (string)(await _api.Get("Sys_User/SerializeJwt?code=" + await _api.Login("admin", "123456")))["data"]["userName"]);
        }

        [Fact]
        public async Task Roles_ChildrenAndPermissions()
        {
            // A two-level chain under role 1 checks that getUserChildRoles reaches grandchildren,
            // not only direct children.
            var child = (int)await _api.Data("Sys_Role/AddData", new { parentId = 1 });
            var grandChild = (int)await _api.Data("Sys_Role/AddData", new { parentId = child });
            var ids = (await _api.Data("Sys_Role/getUserChildRoles")).Select(r => (int)r["id"]).ToList();
            Assert.Contains(grandChild, ids);
            // The two comma-separated auth entries must show up as two actions in the permission
            // tree.
            var menu = (int)(await _api.Data("Menu/save", new { auth = "Search,Add" }))["id"];
            Assert.Contains(await _api.Data("Sys_Role/getCurrentTreePermission"), p => (int)p["id"] == menu && p["actions"].Count() == 2);
            await _api.Post($"Sys_Role/savePermission?roleId={child}", new[] { new { id = menu, actions = new[] { "Add" } } });
            // Saving a second time for the same role and menu must replace the first save, leaving
            // Search as the only action.
            await _api.Post($"Sys_Role/savePermission?roleId={child}", new[] { new { id = menu, actions = new[] { "Search" } } });
            Assert.Equal("Search", (string)(await _api.Data($"Sys_Role/getUserTreePermission?roleId={child}")).Single()["actions"].Single());
        }

        [Fact]
        public async Task Menus_TreesItemsAndSaveRights()
        {
            var web = (int)(await _api.Data("Menu/save", new { menuName = "W1", auth = "Search" }))["id"];
            await _api.Post("Menu/save", new { menuName = "W2", parentId = web });
            // menuType 1 marks P1 for the phone tree, which must then contain only P1, while
            // getTreeItem must return only W1's child.
            await _api.Post("Menu/save", new { menuName = "P1", menuType = 1 });
            Assert.Contains(await _api.Data("Menu/getTreeMenu"), m => (string)m["menuName"] == "W1" && (string)m["permission"][0] == "Search");
            Assert.Equal("P1", (string)(await _api.Data("Menu/getTreePhoneMenu")).Single()["menuName"]);
            Assert.Equal("W2", (string)(await _api.Data($"Menu/getTreeItem?menuId={web}")).Single()["menuName"]);
            Assert.True((await _api.Data("Menu/getMenu")).Count() >= 3);
            // A second client logs in as a new user with roleId 5, and Menu/save must refuse it
            // with the super-admin-only message.
            await _api.Post("Sys_User/AddData", new { userName = "menu", userPwd = "p", roleId = 5 });
            var client = _api.Anonymous();
            client.DefaultRequestHeaders.Authorization = new("Bearer", await _api.Login("menu", "p"));
            await Error("Menu/save", new { }, "仅限超级管理员修改数据", client);
        }

        [Fact]
        public async Task Dictionary_GroupsItemsByDicNo()
        {
            await _api.Post("Sys_Dictionary/AddData", new { dicNo = "d1" });
            await _api.Post("Sys_Dictionary/AddData", new { dicNo = "d1", dicName = "禁用", dicValue = "1" });
            await _api.Post("Sys_Dictionary/AddData", new { dicNo = "d2" });
            // Asking for d1 alone must give one group holding both d1 rows, with d2 left out.
            var result = (await _api.Post("Sys_Dictionary/GetVueDictionary", new[] { "d1" })).Single();
            // Within the group, each item's dicValue becomes key and dicName becomes value.
            Assert.Equal("禁用", (string)result["data"].Single(d => (string)d["key"] == "1")["value"]);
        }

        [Fact]
        public async Task Tenant_CreatesItsDatabase()
        {
            var dbName = (await _api.Get("tenant/initTenantInfo?tenantName=T1&tenantType=1"))["data"]["dbName"];
            // Opening the returned database name and querying the stock table with no error and no
            // rows shows the tenant schema exists.
            Assert.Empty(SqlSugarHelper.Create($"Data Source={dbName}").Queryable<DtStockInfo>().ToList());
        }

        [Fact]
        public async Task Registration_MapsAndRejectsEmptyOrTaken()
        {
            await _api.Post("Sys_Registration/RegisterCompany", new { companyName = "甲", contactName = "王" });
            // A repeated company name and an empty name are each refused, and contactName must be
            // mapped onto the stored row.
            await Error("Sys_Registration/RegisterCompany", new { companyName = "甲" }, "该公司已注册");
            await Error("Sys_Registration/RegisterCompany", new { companyName = "" }, "公司名称不能为空");
            Assert.Single(Rows<Sys_CompanyRegistration>(c => c.ContactName == "王"));
        }

        [Fact]
        public async Task TranTest_CommitsBothRows()
        {
            await _api.Get("test/TranTest");
            // The predicate matches every row, so the table must hold exactly the two rows
            // TranTest wrote.
            Assert.Equal(2, Rows<Sys_Test>(t => true).Count);
        }

        [Fact]
        public async Task Locations_CreateGridAndInitialize()
        {
            // A 3 by 2 by 2 grid gives 3 × 2 × 2 = 12 new locations.
            Assert.Equal(12, (int)await _api.Data("LocationInfo/CreateLocation?x=3&y=2&z=2"));
            // Codes are three zero-padded numbers joined by dashes, so a 1-by-1-by-1 grid collides
            // with the grid made above.
            await Error("LocationInfo/CreateLocation?x=1&y=1&z=1", null, "货位编号已存在：001-001-001");
            Assert.Equal("2", Rows<DtLocationInfo>(l => l.LocationCode == "003-002-002")[0].RoadwayNo);
            // AddStock returns the id of the location it fills, here with status 2 in area ri.
            var id = AddStock("INIT", "ri", 2);
            // Initializing must set status 0, delete the pallet's stock and write one change
            // record holding the earlier status 2.
            await _api.Post($"LocationInfo/initializeLocation?locationID={id}");
            Assert.Equal(0, Location(id).LocationStatus);
            Assert.Empty(Rows<DtStockInfo>(s => s.PalletCode == "INIT"));
            Assert.Single(Rows<DtLocationStatusChangeRecord>(r => r.LocationId == id && r.BeforeStatus == 2));
            await Error("LocationInfo/initializeLocation?locationID=999", null, "货位不存在");
            // Without a token both routes must answer 401.
            foreach (var url in new[] { "CreateLocation", "initializeLocation" })
                Assert.Equal(401, (int)(await _api.Anonymous().PostAsync("LocationInfo/" + url, null)).StatusCode);
        }

        [Fact]
        public async Task StockByType_CountsInStockPalletsPerRoadway()
        {
            AddStock("ST1", "rs", 2);
            AddStock("ST2", "rs", 2);
            AddStock("ST3", "rs", 1);
            // Only the two status-2 pallets count, and the count is keyed by area code: ST1 and
            // ST2 give 2, while ST3 at status 1 is left out.
            Assert.Equal(2, (int)(await _api.Get("StockInfo/GetLocationByStockType?stockType=true&areaCode=rs"))["rs"]);
        }

        [Fact]
        public async Task Boxing_StoresPalletWithCells()
        {
            await _api.Post("BoxingInfo/AddBoxingInfo", new { palletCode = "BX", boxingInfoDetails = new[] { new { serialNumber = "X1" }, new { serialNumber = "X2" } } });
            // A pallet already boxed is refused, and so is a pallet sent with no cells.
            await Error("BoxingInfo/AddBoxingInfo", new { palletCode = "BX", boxingInfoDetails = new[] { new { } } }, "该托盘已组盘");
            await Error("BoxingInfo/AddBoxingInfo", new { palletCode = "BY" }, "托盘号或电芯不能为空");
            Assert.Equal(2, Rows<DtBoxingInfo>(b => b.PalletCode == "BX")[0].BoxingInfoDetails.Count);
        }

        [Fact]
        public async Task OutOrders_AddAndPickOldestStock()
        {
            // Three pallets of MO hold 4 each, and one pallet of MQ holds 5.
            new[] { "OA", "OB", "OC" }.ToList().ForEach(pallet => AddStock(pallet, "ro", 2, "MO", 4));
            AddStock("OD", "ro", 2, "MQ", 5);
            var lines = new[] { new { materielCode = "MO", quantity = 6 }, new { materielCode = "MQ", quantity = 1 } };
            await _api.Post("Dt_OutOrder/AddOutOrderProduction", new { mainData = new { orderNo = "OP" }, detailData = lines });
            await _api.Post("Dt_OutOrder/AddOutOrderTransfer", new { mainData = new { orderNo = "OT" }, detailData = lines.Take(1) });
            // OP already exists as a production order, so the number is refused for a transfer
            // too.
            await Error("Dt_OutOrder/AddOutOrderTransfer", new { mainData = new { orderNo = "OP" } }, "单号已存在");
            var picked = (await _api.Get("Dt_OutOrder/GetOutboundStockAsync?orderNo=OP"))["data"].Select(s => (string)s["palletCode"]);
            // Six MO need two pallets of four (4 + 4 = 8), so OA and OB are picked and OC is left,
            // while OD covers the single MQ.
            Assert.Equal(new[] { "OA", "OB", "OD" }, picked);
            Assert.Equal(2, (await _api.Get("Dt_OutOrder/GetOutboundStockAsync?orderNo=OT"))["data"].Count());
        }

        [Fact]
        public async Task Mcs_CellsRelocationAccessAndFinishTest()
        {
            var source = AddStock("MC", "rm", 2);
            // AddStock gives its cell the pallet code plus "-C", and its location the pallet code
            // plus "-L".
            Assert.Equal("MC-C", (string)(await _api.Data("MCS/RequestCellInfo", new { PalletCode = "MC" }))[0]["serialNumber"]);
            // A free location in the same roadway rm gives the relocation somewhere to go.
            var target = SqlSugarHelper.DbWMS.Insertable(new DtLocationInfo { LocationCode = "RM", AreaId = 9, RoadwayNo = "rm" }).ExecuteReturnIdentity();
            Assert.Equal("RM", (string)await _api.Data("MCS/RequestChangeLocation", new { PalletCode = "MC" }));
            // Only the sum of the two statuses is checked, not either one alone.
            Assert.Equal(2, Location(source).LocationStatus + Location(target).LocationStatus);
            Assert.Single(Rows<Dt_Task>(t => t.PalletCode == "MC" && t.TaskType == 2 && t.TargetAddress == "RM"));
            // With RM now used, a second request finds no free location in roadway rm.
            await Error("MCS/RequestChangeLocation", new { PalletCode = "MC" }, "同巷道没有可用货位");
            await _api.Post("MCS/ModifyAccessStatus", new { LocationCode = "RM", EnableStatus = 1 });
            Assert.Equal(1, Location(target).EnableStatus);
            await Error("MCS/ModifyAccessStatus", new { LocationCode = "none" }, "货位不存在");
            // NotifyFinishTest must stamp an outbound time on the pallet's stock.
            await _api.Post("MCS/NotifyFinishTest", new { PalletCode = "MC" });
            Assert.NotNull(Rows<DtStockInfo>(s => s.PalletCode == "MC")[0].OutboundTime);
            await Error("MCS/NotifyFinishTest", new { PalletCode = "none" }, "托盘不存在");
        }

        [Fact]
        public async Task Mes_StandInAnswersEachRoute()
        {
            // A fresh tray code keeps this tray and its cells apart from any earlier runs.
            var tray = Guid.NewGuid().ToString();
            var cells = new[] { tray + "a", tray + "b", tray + "c" };
            Assert.Equal(3, (await _api.Data("AgingInOrOut/OCVInput", new { EquipmentCode = "OCV01", TrayBarcode = tray, SerialNos = cells })).Count());
            Assert.Equal("Aging", (string)(await _api.Data("CellState/GetCellState", new { SerialNo = cells[1] }))["State"]);
            // The voltage parameter comes back as the string "3.65", not as a number.
            Assert.Equal("3.65", (string)(await _api.Data("ProcessApply/ProcessApply", new { EquipmentCode = "OCV01", TrayBarcode = tray }))["Parameters"]["Voltage"]);
            await _api.Post("AgingInOrOut/OCVOutput", new { TrayBarcode = tray });
            Assert.Equal("AgingDone", (string)(await _api.Data("CellState/GetTrayCellState", new { TrayBarcode = tray }))[2]["State"]);
            // Unbinding one of three cells leaves two in the answer.
            Assert.Equal(2, (await _api.Data("Unbind/TrayCellUnbind", new { TrayBarcode = tray, SerialNos = cells.Take(1) })).Count());
            await _api.Post("Unbind/TrayUnbind", new { TrayBarcode = tray });
            // After the whole tray is unbound, looking it up must fail with a message that names
            // the tray.
            await Error("CellState/GetTrayCellState", new { TrayBarcode = tray }, $"托盘 {tray} 不存在");
        }

        [Fact]
        public async Task Backfill_ReturnsStockByLocationState()
        {
            AddStock("BF1", "rb", 2);
            AddStock("BF2", "rb", 1);
            // A status-2 pallet answers stock-in back data with its cells, and a status-1 pallet
            // answers stock-out data with its location.
            Assert.Equal("BF1-C", (string)(await _api.Data("ProcessApply/StockInDataBack?palletCode=BF1&areaID=9"))["stockInfoDetails"][0]["serialNumber"]);
            Assert.Equal("BF2-L", (string)(await _api.Data("ProcessApply/StockOutDataBack?palletCode=BF2&areaID=9"))["locationInfo"]["locationCode"]);
            // BF1 sits at status 2, so it does not qualify for stock-out.
            await Error("ProcessApply/StockOutDataBack?palletCode=BF1&areaID=9", null, "没有符合条件的库存");
        }

        [Fact]
        public async Task DueStock_GetsOutboundTaskInBackground()
        {
            // A due stock row with no location is added, so the background job must get past it to
            // handle DUE.
            SqlSugarHelper.DbWMS.Insertable(new DtStockInfo { PalletCode = "LOST", OutboundTime = DateTime.Now }).ExecuteCommand();
            var due = AddStock("DUE", "rd", 2, outboundTime: DateTime.Now.AddMinutes(-1));
            var later = AddStock("LATER", "rd", 2, outboundTime: DateTime.Now.AddHours(1));
            // Polls up to 30 times at 500 ms, about 15 seconds, and stops as soon as DUE leaves
            // status 2.
            for (var i = 0; i < 30 && Location(due).LocationStatus == 2; i++)
                await Task.Delay(500);
            Assert.Equal(1, Location(due).LocationStatus);
            Assert.Single(Rows<Dt_Task>(t => t.PalletCode == "DUE" && t.TaskType == 1 && t.SourceAddress == "DUE-L"));
            // LATER is due in an hour, so its location must still be at status 2.
            Assert.Equal(2, Location(later).LocationStatus);
        }

        [Fact]
        public async Task RedisCache_FilledAtStartWhenEnabled()
        {
            AddStock("RED1", "rr", 2);
            AddStock("RED2", "rr", 1);
            var dir = Directory.CreateTempSubdirectory().FullName;
            // The copied settings point at the absolute WMS.db path, so the second process shares
            // the test database, and they switch UseRedis on.
            File.WriteAllText(Path.Combine(dir, "appsettings.json"), File.ReadAllText(Path.Combine(Root, "src/CalveTo/appsettings.json"))
                .Replace("9291", "0").Replace("WMS.db", Path.GetFullPath("WMS.db")).Replace("\"UseRedis\": false", "\"UseRedis\": true"));
            // The Redis address and database number come from the test's own configuration, so
            // both processes use the same store.
            var redis = (await ConnectionMultiplexer.ConnectAsync(App.Configuration["CacheSettings:RedisSettings:Address"])).GetDatabase(int.Parse(App.Configuration["CacheSettings:RedisSettings:Db"]));
            // Deleting the hash first means any entries found later were written by the new
            // process.
            await redis.KeyDeleteAsync("CalveTo:DtStockInfo");
            using var program = Start("src/CalveTo", "CalveTo.dll", dir);
            // Reads output until the caching-done line appears, or until the stream ends.
            while (await program.StandardOutput.ReadLineAsync() is { } line && line != "缓存库存信息完成") { }
            program.Kill();
            // RED1 at status 2 must be cached under its pallet code, while RED2 at status 1 must
            // not be.
            Assert.Contains("RED1", (string)await redis.HashGetAsync("CalveTo:DtStockInfo", "RED1"));
            Assert.False(await redis.HashExistsAsync("CalveTo:DtStockInfo", "RED2"));
        }
    }
}
