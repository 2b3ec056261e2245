/*
 * Pairs an application identifier with a settable list of available role names.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace BIT.Core.Domain.Auth
{
    public class AuthApp
    {
        public string Id { get; set; }
        public List<string> AvailableRoles { get; set; }
    }
}
