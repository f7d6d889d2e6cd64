/*
 * Models one spreadsheet font: name, size in twips, weight, color and a packed `flags` int of
 * style bits, plus a separate `changeFlags` mask recording which properties were set explicitly.
 * Most public setters call MarkChanged, which sets the matching change bit and then notifies the
 * object held in `tag`: it locks a SheetShape, or makes a ColumnBounds recompute its bounds.
 * CopyFontProperties reads the source's change bits to copy only explicitly set properties, and
 * the comparison methods and CopyFrom work on the raw fields directly. LoadFromBytes fills the
 * fields from a fixed binary layout.
 */
using System;
using System.Drawing;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

[Serializable]
internal class FontFormat
{
    /// <summary>
    /// Charset byte; FontName, FontNameRaw and FontNameWithUnderline assign it directly as 134 or 0
    /// without recording a Charset change.
    /// </summary>
    byte charset;
    internal ColorSpec ColorData;
    internal Workbook2 Owner;
    /// <summary>
    /// Owner object notified by MarkChanged; only SheetShape and ColumnBounds instances get a
    /// reaction.
    /// </summary>
    object tag;
    /// <summary>
    /// Font height in twips, 20 per point; 200 means 10 points.
    /// </summary>
    ushort sizeTwips;
    /// <summary>
    /// Signed vertical offset: positive means superscript, negative subscript, zero normal. It is
    /// independent of the script-position bits in `flags`.
    /// </summary>
    int scriptOffset;
    short fontWeight = 400;
    byte pitchFamily;
    string fontName;
    string alternateName;
    /// <summary>
    /// Starts at -1; only FontIndex(int) and CopyFrom change it.
    /// </summary>
    int fontIndex = -1;
    /// <summary>
    /// Bit layout: 4 italic, 24 strike kind, 96 script position, 384 Underline property, 512
    /// shadow, 1024 condensed, 2048 extended, 126976 (bits 12-16) underline style read by
    /// FontFamily, 131072 small caps.
    /// </summary>
    int flags;
    /// <summary>
    /// Change mask; bit values are defined by MarkChanged and IsChangeFlagSet, which must stay in
    /// step.
    /// </summary>
    short changeFlags;

    internal string DisplayText()
    {
            // Returns text only for the two non-None Underline values; any other value yields
            // null.
            switch (this.Underline)
            {
                case ConnectorKind2.Superscript:
                    return RecordTableEnumerator.GetString("", 12);
                case ConnectorKind2.Subscript:
                    return RecordTableEnumerator.GetString("", 12);
            }
            return null;
        }

    internal void ApplyFontName(string value)
    {
        // Null or empty input clears the Underline bits; an unmatched non-empty value leaves them
        // unchanged.
        if (string.IsNullOrEmpty(value))
        {
            this.Underline = ConnectorKind2.None;
            return;
        }
        string tmp = value.ToLower();
        if (tmp == RecordTableEnumerator.GetString("", 8))
        {
            this.Underline = ConnectorKind2.Superscript;
        }
        else if (tmp == RecordTableEnumerator.GetString("", 8))
        {
            this.Underline = ConnectorKind2.Subscript;
        }
        else if (tmp == RecordTableEnumerator.GetString("", 8))
        {
            this.Underline = ConnectorKind2.None;
        }
    }

    internal byte Charset
    {
        get { return this.charset; }
        set
        {
            this.charset = value;
            this.MarkChanged(NodeFlag.Charset);
        }
    }

    internal int EffectiveColorIndex()
    {
            // A relative color has no stored index, so 32767 is returned; ReadValue also gets
            // 32767 as its fallback.
            if (this.ColorData.IsRelative())
                return 32767;
            bool found;
            return this.ColorData.ReadValue(this.Owner, 32767, out found);
        }

    /// <summary>
    /// Defaults: 10-point size, relative color, pitch family 2, and a fixed default name.
    /// </summary>
    internal FontFormat(Workbook2 _worksheets, object _font)
    {
        this.fontName = RecordTableEnumerator.GetString("", 11);
        this.sizeTwips = 200;
        this.Owner = _worksheets;
        this.tag = _font;
        this.ColorData = new ColorSpec(false);
        this.ColorData.IsRelative(true);
        this.pitchFamily = 2;
    }

