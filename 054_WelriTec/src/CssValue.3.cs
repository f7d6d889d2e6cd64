/*
 * Converts CSS value text into typed values (quoted strings, colors, lengths with units,
 * percentages, plain numbers or identifiers) and writes them back out as CSS text. A private
 * string constructor tries each parser in a fixed order and keeps the first that succeeds, while
 * the static factories build values directly. The factories can also build lists and collapse
 * four-sided box values. Each value holds a raw payload, a value kind and a unit, and the typed
 * getters and unit conversions read these according to the kind. The static constructor builds the
 * regexes, the per-inch conversion table and the set of property names that are split into lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec.Fields.Shape;
internal class CssValue
{
    /// <summary>
    /// Built once in the static constructor with RegexOptions.Compiled and used only by ParseColor.
    /// </summary>
    private static readonly Regex colorPattern;
    /// <summary>
    /// Indexed by the integer value of CssUnitType: In is 1, Cm 2.54, Mm 25.4, Pt 72, Pc 6 and Px
    /// 96 per inch, and slot 0 (None) holds 1.
    /// </summary>
    private static readonly double[] unitsPerInch;
    /// <summary>
    /// Holds a string, a double, a Color or an EntityList, and the kind says which one GetString,
    /// GetNumber, GetColor and GetList may cast it to.
    /// </summary>
    private object rawValue;
    private CssValueType kind;
    private CssUnitType unit;
    /// <summary>
    /// Used as a set: the names are keys with null values, and only Contains is ever called on it.
    /// </summary>
    private static readonly IDictionary multiValueProperties;
    /// <summary>
    /// Matches double- or single-quoted strings with backslash escapes, or runs of characters that
    /// are neither whitespace nor commas, so separators are dropped from the tokens.
    /// </summary>
    private static readonly Regex listPattern;
    /// <summary>
    /// Same pattern as listPattern but without RegexOptions.IgnoreCase.
    /// </summary>
    private static readonly Regex caseSensitiveListPattern;

    public override bool Equals(object obj)
    {
        if (!object.ReferenceEquals(null, obj))
        {
            if (!object.ReferenceEquals(this, obj))
            {
                // Uses an exact type comparison, so an instance of a derived type never equals a
                // CssValue.
                if (obj.GetType() != typeof(CssValue))
                {
                    return false;
                }
                return this.Equals((CssValue)obj);
            }
            return true;
        }
        return false;
    }

    private bool Equals(CssValue other)
    {
        // The payload is compared with object.Equals, so two numeric values are equal only if
        // their doubles are equal and their kind and unit also match.
        return object.Equals(other.rawValue, rawValue) && other.kind == kind && other.unit == unit;
    }

    public override int GetHashCode()
    {
        // Mixes the payload, kind and unit with the multiply-by-397-then-XOR pattern, using the
        // same three fields as Equals so equal values get equal hashes.
        int num = (rawValue != null) ? rawValue.GetHashCode() : 0;
        num = num * 397 ^ (int)kind;
        num = num * 397 ^ (int)unit;
        return num;
    }

    internal static CssValue FromIdentifier(string text) {
		return new CssValue(text, CssValueType.Identifier, CssUnitType.None);
	}
    internal static CssValue FromString(string text) {
		return new CssValue(text, CssValueType.String, CssUnitType.None);
	}
    internal static CssValue FromNumber(double number) {
		return new CssValue(number, CssValueType.Number, CssUnitType.None);
	}
    internal static CssValue FromPercentage(double percentage) {
		return new CssValue(percentage, CssValueType.Percentage, CssUnitType.None);
	}
    internal static CssValue FromLength(double length, CssUnitType lengthUnit) {
		return new CssValue(length, CssValueType.Length, lengthUnit);
	}
    internal static CssValue FromComplex(EntityList values) {
		return new CssValue(values, CssValueType.Complex, CssUnitType.None);
	}
    /// <summary>
    /// Builds the four sides in CSS order (top, right, bottom, left) with one shared unit and
    /// passes them to the list overload so they get collapsed.
    /// </summary>
    internal static CssValue FromBoxValues(double top, double right, double bottom, double left, CssUnitType lengthUnit)
    {
        EntityList a = new EntityList(4);
        a.Add((object)FromLength(top, lengthUnit));
        a.Add((object)FromLength(right, lengthUnit));
        a.Add((object)FromLength(bottom, lengthUnit));
        a.Add((object)FromLength(left, lengthUnit));
        return FromBoxValues(a);
	}
    /// <summary>
    /// Collapses box shorthand from the end backward: 1 2 1 2 drops left (equals right) to become 1
    /// 2 1, then drops bottom (equals top) to become 1 2, which stays a list because 1 differs from
    /// 2.
    /// </summary>
    internal static CssValue FromBoxValues(EntityList values) {
        EntityList a = new EntityList((System.Collections.ArrayList)values);
        // Each step only runs at the exact count left by the step before, so a list that does not
        // start with four items is collapsed only from its own count.
        if (a.Count == 4 && a.GetItem(1).Equals(a.GetItem(3))) {
            a.RemoveAt(3);
        }
        if (a.Count == 3 && a.GetItem(0).Equals(a.GetItem(2))) {
            a.RemoveAt(2);
        }
        if (a.Count == 2 && a.GetItem(0).Equals(a.GetItem(1))) {
            a.RemoveAt(1);
        }
        // When all sides match, the single item's payload, kind and unit are copied into a new
        // scalar value instead of a one-item list.
        if (a.Count == 1) {
            return new CssValue(a.GetItem(0).Value, a.GetItem(0).ValueKind, a.GetItem(0).Unit);
        }
        return FromComplex(a);
    }
    /// <summary>
    /// Properties outside multiValueProperties are parsed as a single value, and the others are
    /// split into tokens, each parsed separately, then wrapped as a Complex list.
    /// </summary>
    internal static CssValue FromProperty(string propertyName, string text) {
        if (!IsMultiValueProperty(propertyName)) {
            return new CssValue(text);
        }
        Regex a = TextHelper.AreEqual(propertyName, "") ? caseSensitiveListPattern : listPattern;
        MatchCollection b = a.Matches(text);
        EntityList a2 = new EntityList(b.Count);
        foreach (Match match in b) {
            a2.Add((object)new CssValue(match.Value));
        }
        return FromComplex(a2);
    }
    private CssValue(object value, CssValueType valueKind, CssUnitType valueUnit)
    {
        rawValue = value;
        kind = valueKind;
        unit = valueUnit;
    }
    /// <summary>
    /// Tries string, color, length, percentage and number in that order, and the first match sets
    /// the fields. The string test uses the original text and the rest use a lowercased copy, but
    /// the identifier fallback keeps the original casing.
    /// </summary>
    private CssValue(string text) {
        if (!TryParseString(text)) {
            string a = text.ToLower();
            if (!TryParseColor(a)) {
                if (!TryParseLength(a)) {
                    if (!TryParsePercentage(a)) {
                        if (!TryParseNumber(a)) {
                            rawValue = text;
                            kind = CssValueType.Identifier;
                        }
                    }
                }
            }
        }
    }
    private bool TryParseString(string text)
    {
        // Only the opening character is checked for a quote, then the first and last characters
        // are removed, so 'Arial' becomes Arial.
        if (text.Length >= 2 && (text.StartsWith("\"") || text.StartsWith("'")))
        {
            rawValue = text.Substring(1, text.Length - 2);
            kind = CssValueType.String;
            return true;
        }
        return false;
    }

    private bool TryParseColor(string text)
    {
        Color a = ParseColor(text);
        // Color.FromName returns an unknown, zero-alpha color for unrecognized names, so this
        // check rejects words that are not colors while still accepting parsed hex and rgb colors.
        if (!a.IsEmpty && (a.IsKnownColor || a.A != 0))
        {
            rawValue = a;
            kind = CssValueType.Color;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lowercases the text, then uses the regex match when there is one and otherwise looks up a
    /// named color.
    /// </summary>
    internal static Color ParseColor(string text) {
        text = text.ToLower();
        Match match = colorPattern.Match(text);
        if (match.Success) {
            Group group = match.Groups[1];
            if (group.Success) {
                string a = group.Value;
                // A six-digit group is parsed as one hex number. Any other length is read as three
                // digits, each scaled by 17 so that f becomes 255 and a becomes 170.
                if (a.Length == 6) {
                    return Color.FromArgb(unchecked((int)4278190080u) + NumberParser.ParseHex(a));
                }
                int num = TextHelper.HexDigitValue(a[0]);
                int num2 = TextHelper.HexDigitValue(a[1]);
                int num3 = TextHelper.HexDigitValue(a[2]);
                return Color.FromArgb(num * 17, num2 * 17, num3 * 17);
            }
            int num4 = ParseColorComponent(match.Groups[2].Value, match.Groups[3].Success);
            int num5 = ParseColorComponent(match.Groups[4].Value, match.Groups[5].Success);
            int num6 = ParseColorComponent(match.Groups[6].Value, match.Groups[7].Success);
            return Color.FromArgb(num4, num5, num6);
        }
        // Names ending in gray are rewritten to the grey spelling before the name lookup.
        if (text.EndsWith("gray")) {
            text = text.Substring(0, text.Length - "gray".Length) + "grey";
        }
        return Color.FromName(text);
    }
    /// <summary>
    /// A percentage is scaled by 2.55 before clamping to 0 to 255 and rounding, so 50% gives 127.5
    /// before rounding and 300 gives 255.
    /// </summary>
    private static int ParseColorComponent(string text, bool isPercentage) 
    {
        double a = NumberParser.ParseDouble(text);
        if (isPercentage)
        {
            a = a * 2.55;
        }
        return AngleHelper.RoundToInt(AngleHelper.Clamp(a, 0.0, 255.0));
    }
    /// <summary>
    /// Only these six suffixes are tried, in this order, and the first whose suffix matches and
    /// whose prefix parses as a number wins, so 2.5cm gives 2.5 with unit Cm.
    /// </summary>
    private bool TryParseLength(string text)
    {
        if (!this.TryParseLength(text, "in", CssUnitType.In))
        {
            if (!this.TryParseLength(text, "cm", CssUnitType.Cm))
            {
                if (!this.TryParseLength(text, "mm", CssUnitType.Mm))
                {
                    if (!this.TryParseLength(text, "pt", CssUnitType.Pt))
                    {
                        if (!this.TryParseLength(text, "pc", CssUnitType.Pc))
                        {
                            if (!this.TryParseLength(text, "px", CssUnitType.Px))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    private bool TryParseLength(string text, string suffix, CssUnitType lengthUnit)
    {
        if (text.EndsWith(suffix))
        {
            string a = text.Substring(0, text.Length - suffix.Length);
            // A NaN result means the prefix is not a number, so the suffix test fails and the next
            // suffix is tried.
            double num = NumberParser.ParseDoubleOrNaN(a);
            if (!double.IsNaN(num))
            {
                rawValue = num;
                kind = CssValueType.Length;
                unit = lengthUnit;
                return true;
            }
        }
        return false;
    }

    private bool TryParsePercentage(string text)
    {
        // A value like 50% stores 50, not 0.5, and ConvertTo with a base value divides by 100
        // later.
        if (text.EndsWith("%"))
        {
            string a = text.Substring(0, text.Length - 1);
            double num = NumberParser.ParseDoubleOrNaN(a);
            if (!double.IsNaN(num))
            {
                rawValue = num;
                kind = CssValueType.Percentage;
                return true;
            }
        }
        return false;
    }

    private bool TryParseNumber(string text)
    {
        double num = NumberParser.ParseDoubleOrNaN(text);
        if (!double.IsNaN(num))
        {
            rawValue = num;
            kind = CssValueType.Number;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the value as CSS text by kind. Lists recurse through WriteList, and a kind not listed
    /// in the switch writes nothing.
    /// </summary>
    internal void WriteTo(StringBuilder builder) {
        switch (kind) {
            case CssValueType.Identifier:
                builder.Append(rawValue);
                break;
            case CssValueType.String: {
                string a = GetString();
                // Strings are quoted, with single quotes, only when they contain a space, so Arial
                // is written bare and Times New Roman is quoted.
                if (a.IndexOf(' ') >= 0) {
                    builder.AppendFormat("'{0}'", a);
                } else {
                    builder.Append(a);
                }
                break;
            }
            case CssValueType.Complex:
                this.WriteList(builder, "");
                break;
            case CssValueType.ComplexCommaSeparated:
                this.WriteList(builder, ",");
                break;
            case CssValueType.Color: {
                Color color = GetColor();
                // Colors always come out in rgb(r,g,b) form, whatever form they were parsed from,
                // and the alpha channel is not written.
                builder.AppendFormat("rgb({0},{1},{2})", color.R, color.G, color.B);
                break;
            }
            case CssValueType.Number:
                builder.Append(NumberParser.FormatDouble(GetNumber()));
                break;
            case CssValueType.Length:
                builder.AppendFormat("{0}{1}", NumberParser.FormatDouble(GetNumber()), GetUnitSuffix(unit));
                break;
            case CssValueType.Percentage:
                builder.AppendFormat("{0}%", NumberParser.FormatDouble(GetNumber()));
                break;
        }
    }

    /// <summary>
    /// Writes the separator only between items, so an empty list writes nothing and a one-item list
    /// writes just that item.
    /// </summary>
    private void WriteList(StringBuilder builder, string separator) {
        EntityList a = GetList();
        if (a.Count > 0)
        {
            a.GetItem(0).WriteTo(builder);
            for (int i = 1; i < a.Count; i++)
            {
                builder.Append(separator);
                a.GetItem(i).WriteTo(builder);
            }
        }
    }
    private static string GetUnitSuffix(CssUnitType lengthUnit) {
        switch (lengthUnit) {
            case CssUnitType.In:
                return "in";
            case CssUnitType.Cm:
                return "cm";
            case CssUnitType.Mm:
                return "mm";
            case CssUnitType.Pt:
                return "pt";
            case CssUnitType.Pc:
                return "pc";
            case CssUnitType.Px:
                return "px";
            case CssUnitType.Em:
                return "em";
            case CssUnitType.Ex:
                return "ex";
            default:
                return "";
        }
    }
    internal string GetString() {
        if (kind == CssValueType.Identifier || kind == CssValueType.String) {
            return (string)rawValue;
        } else {
            return string.Empty;
        }
    }
    internal EntityList GetList() {
        if (kind == CssValueType.ComplexCommaSeparated || kind == CssValueType.Complex) {
            return (EntityList)rawValue;
        } else {
            return null;
        }
    }
    /// <summary>
    /// Length, Percentage and Number all store a double and return it as is. Every other kind
    /// returns 0.
    /// </summary>
    internal double GetNumber()
    {
        if (kind != CssValueType.Length && kind != CssValueType.Percentage)
        {
            if (kind == CssValueType.Number)
            {
                return (double)rawValue;
            }
        }
        else
        {
            return (double)rawValue;
        }
        return 0.0;
    }

    /// <summary>
    /// Converts through inches: 12pt becomes 12 / 72 inches and then 16px in Px. A bare number is
    /// treated as pixels, so 48 converted to In gives 0.5. All other kinds give 0.
    /// </summary>
    internal double ConvertTo(CssUnitType targetUnit) {
        if (kind == CssValueType.Length) {
            double num = ToInches((double)rawValue, unit);
            return FromInches(num, targetUnit);
        } else if (kind == CssValueType.Number) {
            double num = ToInches((double)rawValue, CssUnitType.Px);
            return FromInches(num, targetUnit);
        }
        return 0.0;
    }

    /// <summary>
    /// Only a percentage uses the base, ignoring targetUnit, so 50% of 200 is 100. Every other kind
    /// goes to the one-argument overload.
    /// </summary>
    internal double ConvertTo(CssUnitType targetUnit, double baseValue) {
        if (kind == CssValueType.Percentage) {
            return ((double)rawValue) * baseValue / 100.0;
        } else {
            return this.ConvertTo(targetUnit);
        }
    }

    internal Color GetColor()
    {
        if (kind == CssValueType.Color)
        {
            return (Color)rawValue;
        }
        // Non-color values report black rather than failing.
        return Color.Black;
    }
    internal object Value {
        get { return rawValue; }
    }
    internal CssValueType ValueKind {
        get { return kind; }
    }
    internal CssUnitType Unit {
        get { return unit; }
    }
    /// <summary>
    /// Unlike IsNumeric, this excludes percentages because they need a base value to convert.
    /// </summary>
    internal bool IsLengthOrNumber {
        get
        {
            if (kind != CssValueType.Length)
            {
                return kind == CssValueType.Number;
            }
            return true;
        }
    }
    internal bool IsNumeric {
        get { return kind == CssValueType.Length || kind == CssValueType.Number || kind == CssValueType.Percentage; }
    }

    /// <summary>
    /// Divides by the table entry for the unit, so 96 px becomes 1 inch. FromInches multiplies by
    /// the same entry to undo it.
    /// </summary>
    private static double ToInches(double length, CssUnitType lengthUnit) {
        return length / unitsPerInch[(int)lengthUnit];
    }

    private static double FromInches(double inches, CssUnitType lengthUnit) {
        return inches * unitsPerInch[(int)lengthUnit];
    }

    /// <summary>
    /// The lookup is on the exact name passed in, with no trimming or lowercasing here.
    /// </summary>
    private static bool IsMultiValueProperty(string propertyName) {
        return multiValueProperties.Contains(propertyName);
    }

    static CssValue() {
        colorPattern = new Regex(@"(?s)^ *(?:([a-zA-Z]+)|#([0-9a-fA-F]{3}(?:[0-9a-fA-F]{3})?)|rgb *\(( *([1-9][0-9]{0,2}|0) *(%?) *, *([1-9][0-9]{0,2}|0) *(%?) *, *([1-9][0-9]{0,2}|0) *(%?) *))\) *$", RegexOptions.Compiled);
        // Entries line up with CssUnitType values 0 through 6, so the enum order and this table
        // must change together.
        unitsPerInch = new double[] { 1, 1, 2.54, 25.4, 72, 6, 96 };
        listPattern = new Regex(@"""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)*'|[^ \t\n\r\f\v,]+", RegexOptions.IgnoreCase);
        caseSensitiveListPattern = new Regex(@"""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)*'|[^ \t\n\r\f\v,]+");
        // Every listed name is added once. Dictionary Add on a duplicate key usually throws, which
        // would make the static constructor and the whole type fail to load.
        multiValueProperties = DictionaryFactory.Create();
        multiValueProperties.Add("abs", null);
        multiValueProperties.Add("acos", null);
        multiValueProperties.Add("alpha", null);
        multiValueProperties.Add("attr", null);
        multiValueProperties.Add("blackness", null);
        multiValueProperties.Add("blend", null);
        multiValueProperties.Add("blenda", null);
        multiValueProperties.Add("blue", null);
        multiValueProperties.Add("border-edge", null);
        multiValueProperties.Add("border-radius", null);
        multiValueProperties.Add("brightness", null);
        multiValueProperties.Add("calc", null);
        multiValueProperties.Add("cielab", null);
        multiValueProperties.Add("cielch", null);
        multiValueProperties.Add("cielchuv", null);
        multiValueProperties.Add("cieluv", null);
        multiValueProperties.Add("clamp", null);
        multiValueProperties.Add("contrast", null);
        multiValueProperties.Add("counter", null);
        multiValueProperties.Add("color", null);
        multiValueProperties.Add("color-adjust", null);
        multiValueProperties.Add("color-mod", null);
        multiValueProperties.Add("cos", null);
        multiValueProperties.Add("device-cmyk", null);
        multiValueProperties.Add("gamma", null);
        multiValueProperties.Add("gray", null);
        multiValueProperties.Add("green", null);
        multiValueProperties.Add("lightness", null);
    }
}
