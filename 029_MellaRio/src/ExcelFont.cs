/*
 * Holds one font's attributes for a workbook: name, size in twips, weight, color, script offset
 * and a packed flags word of style bits. A second bit set, changeFlags, records which attributes
 * were assigned. Most setters call MarkChanged, which sets the matching bit and then notifies the
 * owning data object when it is a CellFormat7 or a ChangeEntry. HasChange reads those bits, and
 * ApplyChanges copies only another font's recorded attributes onto this one. ReadFromBytes fills a
 * font from a fixed-layout binary record, and four equality methods compare fonts at different
 * depths.
 */
using System;
using System.Drawing;
using System.Text;

[Serializable]
internal class ExcelFont
{
    private byte charset;
    internal ColorFormat ColorInfo;
    internal Workbook2 Workbook;
    /// <summary>
    /// MarkChanged checks the runtime type of this object, CellFormat7 or ChangeEntry, to decide
    /// whom to notify; IsTagged reports the ChangeEntry case.
    /// </summary>
    private object data;
    /// <summary>
    /// Size in twentieths of a point, so the default of 200 is 10 pt; as a ushort it cannot be
    /// negative.
    /// </summary>
    private ushort sizeTwips;
    /// <summary>
    /// Signed vertical offset, scaled by UnitScale.aryr: positive values count as superscript and
    /// negative as subscript, and zero is the baseline.
    /// </summary>
    private int scriptOffset;
    private byte family;
    private string fontName;
    /// <summary>
    /// Packed style bits: 4 strikeout, 8–16 script (bits 3–4), 32–64 underline (bits 5–6), 0x180
    /// scheme (bits 7–8), 512 italic, 1024 shadow, 2048 extended, 0x1F000 family type (bits 12–16),
    /// 0x20000 outline.
    /// </summary>
    private int flags;
    /// <summary>
    /// One bit per attribute that has been assigned, set by MarkChanged and read by HasChange;
    /// ScriptOffset, Subscript and Superscript share bit 1.
    /// </summary>
    private short changeFlags;
    /// <summary>
    /// Weight starts at 400; IsBold treats 700 and above as bold.
    /// </summary>
    private short weight = 400;
    /// <summary>
    /// Stays at -1 until SetIndex or CopyFrom assigns it; no other member reads it.
    /// </summary>
    private int index = -1;

    /// <summary>
    /// Builds a font with an empty name, 10 pt size and family 2, without consulting the workbook
    /// for defaults.
    /// </summary>
    internal ExcelFont(Workbook2 workbook, object data)
    {
        fontName = "";
        sizeTwips = 200;
        Workbook = workbook;
        this.data = data;
        ColorInfo = new ColorFormat(false);
        ColorInfo.IsSpecified(true);
        family = 2;
    }

    internal ExcelFont(Workbook2 workbook, object data, bool colorMode)
    {
        if (workbook == null)
        {
            fontName = "";
            sizeTwips = 200;
        }
        else
        {
            // The workbook's first font supplies the default name and size; when the collection is
            // empty, the values come from workbook.fev().ahgo() instead.
            if (workbook.fge().Count != 0)
            {
                ExcelFont first = (ExcelFont)workbook.fge()[0];
                fontName = first.GetFontName();
                sizeTwips = first.sizeTwips;
            }
            else
            {
                fontName = workbook.fev().ahgo().acbg();
                sizeTwips = workbook.fev().ahgo().acaa();
            }
            Workbook = workbook;
        }

        // With a null workbook, Workbook stays null, so GetColor and GetColorIndex would have no
        // workbook to resolve colors against.
        this.data = data;
        ColorInfo = new ColorFormat(colorMode);
        ColorInfo.IsSpecified(true);
        family = 2;
    }

    /// <summary>
    /// Returns "b" for a Major scheme and "t" for a Minor scheme, and null otherwise; SetSchemeName
    /// accepts the same letters.
    /// </summary>
    internal string GetSchemeName()
    {
        switch (GetSchemeType())
        {
            case FontSchemeType.Major:
                return "b";
            case FontSchemeType.Minor:
                return "t";
            default:
                return null;
        }
    }

