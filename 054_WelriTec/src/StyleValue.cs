/*
 * Holds one parsed style property value, such as text, quoted text, a color, a number, a length
 * with a unit, a percentage or a list of such values, in a value object plus a kind and a unit.
 * Parse either reads text straight through the string constructor's kind detection, or, for
 * property names in the list table, splits the text with a regex and detects each match
 * separately. The factory methods build values directly, and Compact shortens four-sided box
 * lists. AppendTo writes a value back out by kind, and the accessors return typed data with a
 * fallback when the kind does not match.
 */
#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
#endregion

internal partial class StyleValue
{
    #region Fields

    private static readonly Regex regExp;
    /// <summary>
    /// Each entry is the number of a unit per inch, indexed by the integer value of LengthUnit, so
    /// its order must follow that enum. ToInches divides by an entry and FromInches multiplies by
    /// one: with entries 2.54 and 72, a value of 5.08 becomes 2 inches and then 144.
    /// </summary>
    private static readonly double[] ConvertConstants = new double[]
        {
            1.00,
            1.00,
            2.54,
            25.4,
            72,
            6.0,
            96.0,
        };

    /// <summary>
    /// Its runtime type depends on _Type: a string for Text and QuotedText, a double for Number,
    /// Length and Percentage, a Color for Color, and an ItemList2 for List and CommaList; the
    /// accessors cast on that basis.
    /// </summary>
    private object _Value;
    private ValueKind3 _Type;
    /// <summary>
    /// Only meaningful when _Type is Length; the factories for every other kind pass
    /// LengthUnit.None.
    /// </summary>
    private LengthUnit _Unit;

    /// <summary>
    /// Used as a case-insensitive set: only the keys matter and every value is null. IsListProperty
    /// checks it to decide whether Parse splits the text into several values.
    /// </summary>
    private static readonly IDictionary _listProperties;
    private static readonly Regex regExp1;
    private static readonly Regex regExp2;
    #endregion

    #region Constructors

    /// <summary>
    /// Builds the shared regexes and fills the list-property table with 28 names. Add throws on a
    /// key already present, so each name must be unique without regard to case.
    /// </summary>
    static StyleValue()
    {
        regExp = new Regex(WelriTec.BookmarkStart.b("", 18), RegexOptions.Compiled);
        regExp1 = new Regex(WelriTec.BookmarkStart.b("", 18), RegexOptions.IgnoreCase);
        regExp2 = new Regex(WelriTec.BookmarkStart.b("", 18));
        _listProperties = CollectionFactory.CreateCaseInsensitiveTable();
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
        _listProperties.Add(WelriTec.BookmarkStart.b("", 18), null);
    }

    /// <summary>
    /// Used by the factories and by Compact, and it sets all three fields without checking that the
    /// kind and the value's type agree.
    /// </summary>
    private StyleValue(object value, ValueKind3 type, LengthUnit unit)
    {
        _Value = value;
        _Type = type;
        _Unit = unit;
    }

    /// <summary>
    /// Detects the kind of the value from its text.
    /// </summary>
    /// <param name="value">value</param>
    private StyleValue(string value)
    {
        // Quoted text is checked on the original text so that its case is kept; every later test
        // works on the lowercased copy.
        if (TryQuotedText(value))
            return;

        string lower = value.ToLower();

        if (TryColor(lower))
            return;
        // The order matters: a length such as a number followed by a unit suffix fails the plain
        // number parse, so the suffix tests must come first. Text matching no test is kept in its
        // original case as Text.
        if (TryLength(lower))
            return;
        if (TryPercentage(lower))
            return;
        if (TryNumber(lower))
            return;

        _Value = value;
        _Type = ValueKind3.Text;
    }
    #endregion

    #region Equality

