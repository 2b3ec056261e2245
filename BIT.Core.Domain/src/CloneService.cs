using System;
using System.Collections.Generic;
using System.Reflection;

namespace BIT.Core.Domain;

public static class CloneService
{
    /// <summary>
    /// Copies every readable public property of source to the writable public property of the same
    /// name and a compatible type on target. A null source leaves target unchanged.
    /// </summary>
    public static void CopySamePublicProperties(object source, object target)
    {
        if (source == null || target == null) return;
        foreach (var sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!sp.CanRead || sp.GetIndexParameters().Length > 0) continue;
            var tp = target.GetType().GetProperty(sp.Name, BindingFlags.Public | BindingFlags.Instance);
            if (tp == null || tp.GetSetMethod() == null || tp.GetIndexParameters().Length > 0 || !tp.PropertyType.IsAssignableFrom(sp.PropertyType)) continue;
            tp.SetValue(target, sp.GetValue(source));
        }
    }

    /// <summary>
    /// Deep copy of the whole object graph, private fields included. Shared references and cycles
    /// stay shared in the copy; delegates (event handlers) are not copied.
    /// </summary>
    public static T Copy<T>(this T original) => (T)Copy(original, new Dictionary<object, object>(new ReferenceEqualityComparer()));

    private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

    private static bool IsImmutable(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(MemberInfo).IsAssignableFrom(type);

    private static object Copy(object source, IDictionary<object, object> visited)
    {
        if (source == null || source is Delegate) return null;
        var type = source.GetType();
        if (IsImmutable(type)) return source;
        if (visited.TryGetValue(source, out var done)) return done;

        var clone = CloneMethod.Invoke(source, null);
        visited.Add(source, clone);
        if (clone is Array array)
        {
            if (!IsImmutable(type.GetElementType()))
                array.ForEach((arr, indices) => arr.SetValue(Copy(arr.GetValue(indices), visited), indices));
            return clone;
        }
        for (var t = type; t != null; t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (IsImmutable(field.FieldType)) continue;
                field.SetValue(clone, Copy(field.GetValue(source), visited));
            }
        }
        return clone;
    }
}