    internal FontFormat(Workbook2 _worksheets, object _font, bool _ignoreTheme)
    {
        // With a workbook, the first entry of fge() supplies name and height; if that list is
        // empty the book model's minor font is used instead; without a workbook a fixed name and
        // 10 points are used.
        if (_worksheets != null)
        {
            this.Owner = _worksheets;
            if (_worksheets.fge().Count > 0)
            {
                // The cast assumes fge() holds FontInfo2 entries.
                FontInfo2 font = (FontInfo2)_worksheets.fge()[0];
                this.fontName = font.FontName();
                this.sizeTwips = (ushort)font.HeightTwips;

            }
            else
            {
                this.fontName = _worksheets.Book.BookModel.MinorFontName;
                this.sizeTwips = _worksheets.Book.BookModel.MinorFontSize;
            }
        }
        else
        {
            this.fontName = RecordTableEnumerator.GetString("", 9);
            this.sizeTwips = 200;
        }
        this.tag = _font;
        // `_ignoreTheme` is passed only to ColorSpec; the color then starts relative, as in the
        // other constructor.
        this.ColorData = new ColorSpec(_ignoreTheme);
        this.ColorData.IsRelative(true);
        this.pitchFamily = 2;
    }

    internal object Tag()
    { return this.tag; }

    internal void Tag(object value)
    { this.tag = value; }

    internal bool IsFontHolderTag
    {
        get { return this.tag != null && this.tag is ColumnBounds; }
    }

    public bool IsItalic() { return (this.flags & 4) != 0; }

    /// <summary>
    /// Sets or clears bit 4 and records an Italic change.
    /// </summary>
    public void IsItalic(bool value) { if (value) this.flags |= 4; else this.flags &= ~4; this.MarkChanged(NodeFlag.Italic); }

    /// <summary>
    /// Any weight of 700 or more counts as bold, so 800 reads as bold too.
    /// </summary>
    public bool IsBold() { return this.fontWeight >= 700; }

    /// <summary>
    /// Writes only 700 or 400, so a weight of 600 set earlier is lost.
    /// </summary>
    public void IsBold(bool value) { if (value) this.fontWeight = 700; else this.fontWeight = 400; this.MarkChanged(NodeFlag.Bold); }

    /// <summary>
    /// Sets the weight without MarkChanged, so nothing is recorded and the tag is not notified.
    /// </summary>
    internal void ApplyBold(bool A_0)
    {
        if (A_0)
        {
            this.fontWeight = 700;
        }
        else
        {
            this.fontWeight = 400;
        }
    }

    public ChartStyle ScriptPosition
    {
        get
        {
            // Reads bits 5-6; the value 3 is treated as None.
            switch ((this.flags & 96) >> 5)
            {
                case 0:
                    return ChartStyle.None;
                case 1:
                    return ChartStyle.Subscript;
                case 2:
                    return ChartStyle.Superscript;
                default:
                    return ChartStyle.None;
            }
        }
        set
        {
            // Clears both bits before setting one. This setter does not call MarkChanged.
            this.flags &= ~96;
            switch (value)
            {
                case ChartStyle.None:
                    break;
                case ChartStyle.Superscript:
                    this.flags |= 64;
                    break;
                case ChartStyle.Subscript:
                    this.flags |= 32;
                    break;
            }
        }
    }

    public StrikeMode OutlineKind
    {
        get
        {
            // Reads bits 3-4; the value 3 maps to None.
            switch ((this.flags & 24) >> 3)
            {
                case 0:
                    return StrikeMode.None;
                case 1:
                    return StrikeMode.Single;
                case 2:
                    return StrikeMode.Double;
            }
            return StrikeMode.None;
        }
        set
        {
            // Both strike bits are cleared first, so setting None leaves bits 3-4 at zero.
            this.flags &= ~24;

            switch (value)
            {
                case StrikeMode.None:
                    break;
                case StrikeMode.Single:
                    this.flags |= 8;
                    break;
                case StrikeMode.Double:
                    this.flags |= 16;
                    break;
            }
            this.MarkChanged(NodeFlag.Strikethrough);
        }
    }

    public bool HasNoOutline()
    { return this.OutlineKind == StrikeMode.Single; }