    internal void SetSchemeName(string value)
    {
        // Null or empty clears the scheme; matching ignores case, so "B" selects Major, and any
        // unrecognised string leaves the scheme unchanged.
        if (value == null || value == "")
        {
            SetSchemeType(FontSchemeType.None);
            return;
        }

        switch (value.ToLower())
        {
            case "b":
                SetSchemeType(FontSchemeType.Major);
                break;
            case "t":
                SetSchemeType(FontSchemeType.Minor);
                break;
            case "":
                SetSchemeType(FontSchemeType.None);
                break;
        }
    }

    internal byte GetCharset()
    {
        return charset;
    }

    internal void SetCharset(byte value)
    {
        charset = value;
        MarkChanged(FontChange.Charset);
    }

    internal int GetColorIndex()
    {
        // Returns 32767 in this branch; otherwise FindPosition receives 32767 as well, and its
        // found result is discarded.
        if (ColorInfo.IsSpecified)
            return 32767;

        bool found = false;
        return ColorInfo.FindPosition(Workbook, 32767, out found);
    }

    internal object GetDataObject()
    {
        return data;
    }

    internal void SetDataObject(object value)
    {
        data = value;
    }

    internal bool IsTagged()
    {
        return data is ChangeEntry;
    }

    public bool IsStrikeout()
    {
        // Bit 2 (value 4) of flags holds strikeout.
        return (flags & 4) != 0;
    }

    public void SetStrikeout(bool value)
    {
        if (value)
            flags |= 4;
        else
            flags &= ~4;

        MarkChanged(FontChange.Strikeout);
    }

    public bool IsBold()
    {
        return weight >= 700;
    }

    public void SetBold(bool value)
    {
        // Bold is stored only as the weight 700 or 400, so turning bold off also discards any
        // other weight such as 600.
        if (value)
            weight = 700;
        else
            weight = 400;

        MarkChanged(FontChange.Weight);
    }

    /// <summary>
    /// Same as SetBold but records no change, so no bit is set and the data object is not notified.
    /// </summary>
    internal void SetBoldQuietly(bool value)
    {
        if (value)
            weight = 700;
        else
            weight = 400;
    }

    public UnderlineType GetUnderline()
    {
        // Two-bit field at bits 5–6: 1 means Double and 2 means Single, so flags 64 gives (64 &
        // 96) >> 5 = 2, which is Single.
        switch ((flags & 96) >> 5)
        {
            case 1:
                return UnderlineType.Double;
            case 2:
                return UnderlineType.Single;
            default:
                return UnderlineType.None;
        }
    }

    public void SetUnderline(UnderlineType value)
    {
        // The old underline bits are cleared first, so None leaves the field at zero; unlike most
        // setters, this one records no change, and HasChange has no underline case.
        flags &= ~96;

        switch (value)
        {
            case UnderlineType.Single:
                flags |= 64;
                break;
            case UnderlineType.Double:
                flags |= 32;
                break;
        }
    }

    public ScriptType GetScript()
    {
        // Two-bit field at bits 3–4: 1 means None and 2 means Alternate, while 0 or 3 read as
        // Normal.
        switch ((flags & 24) >> 3)
        {
            case 1:
                return ScriptType.None;
            case 2:
                return ScriptType.Alternate;
            default:
                return ScriptType.Normal;
        }
    }

    public void SetScript(ScriptType value)
    {
        // Normal leaves both bits clear, which is the value GetScript reads back as Normal.
        flags &= ~24;

        switch (value)
        {
            case ScriptType.None:
                flags |= 8;
                break;
            case ScriptType.Alternate:
                flags |= 16;
                break;
        }

        MarkChanged(FontChange.Script);
    }

    public bool HasNoScript()
    {
        return GetScript() == ScriptType.None;
    }

    /// <summary>
    /// True forces None. False resets a None script to Normal but leaves Alternate or Normal alone,
    /// and the Script change is recorded in every branch.
    /// </summary>
    public void SetScriptNone(bool value)
    {
        if (value)
        {
            SetScript(ScriptType.None);
            return;
        }

        if (GetScript() == ScriptType.None)
        {
            SetScript(ScriptType.Normal);
            return;
        }

        MarkChanged(FontChange.Script);
    }