    /// <summary>
    /// Only an exact StyleValue is accepted, not a subclass, before it hands off to the typed
    /// comparison; Compact relies on this equality to drop repeated sides.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        if (obj.GetType() != typeof(StyleValue))
            return false;
        return Equals((StyleValue)obj);
    }

    public override int GetHashCode()
    {
        // Combines value, kind and unit with the multiplier 397, so two values that differ only in
        // unit hash differently.
        int hash = _Value != null ? _Value.GetHashCode() : 0;
        hash = hash * 397 ^ (int)_Type;
        hash = hash * 397 ^ (int)_Unit;
        return hash;
    }
    #endregion

    #region Factory methods

    internal static StyleValue FromText(string value)
    {
        return new StyleValue(value, ValueKind3.Text, LengthUnit.None);
    }

    internal static StyleValue FromQuotedText(string value)
    {
        return new StyleValue(value, ValueKind3.QuotedText, LengthUnit.None);
    }

    internal static StyleValue FromNumber(double value)
    {
        return new StyleValue(value, ValueKind3.Number, LengthUnit.None);
    }

    internal static StyleValue FromPercentage(double value)
    {
        return new StyleValue(value, ValueKind3.Percentage, LengthUnit.None);
    }

    internal static StyleValue FromLength(double value, LengthUnit unit)
    {
        return new StyleValue(value, ValueKind3.Length, unit);
    }

    internal static StyleValue FromList(ItemList2 list)
    {
        return new StyleValue(list, ValueKind3.List, LengthUnit.None);
    }

    /// <summary>
    /// The four lengths share one unit and are stored in top, right, bottom, left order before
    /// Compact shortens them.
    /// </summary>
    internal static StyleValue FromBox(double top, double right, double bottom, double left, LengthUnit unit)
    {
        ItemList2 list = new ItemList2(4);
        list.Add(FromLength(top, unit));
        list.Add(FromLength(right, unit));
        list.Add(FromLength(bottom, unit));
        list.Add(FromLength(left, unit));
        return Compact(list);
    }

    /// <summary>
    /// Drops the trailing items that repeat earlier ones.
    /// </summary>
    internal static StyleValue Compact(ItemList2 items)
    {
        ItemList2 list = new ItemList2(items);
        // Each step drops an item only when a remaining item repeats it, checked from the end. For
        // 1, 2, 1, 2 the fourth equals the second and is dropped, then the third equals the first
        // and is dropped, leaving 1, 2; for four equal values the steps go on down to one.
        if (list.Count == 4 && list.GetItemAt(1).Equals(list.GetItemAt(3)))
            list.RemoveAt(3);
        if (list.Count == 3 && list.GetItemAt(0).Equals(list.GetItemAt(2)))
            list.RemoveAt(2);
        if (list.Count == 2 && list.GetItemAt(0).Equals(list.GetItemAt(1)))
            list.RemoveAt(1);
        // A single remaining item is returned as a new value with that item's value, kind and unit
        // instead of as a one-item list.
        if (list.Count == 1)
        {
            StyleValue single = list.GetItemAt(0);
            return new StyleValue(single.Value, single.Kind, single.Unit);
        }
        return FromList(list);
    }
    #endregion

    #region Parsing factory methods

    /// <summary>
    /// Parses the text of a style property.
    /// </summary>
    internal static StyleValue Parse(string propertyName, string value)
    {
        if (!IsListProperty(propertyName))
            return new StyleValue(value);

        // One property name picks regExp2 and every other list property uses regExp1, which
        // ignores case. Each match is then detected on its own through the string constructor, so
        // a list can mix kinds.
        Regex regex = SupportUtils.IsEqualText(propertyName, WelriTec.BookmarkStart.b("", 15)) ? regExp2 : regExp1;
        MatchCollection matches = regex.Matches(value);
        ItemList2 list = new ItemList2(matches.Count);
        foreach (Match match in matches)
        {
            list.Add(new StyleValue(match.Value));
        }
        return FromList(list);
    }

    private bool TryQuotedText(string value)
    {
        // The length check ensures at least two characters, so Substring(1, Length - 2) is valid;
        // a four-character value yields the two characters between its first and last.
        if ((value.StartsWith(WelriTec.BookmarkStart.b("", 12)) || value.StartsWith(WelriTec.BookmarkStart.b("", 12)))
            && value.Length > 1)
        {
            _Value = value.Substring(1, value.Length - 2);
            _Type = ValueKind3.QuotedText;
            return true;
        }
        return false;
    }

    private bool TryColor(string value)
    {
        Color color = ParseColor(value);
        // An empty Color means that ParseColor found no match, so detection goes on to the length
        // test.
        if (color.IsEmpty)
            return false;
        _Value = color;
        _Type = ValueKind3.Color;
        return true;
    }

    internal static Color ParseColor(string color)
    {
        color = color.ToLower();
        Match match = regExp.Match(color);
        if (match.Success)
        {
            Group hex = match.Groups[1];
            if (hex.Success)
            {
                string digits = hex.Value;
                // Six hex digits are read as one integer, and adding -16777216 (0xFF000000) makes
                // the color fully opaque.
                if (digits.Length == 6)
                    return Color.FromArgb(-16777216 + ValueConverter2.ParseHexInteger(digits));

                int r = StringHelper.nnr(digits[0]);
                int g = StringHelper.nnr(digits[1]);
                int b = StringHelper.nnr(digits[2]);
                // Multiplying a hex digit value by 17 repeats the digit, so 10 becomes 170, which
                // is 0xAA, and 15 becomes 255.
                return Color.FromArgb(r * 17, g * 17, b * 17);
            }

            // The even groups hold the component numbers, and the group after each tells whether
            // that component carried a percent sign.
            int red = ParseColorComponent(match.Groups[2].Value, match.Groups[3].Success);
            int green = ParseColorComponent(match.Groups[4].Value, match.Groups[5].Success);
            int blue = ParseColorComponent(match.Groups[6].Value, match.Groups[7].Success);
            return Color.FromArgb(red, green, blue);
        }

        // Text that matches no regex is treated as a color name after its ending is adjusted.
        if (color.EndsWith(WelriTec.BookmarkStart.b("", 1)))
            color = color.Substring(0, color.Length - WelriTec.BookmarkStart.b("", 1).Length) + WelriTec.BookmarkStart.b("", 1);
        return Color.FromName(color);
    }

    private static int ParseColorComponent(string text, bool isPercent)
    {
        // Percentages are scaled to 0 to 255 by multiplying by 2.55 before clamping, so 100
        // becomes 255 and 120 (306) is clamped to 255; text that does not parse counts as zero.
        double value = ValueConverter2.ParseDoubleOrZero(text) * (isPercent ? 2.55 : 1d);
        return MathHelper.RoundToInt(MathHelper.Clamp(value, 0d, 255d));
    }

    private bool TryLength(string value)
    {
        // The first matching suffix wins, and the unit is taken from that suffix.
        if (TryLength(value, "in", LengthUnit.Inch))
            return true;
        if (TryLength(value, "cm", LengthUnit.Centimeter))
            return true;
        if (TryLength(value, "mm", LengthUnit.Millimeter))
            return true;
        if (TryLength(value, "pt", LengthUnit.Point))
            return true;
        if (TryLength(value, "pc", LengthUnit.Pica))
            return true;
        if (TryLength(value, "px", LengthUnit.Pixel))
            return true;
        return false;
    }

    private bool TryLength(string value, string suffix, LengthUnit unit)
    {
        if (!value.EndsWith(suffix))
            return false;
        // The suffix is cut off and the rest is parsed with the invariant culture; a NaN result
        // means the text before the suffix was not a number, so the next suffix is tried.
        double number = ValueConverter2.ParseDoubleInvariant(value.Substring(0, value.Length - suffix.Length));
        if (double.IsNaN(number))
            return false;
        _Value = number;
        _Type = ValueKind3.Length;
        _Unit = unit;
        return true;
    }

    private bool TryPercentage(string value)
    {
        if (!value.EndsWith("%"))
            return false;
        // Only the trailing percent sign is removed, and the number is stored as written, so 50%
        // is stored as 50, not 0.5.
        double number = ValueConverter2.ParseDoubleInvariant(value.Substring(0, value.Length - 1));
        if (double.IsNaN(number))
            return false;
        _Value = number;
        _Type = ValueKind3.Percentage;
        return true;
    }

    private bool TryNumber(string value)
    {
        double number = ValueConverter2.ParseDoubleInvariant(value);
        if (double.IsNaN(number))
            return false;
        _Value = number;
        _Type = ValueKind3.Number;
        return true;
    }

    private static bool IsListProperty(string propertyName)
    {
        return _listProperties.Contains(propertyName);
    }
    #endregion

    #region Writing

    internal void AppendTo(StringBuilder builder)
    {
        // Kinds not listed in the switch append nothing.
        switch (_Type)
        {
            case ValueKind3.Text:
                builder.Append(_Value);
                break;
            case ValueKind3.List:
                AppendList(builder, WelriTec.BookmarkStart.b("", 12));
                break;
            case ValueKind3.CommaList:
                AppendList(builder, WelriTec.BookmarkStart.b("", 12));
                break;
            case ValueKind3.QuotedText:
                string text = GetText();
                // Quoted text without a space is written bare; text containing a space goes
                // through the format string.
                if (text.IndexOf(' ') < 0)
                    builder.Append(text);
                else
                    builder.AppendFormat(WelriTec.BookmarkStart.b("", 12), text);
                break;
            case ValueKind3.Color:
                Color color = GetColor();
                // Only the red, green and blue components are written; alpha is not.
                builder.AppendFormat(WelriTec.BookmarkStart.b("", 12), color.R, color.G, color.B);
                break;
            case ValueKind3.Number:
                builder.Append(ValueConverter2.FormatDoubleWidthFour(GetNumber()));
                break;
            case ValueKind3.Length:
                builder.AppendFormat(WelriTec.BookmarkStart.b("", 12), ValueConverter2.FormatDoubleWidthFour(GetNumber()), GetUnitName(_Unit));
                break;
            case ValueKind3.Percentage:
                builder.AppendFormat(WelriTec.BookmarkStart.b("", 12), ValueConverter2.FormatDoubleWidthFour(GetNumber()));
                break;
        }
    }

    /// <summary>
    /// Writes the items with the separator only between them, so an empty list writes nothing. Each
    /// item writes itself through AppendTo, so nested lists recurse.
    /// </summary>
    private void AppendList(StringBuilder builder, string separator)
    {
        ItemList2 list = GetList();
        if (list.Count > 0)
        {
            list.GetItemAt(0).AppendTo(builder);
            for (int i = 1; i < list.Count; i++)
            {
                builder.Append(separator);
                list.GetItemAt(i).AppendTo(builder);
            }
        }
    }

    private static string GetUnitName(LengthUnit unit)
    {
        switch (unit)
        {
            case LengthUnit.Inch:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Centimeter:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Millimeter:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Point:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Pica:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Pixel:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Em:
                return WelriTec.BookmarkStart.b("", 1);
            case LengthUnit.Ex:
                return WelriTec.BookmarkStart.b("", 1);
            default:
                return "";
        }
    }
    #endregion

    #region Accessors

    /// <summary>
    /// Each accessor returns a fallback instead of throwing when the kind does not match: an empty
    /// string, null, 0, or Black.
    /// </summary>
    internal string GetText()
    {
        if (_Type == ValueKind3.Text || _Type == ValueKind3.QuotedText)
            return (string)_Value;
        return string.Empty;
    }

    internal ItemList2 GetList()
    {
        if (_Type == ValueKind3.List || _Type == ValueKind3.CommaList)
            return (ItemList2)_Value;
        return null;
    }

    internal double GetNumber()
    {
        if (_Type == ValueKind3.Number || _Type == ValueKind3.Length || _Type == ValueKind3.Percentage)
            return (double)_Value;
        return 0d;
    }

    internal double GetNumberIn(LengthUnit unit)
    {
        // Converts through inches. A plain Number is taken as pixels: if the pixel entry is 96 and
        // the point entry 72, then 96 becomes 1 inch and then 72 points.
        if (_Type == ValueKind3.Length)
            return FromInches(ToInches((double)_Value, _Unit), unit);
        if (_Type == ValueKind3.Number)
            return FromInches(ToInches((double)_Value, LengthUnit.Pixel), unit);
        return 0d;
    }

    internal double GetNumberIn(LengthUnit unit, double percentBase)
    {
        // A percentage is applied to percentBase without unit conversion, so 50 with a base of 200
        // gives 100; any other kind falls back to the unit conversion.
        if (_Type == ValueKind3.Percentage)
            return (double)_Value * percentBase / 100d;
        return GetNumberIn(unit);
    }

    internal Color GetColor()
    {
        if (_Type == ValueKind3.Color)
            return (Color)_Value;
        return Color.Black;
    }

    internal object Value
    {
        get { return _Value; }
    }

    internal ValueKind3 Kind
    {
        get { return _Type; }
    }

    internal LengthUnit Unit
    {
        get { return _Unit; }
    }

    internal bool IsNumeric
    {
        get { return _Type == ValueKind3.Length || _Type == ValueKind3.Number; }
    }

    internal bool IsLength
    {
        // Unlike IsNumeric, this also accepts Percentage, because GetNumberIn with a base can
        // resolve one.
        get { return _Type == ValueKind3.Length || _Type == ValueKind3.Number || _Type == ValueKind3.Percentage; }
    }

    private static double ToInches(double value, LengthUnit unit)
    {
        return value / ConvertConstants[(int)unit];
    }

    private static double FromInches(double value, LengthUnit unit)
    {
        return value * ConvertConstants[(int)unit];
    }
    #endregion
}