    public void Outlined(bool value)
    {
            // Passing false keeps a Double strike and only records the change; only a Single
            // strike is cleared.
            if (value)
            {
                this.OutlineKind = StrikeMode.Single;
            }
            else if (this.OutlineKind == StrikeMode.Single)
            {
                this.OutlineKind = StrikeMode.None;
            }
            else
            {
                this.MarkChanged(NodeFlag.Strikethrough);
            }
        }

    internal byte ScriptKind()
    {
            // Maps the offset sign to 1 for positive, 2 for negative and 0 for zero.
            if (this.scriptOffset > 0)
                return 1;
            if (0 > this.scriptOffset)
                return 2;
            return 0;
        }

    internal int ScriptOffset
    {
        get { return this.scriptOffset; }
        set
        {
            this.scriptOffset = value;
            this.MarkChanged(NodeFlag.ScriptOffset);
        }
    }

    public double ScriptPercent
    {
        // Expresses the offset as a percentage of MaxScaleFactor; an offset of MaxScaleFactor * 30
        // / 100 reads back as about 30.
        get { return (double)this.scriptOffset / (double)SpreadsheetConstants.MaxScaleFactor * 100; }
        // The product is truncated toward zero when cast to int.
        set { this.scriptOffset = (int)((value / 100) * SpreadsheetConstants.MaxScaleFactor); this.MarkChanged(NodeFlag.ScriptOffset); }
    }

    public bool IsSuperscript { get { return this.scriptOffset > 0; } }

    public bool Superscript
    {
        set
        {
            // Turning superscript on keeps an existing positive offset and otherwise uses 30
            // percent of MaxScaleFactor. Turning it off resets only a positive offset, so a
            // subscript stays.
            if (value)
            {
                if (this.scriptOffset <= 0)
                    this.scriptOffset = 30 * SpreadsheetConstants.MaxScaleFactor / 100;
            }
            else
            {
                if (this.scriptOffset > 0)
                    this.scriptOffset = 0;
            }
            this.MarkChanged(NodeFlag.ScriptOffset);
        }
    }

    public bool IsSubscript { get { return this.scriptOffset < 0; } }

    public bool Subscript
    {
        set
        {
            // Mirrors Superscript: turning subscript on uses -25 percent unless the offset is
            // already negative, and turning it off resets only a negative offset.
            if (value)
            {
                if (this.scriptOffset >= 0)
                {
                    this.scriptOffset = -25 * SpreadsheetConstants.MaxScaleFactor / 100;
                }
            }
            else
            {
                if (this.scriptOffset < 0)
                {
                    this.scriptOffset = 0;
                }
            }
            this.MarkChanged(NodeFlag.ScriptOffset);
        }
    }

    internal int FontWeight()
    { return this.fontWeight; }

    internal void FontWeight(int value)
    {
            // Values outside 0-900 are ignored without recording a change. Zero means normal
            // (400); others are floored to hundreds, so 650 becomes 600.
            if (value < 0 || value > 900)
            {
                return;
            }
            if (value == 0)
            {
                this.fontWeight = 400;
            }
            else
            {
                this.fontWeight = (short)((value / 100) * 100);
            }
            this.MarkChanged(NodeFlag.Bold);
        }

    /// <summary>
    /// Reads the 5-bit underline style at bits 12-16; the method name does not match what it
    /// returns.
    /// </summary>
    public UnderlineStyle FontFamily()
    { return (UnderlineStyle)((this.flags & 126976) >> 12); }

    public void FontFamily(UnderlineStyle value)
    {
            // Only the low five bits of the enum value fit the mask, and higher bits would spill
            // into the small-caps bit 131072.
            byte val = (byte)value;
            this.flags &= ~126976;
            this.flags |= (val << 12);
            this.MarkChanged(NodeFlag.Underline);
        }

    internal byte PitchFamily()
    { return this.pitchFamily; }

    internal void PitchFamily(byte value)
    {
            this.pitchFamily = value;
            this.MarkChanged(NodeFlag.PitchFamily);
        }

    public string FontName()
    { return this.fontName; }

