/*
 * Reads attribute values for an NML document reader and turns them into formatting objects: on/off
 * flags, integers, measurements with units, preferred widths, borders and shading. Most readers
 * loop while ᜧ returns true, take each attribute name from ᜭ, skip null and unknown names, and
 * read the matching value through ᜪ. Attribute order therefore does not matter, and where a
 * property is assigned, a later attribute overwrites an earlier one. The name-to-index
 * dictionaries for borders, shading and units are built once into static fields on sprᵐ and reused
 * by every later call. The class also keeps parse state for callers: a text buffer, stacks of
 * field char types, fields and binary data, a current paragraph, a counter and a flag.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.NML;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal class NmlAttributeReader : hi
{
  internal bool Flag;
  private readonly StringBuilder textBuffer = new StringBuilder();
  /// <summary>
  /// Non-generic stack holding boxed FieldCharType values; GetCurrentFieldCharType casts its top
  /// back and returns Unknown when the stack is empty.
  /// </summary>
  private readonly Stack fieldCharTypes = new Stack();
  /// <summary>
  /// Open fields with the innermost on top; GetCurrentField returns null rather than throwing when
  /// the stack is empty.
  /// </summary>
  private Stack<Field> fieldStack = new Stack<Field>();
  private bool fieldFlag;
  private int counter;
  /// <summary>
  /// Set only by the Document constructor; the stream and path constructors leave it null.
  /// </summary>
  private Document document;
  private Paragraph paragraph;
  /// <summary>
  /// Created lazily by GetBinaryDataStack and null until then, which GetCurrentBinaryData treats as
  /// empty.
  /// </summary>
  private Stack<byte[]> binaryDataStack;

  internal NmlAttributeReader(Stream stream)
    : base(stream)
  {
  }

  /// <summary>
  /// Uses the base class's parameterless constructor, so the base gets no stream or path.
  /// </summary>
  internal NmlAttributeReader(Document document) => this.document = document;

  internal NmlAttributeReader(string path, Hashtable options)
    : base(path, options)
  {
  }

  /// <summary>
  /// Overridden with an empty body, so calling ᜂ through this type does nothing; the base behaviour
  /// runs only through CallBaseProcess.
  /// </summary>
  public override void ᜂ()
  {
  }

  internal void CallBaseProcess()
  {
    base.ᜂ();
  }

  /// <summary>
  /// Always throws InvalidOperationException here; because it is virtual, only an overriding
  /// derived class can return a value.
  /// </summary>
  [SpecialName]
  internal virtual bool IsSupported()
  {
    int key = 10;
    throw new InvalidOperationException(BookmarkStart.b("", key));
  }

  internal string ReadNameAttribute()
  {
    int key = 4;
    return this.ᜀ(BookmarkStart.b("", key), (string) null);
  }

  /// <summary>
  /// Like ReadNameAttribute, passes null as the second argument to ᜀ; the number and on/off readers
  /// below build on this value.
  /// </summary>
  internal string ReadValueAttribute()
  {
    int key = 6;
    return this.ᜀ(BookmarkStart.b("", key), (string) null);
  }

  /// <summary>
  /// Returns 0 whenever sprᯠ.ᜋ rejects the text, so the caller cannot tell a rejected value from a
  /// real zero.
  /// </summary>
  internal int ReadIntValue()
  {
    string input = this.ReadValueAttribute();
    if (sprᯠ.ᜋ(input))
      return sprẮ.ᜑ(input);
    return 0;
  }

  /// <summary>
  /// Parses with the invariant culture, so the result does not depend on the thread culture. Like
  /// ReadIntValue, it returns 0 when sprᯠ.ᜋ rejects the text.
  /// </summary>
  internal long ReadLongValue()
  {
    string input = this.ReadValueAttribute();
    if (sprᯠ.ᜋ(input))
      return long.Parse(input, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture);
    return 0;
  }

  /// <summary>
  /// When sprᯠ.ᜋ rejects the value, this returns true rather than false; otherwise ParseOnOff
  /// decides and throws on unrecognised text.
  /// </summary>
  internal bool ReadOnOffValue()
  {
    string str = this.ReadValueAttribute();
    if (sprᯠ.ᜋ(str))
      return this.ParseOnOff(str);
    return true;
  }

  /// <summary>
  /// Same pattern with a third outcome: oy.ᜆ when sprᯠ.ᜋ rejects the value, otherwise the oy built
  /// from ParseOnOff's bool.
  /// </summary>
  internal oy ReadTriStateValue()
  {
    string csOnOrOff = this.ReadValueAttribute();
    if (sprᯠ.ᜋ(csOnOrOff))
      return oy.ᜀ(this.ParseOnOff(csOnOrOff));
    return oy.ᜆ;
  }

  /// <summary>
  /// Unlike ParseOnOff, this never throws: a null from ᜢ, or text that matches neither comparison
  /// pair, returns defaultValue.
  /// </summary>
  internal bool ReadOnOff(bool defaultValue)
  {
    int key = 9;
    string str = this.ᜢ();
    if (str == null)
      return defaultValue;
    if (str == BookmarkStart.b("", key) || str == BookmarkStart.b("", key))
      return true;
    if (str == BookmarkStart.b("", key) || str == BookmarkStart.b("", key))
      return false;
    return defaultValue;
  }

  internal char ReadSymbol(CharacterFormat format)
  {
    int key = 4;
    char ch = '\uF0FF';
    string fontName = BookmarkStart.b("", key);
    while (this.ᜧ())
    {
      string str = this.ᜭ();
      if (str == null)
        continue;
      if (str == BookmarkStart.b("", key))
        fontName = this.ᜪ();
      else if (str == BookmarkStart.b("", key))
        ch = (char) sprᩩ.ᜆ(this.ᜪ());
    }
    format.FontName = fontName;
    return ch;
  }

  /// <summary>
  /// Passes allowNull as true, so this can return null; ReadBorderAlways passes false and always
  /// returns the given border.
  /// </summary>
  internal Border ReadBorder(Border border)
  {
    return this.ReadBorderCore(true, border);
  }

  internal Border ReadBorderAlways(Border border)
  {
    return this.ReadBorderCore(false, border);
  }

  /// <summary>
  /// Writes matched attributes into the given border. IsChanged is set only for indices 0 to 3
  /// (style, width, space and color); shadow, scheme and theme do not set it. Names that map to 5
  /// or 8 are found in the dictionary but have no case, so they are consumed without effect.
  /// </summary>
  private Border ReadBorderCore(bool allowNull, Border border)
  {
    int key = 6;
    bool isNone = false;
    bool hasZeroValue = false;
    float lineWidth;
    float space;
    string name;
    int index;
    while (this.ᜧ())
    {
      if ((name = this.ᜭ()) == null)
        continue;
      // Built on the first call and kept in the static sprᵐ.ᜮ, so later calls only look names up.
      if (sprᵐ.ᜮ == null)
      {
        var names = new Dictionary<string, int>(10)
        {
          {
            BookmarkStart.b("", key),
            0
          },
          {
            BookmarkStart.b("", key),
            1
          },
          {
            BookmarkStart.b("", key),
            2
          },
          {
            BookmarkStart.b("", key),
            3
          },
          {
            BookmarkStart.b("", key),
            4
          },
          {
            BookmarkStart.b("", key),
            5
          },
          {
            BookmarkStart.b("", key),
            6
          },
          {
            BookmarkStart.b("", key),
            7
          },
          {
            BookmarkStart.b("", key),
            8
          },
          {
            BookmarkStart.b("", key),
            9
          }
        };
        sprᵐ.ᜮ = names;
      }
      if (!sprᵐ.ᜮ.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          border.BorderType = this.ReadBorderStyle();
          // isNone records whether this attribute's value equals the key-derived constant; it is
          // one of the conditions for returning null below.
          isNone = this.ᜪ() == BookmarkStart.b("", key);
          border.IsChanged = true;
          break;
        case 1:
          // ReadFloatValue returns float.MaxValue for an empty value, so that sentinel is tested
          // to leave LineWidth unchanged. Otherwise the number is divided by 8; for example, "12"
          // gives 1.5.
          lineWidth = this.ReadFloatValue(8f);
          if (lineWidth != float.MaxValue)
          {
            border.LineWidth = lineWidth;
            border.IsChanged = true;
          }
          break;
        case 2:
          // A divisor of 1 keeps the number as given, and the same float.MaxValue test skips an
          // empty value.
          space = this.ReadFloatValue(1f);
          if (space != float.MaxValue)
          {
            border.Space = space;
            border.IsChanged = true;
          }
          break;
        case 3:
          border.Color = sprᩩ.ᜄ(this.ᜪ());
          border.IsChanged = true;
          break;
        case 4:
          border.Shadow = this.GetOnOffValue();
          break;
        case 6:
          border.ColorShemeName = this.ᜪ();
          break;
        case 7:
          border.ShadeTheme = this.ᜪ();
          break;
        case 9:
          // Whichever of index 1 or index 9 comes last sets LineWidth; here the divisor is 20, so
          // "40" gives 2. hasZeroValue is true only when ᜩ returns 0.
          border.LineWidth = this.ReadFloatValue(20f);
          hasZeroValue = this.ᜩ() == 0;
          break;
      }
    }
    // Returns null only when null is allowed, the style matched the constant, and hasZeroValue is
    // false. That includes the case where no index 9 attribute appeared. A matched style together
    // with an index 9 attribute whose ᜩ is 0 still returns the border.
    if (allowNull && isNone && !hasZeroValue)
      return (Border) null;
    return border;
  }

  /// <summary>
  /// Uses the same names and steps as ReadBorderCore, but without IsChanged, isNone or a null
  /// result. Indices 0 and 9 still call ᜪ and ᜩ and discard the results. Its dictionary is cached
  /// separately in sprᵐ.ᜯ.
  /// </summary>
  internal void ReadBorderAttributes(Border border, bool reserved)
  {
    int key = 19;
    float lineWidth;
    float space;
    string name;
    int index;
    while (this.ᜧ())
    {
      if ((name = this.ᜭ()) == null)
        continue;
      if (sprᵐ.ᜯ == null)
      {
        var names = new Dictionary<string, int>(10)
        {
          {
            BookmarkStart.b("", key),
            0
          },
          {
            BookmarkStart.b("", key),
            1
          },
          {
            BookmarkStart.b("", key),
            2
          },
          {
            BookmarkStart.b("", key),
            3
          },
          {
            BookmarkStart.b("", key),
            4
          },
          {
            BookmarkStart.b("", key),
            5
          },
          {
            BookmarkStart.b("", key),
            6
          },
          {
            BookmarkStart.b("", key),
            7
          },
          {
            BookmarkStart.b("", key),
            8
          },
          {
            BookmarkStart.b("", key),
            9
          }
        };
        sprᵐ.ᜯ = names;
      }
      if (!sprᵐ.ᜯ.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          border.BorderType = this.ReadBorderStyle();
          this.ᜪ();
          break;
        case 1:
          lineWidth = this.ReadFloatValue(8f);
          if (lineWidth != float.MaxValue)
            border.LineWidth = lineWidth;
          break;
        case 2:
          space = this.ReadFloatValue(1f);
          if (space != float.MaxValue)
            border.Space = space;
          break;
        case 3:
          border.Color = sprᩩ.ᜄ(this.ᜪ());
          break;
        case 4:
          border.Shadow = this.GetOnOffValue();
          break;
        case 6:
          border.ColorShemeName = this.ᜪ();
          break;
        case 7:
          border.ShadeTheme = this.ᜪ();
          break;
        case 9:
          this.ᜩ();
          break;
      }
    }
  }

  /// <summary>
  /// Returns a new abi on every call, filled only from the attributes present. Index 0 goes through
  /// hu.ᜁ into SetAttr with key 1. Indices 1 and 2 convert the value with sprᩩ.ᜄ first, and the
  /// remaining indices pass the raw text to abi's methods.
  /// </summary>
  internal abi ReadShading()
  {
    int key = 1;
    abi shading = new abi();
    string name;
    int index;
    while (this.ᜧ())
    {
      if ((name = this.ᜭ()) == null)
        continue;
      if (sprᵐ.ᜰ == null)
      {
        var names = new Dictionary<string, int>(9)
        {
          {
            BookmarkStart.b("", key),
            0
          },
          {
            BookmarkStart.b("", key),
            1
          },
          {
            BookmarkStart.b("", key),
            2
          },
          {
            BookmarkStart.b("", key),
            3
          },
          {
            BookmarkStart.b("", key),
            4
          },
          {
            BookmarkStart.b("", key),
            5
          },
          {
            BookmarkStart.b("", key),
            6
          },
          {
            BookmarkStart.b("", key),
            7
          },
          {
            BookmarkStart.b("", key),
            8
          }
        };
        sprᵐ.ᜰ = names;
      }
      if (!sprᵐ.ᜰ.TryGetValue(name, out index))
        continue;
      switch (index)
      {
        case 0:
          shading.SetAttr(1, (object) hu.ᜁ(this.ᜪ()));
          break;
        case 1:
          shading.ᜂ(sprᩩ.ᜄ(this.ᜪ()));
          break;
        case 2:
          shading.ᜁ(sprᩩ.ᜄ(this.ᜪ()));
          break;
        case 3:
          shading.ᜂ(this.ᜪ());
          break;
        case 4:
          shading.ᜄ(this.ᜪ());
          break;
        case 5:
          shading.ᜃ(this.ᜪ());
          break;
        case 6:
          shading.ᜁ(this.ᜪ());
          break;
        case 7:
          shading.ᜀ(this.ᜪ());
          break;
        case 8:
          shading.ᜅ(this.ᜪ());
          break;
      }
    }
    return shading;
  }

  internal int ReadPreferredWidthValue()
  {
    return this.ReadPreferredWidth().Value;
  }

  /// <summary>
  /// Formats the short Value as text and parses it back as a float before dividing by 20; for
  /// example, 240 gives 12.
  /// </summary>
  internal float ReadPreferredWidthInPoints()
  {
    return float.Parse(this.ReadPreferredWidth().Value.ToString(), NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture) / 20f;
  }

  /// <summary>
  /// Both attributes default to string.Empty, so an absent first attribute makes float.Parse throw
  /// FormatException. When the second attribute equals the key-derived constant, the number is
  /// returned as is; otherwise it is divided by 20, so "360" gives 18.
  /// </summary>
  internal float ReadMeasurement()
  {
    int key = 6;
    float num;
    string value = this.ᜀ(BookmarkStart.b("", key), string.Empty);
    string str = this.ᜀ(BookmarkStart.b("", key), string.Empty);
    if (str == BookmarkStart.b("", key))
      num = float.Parse(value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture);
    else
      num = float.Parse(value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture) / 20f;
    return num;
  }

  /// <summary>
  /// ᜪ is read twice for the matched name: once to test for a trailing '%' and once for ParseWidth.
  /// The type comes from a separate attribute, and the percentage adjustment runs after the loop,
  /// so attribute order does not matter.
  /// </summary>
  internal sprᨶ ReadWidthInfo()
  {
    int key = 11;
    int result = 0;
    FtsWidth ftsWidth = FtsWidth.Auto;
    bool isPercent = false;
    string str;
    while (this.ᜧ())
    {
      if ((str = this.ᜭ()) == null)
        continue;
      if (str == BookmarkStart.b("", key))
      {
        isPercent = NmlAttributeReader.EndsWithPercent(this.ᜪ());
        result = this.ParseWidth(this.ᜪ());
      }
      else if (str == BookmarkStart.b("", key))
        ftsWidth = hu.ᜃ(this.ᜪ());
    }
    // A percentage type whose value had no '%' is divided by 50 with integer division, so 5000
    // becomes 100 and 75 becomes 1. A value written with '%' is kept, so "50%" stays 50.
    if (ftsWidth == FtsWidth.Percentage && !isPercent)
      result /= 50;
    return new sprᨶ(ftsWidth, result);
  }

  /// <summary>
  /// Same steps as ReadWidthInfo, but the result is a PreferredWidth with a WidthType from hu.ᜂ and
  /// the value cast to short.
  /// </summary>
  internal PreferredWidth ReadPreferredWidth()
  {
    int key = 1;
    short result = 0;
    WelriTec.WidthType widthType = WelriTec.WidthType.Auto;
    bool isPercent = false;
    string str;
    while (this.ᜧ())
    {
      if ((str = this.ᜭ()) == null)
        continue;
      if (str == BookmarkStart.b("", key))
      {
        isPercent = NmlAttributeReader.EndsWithPercent(this.ᜪ());
        result = (short) this.ParseWidth(this.ᜪ());
      }
      else if (str == BookmarkStart.b("", key))
        widthType = hu.ᜂ(this.ᜪ());
    }
    if (widthType == WelriTec.WidthType.Percentage && !isPercent)
      result /= (short) 50;
    return new PreferredWidth(widthType, result);
  }

  /// <summary>
  /// Stores the sprᨶ from ReadWidthInfo as PreferredWidth, then mirrors it into WidthUnit plus one
  /// size. Auto and None set CellWidth to 0. Percentage sets CellScaling to value / 50, so 100
  /// gives 2. Point sets CellWidth to value / 20, so 2880 gives 144. Any other type leaves
  /// WidthUnit and the sizes unchanged.
  /// </summary>
  internal void ReadCellWidth(WelriTec.Formatting.CellFormat format)
  {
    sprᨶ width = this.ReadWidthInfo();
    format.PreferredWidth = width;
    switch (width.ᜁ())
    {
      case FtsWidth.Auto:
        format.WidthUnit = FtsWidth.Auto;
        format.CellWidth = 0.0f;
        break;
      case FtsWidth.None:
        format.WidthUnit = FtsWidth.None;
        format.CellWidth = 0.0f;
        break;
      case FtsWidth.Percentage:
        format.WidthUnit = FtsWidth.Percentage;
        format.CellScaling = width.ᜃ() / 50f;
        break;
      case FtsWidth.Point:
        format.WidthUnit = FtsWidth.Point;
        format.CellWidth = (float) width.ᜃ() / 20f;
        break;
    }
  }

  /// <summary>
  /// Writes the type and value into the sprᨶ obtained from format.TablePreferredWidthInfo rather
  /// than assigning a new one. Auto and None get a value of 0, while Percentage and Point copy the
  /// value without scaling.
  /// </summary>
  internal void ReadTableWidth(WelriTec.Formatting.RowFormat format)
  {
    sprᨶ width = this.ReadWidthInfo();
    sprᨶ tablePreferredWidthInfo = format.TablePreferredWidthInfo;
    switch (width.ᜁ())
    {
      case FtsWidth.Auto:
        tablePreferredWidthInfo.ᜀ(FtsWidth.Auto);
        tablePreferredWidthInfo.ᜀ(0.0f);
        break;
      case FtsWidth.None:
        tablePreferredWidthInfo.ᜀ(FtsWidth.None);
        tablePreferredWidthInfo.ᜀ(0.0f);
        break;
      case FtsWidth.Percentage:
        tablePreferredWidthInfo.ᜀ(FtsWidth.Percentage);
        tablePreferredWidthInfo.ᜀ(width.ᜃ());
        break;
      case FtsWidth.Point:
        tablePreferredWidthInfo.ᜀ(FtsWidth.Point);
        tablePreferredWidthInfo.ᜀ(width.ᜃ());
        break;
    }
  }

  /// <summary>
  /// For a value whose unit resolves to Point, 12 becomes 24 half-points; ReadTwips would give 240
  /// for the same value.
  /// </summary>
  internal int ReadHalfPoints()
  {
    return NmlAttributeReader.RoundToInt(this.ParseMeasure(this.ReadValueAttribute(), NMLUnit.HalfPoints));
  }

  internal int ReadTwips()
  {
    return NmlAttributeReader.RoundToInt(this.ParseMeasure(this.ReadValueAttribute(), NMLUnit.Twips));
  }

  /// <summary>
  /// Scans back from the end to the last digit: the text up to and including it is the number, and
  /// the rest is the unit name. For example, "12.5" followed by letters splits into "12.5" and
  /// those letters. With no digit at all, the number text is empty and the whole value becomes the
  /// unit name. Empty input returns 0, and a NaN from sprẮ.ᜍ also leaves 0. An unknown unit name
  /// throws from ParseUnit before the NaN test is reached.
  /// </summary>
  internal double ParseMeasure(string value, NMLUnit targetUnit)
  {
    double result = 0.0;
    if (value != string.Empty)
    {
      int index = value.Length - 1;
      while (index >= 0 && (value[index] < '0' || value[index] > '9'))
        --index;
      double number = sprẮ.ᜍ(value.Substring(0, index + 1));
      NMLUnit unit = NmlAttributeReader.ParseUnit(value.Substring(index + 1, value.Length - index - 1), targetUnit);
      if (!double.IsNaN(number))
        result = (float) NmlAttributeReader.ConvertUnit(number, unit, targetUnit);
    }
    return result;
  }

  /// <summary>
  /// A trailing '%' is stripped and the rest is parsed with sprẮ.ᜏ; the cast to int drops any
  /// fraction toward zero. Text without '%' goes to sprẮ.ᜑ.
  /// </summary>
  internal int ParseWidth(string value)
  {
    if (NmlAttributeReader.EndsWithPercent(value))
      return (int) sprẮ.ᜏ(value.Substring(0, value.Length - 1));
    return sprẮ.ᜑ(value);
  }

  /// <summary>
  /// Always returns None here; because it is virtual, a derived class can override it, and both
  /// border readers use whatever it returns.
  /// </summary>
  protected virtual WelriTec.Documents.BorderStyle ReadBorderStyle()
  {
    return WelriTec.Documents.BorderStyle.None;
  }

  /// <summary>
  /// Returns false for empty text instead of indexing before the start of the string.
  /// </summary>
  private static bool EndsWithPercent(string value)
  {
    if (value.Length >= 1)
      return value[value.Length - 1] == '%';
    return false;
  }

  /// <summary>
  /// Returns the value untouched when the units are equal. Otherwise Pica is multiplied by 12,
  /// Point is kept as is, and Inch, Milimiter and Centimeter are converted by sprᬯ helpers; the
  /// result is then multiplied by the target's factor. For example, 3 in Pica to Twips gives 3 × 12
  /// = 36, then 36 × 20 = 720. A source of HalfPoints, Twips or any other unit reaches the default
  /// case and throws InvalidOperationException.
  /// </summary>
  private static double ConvertUnit(
    double value,
    NMLUnit sourceUnit,
    NMLUnit targetUnit)
  {
    int key = 13;
    double result = value;
    if (sourceUnit == targetUnit)
      return result;
    switch (sourceUnit)
    {
      case NMLUnit.Pica:
        result *= 12.0;
        break;
      case NMLUnit.Point:
        break;
      case NMLUnit.Inch:
        result = sprᬯ.jxy(value);
        break;
      case NMLUnit.Milimiter:
        result = sprᬯ.jya(value);
        break;
      case NMLUnit.Centimeter:
        result = sprᬯ.ᜐ(value);
        break;
      default:
        throw new InvalidOperationException(BookmarkStart.b("", key));
    }
    result *= NmlAttributeReader.GetUnitFactor(targetUnit);
    return result;
  }

  /// <summary>
  /// The target multiplier is 2 for HalfPoints, 20 for Twips and 1 for every other unit, so Point
  /// needs no scaling.
  /// </summary>
  private static float GetUnitFactor(NMLUnit unit)
  {
    switch (unit)
    {
      case NMLUnit.HalfPoints:
        return 2f;
      case NMLUnit.Twips:
        return 20f;
      default:
        return 1f;
    }
  }

  /// <summary>
  /// A null or unlisted name reaches the throw and raises ArgumentOutOfRangeException with the name
  /// formatted into its message. Indices 4 and 5 both map to Pica. Index 6 returns defaultUnit,
  /// which ParseMeasure sets to the target, so ConvertUnit then returns the number unchanged.
  /// </summary>
  private static NMLUnit ParseUnit(string unitName, NMLUnit defaultUnit)
  {
    int key = 1;
    int index;
    if (unitName != null)
    {
      if (sprᵐ.ᜱ == null)
      {
        var names = new Dictionary<string, int>(7)
        {
          {
            BookmarkStart.b("", key),
            0
          },
          {
            BookmarkStart.b("", key),
            1
          },
          {
            BookmarkStart.b("", key),
            2
          },
          {
            BookmarkStart.b("", key),
            3
          },
          {
            BookmarkStart.b("", key),
            4
          },
          {
            BookmarkStart.b("", key),
            5
          },
          {
            "",
            6
          }
        };
        sprᵐ.ᜱ = names;
      }
      if (sprᵐ.ᜱ.TryGetValue(unitName, out index))
      {
        switch (index)
        {
          case 0:
            return NMLUnit.Inch;
          case 1:
            return NMLUnit.Point;
          case 2:
            return NMLUnit.Milimiter;
          case 3:
            return NMLUnit.Centimeter;
          case 4:
          case 5:
            return NMLUnit.Pica;
          case 6:
            return defaultUnit;
        }
      }
    }
    throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", key), (object) unitName));
  }

  [SpecialName]
  internal StringBuilder GetTextBuffer()
  {
    return this.textBuffer;
  }

  [SpecialName]
  internal Stack GetFieldCharTypes()
  {
    return this.fieldCharTypes;
  }

  /// <summary>
  /// Returns FieldCharType.Unknown for an empty stack instead of letting Peek throw.
  /// </summary>
  [SpecialName]
  internal FieldCharType GetCurrentFieldCharType()
  {
    if (this.fieldCharTypes == null || this.fieldCharTypes.Count <= 0)
      return FieldCharType.Unknown;
    return (FieldCharType) this.fieldCharTypes.Peek();
  }

  [SpecialName]
  internal Stack<Field> GetFieldStack()
  {
    return this.fieldStack;
  }

  [SpecialName]
  internal bool GetFieldFlag()
  {
    return this.fieldFlag;
  }

  [SpecialName]
  internal void SetFieldFlag(bool value)
  {
    this.fieldFlag = value;
  }

  [SpecialName]
  internal Field GetCurrentField()
  {
    if (this.fieldStack == null || this.fieldStack.Count <= 0)
      return (Field) null;
    return this.fieldStack.Peek();
  }

  [SpecialName]
  internal int GetCounter()
  {
    return this.counter;
  }

  [SpecialName]
  internal void SetCounter(int value)
  {
    this.counter = value;
  }

  /// <summary>
  /// Same as ReadHalfPoints, but takes its text from ᜪ instead of ReadValueAttribute.
  /// </summary>
  [SpecialName]
  internal int GetHalfPointsValue()
  {
    return NmlAttributeReader.RoundToInt(this.ParseMeasure(this.ᜪ(), NMLUnit.HalfPoints));
  }

  [SpecialName]
  internal int GetTwipsValue()
  {
    return NmlAttributeReader.RoundToInt(this.ParseMeasure(this.ᜪ(), NMLUnit.Twips));
  }

  /// <summary>
  /// Returns float.MaxValue as a no-value sentinel for null or empty text; otherwise divides by 20,
  /// so "240" gives 12.
  /// </summary>
  [SpecialName]
  internal float GetPointsValue()
  {
    if (!string.IsNullOrEmpty(this.ᜪ()))
      return float.Parse(this.ᜪ(), NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture) / 20f;
    return float.MaxValue;
  }

  [SpecialName]
  internal bool GetOnOffValue()
  {
    return this.ParseOnOff(this.ᜪ());
  }

  [SpecialName]
  internal Paragraph GetParagraph()
  {
    return this.paragraph;
  }

  [SpecialName]
  internal void SetParagraph(Paragraph value)
  {
    this.paragraph = value;
  }

  [SpecialName]
  internal Document GetDocument()
  {
    return this.document;
  }

  /// <summary>
  /// Does not create the stack, so a call before any GetBinaryDataStack call returns null.
  /// </summary>
  [SpecialName]
  internal byte[] GetCurrentBinaryData()
  {
    if (this.binaryDataStack != null && this.binaryDataStack.Count != 0)
      return this.binaryDataStack.Peek();
    return (byte[]) null;
  }

  [SpecialName]
  internal Stack<byte[]> GetBinaryDataStack()
  {
    if (this.binaryDataStack == null)
      this.binaryDataStack = new Stack<byte[]>();
    return this.binaryDataStack;
  }

  /// <summary>
  /// float.MaxValue signals an empty value or a NaN divisor, and both border readers test for it
  /// before assigning.
  /// </summary>
  internal float ReadFloatValue(float divisor)
  {
    if (string.IsNullOrEmpty(this.ᜪ()) || float.IsNaN(divisor))
      return float.MaxValue;
    return float.Parse(this.ᜪ(), NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture) / divisor;
  }

  /// <summary>
  /// Accepts only the four values in each group and throws InvalidOperationException on anything
  /// else, including null; ReadOnOff is the variant that falls back to a default instead.
  /// </summary>
  internal bool ParseOnOff(string value)
  {
    int key = 9;
    if (value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key))
      return true;
    if (value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key))
      return false;
    throw new InvalidOperationException(BookmarkStart.b("", key));
  }

  /// <summary>
  /// Math.Round uses round-half-to-even by default, so 2.5 gives 2 and 3.5 gives 4.
  /// </summary>
  private static int RoundToInt(double value) => (int) Math.Round(value);
}
