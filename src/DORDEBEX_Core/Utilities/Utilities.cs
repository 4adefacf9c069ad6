/*
 * Hashes passwords and posts JSON to the MES endpoint built from MES:Url plus a route, turning the
 * reply's Success, Msg and Data fields into a WebResponseContent.
 */
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DORDEBEX_Core.Utilities
{
    public static class PasswordHelper
    {
        /// <summary>
        /// Null is hashed as an empty string. The output is the SHA-256 digest as 64 uppercase hex
        /// characters, the form that is stored and compared.
        /// </summary>
        public static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
    }

    public static class HttpHelper
    {
        /// <summary>
        /// One client is shared by all calls instead of being created per request.
        /// </summary>
        private static readonly HttpClient Client = new();

        /// <summary>
        /// 向 MES（MES:Url + route）提交请求，MES 返回 Success=false 时转为 Error
        /// </summary>
        public static async Task<WebResponseContent> PostMesAsync(string route, object body)
        {
            var response = await Client.PostAsync(App.Configuration["MES:Url"] + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            var result = JObject.Parse(await response.Content.ReadAsStringAsync());
            // The result depends only on the body, not on the HTTP status. A missing Success field
            // reads as false and gives Error, and a non-JSON body makes JObject.Parse throw.
            return result.Value<bool>("Success") ? WebResponseContent.Instance.OK(result.Value<string>("Msg"), result["Data"]) : WebResponseContent.Instance.Error(result.Value<string>("Msg"));
        }
    }
}