    public void FontName(string value)
    {
            this.fontName = value;
            this.MarkChanged(NodeFlag.FontName);
            // Three specific names get charset 134 and all others 0; the Underline bits are then
            // cleared.
            string name = this.fontName;
            if (name != null && (name == RecordTableEnumerator.GetString("", 16)
                                 || name == RecordTableEnumerator.GetString("", 16)
                                 || name == RecordTableEnumerator.GetString("", 16)))
            {
                this.charset = 134;
            }
            else this.charset = 0;
            this.Underline = ConnectorKind2.None;
        }

    /// <summary>
    /// Same name and charset handling as FontName, but the Underline bits are left as they are.
    /// </summary>
    internal void FontNameRaw(string A_0)
    {
        this.fontName = A_0;
        this.MarkChanged(NodeFlag.FontName);
        string name = this.fontName;
        if (name != null && (name == RecordTableEnumerator.GetString("", 5)
                             || name == RecordTableEnumerator.GetString("", 5)
                             || name == RecordTableEnumerator.GetString("", 5)))
        {
            this.charset = 134;
        }
        else this.charset = 0;
    }

    /// <summary>
    /// Sets name and charset as FontName does, then applies the given Underline value instead of
    /// clearing it.
    /// </summary>
    internal void FontNameWithUnderline(string A_0, ConnectorKind2 A_1)
    {
        this.fontName = A_0;
        this.MarkChanged(NodeFlag.FontName);
        string name = this.fontName;
        if (name != null && (name == RecordTableEnumerator.GetString("", 16)
                             || name == RecordTableEnumerator.GetString("", 16)
                             || name == RecordTableEnumerator.GetString("", 16)))
        {
            this.charset = 134;
        }
        else this.charset = 0;

        this.Underline = A_1;
    }

    internal string AlternateName
    { get { return string.IsNullOrEmpty(this.alternateName) ? this.fontName : this.alternateName; } set { this.alternateName = value; } }

    /// <summary>
    /// Returns the exact size, so 230 twips gives 11.5.
    /// </summary>
    public double FontSize()
    { return this.sizeTwips / 20.0; }

    /// <summary>
    /// Accepts 1 to 409 points and throws otherwise; 11.5 gives 230 twips, and 10.33 gives 206
    /// because the cast truncates.
    /// </summary>
    public void FontSize(double value)
    { if (value <= 409 && value >= 1) { this.sizeTwips = (ushort)(value * 20); this.MarkChanged(NodeFlag.Size); } else { throw new RecordException(ErrorCode.InvalidDataRangeError, RecordTableEnumerator.GetString("", 8)); } }

    /// <summary>
    /// Integer division drops fractions, so 230 twips gives 11.
    /// </summary>
    public int FontSizePoints()
    { return (short)(this.sizeTwips / 20); }

    public void FontSizePoints(int value)
    { if (value <= 409 && value >= 1) { this.sizeTwips = (ushort)(value * 20); this.MarkChanged(NodeFlag.Size); } else { throw new RecordException(ErrorCode.InvalidDataRangeError, RecordTableEnumerator.GetString("", 1)); } }

    /// <summary>
    /// No range check and no change record; used for raw assignment.
    /// </summary>
    internal void SetFontSizeRaw(double A_0)
    {
        this.sizeTwips = (ushort)(A_0 * 20);
    }

    internal int SizeTwips() { return this.sizeTwips; }

    /// <summary>
    /// The int is cast to ushort without checking; in the default unchecked context 65556 becomes
    /// 20.
    /// </summary>
    internal void SizeTwips(int value) { this.sizeTwips = (ushort)value; this.MarkChanged(NodeFlag.Size); }

    public WeightedBinding ColorOption
    {
        get
        {
            // Only a theme color yields a value; RGB, indexed or relative colors give null.
            if (this.ColorData.Mode() == ColorMode.Theme)
            {
                ResultKind address = ErrorConverter.IntToHandle(this.ColorData.Rgb());
                return new WeightedBinding(address, this.ColorData.Level());
            }
            return null;
        }
        set
        {
            // The value must not be null, since its Binding and Weight are read directly.
            this.ColorData.SetMode(ColorMode.Theme, ErrorConverter.HandleToInt(value.Binding));
            this.ColorData.Level(value.Weight);
            this.MarkChanged(NodeFlag.Color);
        }
    }

    public Color Color()
    {
            // A relative color reads as black here, while EffectiveColorIndex reports 32767 for
            // it.
            if (this.ColorData.IsRelative())
            {
                return System.Drawing.Color.Black;
            }
            return this.ColorData.ToColor(this.Owner);
        }

