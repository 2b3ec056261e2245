/*
 * Holds the in-memory authorization state: registered apps with their allowed roles, users with
 * their granted roles and blocked flag, and active roles with expiry times. A check passes only
 * when all three agree: the role is unexpired, the app allows it and an unblocked user with that
 * login has it. All lists are static and shared by the whole process, and AuthHttpClient fills
 * them after each server response. This class also parses the server JSON and supplies the key
 * used to decrypt passwords.
 */
using BIT.Core.App.Auth.Model;
using BIT.Core.Domain.Auth;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BIT.Core.App.Auth
{
    public static class AuthService
    {
        private static List<AuthApp> apps = new List<AuthApp>();
        private static List<User> users = new List<User>();
        /// <summary>
        /// Active roles with their expiry; IsUserAuthentificated skips expired entries but does not
        /// remove them.
        /// </summary>
        private static List<UserRole> roles = new List<UserRole>();

        public static void AddApplication(string appId, params string[] availableRoles)
        {
            if(availableRoles == null) throw new ArgumentNullException(nameof(availableRoles));
            var app = apps.Where(ap => ap.Id == appId).FirstOrDefault();
            if (app == null)
            {
                apps.Add(new AuthApp { Id = appId, AvailableRoles = availableRoles.ToList() });
            }
            else app.AvailableRoles = availableRoles.ToList();
            // Replaces the whole role list with this app's roles, each stamped with the current
            // time as expiry. Later AddRole calls replace these entries with a one-day expiry.
            roles = availableRoles.Select(r => new UserRole(r, DateTime.UtcNow)).ToList();
        }

        public static void RemoveApplication(string appId)
        {
            apps.RemoveAll(a => a.Id == appId);
        }

        public static void AddUser(string login, bool isBlocked, params string[] userRoles)
        {
            if (userRoles == null) throw new ArgumentNullException(nameof(userRoles));
            // Users are matched by login, so a repeated login updates the existing entry instead
            // of adding a duplicate.
            var user = users.Where(usr => usr.Login == login).FirstOrDefault();
            if (user == null)
            {
                users.Add(user = new User { Login = login, Roles = userRoles.ToList() });
            }
            else user.Roles = userRoles.ToList();
            user.IsBlocked = isBlocked;
        }

        public static void RemoveUser(string login)
        {
            users.RemoveAll(usr => usr.Login == login);
        }

        public static void AddRole(string roleId, DateTime expires)
        {
            var role = roles.Where(r => r.Id == roleId).FirstOrDefault();
            if (role == null)
            {
                roles.Add(new UserRole(roleId, expires));
            }
            else 
            {
                // After the removal, the recursive call finds no match and takes the insert
                // branch, so it recurses at most one level deep.
                RemoveRole(roleId);
                AddRole(roleId, expires);
            };
        }
        
        public static void RemoveRole(string roleId)
        {
            roles.RemoveAll(r => r.Id == roleId);
        }

        /// <summary>
        /// Every listed role must pass; an empty list returns true.
        /// </summary>
        public static bool IsUserAuthentificated(string appId, string userLogin, params string[] roles)
        {
            foreach (var role in roles)
            {
                if (!IsUserAuthentificated(appId, userLogin, role)) return false;
            }
            return true;
        }

        public static bool IsUserAuthentificated(string appId, string userLogin, string roleName)
        {
            var roleNames = roles.Where(r => !r.IsExpired() && r.Id == roleName).ToList();
            var appAvailableRoles = apps.Where(app => (app.Id == appId) && app.AvailableRoles.Contains(roleName));
            var userAvailableRoles = users.Where(usr => (!usr.IsBlocked) && usr.Roles.Contains(roleName) && usr.Login == userLogin);
            return roleNames.Any() && appAvailableRoles.Any() && userAvailableRoles.Any();
        }

        /// <summary>
        /// Null is returned for error text from GetRequest, and also when any role in the shared
        /// list is missing from the server's unexpired roles. Extra roles from the server are
        /// allowed. Example: with shared roles a,b and server roles a,c, b is missing, so the
        /// result is null. Malformed JSON makes Deserialize throw.
        /// </summary>
        public static AuthObject GetAuthObject(string json)
        {
            if (!json.StartsWith("Error") && !json.StartsWith("Exception"))
            {
                var authObj = System.Text.Json.JsonSerializer.Deserialize<AuthObject>(json);
                var availableRoleNames = authObj.data.roles.Where(r => (r.expires.HasValue && r.expires > DateTime.Now) || !r.expires.HasValue).Select(r => r.id).ToList();
                if (!roles.Select(r => r.Id).ToList().Except(availableRoleNames.ToList()).ToList().Any()) return authObj;
            }
            return null;
        }

        /// <summary>
        /// AuthHttpClient decrypts passwords with this key, so senders must encrypt with the same
        /// value.
        /// </summary>
        public static string GetAKey(string key = "")
        {
            var staticKey = "YOUR_AES_KEY_16B";
            return staticKey;
        }

        private static string GenerateRandomKey(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder result = new StringBuilder();

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                var buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length);
                    result.Append(chars[index]);
                }
            }

            return result.ToString();
        }
    }
}
