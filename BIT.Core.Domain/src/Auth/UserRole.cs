/*
 * Pairs a role identifier with a fixed expiry time. IsExpired compares it with DateTime.UtcNow,
 * which ignores DateTime.Kind, so Expires must be given in UTC.
 */
using System;

namespace BIT.Core.Domain.Auth
{
    public class UserRole
    {
        public string Id { get; }

        public DateTime Expires { get; }

        public UserRole(string id, DateTime expires)
        {
            Id = id;
            Expires = expires;
        }

        public bool IsExpired()
        {
            return DateTime.UtcNow > Expires;
        }
    }
}
