/*
 * Wraps one XfRecord belonging to a workbook and exposes its cell or style formatting through
 * IExtendedFormat and IInternalAddtionalFormat. Reads pick either this record or the record of the
 * linked style format, chosen by a per-group check and by IsStyleLinked. Writes set that group's
 * flag, change this record and clear the workbook's Saved flag. Seven OColor objects mirror the
 * record's color indices and write changes back through AfterChange handlers, so
 * CreateColorObjects has to run after a record is attached. The rest compares formats by raw
 * record bytes after default fields are filled in, and merges, clones and serializes them into a
 * record list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    /// <summary>
    /// Stores the value in jdu, which IsStyleLinked reads: while jdu is true and jdj.acvv() is
    /// false, the format counts as not linked, whatever its XF index.
    /// </summary>
    internal void SetCustomized(bool value)
    {
        jdu = value;
    }

    #region Implementation of IExtendIndex
    /// <summary>
    /// Reads the font index from the linked record unless the font check (the one the IncludeFont
    /// setter compares against) passes. When the format is unlinked, GetLinkedRecord returns jdj
    /// itself, so both branches read the same record.
    /// </summary>
    public int GetFontIndex()
    {
        if (!__na68b412c4282555f15546cf6())
            return GetLinkedRecord().acvk();
        return jdj.acvk();
    }

    /// <summary>
    /// Returning early on an equal value keeps the workbook's Saved flag untouched. The ushort cast
    /// keeps only the low 16 bits, so 65536 would be stored as 0.
    /// </summary>
    public void SetFontIndex(int value)
    {
        if (GetFontIndex() == value)
            return;
        __n19581e27de7ced00ff1ce50b(true);
        jdj.acvl((ushort)value);
        MarkUnsaved();
    }

    /// <summary>
    /// This is the format's position from GetFormatIndex (jdl), not the XF index held in the
    /// record.
    /// </summary>
    int IExtendIndex.ExtendedFormatIndex
    {
        get { return GetFormatIndex(); }
    }
    #endregion Implementation of IExtendIndex

    #region Implementation of IExtendedFormat
    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            if (!__nd029fa3a95e174a19934857f())
                return GetLinkedRecord().acvm();
            return jdj.acvm();
        }
        set
        {
            // Any index that InnerFormats.asum rejects throws. MarkUnsaved runs even when the
            // value is unchanged.
            if (!jdk.InnerFormats.asum(value))
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
            if (__neb624dbe56eb6620ae62080c() != value)
            {
                this.jeb(true);
                jdj.acvn((ushort)value);
            }
            MarkUnsaved();
        }
    }

    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            if (!__nbbb965ab0c80d6538cf2184b())
                return (ExcelPatternType)GetLinkedRecord().acws();
            return (ExcelPatternType)jdj.acws();
        }
        set
        {
            if (__n76a50887d8f1c2e930175542() == value)
                return;
            __n3fdba35f04dc8c462986c992(true);
            // A None pattern first resets the colors through the setters SetDefaultKnownColor
            // (None) and SetKnownColorValue (BlackCustom) use, and only then writes the pattern.
            if (value == ExcelPatternType.None)
            {
                this.jdx(ExcelColors.None);
                this.jed(ExcelColors.BlackCustom);
            }
            jdj.acwa((ushort)value);
            MarkUnsaved();
        }
    }

    public ExcelColors GetDefaultKnownColor() { return __n3d914f9348c9cc0ff8a79716(); }

    /// <summary>
    /// SetDefaultKnownColor and SetColorValue both call jdx, and the argument type (ExcelColors or
    /// Color) selects the overload. SetDefaultColor and the NumberFormatIndex setter likewise share
    /// the name jeb.
    /// </summary>
    public void SetDefaultKnownColor(ExcelColors value) { this.jdx(value); }

    public Color GetDefaultColor() { return __n98010bd9270f9b100b6214a2(); }

    public void SetDefaultColor(Color value) { this.jeb(value); }

    public ExcelColors GetCustomKnownColor() { return __nff5a1ae012afa5d4c889c50a(); }

    public void SetKnownColorValue(ExcelColors value) { this.jed(value); }

    public Color GetDefaultPatternColor() { return __n1a6562590ef19d1045d06c40(); }

    public void SetColorValue(Color value) { this.jdx(value); }

    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            // The own record is used only when the alignment check passes; otherwise the value
            // comes from the linked style, or from jdj again if unlinked.
            XfRecord record = __naea92132c4cbeb263e6ac2bf() ? jdj : GetLinkedRecord();
            return record.acwq();
        }
        set
        {
            if (__n4fc82b26aecb47d2868c4efb() == value)
                return;
            // Every alignment-related setter here (horizontal, vertical, wrap, shrink, indent,
            // rotation) raises the same flag that CopyAlignment clears and MergeWith raises.
            __n2c624232cdd221771294dfbb(true);
            jdj.acvr(value);
            MarkUnsaved();
        }
    }

    int IExtendedFormat.IndentLevel
    {
        get
        {
            // Unlike the alignment getters, this reads only the own record and never falls back to
            // the linked style.
            return jdj.acvz();
        }
        set
        {
            if (__n5f9c4ab08cac7457e9111a30() == value)
                return;
            // Only the upper bound MaxIndent is checked. The byte cast below keeps the low 8 bits
            // of whatever passes.
            if (value > jdk.MaxIndent)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));
            __n2c624232cdd221771294dfbb(true);
            jdj.acvr((byte)value);
            // A nonzero indent writes 0 through acvu, the call Rotation uses for its value, and
            // Rotation writes 0 through acvr, the call used here. So setting either to a nonzero
            // value zeroes the other.
            if (value != 0)
                jdj.acvu((ushort)0);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.FormulaHidden
    {
        get { return jdj.acvq(); }
        // This setter has no change check and no group flag; it always marks the workbook unsaved.
        // JustifyLast, IsFirstSymbolApostrophe and ReadingOrder follow the same shape.
        set { jdj.acvm(value); MarkUnsaved(); }
    }

    bool IExtendedFormat.Locked
    {
        get { return jdj.acvo(); }
        set
        {
            if (__n349c41201b62db851192665c() == value)
                return;
            // Raises the one-argument flag that CopyProtection clears and MergeWith raises after
            // copying protection.
            __n4fc82b26aecb47d2868c4efb(true);
            jdj.acvp(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.JustifyLast
    {
        get { return jdj.acvy(); }
        set { jdj.acvq(value); MarkUnsaved(); }
    }

    string IExtendedFormat.NumberFormat
    {
        set
        {
            // The string becomes an index through InnerFormats.asup, is narrowed to 16 bits and is
            // stored through __n5feceb66ffc86f38d952786c. There is no getter.
            this.__n5feceb66ffc86f38d952786c((int)(ushort)jdk.InnerFormats.asup(value));
            MarkUnsaved();
        }
    }

    string IExtendedFormat.NumberFormatLocal
    {
        get { return __n6f4b6612125fb3a0daecd279(); }
        set { this.jed(value); }
    }

    bool IExtendedFormat.ShrinkToFit
    {
        // Reads only the own record, as WrapText does.
        get { return jdj.acvl(); }
        set
        {
            if (value == __n98a3ab7c340e8a033e7b37b6())
                return;
            __n2c624232cdd221771294dfbb(true);
            jdj.acwa(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.WrapText
    {
        get { return jdj.acvx(); }
        set
        {
            if (__n031b4af5197ec30a926f48cf() == value)
                return;
            __n2c624232cdd221771294dfbb(true);
            jdj.acvn(value);
            MarkUnsaved();
        }
    }

    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            XfRecord record = __naea92132c4cbeb263e6ac2bf() ? jdj : GetLinkedRecord();
            return record.acwv();
        }
        set
        {
            if (__n35135aaa6cc23891b40cb3f3() == value)
                return;
            __n2c624232cdd221771294dfbb(true);
            jdj.acvr(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            bool include = jdj.acwh();
            // Unlinked formats store this bit inverted, so the getter flips it back. The setter
            // below uses the same inversion.
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                // Unlinked formats skip the change check and the copy from the linked record; the
                // inverted bit is written directly.
                jdj.acwb(!value);
                MarkUnsaved();
                return;
            }
            if (__naea92132c4cbeb263e6ac2bf() == value)
                return;
            // Turning the flag on copies the governed part of the linked record into jdj first, so
            // values that used to come from the style keep reading the same. While the workbook is
            // loading, the copy is skipped because records are taken as stored.
            if (value && !jdk.Loading)
            {
                XfRecord linked = GetLinkedRecord();
                jdj.acvq(linked);
            }
            jdj.acwb(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            bool include = jdj.acwi();
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                jdj.acwh(!value);
                MarkUnsaved();
                return;
            }
            if (__nb7a56873cd771f2c446d369b() == value)
                return;
            if (value && !jdk.Loading)
            {
                // Borders are copied with CopyBordersFrom, which brings over both the record part
                // and the five border color objects.
                ExtendedFormat linked = GetLinkedFormat();
                CopyBordersFrom(linked);
            }
            jdj.acwh(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludeFont
    {
        get
        {
            bool include = jdj.acwg();
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                jdj.acwg(!value);
                MarkUnsaved();
                return;
            }
            if (__na68b412c4282555f15546cf6() == value)
                return;
            // Only the linked record's font index is carried over before the flag is set.
            if (value && !jdk.Loading)
                jdj.acvl(GetLinkedRecord().acvk());
            jdj.acwg(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            bool include = jdj.acwf();
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                jdj.acvu(!value);
                MarkUnsaved();
                return;
            }
            if (__nd029fa3a95e174a19934857f() == value)
                return;
            // Only the linked record's number format index is carried over before the flag is set.
            if (value && !jdk.Loading)
                jdj.acvn(GetLinkedRecord().acvm());
            jdj.acvu(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            bool include = jdj.acvt();
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                jdj.acwd(!value);
                MarkUnsaved();
                return;
            }
            if (__nbbb965ab0c80d6538cf2184b() == value)
                return;
            if (value && !jdk.Loading)
            {
                // CopyPatternFrom copies the record's pattern part and the foreground and pattern
                // color objects.
                ExtendedFormat linked = GetLinkedFormat();
                CopyPatternFrom(linked);
            }
            jdj.acwd(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            bool include = jdj.acwj();
            if (!IsStyleLinked())
                return !include;
            return include;
        }
        set
        {
            if (!IsStyleLinked())
            {
                jdj.acwk(!value);
                MarkUnsaved();
                return;
            }
            if (__n535fa30d7e25dd8a49f15367() == value)
                return;
            if (value && !jdk.Loading)
            {
                XfRecord linked = GetLinkedRecord();
                // The protection part of the linked record is copied into jdj through the
                // record-argument overload of acwk.
                jdj.acwk(linked);
            }
            jdj.acwk(value);
            MarkUnsaved();
        }
    }

    IFont IExtendedFormat.Font
    {
        // The font is looked up in the workbook's InnerFonts by the resolved index, so an
        // inherited font index gives the style's font.
        get { return jdk.InnerFonts[GetFontIndex()]; }
    }

    IBorders IExtendedFormat.Borders
    {
        // Each read builds a new XlsBordersCollection bound to this format and workbook.
        get { return new XlsBordersCollection(ReservedHandle, jdk, this); }
    }

    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get { return jdj.acvs(); }
        set { jdj.acvt(value); MarkUnsaved(); }
    }

    ExcelColors IExtendedFormat.PatternKnownColor
    {
        // The color object is resolved against the workbook (apo(jdk)) to give a palette color.
        get { return GetPatternColorObject().apo(jdk); }
        set
        {
            if (value == __nff5a1ae012afa5d4c889c50a())
                return;
            __n3fdba35f04dc8c462986c992(true);
            GetPatternColorObject().SetKnownColor(value);
            // Bit 1 is ORed into the fill pattern: a pattern of 0 becomes 1 and a pattern of 3
            // stays 3.
            jdj.acwa((ushort)(jdj.acws() | 1));
            MarkUnsaved();
        }
    }

    System.Drawing.Color IExtendedFormat.PatternColor
    {
        get { return GetPatternColorObject().apm(jdk); }
        set
        {
            __n3fdba35f04dc8c462986c992(true);
            GetPatternColorObject().apn(value, jdk);
            // The pattern is raised to 1 only when it is 0, so a format with no fill gets one once
            // a color is set. The foreground setters below do the same with a plain 1.
            if (jdj.acws() == 0)
                jdj.acwa((ushort)(jdj.acws() | 1));
            MarkUnsaved();
        }
    }

    public OColor GetPatternColorObject()
    {
        // Picks this format's color object when the pattern check passes, otherwise the linked
        // format's. The OColor handlers write into the record of the format that owns the object.
        ExtendedFormat format = __nbbb965ab0c80d6538cf2184b() ? this : GetLinkedFormat();
        return format.GetPatternOColor();
    }

    ExcelColors IExtendedFormat.KnownColor
    {
        get { return GetForegroundColorObject().apo(jdk); }
        set
        {
            if (value == __n3d914f9348c9cc0ff8a79716())
                return;
            __n3fdba35f04dc8c462986c992(true);
            GetForegroundColorObject().apn(value, true, jdk);
            if (jdj.acws() == 0)
                jdj.acwa((ushort)1);
            MarkUnsaved();
        }
    }

    System.Drawing.Color IExtendedFormat.Color
    {
        get { return GetForegroundColorObject().apm(jdk); }
        set
        {
            __n3fdba35f04dc8c462986c992(true);
            GetForegroundColorObject().apn(value, jdk);
            if (jdj.acws() == 0)
                jdj.acwa((ushort)1);
            MarkUnsaved();
        }
    }

    public OColor GetForegroundColorObject()
    {
        ExtendedFormat format = __nbbb965ab0c80d6538cf2184b() ? this : GetLinkedFormat();
        return format.GetForegroundOColor();
    }

    bool IExtendedFormat.IsModified
    {
        get
        {
            // Unlinked formats always report false. Linked ones report true when any of the six
            // group checks that the Include* setters compare against passes.
            if (!IsStyleLinked())
                return false;
            if (__naea92132c4cbeb263e6ac2bf())
                return true;
            if (__nb7a56873cd771f2c446d369b())
                return true;
            if (__na68b412c4282555f15546cf6())
                return true;
            if (__nd029fa3a95e174a19934857f())
                return true;
            if (__nbbb965ab0c80d6538cf2184b())
                return true;
            return __n535fa30d7e25dd8a49f15367();
        }
    }

    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get { return (ReadingOrderType)jdj.acwc(); }
        set { jdj.acwd((ushort)value); MarkUnsaved(); }
    }

    int IExtendedFormat.Rotation
    {
        get
        {
            // Reads only the own record. See IndentLevel for how setting a nonzero rotation clears
            // the indent.
            return jdj.acwe();
        }
        set
        {
            if (value == __n670671cd97404156226e5079())
                return;
            __n2c624232cdd221771294dfbb(true);
            jdj.acvu((ushort)value);
            if (value != 0)
                jdj.acvr((byte)0);
            MarkUnsaved();
        }
    }

    internal XfRecord.TXFType GetTxfType() { return jdj.acvp(); }

    internal void SetTxfType(XfRecord.TXFType value) { jdj.acvr(value); MarkUnsaved(); }

    internal IGradient GetGradient() { return jdm; }

    internal void SetGradient(IGradient value) { jdm = (XlsShapeFill)value; }

    /// <summary>
    /// jdl is the collection position: AttachRecord sets it to the count of InnerExtFormats and
    /// Clone sets it to 65535.
    /// </summary>
    internal int GetFormatIndex() { return jdl; }

    internal void SetFormatIndex(int value) { jdl = value; }

    internal XfRecord GetRecord() { return jdj; }

    internal void SetRecord(XfRecord value)
    {
        // Only the record is replaced. The color objects keep the indices of the previous record
        // until CreateColorObjects runs again.
        if (value == null)
            throw new ArgumentNullException();
        jdj = value;
    }

    /// <summary>
    /// The record's XF index is what GetLinkedRecord and GetLinkedFormat look up in the workbook. A
    /// value equal to MaxXFCount means unlinked.
    /// </summary>
    internal int GetXfIndex() { return jdj.acvw(); }

    internal void SetXfIndex(int value) { jdj.acvt((ushort)value); }
    #endregion

    #region Implementation of IInternalAddtionalFormat
    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return jdk; }
    }

    protected internal StyleCollection GetInnerExtFormats() { return jdk.InnerExtFormats; }

    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        // Each border color comes from this format when the border check passes, otherwise from
        // the linked format.
        get { return (__nb7a56873cd771f2c446d369b() ? this : GetLinkedFormat()).GetBottomBorderOColor(); }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get { return (__nb7a56873cd771f2c446d369b() ? this : GetLinkedFormat()).GetTopBorderOColor(); }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get { return (__nb7a56873cd771f2c446d369b() ? this : GetLinkedFormat()).GetLeftBorderOColor(); }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get { return (__nb7a56873cd771f2c446d369b() ? this : GetLinkedFormat()).GetRightBorderOColor(); }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get { return (__nb7a56873cd771f2c446d369b() ? this : GetLinkedFormat()).GetDiagonalBorderOColor(); }
    }

    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acvn();
        }
        // Every side's line-style setter runs in the same order: raise the border flag (the one
        // CopyBorders clears), call jdj.acvr with the workbook, write the style, then call the
        // parameterless apn on that side's color object.
        set
        {
            if (__n96061e92f58e4bdcdee73df3() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acvr(jdk);
            jdj.acwg(value);
            __nc75cb66ae28d8ebc6eded002().apn();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acwt();
        }
        set
        {
            if (__n44cb730c420480a0477b505a() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acvr(jdk);
            jdj.acvm(value);
            __n434c9b5ae514646bbd91b500().apn();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acwu();
        }
        set
        {
            if (__n7688b6ef52555962d008fff8() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acvr(jdk);
            jdj.acvu(value);
            __nda4ea2a5506f2693eae190d9().apn();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acwd();
        }
        set
        {
            if (__n3fdba35f04dc8c462986c992() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acvr(jdk);
            jdj.acvr(value);
            __nc6f3ac57944a531490cd3990().apn();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            // Both diagonal getters read acwo and both setters write acwh, so up and down share a
            // single line style.
            return (LineStyleType)record.acwo();
        }
        set
        {
            if (__n2fca346db656187102ce806a() != value)
            {
                __n4a44dc15364204a80fe80e90(true);
                jdj.acwh((ushort)value);
                __neb1e33e8a81b697b75855af6().apn();
                MarkUnsaved();
            }
            // Even when the style is unchanged, the up diagonal is made visible through the same
            // call DiagonalUpVisible uses. This step is not skipped by the equality check above.
            if (!jdj.acwr())
            {
                __n4a44dc15364204a80fe80e90(true);
                jdj.acvl(true);
                MarkUnsaved();
            }
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return (LineStyleType)record.acwo();
        }
        set
        {
            if (__n39fa9ec190eee7b6f4dff110() != value)
            {
                __n4a44dc15364204a80fe80e90(true);
                jdj.acwh((ushort)value);
                __neb1e33e8a81b697b75855af6().apn();
                MarkUnsaved();
            }
            // The down-diagonal counterpart: it turns visibility on through the call
            // DiagonalDownVisible uses.
            if (!jdj.acwp())
            {
                __n4a44dc15364204a80fe80e90(true);
                jdj.acwq(true);
                MarkUnsaved();
            }
        }
    }

    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acwr();
        }
        set
        {
            if (__n86e50149658661312a9e0b35() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acvl(value);
            MarkUnsaved();
        }
    }

    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            XfRecord record = __nb7a56873cd771f2c446d369b() ? jdj : GetLinkedRecord();
            return record.acwp();
        }
        set
        {
            if (__n25fc0e7096fc653718202dc3() == value)
                return;
            __n4a44dc15364204a80fe80e90(true);
            jdj.acwq(value);
            MarkUnsaved();
        }
    }

    public bool IsStyleLinked()
    {
        // For example, with jdu false an XF index of 0 counts as linked, while an index equal to
        // MaxXFCount does not.
        if (jdu && !jdj.acvv())
            return false;
        return !(GetXfIndex() == jdk.MaxXFCount);
    }

    public bool IsDefaultKnownColor() { return __n3d914f9348c9cc0ff8a79716() == ExcelColors.None; }

    public bool IsBlackCustomColor() { return __nff5a1ae012afa5d4c889c50a() == ExcelColors.BlackCustom; }

    private XfRecord GetLinkedRecord()
    {
        // Returning jdj for unlinked formats spares every caller a null check; they simply read
        // their own record. A linked format is found through GetExtFormat with the record's XF
        // index.
        if (!IsStyleLinked())
            return jdj;
        return ((ExtendedFormat)jdk.GetExtFormat(GetXfIndex())).GetRecord();
    }

    private ExtendedFormat GetLinkedFormat()
    {
        if (!IsStyleLinked())
            return this;
        return (ExtendedFormat)jdk.GetExtFormat(GetXfIndex());
    }

    protected OColor GetForegroundOColor() { return jdn; }
    protected OColor GetPatternOColor() { return jdo; }
    protected OColor GetTopBorderOColor() { return jdp; }
    protected OColor GetBottomBorderOColor() { return jdq; }
    protected OColor GetLeftBorderOColor() { return jdr; }
    protected OColor GetRightBorderOColor() { return jds; }
    protected OColor GetDiagonalBorderOColor() { return jdt; }
    #endregion

    /// <summary>
    /// Every setter ends here, so any edit makes the workbook report unsaved.
    /// </summary>
    internal void MarkUnsaved() { jdk.Saved = false; }

    #region Implementation of ICloneParent
    public void CopyFontFrom(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        // Throws on null, then reassigns the argument's workbook to this one before passing its
        // record to jdj.acwg.
        format.jdk = jdk;
        jdj.acwg(format.jdj);
    }

    public ExtendedFormat GetEditableFormat() { return GetEditableFormatCore(true); }

    /// <summary>
    /// Formats whose record type is not XF_CELL are returned unchanged. For a cell format, bapl
    /// supplies a format whose record becomes XF_STYLE and whose XF index (the lookup key for
    /// linking) becomes this format's collection position. With register true, the result goes
    /// through bapl once more.
    /// </summary>
    internal ExtendedFormat GetEditableFormatCore(bool register)
    {
        ExtendedFormat format = this;
        if (format.GetRecord().acvp() == XfRecord.TXFType.XF_CELL)
        {
            format = jdk.bapl((IExtendedFormat)format);
            format.GetRecord().acvr(XfRecord.TXFType.XF_STYLE);
            format.SetXfIndex(GetFormatIndex());
            if (register)
                format = jdk.bapl(format);
        }
        return format;
    }

    internal ExtendedFormat MergeWith(ExtendedFormat source)
    {
        // The type is read before GetEditableFormat runs, so only formats that were cell formats
        // on entry get merged.
        XfRecord.TXFType type = GetRecord().acvp();
        ExtendedFormat result = GetEditableFormat();
        if (type != XfRecord.TXFType.XF_CELL)
            return result;

        ExtendedFormat copy = (ExtendedFormat)result.CloneFormat();
        bool changed = false;
        // For each group whose check fails on this format, that group is copied from source into
        // the clone and the clone's flag is raised. For example, if only the font check fails,
        // only CopyFont runs.
        if (!__naea92132c4cbeb263e6ac2bf())
        {
            CopyAlignment(source, copy, false);
            copy.__n2c624232cdd221771294dfbb(true);
            changed = true;
        }
        if (!__nb7a56873cd771f2c446d369b())
        {
            CopyBorders(source, copy, false);
            copy.__n4a44dc15364204a80fe80e90(true);
            changed = true;
        }
        if (!__na68b412c4282555f15546cf6())
        {
            CopyFont(source, copy, false);
            copy.__n19581e27de7ced00ff1ce50b(true);
            changed = true;
        }
        if (!__nd029fa3a95e174a19934857f())
        {
            CopyNumberFormat(source, copy, false);
            copy.jeb(true);
            changed = true;
        }
        if (!__nbbb965ab0c80d6538cf2184b())
        {
            CopyPattern(source, copy, false);
            copy.__n3fdba35f04dc8c462986c992(true);
            changed = true;
        }
        if (!__n535fa30d7e25dd8a49f15367())
        {
            CopyProtection(source, copy, false);
            copy.__n4fc82b26aecb47d2868c4efb(true);
            changed = true;
        }
        if (changed)
            result = jdk.InnerExtFormats.InternItem(copy);
        return result;
    }

    internal void SyncRecord()
    {
        // For each group not held locally, the current values are pulled from the linked record or
        // format into jdj. For an unlinked format these copies read from jdj itself.
        XfRecord linked = GetLinkedRecord();
        if (!__naea92132c4cbeb263e6ac2bf())
            jdj.acvq(linked);
        if (!__nb7a56873cd771f2c446d369b())
            CopyBordersFrom(GetLinkedFormat());
        if (!__na68b412c4282555f15546cf6())
            jdj.acvl(linked.acvk());
        if (!__nd029fa3a95e174a19934857f())
            jdj.acvn(linked.acvm());
        if (!__nbbb965ab0c80d6538cf2184b())
            CopyPatternFrom(GetLinkedFormat());
        if (!__n535fa30d7e25dd8a49f15367())
            jdj.acwk(linked);
    }

    private void CopyBordersFrom(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        jdj.acvu(format.jdj);
        // The five border colors are copied with a false flag, unlike the true flag used in
        // CopyBorders.
        jdp.apn(format.jdp, false);
        jdq.apn(format.jdq, false);
        jdr.apn(format.jdr, false);
        jds.apn(format.jds, false);
        jdt.apn(format.jdt, false);
    }

    private void CopyPatternFrom(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        jdj.acvm(format.jdj);
        // While loading, AttachRecord may have skipped CreateColorObjects, so the color copy is
        // skipped when jdn does not exist yet.
        if (jdn == null && jdk.Loading)
            return;
        jdn.apn(format.jdn, false);
        jdo.apn(format.jdo, false);
    }
    #endregion

    #region Implementation of BeginUpdate, EndUpdate
    /// <summary>
    /// Both methods have empty bodies; each setter still marks the workbook unsaved at once.
    /// </summary>
    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }
    #endregion

    #region Constructors
    internal ExtendedFormat(AppHost application, object parent) : base(application, parent)
    {
        // jdh and jdi get fixed starting values here and in the record-taking constructor.
        jdh = 700;
        jdi = 400;
        // The workbook must be found before any record is attached, because AttachRecord reads its
        // fonts and format collection.
        FindWorkbook();
        jdj = (XfRecord)RecordFactory2.ltt(TBIFFRecord.ExtendedFormat);
        AttachRecord(jdj);
    }

    private ExtendedFormat(AppHost application, object parent, RecordStreamReader reader) : this(application, parent)
    {
        Parse(reader);
    }

    internal ExtendedFormat(AppHost application, object parent, BiffRecordRaw[] records, int offset) : this(application, parent)
    {
        // The chained constructor has already attached a fresh record. Parse replaces it with
        // records[offset], which also recomputes the format index and color objects.
        Parse(records, offset);
    }

    internal ExtendedFormat(AppHost application, object parent, List<BiffRecordRaw> records, int offset)
        : this(application, parent)
    {
        Parse(records, offset);
    }

    internal ExtendedFormat(AppHost application, object parent, XfRecord record)
        : this(application, parent, record, true)
    {
    }

    internal ExtendedFormat(AppHost application, object parent, XfRecord record, bool checkStyle) : base(application, parent)
    {
        jdh = 700;
        jdi = 400;
        FindWorkbook();
        AttachRecord(record, checkStyle);
    }

    private void FindWorkbook()
    {
        // Throws when no XlsWorkbook ancestor exists, so jdk is never null after construction.
        jdk = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (jdk == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    }
    #endregion

    #region Methods
    internal void Parse(RecordStreamReader reader)
    {
    }

    internal void Parse(IList<BiffRecordRaw> records, int offset)
    {
        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        // Valid offsets are 0 to Count-1, so an empty list always throws. The cast below throws
        // InvalidCastException if the entry is not an XfRecord.
        if (offset < 0 || offset > records.Count - 1)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        AttachRecord((XfRecord)records[offset]);
    }

    internal void AttachRecord(XfRecord record) { AttachRecord(record, true); }

    [CLSCompliant(false)]
    protected void AttachRecord(XfRecord record, bool checkStyle)
    {
        jdj = record;
        // Font indices above the workbook's font count are rejected.
        if (jdj.acvk() > jdk.InnerFonts.Count)
            throw new ApplicationException(RecordTableEnumerator.b("", 11));
        SetFormatIndex((ushort)jdk.InnerExtFormats.Count);
        if (!checkStyle && jdk.Loading && jdk.Version == ExcelVersion.Version97to2003
            && !__nbbb965ab0c80d6538cf2184b() && IsStyleLinked())
            return;
        CreateColorObjects();
    }

    internal void UpdateColorIndices()
    {
        // The linked format is looked up before any of the guard checks run.
        ExtendedFormat linked = GetLinkedFormat();
        if (jdk.Version != ExcelVersion.Version97to2003)
            return;
        if (__nbbb965ab0c80d6538cf2184b())
            return;
        if (!IsStyleLinked())
            return;
        // When the linked format's known colors differ from the record's foreground or pattern
        // index, the pattern flag is raised and both indices are written back through the same
        // setters the color handlers use.
        if ((ushort)linked.GetDefaultKnownColor() != jdj.acww() || (ushort)linked.GetCustomKnownColor() != jdj.acwx())
        {
            ushort patternIndex = jdj.acwx();
            ushort foregroundIndex = jdj.acww();
            __n3fdba35f04dc8c462986c992(true);
            jdj.acwq(patternIndex);
            jdj.acvp(foregroundIndex);
        }
        // Color objects are built here only when all three guards pass.
        CreateColorObjects();
    }

    /// <summary>
    /// Each OColor starts from one record index and gets an AfterChange handler that writes the
    /// resolved index back into jdj. This is why objects must be rebuilt whenever the record or the
    /// owning instance changes.
    /// </summary>
    protected void CreateColorObjects()
    {
        jdn = new OColor((ExcelColors)jdj.acww());
        jdn.AfterChange += new OColor.f(OnForegroundColorChanged);
        jdo = new OColor((ExcelColors)jdj.acwx());
        jdo.AfterChange += new OColor.f(OnPatternColorChanged);
        jdp = new OColor((ExcelColors)jdj.acwk());
        jdp.AfterChange += new OColor.f(OnTopBorderColorChanged);
        jdq = new OColor((ExcelColors)jdj.acwl());
        jdq.AfterChange += new OColor.f(OnBottomBorderColorChanged);
        jdr = new OColor((ExcelColors)jdj.acwm());
        jdr.AfterChange += new OColor.f(OnLeftBorderColorChanged);
        jds = new OColor((ExcelColors)jdj.acwn());
        jds.AfterChange += new OColor.f(OnRightBorderColorChanged);
        jdt = new OColor((ExcelColors)jdj.acwa());
        jdt.AfterChange += new OColor.f(OnDiagonalBorderColorChanged);
    }

    private void OnForegroundColorChanged()
    {
        // apo(jdk) turns the color into a palette index for this workbook before it is stored. The
        // six handlers below follow the same pattern for their own slot.
        jdj.acvp((ushort)jdn.apo(jdk));
    }

    private void OnPatternColorChanged()
    {
        jdj.acwq((ushort)jdo.apo(jdk));
    }

    private void OnTopBorderColorChanged()
    {
        jdj.acwk((ushort)jdp.apo(jdk));
    }

    private void OnBottomBorderColorChanged()
    {
        jdj.acwg((ushort)jdq.apo(jdk));
    }

    private void OnLeftBorderColorChanged()
    {
        jdj.acvq((ushort)jdr.apo(jdk));
    }

    private void OnRightBorderColorChanged()
    {
        jdj.acwb((ushort)jds.apo(jdk));
    }

    private void OnDiagonalBorderColorChanged()
    {
        jdj.acvm((ushort)jdt.apo(jdk));
    }
    #endregion

    public void Serialize(RecordArrayList records)
    {
        // A clone is serialized so that the live record keeps its own values while the current
        // known colors and defaults go into the copy.
        XfRecord record = (XfRecord)jdj.Clone();
        record.acvp((ushort)__n3d914f9348c9cc0ff8a79716());
        record.acwq((ushort)__nff5a1ae012afa5d4c889c50a());
        CopyToRecord(record);
        records.bada((IRecordStorage)record);
    }

    protected void CopyToRecord(XfRecord target)
    {
        ExtendedFormat defaultFormat = (ExtendedFormat)jdk.GetExtFormat(0);
        XfRecord defaultRecord = defaultFormat.jdj;
        // Formats with a nonzero XF index are left alone when they are linked or sit at position
        // 20 or lower. For example, an unlinked format at position 25 with its font bit clear gets
        // the font index of format 0.
        if (GetXfIndex() != 0 && (IsStyleLinked() || jdl <= 20))
            return;
        // Each group whose include bit is clear on target takes its values from the record of
        // format 0.
        if (!target.acwh())
            target.acvq(defaultRecord);
        if (!target.acwi())
            target.acvu(defaultRecord);
        if (!target.acwj())
            target.acwk(defaultRecord);
        if (!target.acwg())
            target.acvl(defaultRecord.acvk());
        if (!target.acwf())
            target.acvn(defaultRecord.acvm());
        if (!target.acvt())
            target.acvm(defaultRecord);
    }

    #region Implementation Of IComparable
    public int CompareTo(object obj)
    {
        // Any argument that is not an ExtendedFormat, null included, throws ArgumentException.
        if (!(obj is ExtendedFormat))
            throw new ArgumentException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        ExtendedFormat format = (ExtendedFormat)obj;
        return CompareTo(format);
    }

    public int CompareTo(ExtendedFormat other)
    {
        // Comparing changes both live records, because defaults are first written into each.
        CopyToRecord(jdj);
        other.CopyToRecord(other.jdj);
        byte[] first = jdj.Data;
        byte[] second = other.jdj.Data;
        int length = Math.Min(first.Length, second.Length);
        for (int i = 0; i < length; i++)
        {
            int result = first[i].CompareTo(second[i]);
            if (result != 0)
                return result;
        }
        // Bytes are compared in order and a shorter common prefix sorts first. For example, [1,2]
        // against [1,2,0] gives -1.
        return first.Length - second.Length;
    }

    /// <summary>
    /// Returns only 0 or 1, so it tests equality and does not give an ordering. Gradients are
    /// checked first, then both color objects, then the records through acvr.
    /// </summary>
    public int CompareFormats(ExtendedFormat other)
    {
        int result;
        if (jdm == null)
            result = other.GetGradient() == null ? 0 : 1;
        else
            result = jdm.CompareTo(other.GetGradient());
        if (result != 0)
            return 1;
        if (!(jdn == other.jdn))
            return 1;
        if (!(jdo == other.jdo))
            return 1;
        if (jdj.acvr(other.jdj) == 0)
            return 0;
        return 1;
    }
    #endregion Implementation Of IComparable

    public override int GetHashCode()
    {
        if (jdm == null)
            return jdj.GetHashCode();
        // When a gradient exists, its hash is XORed with the record's hash.
        return jdj.GetHashCode() ^ jdm.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        ExtendedFormat format = obj as ExtendedFormat;
        if (format == null)
            return false;
        // Equality is CompareFormats returning 0; anything that is not an ExtendedFormat is
        // unequal.
        return CompareFormats(format) == 0;
    }

    /// <summary>
    /// Copies all six groups in a fixed order. With resetSource, each group's flag on source is
    /// cleared afterwards.
    /// </summary>
    public static void CopyAllFields(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        CopyAlignment(source, target, resetSource);
        CopyBorders(source, target, resetSource);
        CopyFont(source, target, resetSource);
        CopyNumberFormat(source, target, resetSource);
        CopyPattern(source, target, resetSource);
        CopyProtection(source, target, resetSource);
    }

    private static void CopyAlignment(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        // Each value goes through an overloaded target setter chosen by its type, so these calls
        // bypass the change checks in the interface properties.
        target.__n5feceb66ffc86f38d952786c(source.__n35135aaa6cc23891b40cb3f3());
        target.__n5feceb66ffc86f38d952786c(source.__n4fc82b26aecb47d2868c4efb());
        target.__nef2d127de37b942baad06145(source.__n031b4af5197ec30a926f48cf());
        target.jed(source.__n5f9c4ab08cac7457e9111a30());
        target.__nef2d127de37b942baad06145(source.__n670671cd97404156226e5079());
        target.__n5feceb66ffc86f38d952786c(source.__n59e19706d51d39f66711c265());
        if (resetSource)
            source.__n2c624232cdd221771294dfbb(false);
    }

    private static void CopyBorders(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        // The seven border values are copied record to record, and the five border color objects
        // follow with a true flag.
        target.GetRecord().acvr(source.GetRecord().acwd());
        target.GetRecord().acwg(source.GetRecord().acvn());
        target.GetRecord().acvm(source.GetRecord().acwt());
        target.GetRecord().acvu(source.GetRecord().acwu());
        target.GetRecord().acvl(source.GetRecord().acwr());
        target.GetRecord().acwq(source.GetRecord().acwp());
        target.GetRecord().acwh(source.GetRecord().acwo());
        target.__nda4ea2a5506f2693eae190d9().apn(source.__nda4ea2a5506f2693eae190d9(), true);
        target.__nc6f3ac57944a531490cd3990().apn(source.__nc6f3ac57944a531490cd3990(), true);
        target.__nc75cb66ae28d8ebc6eded002().apn(source.__nc75cb66ae28d8ebc6eded002(), true);
        target.__n434c9b5ae514646bbd91b500().apn(source.__n434c9b5ae514646bbd91b500(), true);
        target.__neb1e33e8a81b697b75855af6().apn(source.__neb1e33e8a81b697b75855af6(), true);
        if (resetSource)
            source.__n4a44dc15364204a80fe80e90(false);
    }

    private static void CopyFont(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        // Going through SetFontIndex means the target raises its font flag and marks the workbook
        // unsaved only when the index differs.
        target.SetFontIndex(source.GetFontIndex());
        if (resetSource)
            source.__n19581e27de7ced00ff1ce50b(false);
    }

    private static void CopyNumberFormat(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        target.jed(source.__n6f4b6612125fb3a0daecd279());
        if (resetSource)
            source.jeb(false);
    }

    private static void CopyPattern(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        // Both sides resolve their colors through the Get*ColorObject helpers, so a source's
        // inherited colors come from its linked format.
        target.GetForegroundColorObject().apn(source.GetForegroundColorObject(), true);
        target.GetPatternColorObject().apn(source.GetPatternColorObject(), true);
        target.__n5feceb66ffc86f38d952786c(source.__n76a50887d8f1c2e930175542());
        if (resetSource)
            source.__n3fdba35f04dc8c462986c992(false);
    }

    private static void CopyProtection(ExtendedFormat source, ExtendedFormat target, bool resetSource)
    {
        target.__ne7f6c011776e8db7cd330b54(source.__nb4944c6ff08dc6f43da2e9c8());
        target.jed(source.__n349c41201b62db851192665c());
        if (resetSource)
            source.__n4fc82b26aecb47d2868c4efb(false);
    }

    /// <summary>
    /// Copies all seven color objects with a false flag, which covers the union of CopyBordersFrom
    /// and CopyPatternFrom's colors.
    /// </summary>
    protected void CopyAllColorsFrom(ExtendedFormat format)
    {
        jdn.apn(format.jdn, false);
        jdo.apn(format.jdo, false);
        jdp.apn(format.jdp, false);
        jdq.apn(format.jdq, false);
        jdr.apn(format.jdr, false);
        jds.apn(format.jds, false);
        jdt.apn(format.jdt, false);
    }

    /// <summary>
    /// Clones the object.
    /// </summary>
    public object CloneFormat() { return Clone((object)this); }

    public ExtendedFormat Clone(object parent)
    {
        // MemberwiseClone shares the record, gradient and OColor references, so each of them is
        // replaced below.
        ExtendedFormat clone = MemberwiseClone() as ExtendedFormat;
        clone.jdj = jdj.Clone() as XfRecord;
        // The clone's position is set to 65535 instead of keeping the source's position.
        clone.SetFormatIndex(65535);
        if (parent != clone.Parent)
        {
            clone.SetParent(parent);
            clone.FindWorkbook();
        }
        if (clone.jdm != null)
            clone.jdm = jdm.Clone(clone);
        // An unlinked source stays unlinked in another workbook because its XF index is reset to
        // the target workbook's MaxXFCount.
        if (GetXfIndex() == jdk.MaxXFCount)
            clone.SetXfIndex(clone.jdk.MaxXFCount);
        // The shared OColor objects carry handlers bound to the original instance and would write
        // into its record, so new ones are created before the values are copied in.
        clone.CreateColorObjects();
        clone.jdn.apn(jdn, false);
        clone.jdo.apn(jdo, false);
        clone.jdp.apn(jdp, false);
        clone.jdq.apn(jdq, false);
        clone.jdr.apn(jdr, false);
        clone.jds.apn(jds, false);
        clone.jdt.apn(jdt, false);
        return clone;
    }

    object ICloneParent.Clone(object parent) { return Clone(parent); }

    public void ReleaseResources()
    {
        // After this call most members dereference null fields and will throw.
        jdj = null;
        jdn = null;
        jdo = null;
        jdp = null;
        jdq = null;
        jdr = null;
        jds = null;
        jdt = null;
        Dispose();
    }

    void IDisposable.Dispose()
    {
        // Only suppresses finalization; no fields are released here.
        GC.SuppressFinalize(this);
    }
}
