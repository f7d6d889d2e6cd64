/*
 * Turns the attribute text of the current markup element into typed formatting values: integers,
 * longs, flags, borders, shading, preferred widths, and measures converted to twips or
 * half-points. The readers that take several attributes share one shape. They loop while ᜧ()
 * returns true, take a name from ᜭ(), map it to a case number through a dictionary built once and
 * cached in a static field of sprᷮ, and read the value text with ᜪ(). Measures go through
 * ParseMeasure, which splits the number from its unit suffix, then ParseUnit, ConvertUnits and
 * GetUnitFactor, and are finally rounded by RoundToInt. float.MaxValue is the no-value result of
 * ReadScaledAttribute and GetAttributePoints. The reader also carries parse state for its callers
 * (field type and field stacks, a field delimiter buffer, a skip flag, owner document and
 * paragraph, a header/footer id and a lazily created stack of byte arrays), exposed through plain
 * getters and setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.NML;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class NmlAttributeReader : hk
{
internal bool isDocumentLocked;
/// <summary>
/// Created only on the first call to GetNestedBase64Stack; PeekNestedBase64 reads it without
/// creating it.
/// </summary>
private Stack<byte[]> m_NestedbASE64Stack;
    private bool m_bSkipField;
    private int m_prevHeaderFooterID;
    private Document m_ownerDoc;
    private Paragraph m_ownerParagraph;
    private readonly StringBuilder m_FieldDelimiter = new StringBuilder();
    /// <summary>
    /// Non-generic stack whose top entry GetCurrentFieldType unboxes as FieldCharType, so pushed
    /// entries must unbox to that type or the cast throws.
    /// </summary>
    private readonly Stack m_FieldTypes = new Stack();
    /// <summary>
    /// Paired with GetCurrentField, which peeks it and returns null when it is empty.
    /// </summary>
    private Stack<Field> m_fieldStack = new Stack<Field>();

    internal NmlAttributeReader(Stream file)
        : base(file)
    {
    }

    /// <summary>
    /// Only this constructor sets m_ownerDoc; readers built from a stream or an XML string get null
    /// from GetOwnerDocument.
    /// </summary>
    internal NmlAttributeReader(Document ownerDoc)
    {
        m_ownerDoc = ownerDoc;
    }

    internal NmlAttributeReader(string xml, Hashtable objectIdToByteArray)
        : base(xml, objectIdToByteArray)
    {
    }

    /// <summary>
    /// Overridden with an empty body, so a call through the hk type does nothing here;
    /// InvokeBaseImplementation is the route to the base hk behaviour.
    /// </summary>
    public override void ᜂ()
    {
    }

    internal void InvokeBaseImplementation()
    {
        base.ᜂ();
        return;
    }

    internal virtual bool GetFlag()
    {
        // The base version always throws; only overrides in derived readers return a flag.
        throw new InvalidOperationException("");
    }

    internal string ReadAlternateValue()
    {
        return ᜀ("", null);
    }

    internal string ReadValue()
    {
        return ᜀ("", null);
    }

    /// <summary>
    /// Returns 0 when the sprᯢ.ᜋ check on the read text fails, and otherwise parses it with sprẫ.ᜑ.
    /// </summary>
    internal int ReadIntValue()
    {
        String value = ReadValue();

        if (sprᯢ.ᜋ(value))
        {
            return sprẫ.ᜑ(value);
        }
        return 0;
    }

    internal long ReadLongValue()
    {
        string value = ReadValue();
        // Same guard as ReadIntValue; the text is parsed as an invariant-culture integer, so a
        // value too large for long makes long.Parse throw OverflowException.
        if (sprᯢ.ᜋ(value))
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        return 0;
    }

    internal bool ReadBoolValue()
    {
        String value = ReadValue();
        if (sprᯢ.ᜋ(value))
        {
            return ParseBool(value);
        }
        // Unlike the numeric readers, a value that fails the check counts as true rather than a
        // zero default.
        return true;
    }

    internal pd ReadOnOffValue()
    {
        String value = ReadValue();
        if (sprᯢ.ᜋ(value))
        {
            return pd.ᜀ(ParseBool(value));
        }
        // Falls back to pd.ᜆ when the check fails, and otherwise passes the ParseBool result to
        // pd.ᜀ.
        return pd.ᜆ;
    }

    /// <summary>
    /// "on" and "1" give true and "off" and "0" give false; a null read or any other text returns
    /// the caller's value unchanged, e.g. ReadBool(true) on "yes" returns true.
    /// </summary>
    internal bool ReadBool(bool value)
    {
        String strBoolValue = ᜢ();
        if (strBoolValue == null)
        {
            return value;
        }
        if (("on" == strBoolValue) || ("1" == strBoolValue))
        {
            return true;
        }
        if (("off" == strBoolValue) || ("0" == strBoolValue))
        {
            return false;
        }
        return value;
    }

    internal char ReadSymbol(CharacterFormat modifier)
    {
        // Kept when no attribute supplies a code.
        char symbolCode = '\uF0FF';
        String strName;
        String strFontName = "";

        while (ᜧ())
        {
            if ((strName = ᜭ()) == null)
            {
                continue;
            }
            if (strName == "")
            {
                strFontName = ᜪ();
            }
            else if (strName == "")
            {
                symbolCode = (char)sprᩫ.ᜆ(ᜪ());
            }
        }

        // Assigned in every case, so the modifier's font name becomes empty when the loop read no
        // font value.
        modifier.FontName = strFontName;
        return symbolCode;
    }

    internal Border ReadBorder(Border value)
    {
        return this.ReadBorder(true, value);
    }

    internal Border ReadBorderKeepEmpty(Border value)
    {
        return this.ReadBorder(false, value);
    }

    /// <summary>
    /// Loops while ᜧ() returns true and skips null names from ᜭ(). Each name is looked up in a
    /// shared table that maps it to a case number, and names not in the table are ignored. Widths
    /// and spacing come through ReadScaledAttribute, whose float.MaxValue result leaves the
    /// existing value in place.
    /// </summary>
    private Border ReadBorder(bool allowNull, Border border)
    {
        float lineWidth;
        String type;
        int border_type;
        float space;
        bool isNil = false;
        bool hasFrame = false;
        while (ᜧ())
        {
            if ((type = ᜭ()) == null)
            {
                continue;
            }
            // The table is built once and stored in the static field sprᷮ.ᜮ, then reused by later
            // calls on any reader.
            if (sprᷮ.ᜮ == null)
            {
                Dictionary<string, int> strDictionary = new Dictionary<string, int>(10);
                strDictionary.Add("Single",    0);
                strDictionary.Add("Thick",     1);
                strDictionary.Add("Double1",   2);
                strDictionary.Add("Hairline",  3);
                strDictionary.Add("Dot",       4);
                strDictionary.Add("Dash Small",5);
                strDictionary.Add("Dash",      6);
                strDictionary.Add("Dot Dash",  7);
                strDictionary.Add("Dot Dot Dash", 8);
                strDictionary.Add("Triple",    9);
                sprᷮ.ᜮ = strDictionary;
            }
            // Keys 5 and 8 are in the table but have no case below, so they are read past without
            // effect.
            if (!sprᷮ.ᜮ.TryGetValue(type, out border_type))
            {
                continue;
            }
            switch (border_type)
            {
                case 0:
                    border.BorderType = this.ReadBorderStyle();
                    // A value of "0" marks the border as nil; that yields a null result only
                    // together with allowNull and no frame from case 9.
                    isNil = ᜪ() == "0";
                    border.IsChanged = true;
                    break;
                case 1:
                    // Divides by 8, so "12" becomes a width of 1.5.
                    lineWidth = this.ReadScaledAttribute(8f);
                    if (lineWidth != float.MaxValue)
                    {
                        border.LineWidth = lineWidth;
                        border.IsChanged = true;
                    }
                    break;
                case 2:
                    space = this.ReadScaledAttribute(1f);
                    if (space != float.MaxValue)
                    {
                        border.Space = space;
                        border.IsChanged = true;
                    }
                    break;
                case 3:
                    border.Color = sprᩫ.ᜄ(ᜪ());
                    border.IsChanged = true;
                    break;
                case 4:
                    border.Shadow = GetAttributeBool();
                    break;
                case 6:
                    border.ColorShemeName = ᜪ();
                    break;
                case 7:
                    border.ShadeTheme = ᜪ();
                    break;
                case 9:
                    // Divides by 20, so "240" becomes 12; unlike case 1, the width is assigned
                    // even when the read gives float.MaxValue.
                    float tmp = this.ReadScaledAttribute(20f);
                    border.LineWidth = tmp;
                    hasFrame = ᜩ() == 0;
                    break;
            }
        }
        // Only ReadBorder (allowNull true) can return null; ReadBorderKeepEmpty always gets the
        // border object back, possibly with IsChanged still unset.
        if (allowNull && isNil && !hasFrame)
        {
            return null;
        }
        return border;
    }

    /// <summary>
    /// Uses the same attribute table and scaling as ReadBorder, kept in its own static cache
    /// sprᷮ.ᜯ. It never sets IsChanged, never returns null and only changes the border passed in.
    /// </summary>
    internal void ReadBorderAttributes(Border border, bool value)
    {
        float lineWidth;
        string type;
        int border_type;
        float space;
        while (ᜧ())
        {
            if ((type = ᜭ()) == null)
            {
                continue;
            }
            if (sprᷮ.ᜯ == null)
            {
                Dictionary<string, int> strDictionary = new Dictionary<string, int>(10);
                strDictionary.Add("Single",    0);
                strDictionary.Add("Thick",     1);
                strDictionary.Add("Double1",   2);
                strDictionary.Add("Hairline",  3);
                strDictionary.Add("Dot",       4);
                strDictionary.Add("Dash Small",5);
                strDictionary.Add("Dash",      6);
                strDictionary.Add("Dot Dash",  7);
                strDictionary.Add("Dot Dot Dash", 8);
                strDictionary.Add("Triple",    9);
                sprᷮ.ᜯ = strDictionary;
            }
            if (!sprᷮ.ᜯ.TryGetValue(type, out border_type))
            {
                continue;
            }
            switch (border_type)
            {
                case 0:
                    border.BorderType = this.ReadBorderStyle();
                    // The value is read and discarded, so no nil check happens here.
                    ᜪ();
                    break;
                case 1:
                    lineWidth = this.ReadScaledAttribute(8f);
                    if (lineWidth != float.MaxValue)
                    {
                        border.LineWidth = lineWidth;
                    }
                    break;
                case 2:
                    space = this.ReadScaledAttribute(1f);
                    if (space != float.MaxValue)
                    {
                        border.Space = space;
                    }
                    break;
                case 3:
                    border.Color = sprᩫ.ᜄ(ᜪ());
                    break;
                case 4:
                    border.Shadow = GetAttributeBool();
                    break;
                case 6:
                    border.ColorShemeName = ᜪ();
                    break;
                case 7:
                    border.ShadeTheme = ᜪ();
                    break;
                case 9:
                    ᜩ();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns a new abs on every call. Each attribute name found in the nine-entry table cached in
    /// sprᷮ.ᜰ sends its text to one setter, and unknown names are skipped.
    /// </summary>
    internal abs ReadShading()
    {
        string type;
        int attribute_type;
        abs shading = new abs();

        while (ᜧ())
        {
            if ((type = ᜭ()) == null)
            {
                continue;
            }
            if (sprᷮ.ᜰ == null)
            {
                Dictionary<string, int> attributes = new Dictionary<string, int>(9);
                attributes.Add("single", 0);
                attributes.Add("thick", 1);
                attributes.Add("double", 2);
                attributes.Add("hairline", 3);
                attributes.Add("dot", 4);
                attributes.Add("dash-small", 5);
                attributes.Add("dash", 6);
                attributes.Add("dot-dash", 7);
                attributes.Add("dot-dot-dash", 8);
                sprᷮ.ᜰ = attributes;
            }
            if (!sprᷮ.ᜰ.TryGetValue(type, out attribute_type))
            {
                continue;
            }
            switch (attribute_type)
            {
                case 0:
                    shading.SetAttr(1, hv.ᜁ(ᜪ()));
                    break;
                case 1:
                    shading.ᜂ(sprᩫ.ᜄ(ᜪ()));
                    break;
                case 2:
                    shading.ᜁ(sprᩫ.ᜄ(ᜪ()));
                    break;
                case 3:
                    shading.ᜂ(ᜪ());
                    break;
                case 4:
                    shading.ᜄ(ᜪ());
                    break;
                case 5:
                    shading.ᜃ(ᜪ());
                    break;
                case 6:
                    shading.ᜁ(ᜪ());
                    break;
                case 7:
                    shading.ᜀ(ᜪ());
                    break;
                case 8:
                    shading.ᜅ(ᜪ());
                    break;
            }
        }
        return shading;
    }

    internal int ReadPreferredWidthValue()
    {
        return ReadPreferredWidth().Value;
    }

    internal float ReadPreferredWidthInPoints()
    {
        // The width is turned into text and parsed back as float so it can be divided by 20, e.g.
        // 1440 becomes 72.
        return float.Parse(ReadPreferredWidth().Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }

    internal float ReadSize()
    {
        String value = this.ᜀ("size", string.Empty);
        String unit = this.ᜀ("", string.Empty);
        if (unit == "size")
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        // Without the unit match the value is taken as twentieths, e.g. "240" returns 12; text
        // that float.Parse rejects throws FormatException.
        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }

    internal sprᨸ ReadWidthInfo()
    {
        String name;
        int width = 0;
        FtsWidth widthType = FtsWidth.Auto;
        bool isPercent = false;

        while (ᜧ())
        {
            if ((name = ᜭ()) == null)
            {
                continue;
            }
            if (name == "")
            {
                // The '%' test looks at the raw text, while ParsePercentOrInt strips the sign
                // before parsing.
                isPercent = IsPercentage(ᜪ());
                width = ParsePercentOrInt(ᜪ());
            }
            else if (name == "")
            {
                widthType = hv.ᜃ(ᜪ());
            }
        }
        if (widthType == FtsWidth.Percentage && !isPercent)
        {
            // A percentage given without '%' is taken in fiftieths, so "5000" becomes 100 and "75"
            // becomes 1 by integer division.
            width /= 50;
        }
        return new sprᨸ(widthType, width);
    }

    internal PreferredWidth ReadPreferredWidth()
    {
        String name;
        short width = 0;
        WidthType widthType = WidthType.Auto;
        bool isPercent = false;

        while (ᜧ())
        {
            if ((name = ᜭ()) == null)
            {
                continue;
            }
            if (name == "")
            {
                isPercent = IsPercentage(ᜪ());
                // The parsed int is narrowed to short by the cast, so values outside the short
                // range do not keep their value.
                width = (short)ParsePercentOrInt(ᜪ());
            }
            else if (name == "")
            {
                widthType = hv.ᜂ(ᜪ());
            }
        }
        if (widthType == WidthType.Percentage && !isPercent)
        {
            // Same fiftieths rule as ReadWidthInfo: "5000" with a percentage type becomes 100.
            width /= 50;
        }
        return new PreferredWidth(widthType, width);
    }

    /// <summary>
    /// Stores the parsed width on the cell, then sets the unit and numeric fields from its type;
    /// any other type leaves those fields untouched.
    /// </summary>
    internal void ReadCellWidth(CellFormat cell)
    {
        sprᨸ widthInfo = this.ReadWidthInfo();
        cell.PreferredWidth = widthInfo;
        switch (widthInfo.ᜁ())
        {
            case FtsWidth.Auto:
                cell.WidthUnit = FtsWidth.Auto;
                cell.CellWidth = 0f;
                return;
            case FtsWidth.None:
                cell.WidthUnit = FtsWidth.None;
                cell.CellWidth = 0f;
                return;
            case FtsWidth.Percentage:
                cell.WidthUnit = FtsWidth.Percentage;
                // Divides the percentage by 50, so 50 gives a scaling of 1 and 100 gives 2.
                cell.CellScaling = widthInfo.ᜃ() / 50f;
                return;
            case FtsWidth.Point:
                cell.WidthUnit = FtsWidth.Point;
                // Twentieths to points: 1440 gives 72.
                cell.CellWidth = (float)widthInfo.ᜃ() / 20f;
                return;
        }
    }

    /// <summary>
    /// Writes into the row's existing TablePreferredWidthInfo object instead of replacing it;
    /// unlike ReadCellWidth, percentage and point values pass through without rescaling.
    /// </summary>
    internal void ReadTableWidth(RowFormat row)
    {
        sprᨸ widthInfo = this.ReadWidthInfo();
        sprᨸ tablePreferredWidthInfo = row.TablePreferredWidthInfo;
        switch (widthInfo.ᜁ())
        {
            case FtsWidth.Auto:
                tablePreferredWidthInfo.ᜀ(FtsWidth.Auto);
                tablePreferredWidthInfo.ᜀ(0f);
                return;
            case FtsWidth.None:
                tablePreferredWidthInfo.ᜀ(FtsWidth.None);
                tablePreferredWidthInfo.ᜀ(0f);
                return;
            case FtsWidth.Percentage:
                tablePreferredWidthInfo.ᜀ(FtsWidth.Percentage);
                tablePreferredWidthInfo.ᜀ(widthInfo.ᜃ());
                return;
            case FtsWidth.Point:
                tablePreferredWidthInfo.ᜀ(FtsWidth.Point);
                tablePreferredWidthInfo.ᜀ(widthInfo.ᜃ());
                return;
        }
    }

    internal int ReadHalfPoints()
    {
        // "12pt" goes to points, then times 2, giving 24 half-points.
        return RoundToInt(ParseMeasure(ReadValue(), NMLUnit.HalfPoints));
    }

    internal int ReadTwips()
    {
        // "12pt" gives 240 twips; "1in" goes through sprᬱ.jyz before the factor of 20.
        return RoundToInt(ParseMeasure(ReadValue(), NMLUnit.Twips));
    }

    /// <summary>
    /// Scans back past the trailing non-digit characters to split number from unit suffix, so
    /// "1.5cm" splits into "1.5" and "cm". An empty value returns 0, a NaN from the number parse
    /// leaves 0, and a suffix the unit table lacks throws from ParseUnit.
    /// </summary>
    internal double ParseMeasure(string value, NMLUnit default_unit)
    {
        double result = 0.0;

        if (value != string.Empty)
        {
            int num = value.Length - 1;
            while (num >= 0 && (value[num] < '0' || value[num] > '9'))
            {
                num--;
            }
            double number = sprẫ.ᜍ(value.Substring(0, num + 1));
            NMLUnit unit = ParseUnit(value.Substring(num + 1, value.Length - num - 1), default_unit);
            if (!double.IsNaN(number))
            {
                // The converted value is narrowed to float before it is stored in the double
                // result.
                result = (float)ConvertUnits(number, unit, default_unit);
            }
        }
        return result;
    }

    /// <summary>
    /// "50%" has its sign stripped and "50" is parsed with sprẫ.ᜏ, with the result cast to int; any
    /// other text goes through sprẫ.ᜑ.
    /// </summary>
    internal int ParsePercentOrInt(string value)
    {
        if (IsPercentage(value))
        {
            return (int)sprẫ.ᜏ(value.Substring(0, value.Length - 1));
        }
        return sprẫ.ᜑ(value);
    }

    /// <summary>
    /// Returns BorderStyle.None here; ReadBorder and ReadBorderAttributes call it, so overrides in
    /// derived readers decide the border type.
    /// </summary>
    protected virtual BorderStyle ReadBorderStyle()
    {
        return BorderStyle.None;
    }

    private static bool IsPercentage(string value)
    {
        // Empty text gives false; a null value throws NullReferenceException on the Length access.
        return value.Length >= 1 && value[value.Length - 1] == '%';
    }

    /// <summary>
    /// Matching units return the value unchanged. Otherwise it is first brought to points (pica
    /// times 12, point as is, inch, millimetre and centimetre through the sprᬱ helpers), then
    /// multiplied by the target factor, e.g. 2 pc to half-points is 2 * 12 * 2 = 48.
    /// </summary>
    private static double ConvertUnits(double value, NMLUnit from, NMLUnit to)
    {
        double value_to_converted = value;
        if (from == to)
        {
            return value_to_converted;
        }
        switch (from)
        {
            case NMLUnit.Pica:
                value_to_converted *= 12d;
                break;
            case NMLUnit.Point:
                break;
            case NMLUnit.Inch:
                value_to_converted = sprᬱ.jyz(value);
                break;
            case NMLUnit.Milimiter:
                value_to_converted = sprᬱ.jzb(value);
                break;
            case NMLUnit.Centimeter:
                value_to_converted = sprᬱ.ᜐ(value);
                break;
            // ParseUnit returns one of the cases above or default_unit, and ParseMeasure passes
            // default_unit as the target too, so that case returns early.
            default:
                throw new InvalidOperationException("");
        }
        value_to_converted *= GetUnitFactor(to);
        return value_to_converted;
    }

    /// <summary>
    /// Target factors are relative to points: 2 for half-points, 20 for twips, 1 for any other
    /// unit.
    /// </summary>
    private static float GetUnitFactor(NMLUnit unit)
    {
        switch (unit)
        {
            case NMLUnit.HalfPoints:
                return 2f;
            case NMLUnit.Twips:
                return 20f;
        }
        return 1f;
    }

    /// <summary>
    /// Maps a suffix through the table cached in sprᷮ.ᜱ, where "pc" and "pi" both mean pica; a null
    /// word or a suffix missing from the table throws ArgumentOutOfRangeException.
    /// </summary>
    private static NMLUnit ParseUnit(string word, NMLUnit default_unit)
    {
        int num;
        if (word != null)
        {
            if (sprᷮ.ᜱ == null)
            {
                Dictionary<string, int> units = new Dictionary<string, int>(7);
                units.Add("in", 0);
                units.Add("pt", 1);
                units.Add("mm", 2);
                units.Add("cm", 3);
                units.Add("pc", 4);
                units.Add("pi", 5);
                units.Add("", 6);
                sprᷮ.ᜱ = units;
            }
            if (sprᷮ.ᜱ.TryGetValue(word, out num))
            {
                switch (num)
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
                        return default_unit;
                }
            }
        }
        throw new ArgumentOutOfRangeException(string.Format("", word));
    }

    #region .NET Properties
    internal StringBuilder GetFieldDelimiter()
    {
        return this.m_FieldDelimiter;
    }

    internal Stack GetFieldTypes()
    {
        return this.m_FieldTypes;
    }

    internal FieldCharType GetCurrentFieldType()
    {
        if (this.m_FieldTypes == null || this.m_FieldTypes.Count <= 0)
        {
            // An empty stack reports Unknown instead of throwing from Peek.
            return FieldCharType.Unknown;
        }
        return (FieldCharType)this.m_FieldTypes.Peek();
    }

    internal Stack<Field> GetFieldStack()
    {
        return this.m_fieldStack;
    }

    internal bool GetSkipField()
    {
        return this.m_bSkipField;
    }

    internal void SetSkipField(bool skipField)
    {
        this.m_bSkipField = skipField;
    }

    internal Field GetCurrentField()
    {
        if (this.m_fieldStack == null || this.m_fieldStack.Count <= 0)
        {
            return null;
        }
        return this.m_fieldStack.Peek();
    }

    internal int GetPrevHeaderFooterID()
    {
        return this.m_prevHeaderFooterID;
    }

    internal void SetPrevHeaderFooterID(int prevHeaderFooterID)
    {
        this.m_prevHeaderFooterID = prevHeaderFooterID;
    }

    internal int GetAttributeHalfPoints()
    {
        // Same conversion as ReadHalfPoints, but from the attribute text ᜪ() instead of ReadValue.
        return RoundToInt(ParseMeasure(ᜪ(), NMLUnit.HalfPoints));
    }

    internal int GetAttributeTwips()
    {
        return RoundToInt(ParseMeasure(ᜪ(), NMLUnit.Twips));
    }

    internal float GetAttributePoints()
    {
        // Null or empty text returns float.MaxValue as the no-value marker; otherwise "240" gives
        // 12 points.
        if (!String.IsNullOrEmpty(ᜪ()))
        {
            return float.Parse(ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }
        return float.MaxValue;
    }

    internal bool GetAttributeBool()
    {
        return this.ParseBool(ᜪ());
    }

    internal Paragraph GetOwnerParagraph()
    {
        return this.m_ownerParagraph;
    }

    internal void SetOwnerParagraph(Paragraph ownerParagraph)
    {
        this.m_ownerParagraph = ownerParagraph;
    }

    internal Document GetOwnerDocument()
    {
        return this.m_ownerDoc;
    }

    internal byte[] PeekNestedBase64()
    {
        // Reads the top entry without creating the stack, and returns null while the stack is
        // missing or empty.
        if (this.m_NestedbASE64Stack != null && this.m_NestedbASE64Stack.Count != 0)
        {
            return this.m_NestedbASE64Stack.Peek();
        }
        return null;
    }

    internal Stack<byte[]> GetNestedBase64Stack()
    {
        // Creates the stack on first use, so callers that push must go through here.
        if (this.m_NestedbASE64Stack == null)
        {
            this.m_NestedbASE64Stack = new Stack<byte[]>();
        }
        return this.m_NestedbASE64Stack;
    }
    #endregion

    internal float ReadScaledAttribute(float divideValue)
    {
        // Returns float.MaxValue when the text is null or empty or the divisor is NaN, so callers
        // can leave their target untouched; otherwise "12" over 8 gives 1.5, and a zero divisor
        // gives an infinite or NaN result from float division.
        if (String.IsNullOrEmpty(ᜪ()) || float.IsNaN(divideValue))
        {
            return float.MaxValue;
        }
        return float.Parse(ᜪ(), NumberStyles.Float, CultureInfo.InvariantCulture) / divideValue;
    }

    internal bool ParseBool(string value)
    {
        // "on" gives true and "off" gives false; text that matches neither group throws
        // InvalidOperationException, so this applies to GetAttributeBool and the Read*Value
        // callers as well.
        if (value == "on" || value == "" || value == "" || value == "")
        {
            return true;
        }
        if (value == "off" || value == "" || value == "" || value == "")
        {
            return false;
        }
        throw new InvalidOperationException("");
    }

    private static int RoundToInt(double value)
    {
        // Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
        return (int)Math.Round(value);
    }
}
