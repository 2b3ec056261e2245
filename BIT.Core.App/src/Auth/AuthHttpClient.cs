/*
 * Wraps calls to a remote auth server and feeds the answers into the in-memory lists kept by
 * AuthService. RegisterApplication sets the server base URL and records an app with its roles. A
 * login by password or by refresh token then fetches JSON over HTTP GET and lets AuthService parse
 * and filter it. The user is granted only those requested roles that the server lists as
 * unexpired. IsAuthentificated then answers from the in-memory state alone, and the server URL is
 * one static value shared by every caller.
 */
using BIT.Core.App.Auth.Model;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace BIT.Core.App.Auth
{
    public static class AuthHttpClient
    {
        /// <summary>
        /// Endpoint names such as "login" and "refresh" are appended straight to this base URL, so
        /// any replacement must keep the trailing slash.
        /// </summary>
        static string server {get; set;} = @"http://auth.example:5000/api/v1/";

        public static void RegisterApplication(string authServer, string appId, params string[] availableRoles)
        {
            // A null, empty or blank server keeps the current base URL, so an app can be
            // registered without changing the address.
            if(!string.IsNullOrWhiteSpace(authServer)) server = authServer;
            AuthService.AddApplication(appId, availableRoles);
        }

        public static void UnregisterApplication(string appId)
        {
            AuthService.RemoveApplication(appId);
        }

        /// <summary>
        /// Регистрация пользователя по логину и паролю
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="encriptedPassword">Зашифрованный при помощи встроенного AES ключа пароль</param>
        /// <param name="availableRoles">Проверяемые роли</param>
        /// <returns>Объект авторизации полученный от запроса к серверу авторизации</returns>
        public static async Task<AuthObject> RegisterUserByPassword(string userName, string encriptedPassword, params string[] availableRoles)
        {
            // Null comes back when parsing fails or the server does not grant every role
            // AuthService holds. The bool from RegisterUserData is ignored, so a user granted none
            // of the requested roles still gets the object.
            var authObj = await GetAuthData(userName, encriptedPassword);
            if (authObj != null) await RegisterUserData(authObj.data, availableRoles);
            else return null;
            return authObj;
        }

        /// <summary>
        /// Регистрация пользователя по токену обновления полученному после первичной регистрации. 
        /// </summary>
        public static async Task<AuthObject> RegisterUserByRefreshToken(string refreshToken, params string[] availableRoles)
        {
            // Unlike the password path, this one tests the "Error"/"Exception" prefix itself
            // before handing the text to AuthService.
            var authObj = await GetAuthData(refreshToken);
            if (authObj != null) await RegisterUserData(authObj.data, availableRoles);
            return authObj;
        }

        public static bool IsAuthentificated(string appId, string userLogin, params string[] roles)
        {
            return AuthService.IsUserAuthentificated(appId, userLogin, roles);
        }

        private static async Task<AuthObject> GetAuthData(string refreshToken)
        {
            var token = refreshToken;
            // The collection returned for an empty string URL-encodes its values in ToString, so
            // characters such as '+' or '&' in the token survive in the query.
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["refreshToken"] = token;
            var query = queryString.ToString();
            var json = await GetRequest(server + "refresh?" + query);
            if (!json.StartsWith("Error") && !json.StartsWith("Exception"))
            {
                return AuthService.GetAuthObject(json);    
            }
            else return null;
        }

        private static async Task<AuthObject> GetAuthData(string userlogin, string encriptedPassword)
        {
            // The password arrives AES-encrypted with the shared key from AuthService.GetAKey and
            // is decrypted here before it is sent.
            var password = EncryptUtils.Decrypt(encriptedPassword, AuthService.GetAKey());
            // Login and password are escaped separately, and null becomes an empty value. Error
            // text from GetRequest goes straight to GetAuthObject, which turns it into null.
            return AuthService.GetAuthObject( await GetRequest (server + "login?login=" + Uri.EscapeDataString(userlogin ?? string.Empty) + "&password=" + Uri.EscapeDataString(password ?? string.Empty)));
        }

        /// <summary>
        /// Every failure comes back as text instead of an exception: the body on success, otherwise
        /// a string starting with "Error" or "Exception", which callers test to tell failure from
        /// JSON.
        /// </summary>
        private static async Task<string> GetRequest(string endpoint)
        {
            using (var client = new HttpClient())
            {
                // When the timeout is hit, HttpClient throws TaskCanceledException, and the
                // general handler below catches it.
                client.Timeout = TimeSpan.FromSeconds(15);
                try
                {
                    var resp = await client.GetAsync(endpoint);
                    if (resp.IsSuccessStatusCode)
                    {
                        var json = await resp.Content.ReadAsStringAsync();
                        return json;
                    }
                    return $"Error: {resp.StatusCode}";
                }
                catch (HttpRequestException httpRequestException) when (httpRequestException.InnerException is System.Net.Sockets.SocketException)
                {
                    return "Exception: Network error. Unable to connect to the server.";
                }
                catch (Exception ex)
                {
                    return "Exception: " + ex.Message;
                }
            }
        }

        /// <summary>
        /// Returns true only if at least one requested role was granted. The requested roles are
        /// first removed from AuthService so none lingers from an earlier login, and each is
        /// re-added only if the server lists it with no expiry or a future one. Example: with "a"
        /// and "b" requested, where the server has "a" with no expiry and "b" expired, the user is
        /// stored with ["a"] and only "a" is re-added.
        /// </summary>
        private static async Task<bool> RegisterUserData(DataObject userData, params string[] availableRoles)
        {
            if (userData != null)
            {
                UnregisterRoles(availableRoles);
                var roles = new System.Collections.Generic.List<string>();
                foreach (var role in availableRoles)
                {
                    if (userData.roles.Where(r => (!r.expires.HasValue || r.expires > DateTime.UtcNow)).Select(r => r.id).Contains(role)) roles.Add(role);
                }
                if (roles.Count > 0)
                {
                    AuthService.AddUser(userData.login, userData.blocked, roles.ToArray());
                    RegisterRoles(roles.ToArray());
                    return true;
                }
            }
            return false;
        }

        private static void RegisterRoles(params string[] roleNames)
        {
            foreach (var roleName in roleNames)
            {
                // AddRole replaces any existing entry, so each successful login moves the role's
                // expiry to one day from now.
                AuthService.AddRole(roleName, DateTime.UtcNow.AddDays(1));
            }
        }

        private static void UnregisterRoles(params string[] roleNames)
        {
            foreach (var roleName in roleNames)
            {
                AuthService.RemoveRole(roleName);
            }
        }
    }
}
