/*
 * Data classes that mirror the auth server's JSON. The property names are lowercase because
 * System.Text.Json matches names case-sensitively by default, so they must equal the JSON keys.
 * AuthHttpClient reads data.login, data.blocked and data.roles.
 */
using System;

namespace BIT.Core.App.Auth.Model
{
    public class AuthObject
    {
        public string result { get; set; }
        public TokenObject token { get; set; }
        public DataObject data { get; set; }

        public string appVersion { get; set; }
    }

    public class CredentialsObject
    {
        public string password { get; set; }
        public string admixture { get; set; }
        public string refreshToken { get; set; }
        public DateTime refreshTokenExpires { get; set; }
    }

    public class DataObject
    {
        public PublicDataObject publicData { get; set; }
        public RoleObject[] roles { get; set; }
        public CredentialsObject credentials { get; set; }
        public string login { get; set; }
        public bool blocked { get; set; }
    }

    public class PublicDataObject
    {
        public string firstName { get; set; }
        public string secondName { get; set; }
        public string lastName { get; set; }
        public DateTime registrationDate { get; set; }
        public string email { get; set; }
    }

    public class RoleObject
    {
        public string id { get; set; }
        /// <summary>
        /// Null means the role never expires; otherwise it is compared against the current time.
        /// </summary>
        public DateTime? expires { get; set; }
    }

    public class TokenObject
    {
        public string token { get; set; }
        public DateTime expires { get; set; }
        public string refreshToken { get; set; }
        public DateTime refreshTokenExpires { get; set; }
    }
}
