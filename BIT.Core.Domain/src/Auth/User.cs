/*
 * Describes a user by login, a blocked flag and a settable list of role names.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace BIT.Core.Domain.Auth
{
    public class User
    {
        public string Login { get; set; }
        public bool IsBlocked { get; set; }
        public List<string> Roles { get; set; }
    }
}