    /// <summary>
    /// Encodes the offset direction as 1 for up, 2 for down and 0 for none, the same codes
    /// ReadFromBytes reads from byte 8 of a record.
    /// </summary>
    internal byte GetOffsetSign()
    {
        if (scriptOffset < 0)
            return 2;
        if (scriptOffset > 0)
            return 1;
        return 0;
    }

    internal int GetScriptOffset()
    {
        return scriptOffset;
    }

    internal void SetScriptOffset(int value)
    {
        scriptOffset = value;
        MarkChanged(FontChange.ScriptOffset);
    }

    public double GetScriptPercent()
    {
        // Expresses the offset as a percentage of UnitScale.aryr, the inverse of SetScriptPercent;
        // the cast to int there truncates toward zero, so a round trip can lose the fraction.
        return (double)scriptOffset / (double)UnitScale.aryr * 100d;
    }

    public void SetScriptPercent(double value)
    {
        scriptOffset = (int)(value / 100d * UnitScale.aryr);
        MarkChanged(FontChange.ScriptOffset);
    }

    public bool HasPositiveOffset()
    {
        return scriptOffset > 0;
    }

    public void SetSuperscript(bool value)
    {
        // An existing positive offset is kept; only a zero or negative one is replaced by 30
        // percent of UnitScale.aryr, computed in integer arithmetic. Turning superscript off
        // resets only a positive offset, and the change is recorded either way.
        if (value)
        {
            if (scriptOffset <= 0)
                scriptOffset = 30 * UnitScale.aryr / 100;
        }
        else if (scriptOffset > 0)
        {
            scriptOffset = 0;
        }

        MarkChanged(FontChange.ScriptOffset);
    }

    public bool HasNegativeOffset()
    {
        return scriptOffset < 0;
    }

    public void SetSubscript(bool value)
    {
        // Mirrors SetSuperscript with -25 percent: an existing negative offset is kept, and
        // turning subscript off zeroes only a negative offset.
        if (value)
        {
            if (scriptOffset >= 0)
                scriptOffset = -25 * UnitScale.aryr / 100;
        }
        else if (scriptOffset < 0)
        {
            scriptOffset = 0;
        }

        MarkChanged(FontChange.ScriptOffset);
    }

    internal int GetWeight()
    {
        return weight;
    }

    internal void SetWeight(int value)
    {
        // Out-of-range values are ignored without recording a change. Zero maps to 400, and other
        // values are rounded down to a multiple of 100 by integer division, so 650 becomes 600.
        if (value < 0 || value > 900)
            return;

        if (value == 0)
            weight = 400;
        else
            weight = (short)(value / 100 * 100);

        MarkChanged(FontChange.Weight);
    }

    public BorderKind3 GetFamilyType()
    {
        return (BorderKind3)((flags & 0x1F000) >> 12);
    }

    public void SetFamilyType(BorderKind3 value)
    {
        // The family type takes bits 12–16, so only values 0 to 31 fit in the mask; the old bits
        // are cleared before the new value is shifted in.
        byte num = (byte)value;
        flags &= ~0x1F000;
        flags |= num << 12;
        MarkChanged(FontChange.FamilyType);
    }

    internal byte GetFamily()
    {
        return family;
    }

    internal void SetFamily(byte value)
    {
        family = value;
        MarkChanged(FontChange.Family);
    }

    public string GetFontName()
    {
        return fontName;
    }

    public void SetFontName(string value)
    {
        // Setting the name recomputes charset through UpdateCharset, overwriting any earlier
        // SetCharset value, and then clears the font scheme.
        fontName = value;
        MarkChanged(FontChange.Name);
        UpdateCharset();
        SetSchemeType(FontSchemeType.None);
    }

    /// <summary>
    /// Like SetFontName but keeps the current scheme bits, which is why ApplyChanges uses it.
    /// </summary>
    internal void SetFontNameInternal(string value)
    {
        fontName = value;
        MarkChanged(FontChange.Name);
        UpdateCharset();
    }

    internal void SetFontNameWithScheme(string value, FontSchemeType scheme)
    {
        fontName = value;
        MarkChanged(FontChange.Name);
        UpdateCharset();
        SetSchemeType(scheme);
    }

    /// <summary>
    /// Sets charset to 134 or 0 directly, without recording a Charset change.
    /// </summary>
    private void UpdateCharset()
    {
        if (fontName != null && (fontName == "" || fontName == "" || fontName == ""))
            charset = 134;
        else
            charset = 0;
    }

