/*
 * Turns style text into typed values and writes them back out as text. A value holds a payload
 * object, a value kind and a unit kind, and these three fields together decide equality and
 * hashing. The text constructor tries each kind in a fixed order and falls back to an identifier.
 * Parse handles properties listed in s_multiValueProperties, splitting their text by regex into
 * several values held in one Complex value. ConvertTo changes lengths between units by going
 * through inches, using s_unitsPerInch indexed by the unit kind.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using CssUnitType = WelriTec.Fields.Shape.CssUnitType;
using CssValueType = WelriTec.Fields.Shape.CssValueType;

/// <summary>
/// A single style value: identifier, string, color, number, percentage,
/// length or a list of values.
/// </summary>
internal partial class CssValue
{
  /// <summary>
  /// Capture group numbers in s_colorRegex. Group 1 holds hex digits. Each later pair holds a
  /// component number and whether it carried a percent sign.
  /// </summary>
  private const int GroupHex = 1;
  private const int GroupRed = 2;
  private const int GroupRedPercent = 3;
  private const int GroupGreen = 4;
  private const int GroupGreenPercent = 5;
  private const int GroupBlue = 6;
  private const int GroupBluePercent = 7;

  private static readonly Regex s_colorRegex;
  private static readonly double[] s_unitsPerInch;
  /// <summary>
  /// Payload whose runtime type follows _valueType: a string for Identifier and String, a double
  /// for Number, Length and Percentage, a Color for Color, and a qr for the Complex kinds. The
  /// getters cast on this basis.
  /// </summary>
  private object _value;
  private CssValueType _valueType;
  private CssUnitType _unitType;
  private static readonly IDictionary s_multiValueProperties;
  private static readonly Regex s_valueListRegex;
  private static readonly Regex s_caseSensitiveValueListRegex;

  /// <summary>
  /// Accepts only an exact CssValue runtime type, so an instance of a derived type never compares
  /// equal. After the null and identity checks it hands off to the typed Equals overload.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (ReferenceEquals(null, obj))
      return false;
    if (ReferenceEquals(this, obj))
      return true;
    if (obj.GetType() != typeof(CssValue))
      return false;
    return Equals((CssValue)obj);
  }

  public override int GetHashCode()
  {
    // Mixes payload, kind and unit with the usual multiply-by-397 then XOR step. Equal fields
    // therefore give equal hashes, and a null payload contributes 0.
    int hash = _value != null ? _value.GetHashCode() : 0;
    hash = hash * 397 ^ (int)_valueType;
    hash = hash * 397 ^ (int)_unitType;
    return hash;
  }

  internal static CssValue CreateIdentifier(string value)
  {
    return new CssValue(value, CssValueType.Identifier, CssUnitType.None);
  }

  internal static CssValue CreateString(string value)
  {
    return new CssValue(value, CssValueType.String, CssUnitType.None);
  }

  internal static CssValue CreateNumber(double value)
  {
    return new CssValue(value, CssValueType.Number, CssUnitType.None);
  }

  internal static CssValue CreatePercentage(double value)
  {
    return new CssValue(value, CssValueType.Percentage, CssUnitType.None);
  }

  internal static CssValue CreateLength(double value, CssUnitType unit)
  {
    return new CssValue(value, CssValueType.Length, unit);
  }

  internal static CssValue CreateComplex(qr values)
  {
    return new CssValue(values, CssValueType.Complex, CssUnitType.None);
  }

  /// <summary>
  /// Builds four lengths that share one unit, in the order top, right, bottom, left, and then lets
  /// CreateCompact shorten the list.
  /// </summary>
  internal static CssValue CreateBox(double top, double right, double bottom, double left, CssUnitType unit)
  {
    qr values = new qr(4);
    values.Add(CreateLength(top, unit));
    values.Add(CreateLength(right, unit));
    values.Add(CreateLength(bottom, unit));
    values.Add(CreateLength(left, unit));
    return CreateCompact(values);
  }

  /// <summary>
  /// Works on a new qr built from the input, so the caller's list is left as it was. The checks run
  /// in order and each can feed the next. A fourth entry equal to the second is dropped, then a
  /// third equal to the first, then a second equal to the first. For example 1,2,1,2 becomes 1,2,1
  /// and then 1,2, which stays Complex. 3,3,3,3 shrinks to a single entry, and that entry is copied
  /// into a plain value rather than being wrapped.
  /// </summary>
  internal static CssValue CreateCompact(qr values)
  {
    qr items = new qr((ArrayList)values);
    if (items.Count == 4 && items.ᜀ(1).Equals(items.ᜀ(3)))
      items.RemoveAt(3);
    if (items.Count == 3 && items.ᜀ(0).Equals(items.ᜀ(2)))
      items.RemoveAt(2);
    if (items.Count == 2 && items.ᜀ(0).Equals(items.ᜀ(1)))
      items.RemoveAt(1);
    if (items.Count == 1)
      return new CssValue(items.ᜀ(0).Value, items.ᜀ(0).ValueType, items.ᜀ(0).UnitType);
    return CreateComplex(items);
  }

  /// <summary>
  /// A property outside the multi-value set is parsed as a single value. Otherwise a check on the
  /// property name picks the case-sensitive or the ignore-case list pattern. Each match becomes its
  /// own value, so text with no matches gives an empty Complex.
  /// </summary>
  internal static CssValue Parse(string propertyName, string text)
  {
    if (!IsMultiValueProperty(propertyName))
      return new CssValue(text);
    Regex regex = fa.ᜀ(propertyName, ColumnCollection.b("", 14)) ? s_caseSensitiveValueListRegex : s_valueListRegex;
    MatchCollection matches = regex.Matches(text);
    qr items = new qr(matches.Count);
    foreach (Match match in matches)
      items.Add(new CssValue(match.Value));
    return CreateComplex(items);
  }

  private CssValue(object value, CssValueType valueType, CssUnitType unitType)
  {
    _value = value;
    _valueType = valueType;
    _unitType = unitType;
  }

  /// <summary>
  /// The string check runs on the original text so that quoted content keeps its case. The other
  /// checks run on a lowercased copy. Order matters: percentage and length suffixes are tried
  /// before the bare-number parse. A failed check leaves the fields untouched, and if every check
  /// fails the original text is kept as an Identifier.
  /// </summary>
  private CssValue(string text)
  {
    if (TryParseString(text))
      return;
    string lower = text.ToLower();
    if (TryParseColor(lower))
      return;
    if (TryParseLength(lower))
      return;
    if (TryParsePercentage(lower))
      return;
    if (TryParseNumber(lower))
      return;
    _value = text;
    _valueType = CssValueType.Identifier;
  }

  private bool TryParseString(string text)
  {
    if (!text.StartsWith(ColumnCollection.b("", 2)) && !text.StartsWith(ColumnCollection.b("", 2)))
      return false;
    // A lone one-character text is rejected because it has no closing character to strip. Longer
    // texts lose their first and last characters.
    if (text.Length <= 1)
      return false;
    _value = text.Substring(1, text.Length - 2);
    _valueType = CssValueType.String;
    return true;
  }

  /// <summary>
  /// ParseColor signals failure with Color.Empty, so only a recognised color is stored.
  /// </summary>
  private bool TryParseColor(string text)
  {
    Color color = ParseColor(text);
    if (color.IsEmpty)
      return false;
    _value = color;
    _valueType = CssValueType.Color;
    return true;
  }

  /// <summary>
  /// Hex, rgb-style and named forms are tried in that order, and anything unrecognised gives
  /// Color.Empty.
  /// </summary>
  internal static Color ParseColor(string text)
  {
    text = text.ToLower();
    Match match = s_colorRegex.Match(text);
    if (match.Success)
    {
      Group hexGroup = match.Groups[GroupHex];
      if (hexGroup.Success)
      {
        string hex = hexGroup.Value;
        // Adding -16777216 (0xFF000000) sets the alpha byte to 255, so a six-digit color is always
        // opaque.
        if (hex.Length == 6)
          return Color.FromArgb(-16777216 + yd.ᜄ(hex));
        int r = fa.ᜂ(hex[0]);
        int g = fa.ᜂ(hex[1]);
        int b = fa.ᜂ(hex[2]);
        // Each single hex digit is multiplied by 17, which spreads 0..15 over 0..255 (15 × 17 =
        // 255, 10 × 17 = 170).
        return Color.FromArgb(r * 17, g * 17, b * 17);
      }
      int red = ParseColorComponent(match.Groups[GroupRed].Value, match.Groups[GroupRedPercent].Success);
      int green = ParseColorComponent(match.Groups[GroupGreen].Value, match.Groups[GroupGreenPercent].Success);
      int blue = ParseColorComponent(match.Groups[GroupBlue].Value, match.Groups[GroupBluePercent].Success);
      return Color.FromArgb(red, green, blue);
    }
    if (text.EndsWith(ColumnCollection.b("", 3)))
      text = text.Substring(0, text.Length - ColumnCollection.b("", 3).Length) + ColumnCollection.b("", 3);
    // Color.FromName returns a color even for unknown names, so IsKnownColor is what separates a
    // real name from a miss.
    Color named = Color.FromName(text);
    return named.IsKnownColor ? named : Color.Empty;
  }

  /// <summary>
  /// A percentage is scaled by 2.55, so 50 gives 127.5 and 100 gives 255. The result goes through
  /// aco.ᜁ with bounds 0 and 255 and then through aco.ᜂ before it is returned.
  /// </summary>
  private static int ParseColorComponent(string text, bool isPercent)
  {
    double number = yd.ᜐ(text);
    double factor = isPercent ? 2.55 : 1d;
    double value = number * factor;
    return aco.ᜂ(aco.ᜁ(value, 0d, 255d));
  }

  private bool TryParseLength(string text)
  {
    return TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.In)
      || TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.Cm)
      || TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.Mm)
      || TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.Pt)
      || TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.Pc)
      || TryParseLength(text, ColumnCollection.b("", 10), CssUnitType.Px);
  }

  /// <summary>
  /// The suffix is removed before the number is parsed. A NaN result counts as failure, which
  /// leaves the fields unchanged so the next unit or kind can be tried.
  /// </summary>
  private bool TryParseLength(string text, string suffix, CssUnitType unit)
  {
    if (!text.EndsWith(suffix))
      return false;
    string numberText = text.Substring(0, text.Length - suffix.Length);
    double number = yd.ᜍ(numberText);
    if (double.IsNaN(number))
      return false;
    _value = number;
    _valueType = CssValueType.Length;
    _unitType = unit;
    return true;
  }

  private bool TryParsePercentage(string text)
  {
    if (!text.EndsWith(ColumnCollection.b("", 13)))
      return false;
    // Only one trailing character is stripped, the one that matched the percent suffix check.
    string numberText = text.Substring(0, text.Length - 1);
    double number = yd.ᜍ(numberText);
    if (double.IsNaN(number))
      return false;
    _value = number;
    _valueType = CssValueType.Percentage;
    return true;
  }

  private bool TryParseNumber(string text)
  {
    double number = yd.ᜍ(text);
    if (double.IsNaN(number))
      return false;
    _value = number;
    _valueType = CssValueType.Number;
    return true;
  }

  /// <summary>
  /// Writes the value in a form chosen by its kind. String values without a space are appended
  /// bare, while those containing a space go through a format string. A color is written from its
  /// R, G and B components only, so alpha is not written.
  /// </summary>
  internal void AppendTo(StringBuilder builder)
  {
    switch (_valueType)
    {
      case CssValueType.Identifier:
        builder.Append(_value);
        break;
      case CssValueType.Complex:
        AppendItems(builder, ColumnCollection.b("", 3));
        break;
      case CssValueType.ComplexCommaSeparated:
        AppendItems(builder, ColumnCollection.b("", 3));
        break;
      case CssValueType.String:
        string text = GetString();
        if (text.IndexOf(' ') < 0)
          builder.Append(text);
        else
          builder.AppendFormat(ColumnCollection.b("", 3), text);
        break;
      case CssValueType.Color:
        Color color = GetColor();
        builder.AppendFormat(ColumnCollection.b("", 3), color.R, color.G, color.B);
        break;
      case CssValueType.Number:
        builder.Append(yd.ᜁ(GetNumber()));
        break;
      case CssValueType.Length:
        builder.AppendFormat(ColumnCollection.b("", 3), yd.ᜁ(GetNumber()), GetUnitSuffix(_unitType));
        break;
      case CssValueType.Percentage:
        builder.AppendFormat(ColumnCollection.b("", 3), yd.ᜁ(GetNumber()));
        break;
    }
  }

  /// <summary>
  /// Separators go only between items, so a single item is written alone and an empty list writes
  /// nothing.
  /// </summary>
  private void AppendItems(StringBuilder builder, string separator)
  {
    qr items = GetItems();
    if (items.Count <= 0)
      return;
    items.ᜀ(0).AppendTo(builder);
    for (int i = 1; i < items.Count; i++)
    {
      builder.Append(separator);
      items.ᜀ(i).AppendTo(builder);
    }
  }

  private static string GetUnitSuffix(CssUnitType unit)
  {
    switch (unit)
    {
      case CssUnitType.In:
        return ColumnCollection.b("", 8);
      case CssUnitType.Cm:
        return ColumnCollection.b("", 8);
      case CssUnitType.Mm:
        return ColumnCollection.b("", 8);
      case CssUnitType.Pt:
        return ColumnCollection.b("", 8);
      case CssUnitType.Pc:
        return ColumnCollection.b("", 8);
      case CssUnitType.Px:
        return ColumnCollection.b("", 8);
      case CssUnitType.Em:
        return ColumnCollection.b("", 8);
      case CssUnitType.Ex:
        return ColumnCollection.b("", 8);
      default:
        return "";
    }
  }

  /// <summary>
  /// The getters return a neutral default when the kind does not match: an empty string, null, 0 or
  /// black. Callers never get a cast exception from them.
  /// </summary>
  internal string GetString()
  {
    if (_valueType == CssValueType.Identifier || _valueType == CssValueType.String)
      return (string)_value;
    return string.Empty;
  }

  internal qr GetItems()
  {
    if (_valueType == CssValueType.Complex || _valueType == CssValueType.ComplexCommaSeparated)
      return (qr)_value;
    return null;
  }

  internal double GetNumber()
  {
    if (_valueType == CssValueType.Number || _valueType == CssValueType.Length || _valueType == CssValueType.Percentage)
      return (double)_value;
    return 0d;
  }

  /// <summary>
  /// A length is converted through inches. For example, with a source table entry of 2.54, the
  /// value 5.08 becomes 2 inches, and a target entry of 96 turns that into 192. A bare number is
  /// read as if it had the Px unit, and any other kind gives 0.
  /// </summary>
  internal double ConvertTo(CssUnitType unit)
  {
    if (_valueType == CssValueType.Length)
    {
      double inches = ToInches((double)_value, _unitType);
      return FromInches(inches, unit);
    }
    if (_valueType == CssValueType.Number)
    {
      double inches = ToInches((double)_value, CssUnitType.Px);
      return FromInches(inches, unit);
    }
    return 0d;
  }

  /// <summary>
  /// A percentage is resolved against the given base and ignores unit, so 50% of 200 gives 100.
  /// Every other kind goes on to the unit conversion.
  /// </summary>
  internal double ConvertTo(CssUnitType unit, double percentageBase)
  {
    if (_valueType == CssValueType.Percentage)
      return (double)_value * percentageBase / 100d;
    return ConvertTo(unit);
  }

  internal Color GetColor()
  {
    if (_valueType == CssValueType.Color)
      return (Color)_value;
    return Color.Black;
  }

  internal object Value
  {
    get
    {
      return _value;
    }
  }

  internal CssValueType ValueType
  {
    get
    {
      return _valueType;
    }
  }

  internal CssUnitType UnitType
  {
    get
    {
      return _unitType;
    }
  }

  /// <summary>
  /// Percentage is left out here because it needs a base before it can be turned into a length.
  /// </summary>
  internal bool IsNumeric
  {
    get
    {
      return _valueType == CssValueType.Length || _valueType == CssValueType.Number;
    }
  }

  internal bool IsNumericOrPercentage
  {
    get
    {
      return _valueType == CssValueType.Length || _valueType == CssValueType.Number || _valueType == CssValueType.Percentage;
    }
  }

  /// <summary>
  /// The unit's enum value is used directly as an index into s_unitsPerInch. This requires the
  /// table to have one entry for each such value.
  /// </summary>
  private static double ToInches(double value, CssUnitType unit)
  {
    return value / s_unitsPerInch[(int)unit];
  }

  private static double FromInches(double value, CssUnitType unit)
  {
    return value * s_unitsPerInch[(int)unit];
  }

  private static bool IsMultiValueProperty(string propertyName)
  {
    return s_multiValueProperties.Contains(propertyName);
  }

  /// <summary>
  /// The color pattern is compiled once, as it runs for every value that is parsed. The unit table
  /// lists how many of each unit fit in one inch. The multi-value set receives 28 property names,
  /// and only their keys are used.
  /// </summary>
  static CssValue()
  {
    s_colorRegex = new Regex(ColumnCollection.b("", 18), RegexOptions.Compiled);
    s_unitsPerInch = new double[] { 1d, 1d, 2.54, 25.4, 72d, 6d, 96d };
    s_valueListRegex = new Regex(ColumnCollection.b("", 18), RegexOptions.IgnoreCase);
    s_caseSensitiveValueListRegex = new Regex(ColumnCollection.b("", 18));
    s_multiValueProperties = sprồ.ᜀ();
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
    s_multiValueProperties.Add(ColumnCollection.b("", 18), null);
  }
}
