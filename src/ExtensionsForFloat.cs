/*
 * String-to-float helpers in throwing (ToFloat), testing (IsFloat) and fallback (ToFloatOrDefault)
 * forms, plus inclusive range and tolerance checks on floats. Overloads without a provider parse
 * with the current culture, so the decimal separator follows the device locale.
 */
using System;
using System.Globalization;

public static class ExtensionsForFloat
{
    public static float ToFloat(this string self)
    {
        // Throws FormatException on non-numeric text and ArgumentNullException on null.
        return float.Parse(self);
    }

    public static float ToFloat(this string self, NumberStyles style)
    {
        return float.Parse(self, style);
    }

    public static float ToFloat(this string self, IFormatProvider provider)
    {
        return float.Parse(self, provider);
    }

    public static float ToFloat(this string self, NumberStyles style, IFormatProvider provider)
    {
        return float.Parse(self, style, provider);
    }

    public static bool IsFloat(this string self)
    {
        float result;
        return float.TryParse(self, out result);
    }

    public static bool IsFloat(this string self, NumberStyles style, IFormatProvider provider)
    {
        float result;
        return float.TryParse(self, style, provider, out result);
    }

    public static float ToFloatOrDefault(this string self, float defaultValue = 0)
    {
        float result = defaultValue;
        // TryParse sets result to 0 when it fails, so the default has to be reassigned;
        // "abc".ToFloatOrDefault(5) returns 5, not 0.
        if (!float.TryParse(self, out result))
        {
            result = defaultValue;
        }
        return result;
    }

    public static float ToFloatOrDefault(this string self, NumberStyles style, IFormatProvider provider, float defaultValue = 0)
    {
        float result = defaultValue;
        if (!float.TryParse(self, style, provider, out result))
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// 値が min と max の範囲内にあるかどうかを返却する(min と max の値を含む)
    /// </summary>
    public static bool InRange(this float self, float minValue, float maxValue)
    {
        // Both ends count as inside; if minValue is greater than maxValue, no value passes, and
        // NaN never passes.
        return self >= minValue && self <= maxValue;
    }

    /// <summary>
    /// 値が target と等しいかどうかを返却する
    /// </summary>
    public static bool Equal(this float self, float target)
    {
        // The tolerance is absolute, not scaled to the values: a difference of 1e-7 or more counts
        // as unequal at any magnitude, and NaN never equals anything.
        return Math.Abs(self - target) < 1e-07f;
    }
}