    public void Color(Color value)
    {
            // An empty Color turns the color relative instead of storing zero ARGB. Either way
            // stops are cleared and a Color change is recorded.
            if (value.IsEmpty)
            {
                this.ColorData.IsRelative(true);
            }
            else
            {
                this.ColorData.SetMode(ColorMode.Rgb, value.ToArgb());
            }
            this.ColorData.ClearStops();
            this.MarkChanged(NodeFlag.Color);
        }

    public bool IsSameFont(FontFormat A_0)
    {
        // Compares color, size, name, style bits and weight; script offset, charset, pitch family
        // and change flags are ignored.
        return this.ColorData.IsSameAs(A_0.ColorData) && sizeTwips == A_0.sizeTwips && fontName == A_0.fontName && flags == A_0.flags && fontWeight == A_0.fontWeight;
    }

    internal bool IsSameFontFormat(FontFormat A_0)
    {
        // Same as IsSameFont plus the script offset.
        return ColorData.IsSameAs(A_0.ColorData) && sizeTwips == A_0.sizeTwips && fontName == A_0.fontName && flags == A_0.flags && fontWeight == A_0.fontWeight && scriptOffset == A_0.scriptOffset;
    }

    internal bool IsSameFontStyle(FontFormat A_0)
    {
        // Also requires identical change masks, so two fonts that look alike but were set
        // differently compare unequal.
        return ColorData.IsSameAs(A_0.ColorData) && sizeTwips == A_0.sizeTwips && fontName == A_0.fontName && flags == A_0.flags && changeFlags == A_0.changeFlags && fontWeight == A_0.fontWeight && scriptOffset == A_0.scriptOffset;
    }

    internal bool IsSameFontWithCompare(FontFormat A_0, Workbook3 A_1, Workbook3 A_2)
    {
        // Color is compared with IsSameAppearance against the two given workbooks; the other
        // fields are compared raw.
        return ColorData.IsSameAppearance(A_0.ColorData, A_1, A_2) && sizeTwips == A_0.sizeTwips && fontName == A_0.fontName && flags == A_0.flags && fontWeight == A_0.fontWeight && scriptOffset == A_0.scriptOffset;
    }

    internal void CopyFrom(FontFormat A_0)
    {
        this.charset = A_0.charset;
        // An indexed color from a different owner is converted to RGB using the source's owner, so
        // it keeps its look instead of resolving against this owner's palette.
        if (this.Owner != A_0.Owner && A_0.ColorData.Mode() == ColorMode.Indexed)
            this.ColorData.SetMode(ColorMode.Rgb, A_0.ColorData.ToRgb(A_0.Owner));
        else
            this.ColorData.CopyFrom(A_0.ColorData);
        this.pitchFamily = A_0.pitchFamily;
        this.sizeTwips = A_0.sizeTwips;
        this.fontName = A_0.fontName;
        // The change mask is copied as-is and MarkChanged is not called, so the tag is not
        // notified. Tag, Owner and alternate name stay unchanged.
        this.changeFlags = A_0.changeFlags;
        this.flags = A_0.flags;
        this.fontWeight = A_0.fontWeight;
        this.fontIndex = A_0.fontIndex;
        this.scriptOffset = A_0.scriptOffset;
    }

    internal int FontIndex()
    { return this.fontIndex; }

    internal void FontIndex(int value)
    { this.fontIndex = value; }

    /// <summary>
    /// Toggles bit 131072 without recording a change.
    /// </summary>
    public bool IsSmallCaps { get { return (this.flags & 131072) != 0; } set { if (value) this.flags |= 131072; else this.flags &= ~131072; } }

    internal ConnectorKind2 Underline
    {
        get
        {
            // Reads bits 7-8 (mask 384); the value 3 maps to None.
            switch (((this.flags) >> 7) & 3)
            {
                case 0:
                    return ConnectorKind2.None;
                case 1:
                    return ConnectorKind2.Superscript;
                case 2:
                    return ConnectorKind2.Subscript;
            }
            return ConnectorKind2.None;
        }
        set
        {
            short position = 0;
            switch (value)
            {
                case ConnectorKind2.Superscript:
                    position = 1;
                    break;
                case ConnectorKind2.Subscript:
                    position = 2;
                    break;
            }
            // Both bits are always cleared, but a VerticalAlign change is recorded only when a
            // non-None value is stored.
            this.flags &= ~384;
            if (position != 0)
            {
                this.flags |= position << 7;
                this.MarkChanged(NodeFlag.VerticalAlign);
            }
        }
    }

