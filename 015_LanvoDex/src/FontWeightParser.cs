/*
 * Turns font weight text into FontWeight2 values and turns weights back into names. TryParse first
 * lowers the input and looks it up in a shared name index that maps each key to a position from 0
 * to 15. The position picks one of the named weight properties. Text that is not in the index is
 * then tried as a plain integer. FontWeight2 wraps the integer, compares and hashes by that value,
 * and uses TryFormat to print a name when the weight is one of the standard values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

#pragma warning disable
internal static class FontWeightParser
{
	#region 属性
    /// <summary>
    /// Each named weight getter builds a new FontWeight2 on every read. Equality therefore has to
    /// be by value, which FontWeight2's operators provide. The Alt variants repeat the value of the
    /// property before them, so two index positions can give the same weight.
    /// </summary>
    public static FontWeight2 Thin
    {
        get { return new FontWeight2(100); }
    }

    public static FontWeight2 ExtraLight
    {
        get { return new FontWeight2(200); }
    }

    public static FontWeight2 ExtraLightAlt
    {
        get { return new FontWeight2(200); }
    }

    public static FontWeight2 Light
    {
        get { return new FontWeight2(300); }
    }

    public static FontWeight2 Normal
    {
        get { return new FontWeight2(400); }
    }

    public static FontWeight2 NormalAlt
    {
        get { return new FontWeight2(400); }
    }

    public static FontWeight2 Medium
    {
        get { return new FontWeight2(500); }
    }

    public static FontWeight2 SemiBold
    {
        get { return new FontWeight2(600); }
    }

    public static FontWeight2 SemiBoldAlt
    {
        get { return new FontWeight2(600); }
    }

    public static FontWeight2 Bold
    {
        get { return new FontWeight2(700); }
    }

    public static FontWeight2 ExtraBold
    {
        get { return new FontWeight2(800); }
    }

    public static FontWeight2 ExtraBoldAlt
    {
        get { return new FontWeight2(800); }
    }

    public static FontWeight2 Black
    {
        get { return new FontWeight2(900); }
    }

    public static FontWeight2 BlackAlt
    {
        get { return new FontWeight2(900); }
    }

    public static FontWeight2 ExtraBlack
    {
        get { return new FontWeight2(950); }
    }

    public static FontWeight2 ExtraBlackAlt
    {
        get { return new FontWeight2(950); }
    }
	#endregion
	#region 静态方法
    /// <summary>
    /// The value must not be null, because ToLower is called on it before any check. The lookup
    /// ignores case, since the key is lowered with the current culture first. When neither step
    /// matches, false is returned and the ref argument keeps whatever the caller passed in.
    /// </summary>
    internal static bool TryParse(string value, IFormatProvider provider, ref FontWeight2 weight)
    {
        string key = value.ToLower();
        if (key != null)
        {
            // The index is built on the first call and stored in SymbolTables.NameIndex99, and
            // later calls reuse it. Its keys are compared with the default ordinal comparer, so
            // they must already be in lowered form to match.
            if (SymbolTables.NameIndex99 == null)
            {
                Dictionary<string, int> index = new Dictionary<string, int>(16);
                index.Add(PdfNamedAction.b("", 19), 0);
                index.Add(PdfNamedAction.b("", 19), 1);
                index.Add(PdfNamedAction.b("", 19), 2);
                index.Add(PdfNamedAction.b("", 19), 3);
                index.Add(PdfNamedAction.b("", 19), 4);
                index.Add(PdfNamedAction.b("", 19), 5);
                index.Add(PdfNamedAction.b("", 19), 6);
                index.Add(PdfNamedAction.b("", 19), 7);
                index.Add(PdfNamedAction.b("", 19), 8);
                index.Add(PdfNamedAction.b("", 19), 9);
                index.Add(PdfNamedAction.b("", 19), 10);
                index.Add(PdfNamedAction.b("", 19), 11);
                index.Add(PdfNamedAction.b("", 19), 12);
                index.Add(PdfNamedAction.b("", 19), 13);
                index.Add(PdfNamedAction.b("", 19), 14);
                index.Add(PdfNamedAction.b("", 19), 15);
                SymbolTables.NameIndex99 = index;
            }
            int position;
            // The position stored with a key chooses the weight. For example, positions 1 and 2
            // both give 200, and positions 14 and 15 both give 950.
            if (SymbolTables.NameIndex99.TryGetValue(key, out position))
            {
                switch (position)
                {
                    case 0:
                        weight = Thin;
                        return true;
                    case 1:
                        weight = ExtraLight;
                        return true;
                    case 2:
                        weight = ExtraLightAlt;
                        return true;
                    case 3:
                        weight = Light;
                        return true;
                    case 4:
                        weight = Normal;
                        return true;
                    case 5:
                        weight = NormalAlt;
                        return true;
                    case 6:
                        weight = Medium;
                        return true;
                    case 7:
                        weight = SemiBold;
                        return true;
                    case 8:
                        weight = SemiBoldAlt;
                        return true;
                    case 9:
                        weight = Bold;
                        return true;
                    case 10:
                        weight = ExtraBold;
                        return true;
                    case 11:
                        weight = ExtraBoldAlt;
                        return true;
                    case 12:
                        weight = Black;
                        return true;
                    case 13:
                        weight = BlackAlt;
                        return true;
                    case 14:
                        weight = ExtraBlack;
                        return true;
                    case 15:
                        weight = ExtraBlackAlt;
                        return true;
                }
            }
        }
        // NumberStyles.Integer allows surrounding whitespace and a leading sign, and there is no
        // range check. So " 650 " gives a weight of 650, and "-5" is accepted as -5.
        int number;
        if (int.TryParse(value, NumberStyles.Integer, provider, out number))
        {
            weight = new FontWeight2(number);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the standard weights 100 to 900 in steps of 100, plus 950, have a name. Any other
    /// value, for example 650, sets name to null and returns false.
    /// </summary>
    internal static bool TryFormat(int weight, out string name)
    {
        switch (weight)
        {
            case 100:
                name = PdfNamedAction.b("", 1);
                return true;
            case 200:
                name = PdfNamedAction.b("", 1);
                return true;
            case 300:
                name = PdfNamedAction.b("", 1);
                return true;
            case 400:
                name = PdfNamedAction.b("", 1);
                return true;
            case 500:
                name = PdfNamedAction.b("", 1);
                return true;
            case 600:
                name = PdfNamedAction.b("", 1);
                return true;
            case 700:
                name = PdfNamedAction.b("", 1);
                return true;
            case 800:
                name = PdfNamedAction.b("", 1);
                return true;
            case 900:
                name = PdfNamedAction.b("", 1);
                return true;
            case 950:
                name = PdfNamedAction.b("", 1);
                return true;
        }
        name = null;
        return false;
    }
	#endregion
}

/// <summary>
/// An immutable wrapper around one integer weight. Its ordering, equality and hash are all based on
/// that integer, so separate instances with the same weight behave as the same value.
/// </summary>
[System.Diagnostics.DebuggerDisplay("'{Weight}'")]
internal class FontWeight2 : IFormattable
{
	#region 变量
    private int _fontWeight;
	#endregion
	#region 构造函数
    internal FontWeight2(int weight)
    {
        _fontWeight = weight;
    }
	#endregion
	#region 属性
    public int Weight
    {
        get { return _fontWeight; }
    }
	#endregion
	#region 静态方法
    /// <summary>
    /// Only the sign of the result matters. Comparing 700 with 400 gives 300, so the left weight is
    /// heavier. Both arguments must be non-null, because their fields are read directly.
    /// </summary>
    public static int Compare(FontWeight2 left, FontWeight2 right)
    {
        return left._fontWeight - right._fontWeight;
    }

    public static bool operator <(FontWeight2 left, FontWeight2 right)
    {
        return Compare(left, right) < 0;
    }

    public static bool operator <=(FontWeight2 left, FontWeight2 right)
    {
        return Compare(left, right) <= 0;
    }

    public static bool operator >(FontWeight2 left, FontWeight2 right)
    {
        return Compare(left, right) > 0;
    }

    public static bool operator >=(FontWeight2 left, FontWeight2 right)
    {
        return Compare(left, right) >= 0;
    }

    /// <summary>
    /// All the relational operators and both Equals overloads come down to this value comparison,
    /// not reference identity. Two separate Normal instances are therefore equal.
    /// </summary>
    public static bool operator ==(FontWeight2 left, FontWeight2 right)
    {
        return Compare(left, right) == 0;
    }

    public static bool operator !=(FontWeight2 left, FontWeight2 right)
    {
        return !(left == right);
    }
	#endregion
	#region 公共方法
    public bool Equals(FontWeight2 other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        if (obj is FontWeight2)
        {
            return this == (FontWeight2)obj;
        }
        return false;
    }

    /// <summary>
    /// Returning the weight itself keeps the hash consistent with value equality, so equal weights
    /// always share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return Weight;
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    string IFormattable.ToString(string format, IFormatProvider formatProvider)
    {
        return ToString(format, formatProvider);
    }
	#endregion
	#region 内部方法
    /// <summary>
    /// The format string is ignored. A standard weight such as 700 prints as its name from
    /// TryFormat, and any other weight, such as 650, prints as digits using the given provider.
    /// </summary>
    private string ToString(string format, IFormatProvider formatProvider)
    {
        string name;
        if (!FontWeightParser.TryFormat(Weight, out name))
        {
            return Weight.ToString(formatProvider);
        }
        return name;
    }
	#endregion
}