    public double GetSize()
    {
        return sizeTwips / 20d;
    }

    public void SetSize(double value)
    {
        // Accepts 1 to 409 points inclusive; 10.5 pt is stored as 210 twips. Anything outside the
        // range throws before any field changes.
        if (value >= 1d && value <= 409d)
        {
            sizeTwips = (ushort)(value * 20d);
            MarkChanged(FontChange.Size);
            return;
        }

        throw new FormulaException3(ErrorCode.OutOfRange, "pointSize");
    }

    public int GetWholeSize()
    {
        // Integer division truncates, so 210 twips (10.5 pt) reports 10.
        return (short)(sizeTwips / 20);
    }

    public void SetWholeSize(int value)
    {
        if (value < 1 || value > 409)
            throw new FormulaException3(ErrorCode.OutOfRange, "pointSizeInt");

        sizeTwips = (ushort)(value * 20);
        MarkChanged(FontChange.Size);
    }

    /// <summary>
    /// Sets the size with no range check and no change record; values beyond the ushort range are
    /// cast straight to ushort.
    /// </summary>
    internal void SetSizeQuietly(double value)
    {
        sizeTwips = (ushort)(value * 20d);
    }

    internal int GetSizeTwips()
    {
        return sizeTwips;
    }

    internal void SetSizeTwips(int value)
    {
        // The int is cast to ushort unchecked, so callers must pass a value between 0 and 65535.
        sizeTwips = (ushort)value;
        MarkChanged(FontChange.Size);
    }

    public WeightedItem GetThemeColor()
    {
        // Only a Theme color yields a result; RGB and indexed colors return null.
        if (ColorInfo.ColorType == ColorKind.Theme)
        {
            Container item = AddressEncoder.aiut(ColorInfo.RgbValue);
            return new WeightedItem(item, ColorInfo.Tint);
        }
        return null;
    }

    public void SetThemeColor(WeightedItem value)
    {
        ColorInfo.SetColor(ColorKind.Theme, AddressEncoder.aiuu(value.Item()));
        ColorInfo.Tint = value.Weight();
        MarkChanged(FontChange.Color);
    }

    public Color GetColor()
    {
        // In this branch Black is returned without consulting the workbook; otherwise the color is
        // resolved through Workbook.fev(), so Workbook must not be null.
        if (ColorInfo.IsSpecified)
            return Color.Black;

        return ColorInfo.ResolveColor(Workbook.fev());
    }

    public void SetColor(Color value)
    {
        // An empty Color resets the color to its default state, while any other color is stored as
        // ARGB. Stops are cleared in both cases.
        if (value.IsEmpty)
            ColorInfo.IsSpecified(true);
        else
            ColorInfo.SetColor(ColorKind.Rgb, value.ToArgb());

        ColorInfo.ClearStops();
        MarkChanged(FontChange.Color);
    }

    public bool IsSameFont(ExcelFont other)
    {
        // Compares color, size, name, flags and weight; script offset, charset, family, index and
        // change bits are ignored.
        return ColorInfo.IsEqualTo(other.ColorInfo)
            && sizeTwips == other.sizeTwips
            && fontName == other.fontName
            && flags == other.flags
            && weight == other.weight;
    }

    internal bool IsSameFormatting(ExcelFont other)
    {
        // Adds script offset to the comparison made by IsSameFont.
        return ColorInfo.IsEqualTo(other.ColorInfo)
            && sizeTwips == other.sizeTwips
            && fontName == other.fontName
            && flags == other.flags
            && weight == other.weight
            && scriptOffset == other.scriptOffset;
    }

    internal bool IsSameAllProperties(ExcelFont other)
    {
        // Also requires identical change bits, so two fonts that look alike but were set
        // differently compare unequal.
        return ColorInfo.IsEqualTo(other.ColorInfo)
            && sizeTwips == other.sizeTwips
            && fontName == other.fontName
            && flags == other.flags
            && changeFlags == other.changeFlags
            && weight == other.weight
            && scriptOffset == other.scriptOffset;
    }

