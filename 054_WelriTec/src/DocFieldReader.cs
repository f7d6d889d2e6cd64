/*
 * Reads document markup through the members inherited from ContentReaderBase and turns the values
 * it finds into layout objects: borders, shading, preferred widths, symbol characters, flags and
 * measurements. Most readers loop while jgo() returns true, take a name from jgd(), look that name
 * up in a dictionary cached in LookupTables, and then read the value with jgf(). Measurement text
 * is split into a number and a trailing unit suffix, then scaled to half-points or twips and
 * rounded. The class also holds the state that field parsing shares: the field and character-type
 * stacks, the nesting depth, a pending-field flag, the current paragraph and a lazily created
 * stack of binary data.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocFieldReader : ContentReaderBase
{
    internal bool IsMarked;

    /// <summary>
    /// Shared text buffer handed out by TextBuffer(); this class only returns it and never clears
    /// it.
    /// </summary>
    private readonly System.Text.StringBuilder textBuffer = new System.Text.StringBuilder();

    /// <summary>
    /// Created only on the first call to BinaryDataStack(); PeekBinaryData tolerates it still being
    /// null.
    /// </summary>
    private Stack<byte[]> binaryDataStack;

    private bool hasPendingField;

    /// <summary>
    /// Non-generic stack whose entries CurrentFieldCharType casts to FieldCharType, so only
    /// FieldCharType values may be pushed.
    /// </summary>
    private readonly Stack charTypeStack = new Stack();

    private Stack<Field> fieldStack = new Stack<Field>();

    /// <summary>
    /// Stored and returned through FieldDepth and SetFieldDepth; nothing here changes it.
    /// </summary>
    private int fieldDepth;

    private WelriTec.Document sourceDocument;

    private WelriTec.Documents.Paragraph currentParagraph;
    internal DocFieldReader(Stream A_0) : base(A_0)
    {
    }
    /// <summary>
    /// Keeps the document for SourceDocument() and uses the base parameterless constructor, so no
    /// stream or path is given to the base reader.
    /// </summary>
    internal DocFieldReader(WelriTec.Document A_0)
    {
        sourceDocument = A_0;
    }

    internal DocFieldReader(string A_0, Hashtable A_1) : base(A_0, A_1)
    {
    }
    public override void __n4e07408562bedb8b60ce05c1()
    {
    }

    internal void CloseReader()
    {
        base.jgl();
    }

    internal virtual bool IsAtEnd()
    {
        // Throws InvalidOperationException unless a derived reader overrides it.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 3));
    }

    internal string ReadRawText()
    {
        return this.jge(WelriTec.BookmarkStart.b("", 15), (string)null);
    }

    internal string ReadValueText()
    {
        return this.jge(WelriTec.BookmarkStart.b("", 16), (string)null);
    }

    internal int ReadInt()
    {
        // When StringHelper.nns reports false for the text, the result is 0 and no parsing is
        // attempted.
        string text = this.ReadValueText();
        if (StringHelper.nns(text))
        {
            return ValueConverter2.ParseRoundedInt(text);
        }
        return 0;
    }

    internal long ReadLong()
    {
        string text = this.ReadValueText();
        if (StringHelper.nns(text))
        {
            // Parsed with the invariant culture as a plain integer, so a decimal point or
            // thousands separator makes long.Parse throw.
            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        return 0L;
    }

    internal bool ReadFlag()
    {
        string text = this.ReadValueText();
        // When the value text is absent, the flag counts as set and true is returned; otherwise
        // ParseBoolean decides and may throw.
        if (StringHelper.nns(text))
        {
            return this.ParseBoolean(text);
        }
        return true;
    }

    internal ToggleValue ReadToggle()
    {
        string text = this.ReadValueText();
        // When the text is absent, the result is ToggleValue.pvt rather than a parsed on or off
        // value.
        if (!StringHelper.nns(text))
        {
            return ToggleValue.pvt;
        }
        return ToggleValue.pvw(this.ParseBoolean(text));
    }

    internal bool ReadBooleanAttribute(bool defaultValue)
    {
        // Returns defaultValue when jgp() yields null or a string that matches neither the true
        // set nor the false set, so this method never throws for an unknown value.
        string text = this.jgp();
        if (text == null)
        {
            return defaultValue;
        }
        if (text == WelriTec.BookmarkStart.b("", 10) || text == WelriTec.BookmarkStart.b("", 10))
        {
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 10) || text == WelriTec.BookmarkStart.b("", 10))
        {
            return false;
        }
        return defaultValue;
    }

    internal char ReadSymbolChar(WelriTec.Formatting.CharacterFormat format)
    {
        char symbol = '\uF0FF';
        string fontName = WelriTec.BookmarkStart.b("", 0);
        // Every name in the loop is checked; when a name appears twice, the later value wins.
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 0))
            {
                fontName = this.jgf();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0))
            {
                // The hex number is cast to char, so only its low 16 bits survive.
                symbol = (char)HtmlColorCodec.ParseHexInt(this.jgf());
            }
        }
        // The font name is written to format even when no name matched, in which case the initial
        // fontName value is used.
        format.FontName = fontName;
        return symbol;
    }

    internal WelriTec.Formatting.Border ReadBorder(WelriTec.Formatting.Border border)
    {
        return this.ReadBorderCore(true, border);
    }

    internal WelriTec.Formatting.Border ReadBorderStrict(WelriTec.Formatting.Border border)
    {
        return this.ReadBorderCore(false, border);
    }

    /// <summary>
    /// Reads border properties into border in place, using the same loop as the other readers. When
    /// allowNull is true, the result is null when the type value marked nilType and no zero size
    /// was read; every other outcome returns the updated border.
    /// </summary>
    private WelriTec.Formatting.Border ReadBorderCore(bool allowNull, WelriTec.Formatting.Border border)
    {
        bool nilType = false;
        bool emptySize = false;
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            // The name-to-index map is built on first use and kept in LookupTables, so later calls
            // skip construction.
            if (LookupTables.ahnu == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(10);
                map.Add(WelriTec.BookmarkStart.b("", 13), 0);
                map.Add(WelriTec.BookmarkStart.b("", 13), 1);
                map.Add(WelriTec.BookmarkStart.b("", 13), 2);
                map.Add(WelriTec.BookmarkStart.b("", 13), 3);
                map.Add(WelriTec.BookmarkStart.b("", 13), 4);
                map.Add(WelriTec.BookmarkStart.b("", 13), 5);
                map.Add(WelriTec.BookmarkStart.b("", 13), 6);
                map.Add(WelriTec.BookmarkStart.b("", 13), 7);
                map.Add(WelriTec.BookmarkStart.b("", 13), 8);
                map.Add(WelriTec.BookmarkStart.b("", 13), 9);
                LookupTables.ahnu = map;
            }
            int index;
            // Names missing from the map are skipped; indexes 5 and 8 are in the map but have no
            // case, so they are also ignored.
            if (!LookupTables.ahnu.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    border.BorderType = this.GetBorderStyle();
                    // jgf() is compared with a fixed string, and a match sets nilType, which can
                    // make ReadBorder return null.
                    nilType = this.jgf() == WelriTec.BookmarkStart.b("", 13);
                    border.IsChanged = true;
                    break;
                case 1:
                    {
                        // ReadScaledValue returns float.MaxValue for an empty value, and the check
                        // below then keeps the existing width; for example, "16" divided by 8
                        // gives a width of 2.
                        float lineWidth = this.ReadScaledValue(8f);
                        if (lineWidth != float.MaxValue)
                        {
                            border.LineWidth = lineWidth;
                            border.IsChanged = true;
                        }
                        break;
                    }
                case 2:
                    {
                        float space = this.ReadScaledValue(1f);
                        if (space != float.MaxValue)
                        {
                            border.Space = space;
                            border.IsChanged = true;
                        }
                        break;
                    }
                case 3:
                    border.Color = HtmlColorCodec.ParseColor(this.jgf());
                    border.IsChanged = true;
                    break;
                case 4:
                    border.Shadow = this.ReadNextFlag();
                    break;
                case 6:
                    border.ColorShemeName = this.jgf();
                    break;
                case 7:
                    border.ShadeTheme = this.jgf();
                    break;
                case 9:
                    // No float.MaxValue check here, so an empty value stores float.MaxValue as the
                    // width; a jgg() result of 0 sets emptySize, which keeps the border from being
                    // returned as null.
                    border.LineWidth = this.ReadScaledValue(20f);
                    emptySize = this.jgg() == 0;
                    break;
            }
        }
        // Only the combination allowNull, nilType and not emptySize leads to null;
        // ReadBorderStrict passes false, so it always gets the border back.
        if (!allowNull || !nilType || emptySize)
        {
            return border;
        }
        return null;
    }

    /// <summary>
    /// Same name loop as ReadBorderCore, but it never sets IsChanged, never returns null and
    /// ignores its flag parameter.
    /// </summary>
    internal void ApplyBorder(WelriTec.Formatting.Border border, bool flag)
    {
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ahnv == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(10);
                map.Add(WelriTec.BookmarkStart.b("", 17), 0);
                map.Add(WelriTec.BookmarkStart.b("", 17), 1);
                map.Add(WelriTec.BookmarkStart.b("", 17), 2);
                map.Add(WelriTec.BookmarkStart.b("", 17), 3);
                map.Add(WelriTec.BookmarkStart.b("", 17), 4);
                map.Add(WelriTec.BookmarkStart.b("", 17), 5);
                map.Add(WelriTec.BookmarkStart.b("", 17), 6);
                map.Add(WelriTec.BookmarkStart.b("", 17), 7);
                map.Add(WelriTec.BookmarkStart.b("", 17), 8);
                map.Add(WelriTec.BookmarkStart.b("", 17), 9);
                LookupTables.ahnv = map;
            }
            int index;
            if (!LookupTables.ahnv.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    border.BorderType = this.GetBorderStyle();
                    // The value is read and discarded here, whereas ReadBorderCore compares it to
                    // detect nilType.
                    this.jgf();
                    break;
                case 1:
                    {
                        float lineWidth = this.ReadScaledValue(8f);
                        if (lineWidth != float.MaxValue)
                        {
                            border.LineWidth = lineWidth;
                        }
                        break;
                    }
                case 2:
                    {
                        float space = this.ReadScaledValue(1f);
                        if (space != float.MaxValue)
                        {
                            border.Space = space;
                        }
                        break;
                    }
                case 3:
                    border.Color = HtmlColorCodec.ParseColor(this.jgf());
                    break;
                case 4:
                    border.Shadow = this.ReadNextFlag();
                    break;
                case 6:
                    border.ColorShemeName = this.jgf();
                    break;
                case 7:
                    border.ShadeTheme = this.jgf();
                    break;
                case 9:
                    // The jgg() result is discarded and the width is left unchanged.
                    this.jgg();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a new ShadingInfo on each call and fills it from the names found, using a nine-entry
    /// map cached in LookupTables.
    /// </summary>
    internal ShadingInfo ReadShadingSettings()
    {
        ShadingInfo shading = new ShadingInfo();
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ahnw == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(9);
                map.Add(WelriTec.BookmarkStart.b("", 13), 0);
                map.Add(WelriTec.BookmarkStart.b("", 13), 1);
                map.Add(WelriTec.BookmarkStart.b("", 13), 2);
                map.Add(WelriTec.BookmarkStart.b("", 13), 3);
                map.Add(WelriTec.BookmarkStart.b("", 13), 4);
                map.Add(WelriTec.BookmarkStart.b("", 13), 5);
                map.Add(WelriTec.BookmarkStart.b("", 13), 6);
                map.Add(WelriTec.BookmarkStart.b("", 13), 7);
                map.Add(WelriTec.BookmarkStart.b("", 13), 8);
                LookupTables.ahnw = map;
            }
            int index;
            if (!LookupTables.ahnw.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    shading.SetAttr(1, ColorFormatter.jqb(this.jgf()));
                    break;
                case 1:
                    // Indexes 1 and 5 call the same setter, one with a parsed color and one with
                    // the raw text; indexes 2 and 3 pair up the same way through adjv.
                    shading.__n5feceb66ffc86f38d952786c(HtmlColorCodec.ParseColor(this.jgf()));
                    break;
                case 2:
                    shading.adjv(HtmlColorCodec.ParseColor(this.jgf()));
                    break;
                case 3:
                    shading.adjv(this.jgf());
                    break;
                case 4:
                    shading.adjy(this.jgf());
                    break;
                case 5:
                    shading.__n5feceb66ffc86f38d952786c(this.jgf());
                    break;
                case 6:
                    shading.adjx(this.jgf());
                    break;
                case 7:
                    shading.adjr(this.jgf());
                    break;
                case 8:
                    shading.adke(this.jgf());
                    break;
            }
        }
        return shading;
    }

    internal int ReadWidthValue()
    {
        return this.ReadPreferredWidth().Value;
    }

    internal float ReadPointsValue()
    {
        // The integer is turned into a string and parsed back as a float so the division is not
        // integer division; for example, 240 gives 12.
        return float.Parse(this.ReadPreferredWidth().Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }

    internal float ReadLengthValue()
    {
        // Both reads use the same key; the value is divided by 20 unless the second read matches a
        // fixed string, so "240" gives 12 in that case.
        string text = this.jge(WelriTec.BookmarkStart.b("", 11), string.Empty);
        string unit = this.jge(WelriTec.BookmarkStart.b("", 11), string.Empty);
        if (unit == WelriTec.BookmarkStart.b("", 11))
        {
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
    }

    internal PreferredWidth2 ReadPreferredWidthInfo()
    {
        int value = 0;
        // The unit starts at WidthUnit2 value 1, which is returned when no unit name is read.
        WidthUnit2 unit = (WidthUnit2)1;
        bool isPercent = false;
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 18))
            {
                // The '%' check runs on the raw text before ParseIntOrPercent strips the sign.
                isPercent = HasPercentSign(this.jgf());
                value = this.ParseIntOrPercent(this.jgf());
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                unit = ColorFormatter.jpz(this.jgf());
            }
        }
        // With unit 2 and no '%', the number is divided by 50 using integer division, so "2500"
        // becomes 50 and "2549" also becomes 50; "50%" stays 50.
        if (unit == (WidthUnit2)2 && !isPercent)
        {
            value /= 50;
        }
        return new PreferredWidth2(unit, value);
    }

    internal WelriTec.PreferredWidth ReadPreferredWidth()
    {
        short value = 0;
        // The width type starts as Auto, which is returned when no type name is read.
        WelriTec.WidthType widthType = WelriTec.WidthType.Auto;
        bool isPercent = false;
        while (this.jgo())
        {
            string name = this.jgd();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 2))
            {
                isPercent = HasPercentSign(this.jgf());
                // The parsed value is cast to short, so numbers outside the short range wrap.
                value = (short)this.ParseIntOrPercent(this.jgf());
            }
            else if (name == WelriTec.BookmarkStart.b("", 2))
            {
                widthType = ColorFormatter.jqa(this.jgf());
            }
        }
        // Percentage values without a '%' sign are divided by 50 using integer division, the same
        // rule as in ReadPreferredWidthInfo.
        if (widthType == WelriTec.WidthType.Percentage && !isPercent)
        {
            value /= 50;
        }
        return new WelriTec.PreferredWidth(widthType, value);
    }

    internal void ApplyPreferredWidth(WelriTec.Formatting.CellFormat format)
    {
        PreferredWidth2 width = this.ReadPreferredWidthInfo();
        // PreferredWidth is assigned before the switch, so for a unit outside 0 to 3 it is still
        // updated while WidthUnit and the widths are left alone.
        format.PreferredWidth = width;
        switch (width.voh())
        {
            case (WidthUnit2)0:
                format.WidthUnit = (WidthUnit2)0;
                format.CellWidth = 0f;
                break;
            case (WidthUnit2)1:
                format.WidthUnit = (WidthUnit2)1;
                format.CellWidth = 0f;
                break;
            case (WidthUnit2)2:
                format.WidthUnit = (WidthUnit2)2;
                // Unit 2 stores a scaling of value/50; a read of "2500" has already been cut to 50
                // by ReadPreferredWidthInfo, so the scaling becomes 1.
                format.CellScaling = width.vog() / 50f;
                break;
            case (WidthUnit2)3:
                format.WidthUnit = (WidthUnit2)3;
                // Unit 3 divides by 20, so 1440 gives a CellWidth of 72.
                format.CellWidth = width.vog() / 20f;
                break;
        }
    }

    internal void ApplyPreferredWidth(WelriTec.Formatting.RowFormat format)
    {
        PreferredWidth2 width = this.ReadPreferredWidthInfo();
        // The values are written through voi and vog on the object returned by
        // TablePreferredWidthInfo, and nothing is assigned back to format.
        PreferredWidth2 target = format.TablePreferredWidthInfo;
        switch (width.voh())
        {
            case (WidthUnit2)0:
                target.voi((WidthUnit2)0);
                target.vog(0f);
                break;
            case (WidthUnit2)1:
                target.voi((WidthUnit2)1);
                target.vog(0f);
                break;
            case (WidthUnit2)2:
                target.voi((WidthUnit2)2);
                target.vog(width.vog());
                break;
            case (WidthUnit2)3:
                target.voi((WidthUnit2)3);
                target.vog(width.vog());
                break;
        }
    }

    /// <summary>
    /// Converts to MeasureUnit2 6, whose scale factor is 2, and rounds the result.
    /// </summary>
    internal int ReadHalfPointValue()
    {
        return RoundToInt(this.ParseMeasure(this.ReadValueText(), (MeasureUnit2)6));
    }

    /// <summary>
    /// Converts to MeasureUnit2 7, whose scale factor is 20, and rounds the result.
    /// </summary>
    internal int ReadTwipValue()
    {
        return RoundToInt(this.ParseMeasure(this.ReadValueText(), (MeasureUnit2)7));
    }

    /// <summary>
    /// Splits text into a leading number and a trailing non-digit suffix, maps the suffix to a
    /// unit, and converts the number to targetUnit. Empty text or a NaN number gives 0, and an
    /// unknown suffix throws from ParseUnit.
    /// </summary>
    internal double ParseMeasure(string text, MeasureUnit2 targetUnit)
    {
        double result = 0d;
        if (text != string.Empty)
        {
            // Scans backward past trailing non-digits; for "12.5xx" the index stops at '5', the
            // number part is "12.5" and the suffix is "xx".
            int index = text.Length - 1;
            while (index >= 0 && (text[index] < '0' || text[index] > '9'))
            {
                index--;
            }
            double number = ValueConverter2.ParseDoubleInvariant(text.Substring(0, index + 1));
            MeasureUnit2 unit = ParseUnit(text.Substring(index + 1, text.Length - index - 1), targetUnit);
            if (!double.IsNaN(number))
            {
                // The result is narrowed to float and then widened back to double, so it carries
                // float precision.
                result = (float)ConvertMeasure(number, unit, targetUnit);
            }
        }
        return result;
    }

    internal int ParseIntOrPercent(string text)
    {
        if (HasPercentSign(text))
        {
            // The '%' is dropped and the rest is parsed as a single, then truncated; "33.7%" gives
            // 33.
            return (int)ValueConverter2.ParseSingleOrZero(text.Substring(0, text.Length - 1));
        }
        return ValueConverter2.ParseRoundedInt(text);
    }

    /// <summary>
    /// Always returns BorderStyle.None here; derived readers can override it to supply the style
    /// that the border readers store.
    /// </summary>
    protected virtual WelriTec.Documents.BorderStyle GetBorderStyle()
    {
        return BorderStyle.None;
    }

    private static bool HasPercentSign(string text)
    {
        // Empty text counts as having no percent sign; null text would throw on the Length access.
        if (text.Length < 1)
        {
            return false;
        }
        return text[text.Length - 1] == '%';
    }

    /// <summary>
    /// Converts a value from fromUnit to a common base (unit 1 times 12, unit 2 unchanged, units 3
    /// to 5 through UnitConverter2) and then multiplies by the target scale. For example, 3 in unit
    /// 1 to unit 7 gives 3 × 12 × 20 = 720, and 10 in unit 2 to unit 6 gives 20.
    /// </summary>
    private static double ConvertMeasure(double value, MeasureUnit2 fromUnit, MeasureUnit2 toUnit)
    {
        // Identical units return the value unchanged, which also covers a bare number whose empty
        // suffix resolved to the target unit.
        if (fromUnit == toUnit)
        {
            return value;
        }
        double result = value;
        switch (fromUnit)
        {
            case (MeasureUnit2)1:
                result *= 12d;
                break;
            case (MeasureUnit2)2:
                break;
            case (MeasureUnit2)3:
                result = UnitConverter2.abmz(value);
                break;
            case (MeasureUnit2)4:
                result = UnitConverter2.abnb(value);
                break;
            case (MeasureUnit2)5:
                result = UnitConverter2.abni(value);
                break;
            // Any other source unit, including 6 and 7, throws, so converting from half-points or
            // twips to a different unit fails.
            default:
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 6));
        }
        result *= GetUnitScale(toUnit);
        return result;
    }

    /// <summary>
    /// Gives the factor from the common base to the target unit: 2 for unit 6, 20 for unit 7 and 1
    /// for every other unit.
    /// </summary>
    private static float GetUnitScale(MeasureUnit2 unit)
    {
        switch (unit)
        {
            case (MeasureUnit2)6:
                return 2f;
            case (MeasureUnit2)7:
                return 20f;
            default:
                return 1f;
        }
    }

    private static MeasureUnit2 ParseUnit(string text, MeasureUnit2 defaultUnit)
    {
        if (text == null)
        {
            throw new ArgumentOutOfRangeException(string.Format(WelriTec.BookmarkStart.b("", 0), text));
        }
        if (LookupTables.ahnx == null)
        {
            // Seven keys, two of which (indexes 4 and 5) map to unit 1; the literal empty key maps
            // to defaultUnit, so a number with no suffix takes the target unit.
            Dictionary<string, int> map = new Dictionary<string, int>(7);
            map.Add(WelriTec.BookmarkStart.b("", 0), 0);
            map.Add(WelriTec.BookmarkStart.b("", 0), 1);
            map.Add(WelriTec.BookmarkStart.b("", 0), 2);
            map.Add(WelriTec.BookmarkStart.b("", 0), 3);
            map.Add(WelriTec.BookmarkStart.b("", 0), 4);
            map.Add(WelriTec.BookmarkStart.b("", 0), 5);
            map.Add("", 6);
            LookupTables.ahnx = map;
        }
        int index;
        if (LookupTables.ahnx.TryGetValue(text, out index))
        {
            switch (index)
            {
                case 0:
                    return (MeasureUnit2)3;
                case 1:
                    return (MeasureUnit2)2;
                case 2:
                    return (MeasureUnit2)4;
                case 3:
                    return (MeasureUnit2)5;
                case 4:
                case 5:
                    return (MeasureUnit2)1;
                case 6:
                    return defaultUnit;
            }
        }
        // Reached for any suffix not in the map, so an unrecognised unit fails instead of falling
        // back to a default.
        throw new ArgumentOutOfRangeException(string.Format(WelriTec.BookmarkStart.b("", 0), text));
    }

    internal System.Text.StringBuilder TextBuffer()
    {
        return this.textBuffer;
    }

    internal Stack CharTypeStack()
    {
        return this.charTypeStack;
    }

    /// <summary>
    /// Returns FieldCharType.Unknown when the stack is empty; otherwise it peeks at the top entry
    /// without removing it.
    /// </summary>
    internal WelriTec.Documents.FieldCharType CurrentFieldCharType()
    {
        if (this.charTypeStack == null)
        {
            return FieldCharType.Unknown;
        }
        if (this.charTypeStack.Count <= 0)
        {
            return FieldCharType.Unknown;
        }
        return (FieldCharType)this.charTypeStack.Peek();
    }

    internal Stack<Field> FieldStack()
    {
        return this.fieldStack;
    }

    internal bool HasPendingField()
    {
        return this.hasPendingField;
    }

    internal void SetHasPendingField(bool value)
    {
        this.hasPendingField = value;
    }

    /// <summary>
    /// Returns null when no field is on the stack; otherwise it peeks at the top field without
    /// popping it.
    /// </summary>
    internal Field CurrentField()
    {
        if (this.fieldStack == null)
        {
            return null;
        }
        if (this.fieldStack.Count <= 0)
        {
            return null;
        }
        return this.fieldStack.Peek();
    }

    internal int FieldDepth()
    {
        return this.fieldDepth;
    }

    internal void SetFieldDepth(int value)
    {
        this.fieldDepth = value;
    }

    internal int ReadNextHalfPointValue()
    {
        // Same conversion as ReadHalfPointValue, but it takes its text from jgf() instead of
        // ReadValueText().
        return RoundToInt(this.ParseMeasure(this.jgf(), (MeasureUnit2)6));
    }

    internal int ReadNextTwipValue()
    {
        return RoundToInt(this.ParseMeasure(this.jgf(), (MeasureUnit2)7));
    }

    internal float ReadNextPointValue()
    {
        // An empty value yields float.MaxValue, the same sentinel ReadScaledValue uses; otherwise
        // the value is divided by 20, so "240" gives 12.
        if (!string.IsNullOrEmpty(this.jgf()))
        {
            return float.Parse(this.jgf(), NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }
        return float.MaxValue;
    }

    internal bool ReadNextFlag()
    {
        return this.ParseBoolean(this.jgf());
    }

    internal WelriTec.Documents.Paragraph CurrentParagraph()
    {
        return this.currentParagraph;
    }

    internal void SetCurrentParagraph(WelriTec.Documents.Paragraph paragraph)
    {
        this.currentParagraph = paragraph;
    }

    internal WelriTec.Document SourceDocument()
    {
        return this.sourceDocument;
    }

    /// <summary>
    /// Returns null when the stack has not been created or is empty, and does not create the stack.
    /// </summary>
    internal byte[] PeekBinaryData()
    {
        if (this.binaryDataStack == null)
        {
            return null;
        }
        if (this.binaryDataStack.Count == 0)
        {
            return null;
        }
        return this.binaryDataStack.Peek();
    }

    /// <summary>
    /// Creates the stack on first access, so callers that push data always get a usable stack.
    /// </summary>
    internal Stack<byte[]> BinaryDataStack()
    {
        if (this.binaryDataStack == null)
        {
            this.binaryDataStack = new Stack<byte[]>();
        }
        return this.binaryDataStack;
    }

    /// <summary>
    /// Returns float.MaxValue as a "no value" sentinel when the value is empty or divisor is NaN,
    /// and border readers compare against it before assigning. A divisor of 0 is not checked, so
    /// division by zero yields infinity or NaN.
    /// </summary>
    internal float ReadScaledValue(float divisor)
    {
        if (string.IsNullOrEmpty(this.jgf()))
        {
            return float.MaxValue;
        }
        if (float.IsNaN(divisor))
        {
            return float.MaxValue;
        }
        return float.Parse(this.jgf(), NumberStyles.Float, CultureInfo.InvariantCulture) / divisor;
    }

    /// <summary>
    /// Accepts four spellings for true and four for false; any other value, including null, reaches
    /// the throw.
    /// </summary>
    internal bool ParseBoolean(string value)
    {
        if (value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11))
        {
            return true;
        }
        if (value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11) || value == WelriTec.BookmarkStart.b("", 11))
        {
            return false;
        }
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 11));
    }

    private static int RoundToInt(double value)
    {
        // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
        return (int)Math.Round(value);
    }
}
