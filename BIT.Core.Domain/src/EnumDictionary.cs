using System;
using System.Collections.Generic;

namespace BIT.Core.Domain;
/// <summary>
/// Использование:
/// var evnums = new EnumDictionary&lt;LandType>();
/// var dictionary = evnums.GetValues();
/// foreach (var item in dictionary) {
///   var val = item.Key;
///   var name = item.Value;
/// }
/// </summary>
public class EnumDictionary<T> : Dictionary<object, string> {
    private T EnumType;

    /// <summary>
    /// Builds a new dictionary on each call; this instance's own entries are not touched.
    /// </summary>
    public Dictionary<object, string> GetValues() {
        var vals = EnumType.GetType().GetEnumValues();
        var dictionary = new Dictionary<object, string>();
        foreach (var val in vals) {
            // The key is the boxed enum value, and the text is its Description or, failing that,
            // its member name; members sharing a value give one entry.
            dictionary.TryAdd(val, EnumService.ToName(val as Enum));
        }
        return dictionary;
    }

}