    internal bool IsEquivalentTo(ExcelFont other, EvaluationContext context, EvaluationContext otherContext)
    {
        // Same fields as IsSameFormatting, but the colors are compared through IsSameAs with each
        // font's evaluation context.
        return ColorInfo.IsSameAs(other.ColorInfo, context, otherContext)
            && sizeTwips == other.sizeTwips
            && fontName == other.fontName
            && flags == other.flags
            && weight == other.weight
            && scriptOffset == other.scriptOffset;
    }

    internal void CopyFrom(ExcelFont other)
    {
        charset = other.charset;

        // An indexed color is resolved through its own workbook, so across workbooks it is
        // converted to RGB using other.Workbook; otherwise the color is copied as it is.
        if ((object)Workbook == (object)other.Workbook || other.ColorInfo.ColorType != ColorKind.Indexed)
            ColorInfo.CopyFrom(other.ColorInfo);
        else
            ColorInfo.SetColor(ColorKind.Rgb, other.ColorInfo.ToRgb(other.Workbook.fev()));

        family = other.family;
        sizeTwips = other.sizeTwips;
        fontName = other.fontName;
        // Copies the change bits, index and raw fields directly, so no MarkChanged runs and
        // neither data nor Workbook is touched.
        changeFlags = other.changeFlags;
        flags = other.flags;
        weight = other.weight;
        index = other.index;
        scriptOffset = other.scriptOffset;
    }

    internal int GetIndex()
    {
        return index;
    }

    internal void SetIndex(int value)
    {
        index = value;
    }

    public bool IsOutline()
    {
        return (flags & 0x20000) != 0;
    }

    public void SetOutline(bool value)
    {
        if (value)
            flags |= 0x20000;
        else
            flags &= ~0x20000;
    }

    internal FontSchemeType GetSchemeType()
    {
        switch ((flags >> 7) & 3)
        {
            case 1:
                return FontSchemeType.Major;
            case 2:
                return FontSchemeType.Minor;
            default:
                return FontSchemeType.None;
        }
    }

    internal void SetSchemeType(FontSchemeType value)
    {
        short bits = 0;

        switch (value)
        {
            case FontSchemeType.Major:
                bits = 1;
                break;
            case FontSchemeType.Minor:
                bits = 2;
                break;
        }

        // The scheme bits are always cleared, but a change is recorded only when Major or Minor is
        // set, so clearing to None leaves the SchemeType bit as it was.
        flags &= ~0x180;

        if (bits != 0)
        {
            flags |= bits << 7;
            MarkChanged(FontChange.SchemeType);
        }
    }

    internal bool IsItalic()
    {
        return (flags & 512) != 0;
    }

    internal void SetItalic(bool value)
    {
        if (value)
            flags |= 512;
        else
            flags &= ~512;

        MarkChanged(FontChange.Italic);
    }

    internal bool HasShadow()
    {
        return (flags & 1024) != 0;
    }

    internal void SetShadow(bool value)
    {
        if (value)
            flags |= 1024;
        else
            flags &= ~1024;

        MarkChanged(FontChange.Shadow);
    }

    internal bool IsExtended()
    {
        return (flags & 2048) != 0;
    }

    internal void SetExtended(bool value)
    {
        if (value)
            flags |= 2048;
        else
            flags &= ~2048;

        MarkChanged(FontChange.Extended);
    }

    internal void ResetChangeFlags()
    {
        changeFlags = 0;
    }

    internal bool IsSameChangeFlags(ExcelFont other)
    {
        return changeFlags == other.changeFlags;
    }

    /// <summary>
    /// Copies only the attributes whose change bits are set on other, through this font's setters,
    /// so this font gains the same bits. Scheme, italic, shadow, extended, charset and family are
    /// not applied.
    /// </summary>
    internal void ApplyChanges(ExcelFont other)
    {
        if (other.HasChange(FontChange.Name))
            SetFontNameInternal(other.fontName);

        // Size goes through whole points, so 10.5 pt arrives as 10 pt, and a source under 1 pt
        // gives 0, which SetWholeSize rejects by throwing.
        if (other.HasChange(FontChange.Size))
            SetWholeSize(other.GetWholeSize());

        if (other.HasChange(FontChange.Color))
        {
            ColorInfo.CopyFrom(other.ColorInfo);
            MarkChanged(FontChange.Color);
        }

        if (other.HasChange(FontChange.Strikeout))
            SetStrikeout(other.IsStrikeout());

        // Only whether the script is None is carried over; an Alternate script arrives as the
        // target's current non-None value.
        if (other.HasChange(FontChange.Script))
            SetScriptNone(other.HasNoScript());

        if (other.HasChange(FontChange.ScriptOffset))
            SetScriptOffset(other.GetScriptOffset());

        if (other.HasChange(FontChange.FamilyType))
            SetFamilyType(other.GetFamilyType());

        if (other.HasChange(FontChange.Weight))
            SetWeight(other.GetWeight());
    }

