/*
 * String helpers: concatenation, a Vector2 text round trip in invariant culture, and parse
 * extensions that return a default instead of throwing.
 */
using System.Globalization;
using UnityEngine;

public static class UtilTools
{
    public static string StringBuilder(params object[] args)
    {
        return string.Concat(args);
    }

    /// <summary>
    /// Reads "x,y", as Vector2String writes it.
    /// </summary>
    public static Vector2 ParseVector2(string s)
    {
        // "1.5,2" gives (1.5, 2). Parts after the second are ignored, and input with fewer than
        // two parts throws.
        string[] parts = s.Split(',');
        return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
    }

    public static string Vector2String(Vector2 v)
    {
        return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture);
    }

    public static int IntParse(this string s, int defaultValue = 0)
    {
        int value;
        // This parse uses the current culture. A null or non-numeric string, such as
        // "abc".IntParse(5), returns the default, here 5.
        return int.TryParse(s, out value) ? value : defaultValue;
    }

    public static long LongParse(this string s, long defaultValue = 0)
    {
        long value;
        return long.TryParse(s, out value) ? value : defaultValue;
    }

    public static float FloatParse(this string s, float defaultValue = 0)
    {
        float value;
        // Unlike ParseVector2, this follows the current culture, so "1.5" can fall back to the
        // default where a comma is the decimal mark.
        return float.TryParse(s, out value) ? value : defaultValue;
    }
}
