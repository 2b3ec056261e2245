/*
 * Formats the value of an object's public, non-indexed property found by exact name, and returns
 * an empty string when no property matches.
 */
using System.Linq;
using System.Reflection;

namespace BIT.Core.Domain;

public static class ReflectionService {

    public static string GetPropertyValue(object obj, string propertyName, string format = "F3") {
        PropertyInfo property = obj.GetType().GetProperties()
            .Where(pi => pi.GetIndexParameters().Length == 0 && pi.Name == propertyName)
            .FirstOrDefault();
        if (property == null) {
            return "";
        }

        var value = property.GetValue(obj);
        // A format containing a brace is used as a full composite format such as "{0:N1} m"; any
        // other format is a specifier, so the default F3 gives 2.5 as 2.500.
        return format.Contains("{") ? string.Format(format, value) : string.Format($"{{0:{format}}}", value);
    }
}