    internal bool IsShadow
    {
        get { return (this.flags & 512) != 0; }
    }

    internal bool Shadow
    {
        // Sets or clears bit 512 and records a Shadow change in both cases.
        set
        {
            if (value)
                this.flags |= 512;
            else
                this.flags &= ~512;
            this.MarkChanged(NodeFlag.Shadow);
        }
    }

    internal bool IsCondensed { get { return (this.flags & 1024) != 0; } set { if (value) this.flags |= 1024; else this.flags &= ~1024; this.MarkChanged(NodeFlag.Condensed); } }

    internal bool IsExtended { get { return (this.flags & 2048) != 0; } set { if (value) this.flags |= 2048; else this.flags &= ~2048; this.MarkChanged(NodeFlag.Extended); } }

    /// <summary>
    /// Clears only the change mask; property values stay as they are.
    /// </summary>
    internal void ResetFlags()
    {
        this.changeFlags = 0;
    }

    internal bool HasSameFlags(FontFormat A_0)
    {
        return this.changeFlags == A_0.changeFlags;
    }

    internal void CopyFontProperties(FontFormat A_0)
    {
        // Only properties whose change bit is set on the source are copied. Each goes through this
        // font's setter, so this font records the change too.
        if (A_0.IsChangeFlagSet(NodeFlag.FontName))
        {
            this.FontNameRaw(A_0.fontName);
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Size))
        {
            // Copies whole points, so a source size of 230 twips arrives as 220.
            this.FontSizePoints(A_0.FontSizePoints());
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Color))
        {
            // ColorData.CopyFrom does not record a change, so Color is marked explicitly.
            this.ColorData.CopyFrom(A_0.ColorData);
            this.MarkChanged(NodeFlag.Color);
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Italic))
        {
            this.IsItalic(A_0.IsItalic());
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Strikethrough))
        {
            // Passes whether the source has a single strike; see Outlined for how false is
            // handled.
            this.Outlined(A_0.HasNoOutline());
        }
        if (this.IsChangeFlagSet(NodeFlag.ScriptOffset))
        {
            this.ScriptOffset = A_0.ScriptOffset;
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Underline))
        {
            // Copies the underline style kept at bits 12-16.
            this.FontFamily(A_0.FontFamily());
        }
        if (A_0.IsChangeFlagSet(NodeFlag.Bold))
        {
            this.FontWeight(A_0.FontWeight());
        }
    }

    internal void AppendSummary(StringBuilder A_0)
    {
        // Appends the values without separators in a fixed order: charset, color, pitch family,
        // size, flags, name, weight.
        A_0.Append(this.charset.ToString());
        A_0.Append(this.Color().ToString());
        A_0.Append(this.pitchFamily.ToString());
        A_0.Append(this.sizeTwips.ToString());
        A_0.Append(this.flags.ToString());
        A_0.Append(this.fontName);
        A_0.Append(this.fontWeight.ToString());
    }

    /// <summary>
    /// Layout: bytes 0-1 height in twips, byte 2 option bits, bytes 4-5 color index, 6-7 weight, 8
    /// script, 10 underline code, 11 pitch family, 12 charset, 14 name length in characters, 15
    /// encoding, then the name from byte 16. The array must reach past the name's end.
    /// </summary>
    internal void LoadFromBytes(byte[] A_0)
    {
        this.sizeTwips = BitConverter.ToUInt16(A_0, 0);
        this.MarkChanged(NodeFlag.Size);
        // Bit 1 sets a provisional weight; the weight read from bytes 6-7 below replaces it unless
        // that value is above 900.
        if ((A_0[2] & 1) == 1)
            this.fontWeight = 700;
        else
            this.fontWeight = 400;
        this.IsItalic((A_0[2] & 2) != 0);
        this.Outlined((A_0[2] & 8) != 0);

        int colorIndex = BitConverter.ToUInt16(A_0, 4);
        // Indexes of 64 and above are treated as relative (automatic) color.
        if (colorIndex >= 64)
            this.ColorData.IsRelative(true);
        else
            this.ColorData.SetMode(ColorMode.Indexed, colorIndex);

        this.FontWeight(BitConverter.ToUInt16(A_0, 6));
        // Values 1 and 2 apply superscript or subscript; anything else leaves the offset
        // unchanged.
        switch (A_0[8])
        {
            case 1:
                this.Superscript = true;
                break;
            case 2:
                this.Subscript = true;
                break;
        }
        // Codes 1, 2, 33 and 34 select an underline style, and every other code means none.
        switch (A_0[10])
        {
            case 1:
                this.FontFamily(UnderlineStyle.Single);
                break;
            case 2:
                this.FontFamily(UnderlineStyle.Double);
                break;
            case 33:
                this.FontFamily(UnderlineStyle.SingleAccounting);
                break;
            case 34:
                this.FontFamily(UnderlineStyle.DoubleAccounting);
                break;
            default:
                this.FontFamily(UnderlineStyle.None);
                break;
        }
        this.pitchFamily = A_0[11];
        this.charset = A_0[12];
        // Encoding flag 0 reads one byte per character; 1 reads UTF-16 with two bytes each, so a
        // length of 5 reads 10 bytes. Other values throw.
        switch (A_0[15])
        {
            case 0:
                this.fontName = Encoding.ASCII.GetString(A_0, 16, A_0[14]);
                break;
            case 1:
                this.fontName = Encoding.Unicode.GetString(A_0, 16, A_0[14] * 2);
                break;
            default:
                throw new RecordException(ErrorCode.InvalidDataRangeError, RecordTableEnumerator.GetString("", 15));
        }

        string name = this.fontName;
        if (name == null)
            return;
        // Two specific names force bold and end processing. Two others force italic.
        if (name == RecordTableEnumerator.GetString("", 15) || name == RecordTableEnumerator.GetString("", 15))
        {
            this.fontWeight = 700;
            return;
        }
        if (name == RecordTableEnumerator.GetString("", 15) || name == RecordTableEnumerator.GetString("", 15))
        {
            this.IsItalic(true);
        }
    }

    internal bool IsChangeFlagSet(NodeFlag A_0)
    {
        switch (A_0)
        {
            // Any reports whether any change bit is set.
            case NodeFlag.Any:
                return this.changeFlags != 0;
            case NodeFlag.Size:
                return (this.changeFlags & 256) != 0;
            case NodeFlag.FontName:
                return (this.changeFlags & 128) != 0;
            case NodeFlag.PitchFamily:
                return (this.changeFlags & 2) != 0;
            case NodeFlag.Charset:
                return (this.changeFlags & 4) != 0;
            case NodeFlag.Color:
                return (this.changeFlags & 512) != 0;
            case NodeFlag.Bold:
                return (this.changeFlags & 1024) != 0;
            case NodeFlag.Italic:
                return (this.changeFlags & 2048) != 0;
            case NodeFlag.Underline:
                return (this.changeFlags & 8192) != 0;
            case NodeFlag.Strikethrough:
                return (this.changeFlags & 4096) != 0;
            // Subscript and Superscript share the script-offset bit and also check the offset's
            // current sign.
            case NodeFlag.Subscript:
                return (this.changeFlags & 1) != 0 && this.IsSubscript;
            case NodeFlag.Superscript:
                return (this.changeFlags & 1) != 0 && this.IsSuperscript;
            case NodeFlag.ScriptOffset:
                return (this.changeFlags & 1) != 0;
            case NodeFlag.VerticalAlign:
                return (this.changeFlags & 8) != 0;
            case NodeFlag.Shadow:
                return (this.changeFlags & 16) != 0;
            case NodeFlag.Condensed:
                return (this.changeFlags & 32) != 0;
            case NodeFlag.Extended:
                return (this.changeFlags & 64) != 0;
        }
        return false;
    }

    internal void MarkChanged(NodeFlag A_0)
    {
        switch (A_0)
        {
            case NodeFlag.Size:
                this.changeFlags |= 256;
                break;
            case NodeFlag.FontName:
                this.changeFlags |= 128;
                break;
            case NodeFlag.PitchFamily:
                this.changeFlags |= 2;
                break;
            case NodeFlag.Charset:
                this.changeFlags |= 4;
                break;
            case NodeFlag.Color:
                this.changeFlags |= 512;
                break;
            case NodeFlag.Bold:
                this.changeFlags |= 1024;
                break;
            case NodeFlag.Italic:
                this.changeFlags |= 2048;
                break;
            case NodeFlag.Underline:
                this.changeFlags |= 8192;
                break;
            case NodeFlag.Strikethrough:
                this.changeFlags |= 4096;
                break;
            // These two record nothing; script changes are tracked through ScriptOffset.
            case NodeFlag.Subscript:
            case NodeFlag.Superscript:
                break;
            case NodeFlag.ScriptOffset:
                this.changeFlags |= 1;
                break;
            case NodeFlag.VerticalAlign:
                this.changeFlags |= 8;
                break;
            case NodeFlag.Shadow:
                this.changeFlags |= 16;
                break;
            case NodeFlag.Condensed:
                this.changeFlags |= 32;
                break;
            case NodeFlag.Extended:
                this.changeFlags |= 64;
                break;
        }

        // After the mask update the owner is notified. A SheetShape is locked, and a ColumnBounds
        // is updated only for size, pitch family, bold and italic.
        if (this.tag == null)
        {
            return;
        }
        SheetShape graphProps = this.tag as SheetShape;
        if (graphProps != null)
        {
            if (!graphProps.IsLocked())
            {
                graphProps.IsLocked(true);
            }
            return;
        }
        ColumnBounds layoutProps = this.tag as ColumnBounds;
        if (layoutProps == null)
        {
            return;
        }
        switch (A_0)
        {
            case NodeFlag.Size:
            case NodeFlag.PitchFamily:
            case NodeFlag.Bold:
            case NodeFlag.Italic:
                // Passes the whole-point size, so fractional sizes are truncated here.
                layoutProps.UpdateBounds(this.FontSizePoints());
                break;
        }
    }

    internal FontStyle Style()
    {
            FontStyle fs;

            int i = 0;
            if (this.IsBold()) { i |= (int)System.Drawing.FontStyle.Bold; };
            if (this.IsItalic()) { i |= (int)System.Drawing.FontStyle.Italic; };
            // Strikeout is added only for a single strike, since HasNoOutline is false for a
            // double strike.
            if (this.HasNoOutline()) { i |= (int)System.Drawing.FontStyle.Strikeout; };
            // Any underline style other than None maps to Underline.
            if (this.FontFamily() != UnderlineStyle.None) { i |= (int)System.Drawing.FontStyle.Underline; };

            fs = (FontStyle)i;

            return fs;
        }

    public string ToString4()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(RecordTableEnumerator.GetString("", 0));
        builder.Append(this.fontName);
        // The size is appended in points, including fractions.
        builder.Append(RecordTableEnumerator.GetString("", 0) + this.FontSize());
        // A fixed piece is added when the font is neither bold nor italic; otherwise one piece is
        // added for each of bold and italic that applies.
        if (!this.IsBold() && !this.IsItalic())
            builder.Append(RecordTableEnumerator.GetString("", 0));
        if (this.IsBold())
            builder.Append(RecordTableEnumerator.GetString("", 0));
        if (this.IsItalic())
            builder.Append(RecordTableEnumerator.GetString("", 0));
        UnderlineStyle underline = this.FontFamily();
        switch (underline)
        {
            case UnderlineStyle.None:
                break;
            case UnderlineStyle.Single:
                builder.Append(RecordTableEnumerator.GetString("", 0));
                break;
            case UnderlineStyle.Double:
                builder.Append(RecordTableEnumerator.GetString("", 0));
                break;
            case UnderlineStyle.SingleAccounting:
                builder.Append(RecordTableEnumerator.GetString("", 0));
                break;
            case UnderlineStyle.DoubleAccounting:
                builder.Append(RecordTableEnumerator.GetString("", 0));
                break;
        }
        // The color comes from Color(), so a relative color appears as black.
        builder.Append(RecordTableEnumerator.GetString("", 0) + this.Color());

        builder.Append(RecordTableEnumerator.GetString("", 0));
        return builder.ToString();
    }
}