    internal void WriteSummary(StringBuilder builder)
    {
        // The fields are appended with no separators; script offset, change bits and index are not
        // written.
        builder.Append(charset.ToString());
        builder.Append(GetColor().ToString());
        builder.Append(family.ToString());
        builder.Append(sizeTwips.ToString());
        builder.Append(flags.ToString());
        builder.Append(fontName);
        builder.Append(weight.ToString());
    }

    internal void ReadFromBytes(byte[] record)
    {
        // Layout read here: bytes 0–1 hold the size in twips, byte 2 the style bits, bytes 4–5 the
        // color index, bytes 6–7 the weight, byte 8 the script, byte 10 the family type, bytes
        // 11–12 family and charset, byte 14 the name length in characters, byte 15 the encoding,
        // and the name starts at byte 16.
        sizeTwips = BitConverter.ToUInt16(record, 0);
        MarkChanged(FontChange.Size);

        if ((record[2] & 1) == 1)
            weight = 700;
        else
            weight = 400;

        // Bit 1 of byte 2 maps to strikeout and bit 3 to a None script; both setters record a
        // change.
        SetStrikeout((record[2] & 2) != 0);
        SetScriptNone((record[2] & 8) != 0);

        int colorIndex = BitConverter.ToUInt16(record, 4);
        // Indexes of 64 and above reset the color to its default state instead of storing an
        // indexed color.
        if (colorIndex >= 64)
            ColorInfo.IsSpecified(true);
        else
            ColorInfo.SetColor(ColorKind.Indexed, colorIndex);

        // The weight field overrides the bold bit read above, except when it exceeds 900 and
        // SetWeight ignores it; zero becomes 400.
        SetWeight((int)BitConverter.ToUInt16(record, 6));

        // Code 1 raises the offset and 2 lowers it; any other code leaves the offset and its
        // change bit untouched.
        switch (record[8])
        {
            case 1:
                SetSuperscript(true);
                break;
            case 2:
                SetSubscript(true);
                break;
        }

        // Byte 10 codes 1, 2, 33 and 34 select Single, Double, SingleAccounting and
        // DoubleAccounting; every other code stores None, and the FamilyType change is recorded in
        // all cases.
        switch (record[10])
        {
            case 1:
                SetFamilyType(BorderKind3.Single);
                break;
            case 2:
                SetFamilyType(BorderKind3.Double);
                break;
            case 33:
                SetFamilyType(BorderKind3.SingleAccounting);
                break;
            case 34:
                SetFamilyType(BorderKind3.DoubleAccounting);
                break;
            default:
                SetFamilyType(BorderKind3.None);
                break;
        }

        family = record[11];
        charset = record[12];

        // Flag 0 reads the name as one byte per character in ASCII, and flag 1 as two bytes per
        // character in little-endian UTF-16; any other flag throws after the earlier fields have
        // already been set.
        switch (record[15])
        {
            case 0:
                fontName = Encoding.ASCII.GetString(record, 16, (int)record[14]);
                break;
            case 1:
                fontName = Encoding.Unicode.GetString(record, 16, record[14] * 2);
                break;
            default:
                throw new FormulaException3(ErrorCode.OutOfRange, "");
        }

        if (fontName == null)
            return;

        if (fontName == "" || fontName == "")
            weight = 700;
        else if (fontName == "" || fontName == "")
            SetStrikeout(true);
    }

