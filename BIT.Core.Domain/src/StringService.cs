/*
 * Extracts the run of digits at the end or start of a string, and increments a trailing number
 * while keeping its zero-padded width. GetSuffixString feeds GetSuffixNumber and ReplaceSuffix,
 * which TryIncreaceSuffix combines to turn "item09" into "item10".
 */
using System;

namespace BIT.Core.Domain;

public static class StringService {

    /// <summary>
    /// Walks backward from the last character, prepending digits until it reaches a non-digit; an
    /// empty string or one with no trailing digit gives "".
    /// </summary>
    public static string GetSuffixString(string source) {
        var str = "";
        var pos = source.Length-1;
        if (pos > -1) {
            for (var i = pos; i >= 0; i--) {
                var c = source[i];
                if (!char.IsDigit(c)) { break; }

                str = c.ToString() + str;
            }
        }

        return str;
    }
    
    public static string GetPrefixString(string source) {
        var str = "";
        var pos = 0;
        if (pos > -1) {
            for (var i = pos; i <= source.Length-1 ; i++) {
                var c = source[i];
                if (!char.IsDigit(c)) { break; }

                str += c.ToString();
            }
        }

        return str;
    }
    

    public static int? GetSuffixNumber(this string source) {
        if (source == null) return null;
        var str = GetSuffixString(source);
        // Leading zeros are dropped ("007" gives 7), and Convert.ToInt32 throws OverflowException
        // for a run beyond int range.
        return str.Length == 0 ? null : Convert.ToInt32(str);
    }
    public static int? GetPrefixNumber(string source) {
        if (source == null) return null;
        var str = GetPrefixString(source);
        return str.Length == 0 ? null : Convert.ToInt32(str);
    }

    public static string ReplaceSuffix(string source, int? newSuffix) {
        if (source == null) return source;
        if (!newSuffix.HasValue) return source;
        
        var suffix = GetSuffixString(source);
        // Pads the new number to the old suffix width, so "a007" with 8 gives "a008". A wider
        // number is kept whole ("a9" with 10 gives "a10"), and with no old suffix, D0 appends it
        // unpadded.
        var format = $"0:D{suffix.Length}";
        var newSuffixStr = $"{{{format}}}";
        var replacedStr = string.Format(newSuffixStr, newSuffix);
        return source.Substring(0, source.Length - suffix.Length) + replacedStr;
    }
    
    
    public static string TryIncreaceSuffix(string source) {
        if (source == null) return source;
        
        var suffixNum = GetSuffixNumber(source);
        if (!suffixNum.HasValue) return source;
        return ReplaceSuffix(source, suffixNum + 1);
    }
}
