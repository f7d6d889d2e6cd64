/*
 * Wraps an integer font weight and compares, equates and hashes instances by that number alone, so
 * two objects built from 700 are equal and share a hash code. Text output goes through
 * FontWeightParser.TryFormatWeightName, which gives the table name for weights it knows and the
 * plain number otherwise.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("'{Weight}'")]
internal class FontWeight2 : IFormattable
{
    private int _weight;

    internal FontWeight2(int weight)
    {
        _weight = weight;
    }

    public int GetWeight()
    {
        return _weight;
    }

    /// <summary>
    /// Orders by the sign of the difference of the two weights, e.g. 400 against 700 gives -300.
    /// The relational helpers below test only that sign, and both arguments must be non-null
    /// because their fields are read directly.
    /// </summary>
    public static int CompareWeights(FontWeight2 left, FontWeight2 right)
    {
        return left._weight - right._weight;
    }

    public static bool LessThan(FontWeight2 left, FontWeight2 right)
    {
        return CompareWeights(left, right) < 0;
    }

    public static bool LessThanOrEqual(FontWeight2 left, FontWeight2 right)
    {
        return CompareWeights(left, right) <= 0;
    }

    public static bool GreaterThan(FontWeight2 left, FontWeight2 right)
    {
        return CompareWeights(left, right) > 0;
    }

    public static bool GreaterThanOrEqual(FontWeight2 left, FontWeight2 right)
    {
        return CompareWeights(left, right) >= 0;
    }

    public static bool Equal(FontWeight2 left, FontWeight2 right)
    {
        return CompareWeights(left, right) == 0;
    }

    public static bool NotEqual(FontWeight2 left, FontWeight2 right)
    {
        return !Equal(left, right);
    }

    public bool Equals(FontWeight2 other)
    {
        return Equal(this, other);
    }

    public override bool Equals(object obj)
    {
        if (obj is FontWeight2)
        {
            return Equal(this, (FontWeight2)obj);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return GetWeight();
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    string IFormattable.ToString(string format, IFormatProvider formatProvider)
    {
        return ToString(format, formatProvider);
    }

    /// <summary>
    /// The format string is not used. For 650, which has no table name, the number is formatted
    /// with the provider, giving "650"; ToString() passes a null provider, so the current culture
    /// applies.
    /// </summary>
    private string ToString(string format, IFormatProvider formatProvider)
    {
        string name;
        if (!FontWeightParser.TryFormatWeightName(GetWeight(), out name))
        {
            return GetWeight().ToString(formatProvider);
        }
        return name;
    }
}
