/*
 * Reads attributes from the member that declares an enum value, and names a value by its
 * DescriptionAttribute text, falling back to its ToString output when there is none.
 */
using System;
using System.Linq;
using System.Reflection;

namespace BIT.Core.Domain;

public static class EnumService {
    public static T GetAttribute<T>(this Enum value) where T : Attribute {
        var members = value.GetType().GetMember(value.ToString());
        // A value that matches no single declared member, such as an undefined number or combined
        // flags, finds no member and yields null.
        return members.Length > 0 ? members[0].GetCustomAttributes(typeof(T), false).FirstOrDefault() as T : default;
    }

    public static string ToName(this Enum value) {
        var attribute = value.GetAttribute<System.ComponentModel.DescriptionAttribute>();
        return attribute == null ? value.ToString() : attribute.Description;
    }

}