    /// <summary>
    /// Subscript and Superscript share the ScriptOffset bit and are told apart by the sign of the
    /// current offset, so a zero offset reports neither.
    /// </summary>
    internal bool HasChange(FontChange change)
    {
        switch (change)
        {
            case FontChange.Any: return changeFlags != 0;
            case FontChange.Size: return (changeFlags & 256) != 0;
            case FontChange.Name: return (changeFlags & 128) != 0;
            case FontChange.Family: return (changeFlags & 2) != 0;
            case FontChange.Charset: return (changeFlags & 4) != 0;
            case FontChange.Color: return (changeFlags & 512) != 0;
            case FontChange.Weight: return (changeFlags & 1024) != 0;
            case FontChange.Strikeout: return (changeFlags & 2048) != 0;
            case FontChange.FamilyType: return (changeFlags & 8192) != 0;
            case FontChange.Script: return (changeFlags & 4096) != 0;
            case FontChange.Subscript: return (changeFlags & 1) != 0 && HasNegativeOffset();
            case FontChange.Superscript: return (changeFlags & 1) != 0 && HasPositiveOffset();
            case FontChange.ScriptOffset: return (changeFlags & 1) != 0;
            case FontChange.SchemeType: return (changeFlags & 8) != 0;
            case FontChange.Italic: return (changeFlags & 16) != 0;
            case FontChange.Shadow: return (changeFlags & 32) != 0;
            case FontChange.Extended: return (changeFlags & 64) != 0;
            default: return false;
        }
    }

    internal void MarkChanged(FontChange change)
    {
        switch (change)
        {
            case FontChange.Size: changeFlags |= 256; break;
            case FontChange.Name: changeFlags |= 128; break;
            case FontChange.Family: changeFlags |= 2; break;
            case FontChange.Charset: changeFlags |= 4; break;
            case FontChange.Color: changeFlags |= 512; break;
            case FontChange.Weight: changeFlags |= 1024; break;
            case FontChange.Strikeout: changeFlags |= 2048; break;
            case FontChange.FamilyType: changeFlags |= 8192; break;
            case FontChange.Script: changeFlags |= 4096; break;
            case FontChange.ScriptOffset: changeFlags |= 1; break;
            case FontChange.SchemeType: changeFlags |= 8; break;
            case FontChange.Italic: changeFlags |= 16; break;
            case FontChange.Shadow: changeFlags |= 32; break;
            case FontChange.Extended: changeFlags |= 64; break;
        }

        // Without a data object, only the bit is recorded.
        if (data == null)
            return;

        CellFormat7 format = data as CellFormat7;
        if (format != null)
        {
            // A CellFormat7 owner receives apaj(true) only when apbd() is false, and no further
            // handling follows.
            if (!format.apbd())
                format.apaj(true);
            return;
        }

        ChangeEntry entry = data as ChangeEntry;
        if (entry == null)
            return;

        // A ChangeEntry owner is notified only for Size, Family, Weight and Strikeout, and each of
        // these passes the current whole point size.
        switch (change)
        {
            case FontChange.Size:
            case FontChange.Family:
            case FontChange.Weight:
            case FontChange.Strikeout:
                entry.ikg(GetWholeSize());
                break;
        }
    }

    internal FontStyle GetFontStyle()
    {
        // Starts from Regular and ORs in one FontStyle flag for each test that passes.
        FontStyle style = FontStyle.Regular;

        if (IsBold())
            style |= FontStyle.Bold;
        if (IsStrikeout())
            style |= FontStyle.Italic;
        if (HasNoScript())
            style |= FontStyle.Strikeout;
        if (GetFamilyType() != BorderKind3.None)
            style |= FontStyle.Underline;

        return style;
    }

    public override string ToString()
    {
        // Builds text of the form f{name;size, style letters, underline letter}c{color}; a bold 11
        // pt font with Single family type gives f{name;11bs}c{...}.
        StringBuilder s = new StringBuilder();
        s.Append("f{");
        s.Append(fontName);
        s.Append(";" + GetSize());

        if (IsBold() || IsStrikeout())
        {
            if (IsBold())
                s.Append("b");
            if (IsStrikeout())
                s.Append("i");
        }
        else
        {
            s.Append("");
        }

        switch (GetFamilyType())
        {
            case BorderKind3.Single:
                s.Append("s");
                break;
            case BorderKind3.Double:
                s.Append("d");
                break;
            case BorderKind3.SingleAccounting:
                s.Append("p");
                break;
            case BorderKind3.DoubleAccounting:
                s.Append("");
                break;
        }

        s.Append("}c{" + GetColor());
        s.Append("}");
        return s.ToString();
    }
}
