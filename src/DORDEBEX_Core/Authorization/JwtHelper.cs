/*
 * Issues and reads HMAC-SHA256 signed tokens that carry Uid, UserName and RoleId claims, and
 * registers bearer validation against the same configured issuer and key. The Jwt:Key, Jwt:Issuer
 * and Jwt:Minutes settings must be present before IssueJwt runs or the bearer options are built.
 * App.User later reads these same claim names back from the validated request.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace DORDEBEX_Core.Authorization
{
    public class TokenModelJwt
    {
        public int Uid { get; set; }
        public string UserName { get; set; }
        public int RoleId { get; set; }
    }

    public static class JwtHelper
    {
        /// <summary>
        /// Rebuilt from configuration on each access, so issuing and validation both use whatever
        /// Jwt:Key holds at that moment.
        /// </summary>
        internal static SymmetricSecurityKey Key => new(Encoding.UTF8.GetBytes(App.Configuration["Jwt:Key"]));

        /// <summary>
        /// The issuer value is also used as the audience. Jwt:Minutes must parse as an integer or
        /// int.Parse throws. Ids are stored as strings, which App.User reads back with
        /// int.TryParse.
        /// </summary>
        public static string IssueJwt(TokenModelJwt model) => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = App.Configuration["Jwt:Issuer"],
            Audience = App.Configuration["Jwt:Issuer"],
            Expires = DateTime.UtcNow.AddMinutes(int.Parse(App.Configuration["Jwt:Minutes"])),
            Claims = new Dictionary<string, object> { ["Uid"] = model.Uid.ToString(), ["UserName"] = model.UserName, ["RoleId"] = model.RoleId.ToString() },
            SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.HmacSha256)
        });

        /// <summary>
        /// Parses the claims without checking the signature or the expiry. A missing claim makes
        /// GetClaim throw, and a non-numeric id makes int.Parse throw.
        /// </summary>
        public static TokenModelJwt SerializeJwt(string jwtStr)
        {
            var token = new JsonWebToken(jwtStr);
            return new TokenModelJwt { Uid = int.Parse(token.GetClaim("Uid").Value), UserName = token.GetClaim("UserName").Value, RoleId = int.Parse(token.GetClaim("RoleId").Value) };
        }
    }

    public static class AuthorizationSetup
    {
        public static void AddAuthorizationSetup(this IServiceCollection services)
        {
            // Sets only issuer, audience and signing key; lifetime and the other checks keep their
            // TokenValidationParameters defaults.
            services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options => options.TokenValidationParameters = new TokenValidationParameters
            {
                ValidIssuer = App.Configuration["Jwt:Issuer"],
                ValidAudience = App.Configuration["Jwt:Issuer"],
                IssuerSigningKey = JwtHelper.Key
            });
        }
    }
}
