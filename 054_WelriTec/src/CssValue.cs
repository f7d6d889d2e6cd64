/*
 * Represents one CSS property value as a content object tagged with a kind and, for lengths, a
 * unit. Values come from the typed factory methods or from text, which the private text
 * constructor tries to read as a quoted string, color, length, percent and number in that order,
 * falling back to a keyword. List properties are split by a regex into several values wrapped in a
 * list. AppendTo writes a value back as CSS text, recursing through lists, while the As and ToUnit
 * accessors read the content and return a default when the kind does not match.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal class CssValue
{
    /// <summary>
    /// Indexes into the groups of a ColorPattern match; ParseColor reads the hex and the red, green
    /// and blue parts by these numbers.
    /// </summary>
    private const int HexGroup = 1;
    private const int RedGroup = 2;
    private const int RedPercentGroup = 3;
    private const int GreenGroup = 4;
    private const int GreenPercentGroup = 5;
    private const int BlueGroup = 6;
    private const int BluePercentGroup = 7;
    private const string CaseSensitiveProperty = "";

    static readonly Regex ColorPattern = new Regex(@"^\s*(rgba?)\(([^)]+)\)|#([\dA-F]{3,6})\s*$", RegexOptions.Compiled);
    /// <summary>
    /// Units per inch for each length unit, indexed by the unit's integer value; ToInches divides
    /// by the entry and FromInches multiplies by it.
    /// </summary>
    static readonly double[] UnitsPerInch = new[] { 1.0, 1.0, 2.54, 25.4, 72.0, 6.0, 96.0 };
    static readonly Regex ListPattern = new Regex(@"^(\d+(\.\d*)?|\.\d+)\s*([A-Za-z%]*)$", RegexOptions.IgnoreCase);
    static readonly Regex CaseSensitiveListPattern = new Regex(@"^(\d+(\.\d*)?|\.\d+)\s*([A-Za-z%]*)$");
    static readonly string[] ListPropertyNames = new[]
    {
        "", "", "", "", "", "", "",
        "", "", "", "", "", "", "",
        "", "", "", "", "", "", "",
        "", "", "", "", "", "", "",
    };
    /// <summary>
    /// Static initializers run in textual order, so ListPropertyNames is already filled when this
    /// call reads it.
    /// </summary>
    static readonly IDictionary ListProperties = CreateListProperties();

    /// <summary>
    /// Holds a string, double, Color or ValueList, depending on kind; unit only matters when kind
    /// is Length.
    /// </summary>
    object content;
    Rotation2 kind;
    Alignment2 unit;

    /// <summary>
    /// Requires the exact CssValue type, and compares content with object.Equals plus kind and
    /// unit, so a Length of 12 in one unit never equals 12 in another.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (null == obj)
        {
            return false;
        }

        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != typeof(CssValue))
        {
            return false;
        }

        CssValue other = (CssValue)obj;
        return object.Equals(content, other.content) && kind == other.kind && unit == other.unit;
    }

    /// <summary>
    /// Mixes the same three fields that Equals compares, so equal values give equal hashes;
    /// unchecked lets the 397 multiplications wrap instead of throwing.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hashCode = (null != content) ? content.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (int)kind;
            hashCode = (hashCode * 397) ^ (int)unit;
            return hashCode;
        }
    }

    internal static CssValue FromKeyword(String text)
    {
        return new CssValue(text, Rotation2.Keyword, Alignment2.None);
    }

    internal static CssValue FromQuotedString(String text)
    {
        return new CssValue(text, Rotation2.QuotedString, Alignment2.None);
    }

    internal static CssValue FromNumber(double number)
    {
        return new CssValue(number, Rotation2.Number, Alignment2.None);
    }

    internal static CssValue FromPercent(double percent)
    {
        return new CssValue(percent, Rotation2.Percent, Alignment2.None);
    }

    internal static CssValue FromLength(double length, Alignment2 lengthUnit)
    {
        return new CssValue(length, Rotation2.Length, lengthUnit);
    }

    internal static CssValue FromList(ValueList values)
    {
        return new CssValue(values, Rotation2.List, Alignment2.None);
    }

    /// <summary>
    /// Builds a top, right, bottom, left list in one unit and shortens it the way CSS side
    /// shorthands allow.
    /// </summary>
    internal static CssValue FromSides(double top, double right, double bottom, double left, Alignment2 lengthUnit)
    {
        var sides = new ValueList(4);
        sides.Add(CssValue.FromLength(top, lengthUnit));
        sides.Add(CssValue.FromLength(right, lengthUnit));
        sides.Add(CssValue.FromLength(bottom, lengthUnit));
        sides.Add(CssValue.FromLength(left, lengthUnit));
        return CssValue.Compact(sides);
    }

    /// <summary>
    /// Collapses side values step by step: drops left when it equals right, then bottom when it
    /// equals top, then right when it equals top. For example 1, 2, 1, 2 becomes 1, 2, 1 and then
    /// 1, 2, which stays a two-item list. Each step only runs when the previous count is reached,
    /// and a single survivor is returned as a new value rather than as a list.
    /// </summary>
    internal static CssValue Compact(ValueList values)
    {
        var sides = new ValueList((ArrayList)values);

        if (sides.Count == 4 && sides.acuh(1).Equals(sides.acuh(3)))
        {
            sides.RemoveAt(3);
        }

        if (sides.Count == 3 && sides.acuh(0).Equals(sides.acuh(2)))
        {
            sides.RemoveAt(2);
        }

        if (sides.Count == 2 && sides.acuh(0).Equals(sides.acuh(1)))
        {
            sides.RemoveAt(1);
        }

        if (sides.Count == 1)
        {
            CssValue single = sides.acuh(0);
            return new CssValue(single.Value, single.Kind, single.Unit);
        }

        return CssValue.FromList(sides);
    }

    /// <summary>
    /// Properties that are not in the list table become one value; the others are split by regex
    /// matches, and each match is parsed alone.
    /// </summary>
    internal static CssValue Parse(string propertyName, string text)
    {
        if (!CssValue.IsListProperty(propertyName))
        {
            return new CssValue(text);
        }

        // Picks the pattern without IgnoreCase for the one property named by CaseSensitiveProperty
        // and the IgnoreCase pattern for every other list property.
        Regex pattern = SupportUtils.IsEqualText(propertyName, CaseSensitiveProperty)
            ? CssValue.CaseSensitiveListPattern
            : CssValue.ListPattern;
        MatchCollection matches = pattern.Matches(text);
        // When no match is found the result is an empty list, which AppendList writes as nothing.
        var values = new ValueList(matches.Count);
        foreach (Match match in matches)
        {
            values.Add(new CssValue(match.Value));
        }

        return CssValue.FromList(values);
    }

    private CssValue(object content, Rotation2 kind, Alignment2 unit)
    {
        this.content = content;
        this.kind = kind;
        this.unit = unit;
    }

    /// <summary>
    /// The quoted check runs on the original text so quoted content keeps its case; the other
    /// parsers see lowered text, and the keyword fallback stores the original text.
    /// </summary>
    private CssValue(string text)
    {
        if (this.TryParseQuoted(text))
        {
            return;
        }

        string lowered = text.ToLower();
        if (this.TryParseColor(lowered))
        {
            return;
        }

        if (this.TryParseLength(lowered))
        {
            return;
        }

        if (this.TryParsePercent(lowered))
        {
            return;
        }

        if (this.TryParseNumber(lowered))
        {
            return;
        }

        content = text;
        kind = Rotation2.Keyword;
    }

    /// <summary>
    /// The table only answers membership questions, so every name maps to null; keys are compared
    /// without regard to case.
    /// </summary>
    private static IDictionary CreateListProperties()
    {
        IDictionary properties = CaseInsensitiveDictionaryFactory.CreateCaseInsensitiveDictionary();
        foreach (string name in ListPropertyNames)
        {
            properties[name] = null;
        }

        return properties;
    }

    /// <summary>
    /// Any text of two or more characters that starts with a double quote is taken as quoted, and
    /// its first and last characters are dropped.
    /// </summary>
    private bool TryParseQuoted(string text)
    {
        const string quote = "\"";
        if (text.Length > 1 && text.StartsWith(quote))
        {
            content = text.Substring(1, text.Length - 2);
            kind = Rotation2.QuotedString;
            return true;
        }

        return false;
    }

    private bool TryParseColor(string text)
    {
        Color color = CssValue.ParseColor(text);
        if (!color.IsEmpty)
        {
            content = color;
            kind = Rotation2.Color;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Text that does not match the pattern is looked up as a named system color, and an unknown
    /// name yields Color.Empty, which TryParseColor treats as failure.
    /// </summary>
    internal static Color ParseColor(string text)
    {
        const string suffix = "%";
        text = text.ToLower();
        Match match = CssValue.ColorPattern.Match(text);

        if (!match.Success)
        {
            if (text.EndsWith(suffix))
            {
                text = text.Substring(0, text.Length - suffix.Length) + suffix;
            }

            Color named = Color.FromName(text);
            return named.IsKnownColor ? named : Color.Empty;
        }

        Group hexGroup = match.Groups[HexGroup];
        if (!hexGroup.Success)
        {
            int red = CssValue.ToColorComponent(match.Groups[RedGroup].Value, match.Groups[RedPercentGroup].Success);
            int green = CssValue.ToColorComponent(match.Groups[GreenGroup].Value, match.Groups[GreenPercentGroup].Success);
            int blue = CssValue.ToColorComponent(match.Groups[BlueGroup].Value, match.Groups[BluePercentGroup].Success);
            return Color.FromArgb(red, green, blue);
        }

        string hex = hexGroup.Value;
        if (hex.Length == 6)
        {
            // As an int, the negative constant is 0xFF000000, so adding a 24-bit value from adek
            // gives an opaque color.
            return Color.FromArgb(-0x1000000 + ValueConverter.adek(hex));
        }

        int redDigit = SupportUtils.ParseHexDigit(hex[0]);
        int greenDigit = SupportUtils.ParseHexDigit(hex[1]);
        int blueDigit = SupportUtils.ParseHexDigit(hex[2]);
        // Multiplying a hex digit by 17 repeats it, so a short digit a, which is 10, gives 170,
        // the same as aa.
        return Color.FromArgb(redDigit * 17, greenDigit * 17, blueDigit * 17);
    }

    /// <summary>
    /// A percent component is scaled by 2.55 and every component is clamped to 0 through 255 before
    /// rounding; 50 percent gives 127.5, and 300 gives 255.
    /// </summary>
    private static int ToColorComponent(string text, bool isPercent)
    {
        double component = ValueConverter.adeu(text) * (isPercent ? 2.55 : 1.0);
        return MathHelper.RoundToInt(MathHelper.Clamp(component, 0.0, 255.0));
    }

    /// <summary>
    /// Suffixes are tried in a fixed order, and the first one whose number part parses wins; em and
    /// ex are not read here, although GetUnitName can write them.
    /// </summary>
    private bool TryParseLength(string text)
    {
        if (this.TryParseUnit(text, "in", Alignment2.Inch))
        {
            return true;
        }

        if (this.TryParseUnit(text, "cm", Alignment2.Centimeter))
        {
            return true;
        }

        if (this.TryParseUnit(text, "mm", Alignment2.Millimeter))
        {
            return true;
        }

        if (this.TryParseUnit(text, "pt", Alignment2.Point))
        {
            return true;
        }

        if (this.TryParseUnit(text, "pc", Alignment2.Pica))
        {
            return true;
        }

        if (this.TryParseUnit(text, "px", Alignment2.Pixel))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A NaN result from ades marks number text that could not be read, so the suffix is rejected
    /// and the caller goes on to the next parser.
    /// </summary>
    private bool TryParseUnit(string text, string suffix, Alignment2 lengthUnit)
    {
        if (!text.EndsWith(suffix))
        {
            return false;
        }

        string numberText = text.Substring(0, text.Length - suffix.Length);
        double number = ValueConverter.ades(numberText);

        if (double.IsNaN(number))
        {
            return false;
        }

        content = number;
        kind = Rotation2.Length;
        unit = lengthUnit;
        return true;
    }

    private bool TryParsePercent(string text)
    {
        string percentSign = "%";
        if (!text.EndsWith(percentSign))
        {
            return false;
        }

        string numberText = text.Substring(0, text.Length - 1);
        double number = ValueConverter.ades(numberText);

        if (double.IsNaN(number))
        {
            return false;
        }

        content = number;
        kind = Rotation2.Percent;
        return true;
    }

    private bool TryParseNumber(string text)
    {
        double number = ValueConverter.ades(text);

        if (!double.IsNaN(number))
        {
            this.content = number;
            this.kind = Rotation2.Number;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Kinds with no case here append nothing. A color is written as rgb without its alpha, and a
    /// length is written with a space between the number and the unit.
    /// </summary>
    internal void AppendTo(StringBuilder builder)
    {
        switch (kind)
        {
            case Rotation2.Keyword:
            {
                builder.Append(content);
                break;
            }

            case Rotation2.List:
            {
                this.AppendList(builder, " ");
                break;
            }

            case Rotation2.CommaList:
            {
                this.AppendList(builder, ", ");
                break;
            }

            case Rotation2.QuotedString:
            {
                string text = this.AsString();
                // Quotes are added only when the text holds a space, so a quoted value without
                // spaces is written bare.
                if (text.IndexOf(' ') < 0)
                {
                    builder.Append(text);
                }
                else
                {
                    builder.AppendFormat("\"{0}\"", text);
                }

                break;
            }

            case Rotation2.Color:
            {
                Color color = this.AsColor();
                builder.AppendFormat("rgb({0}, {1}, {2})", color.R, color.G, color.B);
                break;
            }

            case Rotation2.Number:
            {
                builder.Append(ValueConverter.adeo(this.AsNumber()));
                break;
            }

            case Rotation2.Length:
            {
                builder.AppendFormat("{0} {1}", ValueConverter.adeo(this.AsNumber()), CssValue.GetUnitName(unit));
                break;
            }

            case Rotation2.Percent:
            {
                builder.AppendFormat("{0}%", ValueConverter.adeo(this.AsNumber()));
                break;
            }
        }
    }

    /// <summary>
    /// Puts the separator only between items, so one item gets no separator and an empty list
    /// writes nothing.
    /// </summary>
    private void AppendList(StringBuilder builder, string separator)
    {
        ValueList values = this.AsList();
        if (values.Count <= 0)
        {
            return;
        }

        values.acuh(0).AppendTo(builder);
        for (int index = 1; index < values.Count; index++)
        {
            builder.Append(separator);
            values.acuh(index).AppendTo(builder);
        }
    }

    /// <summary>
    /// Units without a name here come back as an empty string, so a length in such a unit is
    /// written with only the number.
    /// </summary>
    private static string GetUnitName(Alignment2 lengthUnit)
    {
        switch (lengthUnit)
        {
            case Alignment2.Inch:
            {
                return "in";
            }

            case Alignment2.Centimeter:
            {
                return "cm";
            }

            case Alignment2.Millimeter:
            {
                return "mm";
            }

            case Alignment2.Point:
            {
                return "pt";
            }

            case Alignment2.Pica:
            {
                return "pc";
            }

            case Alignment2.Pixel:
            {
                return "px";
            }

            case Alignment2.Em:
            {
                return "em";
            }

            case Alignment2.Ex:
            {
                return "ex";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// The As accessors do not throw on a kind mismatch: they return an empty string, null, 0.0 or
    /// black instead.
    /// </summary>
    internal string AsString()
    {
        switch (kind)
        {
            case Rotation2.Keyword:
            case Rotation2.QuotedString:
                return (string)content;
        }

        return string.Empty;
    }

    internal ValueList AsList()
    {
        switch (kind)
        {
            case Rotation2.List:
            case Rotation2.CommaList:
                return (ValueList)content;
        }

        return null;
    }

    internal double AsNumber()
    {
        switch (kind)
        {
            case Rotation2.Number:
            case Rotation2.Length:
            case Rotation2.Percent:
                return (double)content;
        }

        return 0.0;
    }

    /// <summary>
    /// Converts through inches; a plain number is taken as pixels. For example 5.08 in a unit whose
    /// table entry is 2.54 is 2 inches, which is 144 in a unit whose entry is 72.
    /// </summary>
    internal double ToUnit(Alignment2 target)
    {
        switch (kind)
        {
            case Rotation2.Length:
                return CssValue.FromInches(CssValue.ToInches((double)content, unit), target);
            case Rotation2.Number:
                return CssValue.FromInches(CssValue.ToInches((double)content, Alignment2.Pixel), target);
        }

        return 0.0;
    }

    /// <summary>
    /// A percent is resolved against percentBase, so 50 with a base of 200 gives 100; every other
    /// kind goes to the one-argument overload.
    /// </summary>
    internal double ToUnit(Alignment2 target, double percentBase)
    {
        if (kind != Rotation2.Percent)
        {
            return this.ToUnit(target);
        }

        return (double)content * percentBase / 100.0;
    }

    internal Color AsColor()
    {
        switch (kind)
        {
            case Rotation2.Color:
                return (Color)content;
        }

        return Color.Black;
    }

    internal object Value
    {
        get { return content; }
    }

    internal Rotation2 Kind
    {
        get { return kind; }
    }

    internal Alignment2 Unit
    {
        get { return unit; }
    }

    /// <summary>
    /// True for lengths and plain numbers; IsMeasured also counts percents, which need a base
    /// before ToUnit can give a size.
    /// </summary>
    internal bool HasNumber
    {
        get
        {
            if (kind == Rotation2.Length)
            {
                return true;
            }

            return kind == Rotation2.Number;
        }
    }

    internal bool IsMeasured
    {
        get
        {
            if (kind == Rotation2.Length)
            {
                return true;
            }

            if (kind == Rotation2.Number)
            {
                return true;
            }

            return kind == Rotation2.Percent;
        }
    }

    private static double ToInches(double length, Alignment2 lengthUnit)
    {
        return length / CssValue.UnitsPerInch[(int)lengthUnit];
    }

    private static double FromInches(double inches, Alignment2 lengthUnit)
    {
        return inches * CssValue.UnitsPerInch[(int)lengthUnit];
    }

    /// <summary>
    /// Looks the name up in the case-insensitive table, so case does not matter when deciding
    /// whether Parse splits the text.
    /// </summary>
    private static bool IsListProperty(string propertyName)
    {
        return CssValue.ListProperties.Contains(propertyName);
    }
}
