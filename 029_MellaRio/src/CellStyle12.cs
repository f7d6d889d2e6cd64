/*
 * Presents one combined style over every worksheet range held by the enclosing MultiSheetRange, so
 * style settings can be read and written across several sheets at once. At construction it looks
 * for that MultiSheetRange among its parents and throws if there is none. After that, every member
 * reaches the per-sheet styles through GetCount and GetStyle, which index into that range. Getters
 * read the setting from the first style and compare it with each later one; they return the shared
 * value only when all agree, and a fixed fallback when they differ or when there are no sheets.
 * Setters write the same value to each per-sheet style in index order, and the font and borders
 * objects are created on first access and then reused.
 */
using System;
using System.Drawing;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Data.Common;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

[System.Reflection.DefaultMember("Item")]
internal partial class CellStyle12 : XlsObject, IStyle, MellaRio.Core.Interfaces.IExtendIndex
{
    /// <summary>
    /// Source of every per-sheet style. It is assigned only in Initialize and is never null once
    /// construction succeeds, because Initialize throws when no MultiSheetRange parent is found.
    /// </summary>
    private MultiSheetRange m_ranges;

    /// <summary>
    /// Null until IExtendedFormat.Font is first read; after that the same accessor is returned on
    /// every read.
    /// </summary>
    private FontAccessor m_font;

    /// <summary>
    /// Null until IExtendedFormat.Borders is first read; after that the same collection is returned
    /// on every read.
    /// </summary>
    private BordersCollection2 m_borders;

    /// <summary>
    /// C# runs the base constructor before this body, so Initialize works on an object whose base
    /// state has already been built from application and parent.
    /// </summary>
    internal CellStyle12(IApplicationContext application, object parent) : base(application, parent)
    {
        Initialize();
    }

    private void Initialize()
    {
        // The as cast gives null both when FindParent finds nothing and when it returns some other
        // type, so a single null check covers both cases.
        m_ranges = FindParent(typeof(MultiSheetRange)) as MultiSheetRange;
        // Every other member dereferences m_ranges, so construction is refused here rather than
        // letting later calls fail.
        if (m_ranges == null)
        {
            // The parameter name and the message both come from the same helper call.
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IStyle GetStyle(int index)
    {
        // Valid indexes run from 0 to GetCount() - 1, and every loop in this class stays within
        // that range. The style of the worksheet range at that position is returned directly, so
        // the setters below act on it without any copy step.
        return m_ranges.WorksheetRangeAt(index).Style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        // Loop bound for every getter and setter. A count of zero makes getters return their
        // fallback and setters do nothing.
        return m_ranges.WorksheetCount();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal XlsWorkbook GetWorkbook()
    {
        // Used only by NumberFormatSettings, to reach the workbook's table of number formats.
        return m_ranges.ParentWorkbook();
    }

    IBorders IExtendedFormat.Borders
    {
        get
        {
            if (m_borders == null)
            {
                // Built with ReservedHandle and this object, then cached in m_borders so repeated
                // reads return the same collection.
                m_borders = new BordersCollection2(ReservedHandle, this);
            }
            return m_borders;
        }
    }

    /// <summary>
    /// Read-only. It yields true only when every per-sheet style is built in. A false result can
    /// mean that all are not built in, that they differ, or that there are no sheets, and callers
    /// cannot tell these cases apart.
    /// </summary>
    bool IStyle.BuiltIn
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            // Example with three sheets reading true, true, false: first is true, i = 1 matches, i
            // = 2 differs, so the result is false even though most sheets are built in.
            bool first = GetStyle(0).BuiltIn;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).BuiltIn)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
    }

    /// <summary>
    /// None is the answer both for no sheets and for sheets whose patterns disagree, so it cannot
    /// be told apart from sheets that really use None.
    /// </summary>
    MellaRio.ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.ExcelPatternType.None;
            }
            // Example with patterns A, A, B on three sheets: first is A, i = 1 matches, i = 2
            // differs, and None is returned without reading further.
            MellaRio.ExcelPatternType first = GetStyle(0).FillPattern;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).FillPattern)
                {
                    return MellaRio.ExcelPatternType.None;
                }
                i++;
            }
            return first;
        }
        set
        {
            // Writes to each sheet's style in index order with no rollback. If one style's setter
            // throws, earlier sheets keep the new pattern and later ones keep the old.
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).FillPattern = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Same aggregation as the KnownColor property further down: the shared known color when all
    /// sheets agree, otherwise None.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.ExcelColors GetKnownColor()
    {
        int count = GetCount();
        if (count == 0)
        {
            return MellaRio.ExcelColors.None;
        }
        MellaRio.ExcelColors first = GetStyle(0).KnownColor;
        int i = 1;
        while (i < count)
        {
            if (first != GetStyle(i).KnownColor)
            {
                return MellaRio.ExcelColors.None;
            }
            i++;
        }
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKnownColor(MellaRio.ExcelColors value)
    {
        // Assigns the value to each sheet's style in turn, exactly as the KnownColor setter does.
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).KnownColor = value;
            i++;
        }
    }

    /// <summary>
    /// Colors are compared with System.Drawing.Color's != operator, which also checks how a color
    /// was created. A named color and the same ARGB value built with FromArgb therefore count as
    /// different, and Transparent is returned.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Color GetColor()
    {
        int count = GetCount();
        if (count == 0)
        {
            return PresetColors.Transparent;
        }
        Color first = GetStyle(0).Color;
        int i = 1;
        while (i < count)
        {
            if (first != GetStyle(i).Color)
            {
                return PresetColors.Transparent;
            }
            i++;
        }
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColor(Color value)
    {
        // Gives every sheet's style the same color, in index order.
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).Color = value;
            i++;
        }
    }

    /// <summary>
    /// Same aggregation as the PatternKnownColor property: the shared value when all sheets match,
    /// otherwise None.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.ExcelColors GetPatternKnownColor()
    {
        int count = GetCount();
        if (count == 0)
        {
            return MellaRio.ExcelColors.None;
        }
        MellaRio.ExcelColors first = GetStyle(0).PatternKnownColor;
        int i = 1;
        while (i < count)
        {
            if (first != GetStyle(i).PatternKnownColor)
            {
                return MellaRio.ExcelColors.None;
            }
            i++;
        }
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPatternKnownColor(MellaRio.ExcelColors value)
    {
        // Assigns the pattern known color to each sheet's style in turn.
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).PatternKnownColor = value;
            i++;
        }
    }

    /// <summary>
    /// Same comparison rules as GetColor, applied to the pattern color, with
    /// PresetColors.Transparent for no sheets or any mismatch.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Color GetPatternColor()
    {
        int count = GetCount();
        if (count == 0)
        {
            return PresetColors.Transparent;
        }
        Color first = GetStyle(0).PatternColor;
        int i = 1;
        while (i < count)
        {
            if (first != GetStyle(i).PatternColor)
            {
                return PresetColors.Transparent;
            }
            i++;
        }
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPatternColor(Color value)
    {
        // Writes the pattern color to each sheet's style in index order.
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).PatternColor = value;
            i++;
        }
    }

    /// <summary>
    /// Built with ReservedHandle and this object on the first read, then cached in m_font.
    /// </summary>
    IFont IExtendedFormat.Font
    {
        get
        {
            if (m_font == null)
            {
                m_font = new FontAccessor(ReservedHandle, this);
            }
            return m_font;
        }
    }

    /// <summary>
    /// No combined interior is offered here; any read throws NotSupportedException. Fill settings
    /// are reached through FillPattern, Color and PatternColor instead.
    /// </summary>
    IInterior IStyle.Interior
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// False stands for hidden on no sheet, for mixed sheets, or for an empty range. Only a uniform
    /// true is reported as true.
    /// </summary>
    bool IExtendedFormat.FormulaHidden
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).FormulaHidden;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).FormulaHidden)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).FormulaHidden = value;
                i++;
            }
        }
    }

    /// <summary>
    /// General is the fallback for no sheets or for disagreement, so it cannot be told apart from
    /// sheets that really are General.
    /// </summary>
    MellaRio.HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.HorizontalAlignType.General;
            }
            MellaRio.HorizontalAlignType first = GetStyle(0).HorizontalAlignment;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).HorizontalAlignment)
                {
                    return MellaRio.HorizontalAlignType.General;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).HorizontalAlignment = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes alignment; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludeAlignment;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludeAlignment)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludeAlignment = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes borders; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludeBorder;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludeBorder)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludeBorder = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes the font; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludeFont
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludeFont;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludeFont)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludeFont = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes the number format; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludeNumberFormat;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludeNumberFormat)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludeNumberFormat = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes patterns; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludePatterns;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludePatterns)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludePatterns = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style includes protection; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IncludeProtection;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IncludeProtection)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IncludeProtection = value;
                i++;
            }
        }
    }

    /// <summary>
    /// int.MinValue marks no sheets or mixed indent levels, so callers must check for it before
    /// using the number as a level.
    /// </summary>
    int IExtendedFormat.IndentLevel
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return int.MinValue;
            }
            // Example with levels 2, 2 and 3: the mismatch at i = 2 returns int.MinValue.
            int first = GetStyle(0).IndentLevel;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IndentLevel)
                {
                    return int.MinValue;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IndentLevel = value;
                i++;
            }
        }
    }

    /// <summary>
    /// False covers unlocked, mixed and empty alike; only a uniform true is reported as true.
    /// </summary>
    bool IExtendedFormat.Locked
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).Locked;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).Locked)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).Locked = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Read-only. The C# string != operator compares contents ordinally and treats two nulls as
    /// equal, so sheets whose names are all null also return null.
    /// </summary>
    string IStyle.Name
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return null;
            }
            string first = GetStyle(0).Name;
            int i = 1;
            while (i < count)
            {
                // Example: names that differ only in letter case count as different under ordinal
                // comparison, so the result is null.
                if (first != GetStyle(i).Name)
                {
                    return null;
                }
                i++;
            }
            return first;
        }
    }

    /// <summary>
    /// Null means mixed or empty. Assigning null passes it unchanged to each sheet's style.
    /// </summary>
    string IExtendedFormat.NumberFormat
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return null;
            }
            // Format strings are compared by content, so equal text on separate sheets counts as
            // shared.
            string first = GetStyle(0).NumberFormat;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).NumberFormat)
                {
                    return null;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).NumberFormat = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Same content comparison and null fallback as NumberFormat, applied to the local form of the
    /// format string.
    /// </summary>
    string IExtendedFormat.NumberFormatLocal
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return null;
            }
            string first = GetStyle(0).NumberFormatLocal;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).NumberFormatLocal)
                {
                    return null;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).NumberFormatLocal = value;
                i++;
            }
        }
    }

    /// <summary>
    /// int.MinValue marks no sheets or mixed indexes. NumberFormatSettings relies on this value
    /// being negative.
    /// </summary>
    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return int.MinValue;
            }
            int first = GetStyle(0).NumberFormatIndex;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).NumberFormatIndex)
                {
                    return int.MinValue;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).NumberFormatIndex = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Read-only. It yields the workbook's format object for the index shared by all sheets, or
    /// null.
    /// </summary>
    MellaRio.Core.INumberFormat IExtendedFormat.NumberFormatSettings
    {
        get
        {
            // For mixed indexes or no sheets, the index getter returns int.MinValue, which the
            // negative check below turns into null.
            int formatIndex = ((IExtendedFormat)this).NumberFormatIndex;
            if (formatIndex < 0)
            {
                return null;
            }
            else
            {
                // The shared index selects the matching entry in the workbook's InnerFormats,
                // reached through the range's parent workbook.
                return GetWorkbook().InnerFormats[((IExtendedFormat)this).NumberFormatIndex];
            }
        }
    }

    /// <summary>
    /// int.MinValue marks no sheets or differing rotations on the sheets.
    /// </summary>
    int IExtendedFormat.Rotation
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return int.MinValue;
            }
            int first = GetStyle(0).Rotation;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).Rotation)
                {
                    return int.MinValue;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).Rotation = value;
                i++;
            }
        }
    }

    /// <summary>
    /// False covers disabled, mixed and empty; only a uniform true is reported as true.
    /// </summary>
    bool IExtendedFormat.ShrinkToFit
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).ShrinkToFit;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).ShrinkToFit)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).ShrinkToFit = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Top is the fallback for no sheets or disagreement, so it cannot be told apart from sheets
    /// that are really top-aligned.
    /// </summary>
    MellaRio.VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.VerticalAlignType.Top;
            }
            MellaRio.VerticalAlignType first = GetStyle(0).VerticalAlignment;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).VerticalAlignment)
                {
                    return MellaRio.VerticalAlignType.Top;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).VerticalAlignment = value;
                i++;
            }
        }
    }

    /// <summary>
    /// False covers disabled, mixed and empty; only a uniform true is reported as true.
    /// </summary>
    bool IExtendedFormat.WrapText
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).WrapText;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).WrapText)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).WrapText = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Read-only. True only when every per-sheet style reports itself initialized; an empty range
    /// gives false.
    /// </summary>
    bool IStyle.IsInitialized
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IsInitialized;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IsInitialized)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
    }

    /// <summary>
    /// Context is the fallback for no sheets or differing reading orders.
    /// </summary>
    MellaRio.ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.ReadingOrderType.Context;
            }
            MellaRio.ReadingOrderType first = GetStyle(0).ReadingOrder;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).ReadingOrder)
                {
                    return MellaRio.ReadingOrderType.Context;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).ReadingOrder = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style has the flag set; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IsFirstSymbolApostrophe;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IsFirstSymbolApostrophe)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).IsFirstSymbolApostrophe = value;
                i++;
            }
        }
    }

    /// <summary>
    /// True only when every sheet's style has the flag set; mixed or empty gives false.
    /// </summary>
    bool IExtendedFormat.JustifyLast
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).JustifyLast;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).JustifyLast)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).JustifyLast = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Interface form of GetPatternKnownColor and SetPatternKnownColor, with the same None
    /// fallback.
    /// </summary>
    MellaRio.ExcelColors IExtendedFormat.PatternKnownColor
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.ExcelColors.None;
            }
            MellaRio.ExcelColors first = GetStyle(0).PatternKnownColor;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).PatternKnownColor)
                {
                    return MellaRio.ExcelColors.None;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).PatternKnownColor = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Interface form of GetPatternColor and SetPatternColor, with the same Color equality rules.
    /// </summary>
    Color IExtendedFormat.PatternColor
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return PresetColors.Transparent;
            }
            Color first = GetStyle(0).PatternColor;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).PatternColor)
                {
                    return PresetColors.Transparent;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).PatternColor = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Interface form of GetKnownColor and SetKnownColor, with the same None fallback.
    /// </summary>
    MellaRio.ExcelColors IExtendedFormat.KnownColor
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return MellaRio.ExcelColors.None;
            }
            MellaRio.ExcelColors first = GetStyle(0).KnownColor;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).KnownColor)
                {
                    return MellaRio.ExcelColors.None;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).KnownColor = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Interface form of GetColor and SetColor, with the same Color equality rules and Transparent
    /// fallback.
    /// </summary>
    Color IExtendedFormat.Color
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return PresetColors.Transparent;
            }
            Color first = GetStyle(0).Color;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).Color)
                {
                    return PresetColors.Transparent;
                }
                i++;
            }
            return first;
        }
        set
        {
            int i = 0;
            int count = GetCount();
            while (i < count)
            {
                GetStyle(i).Color = value;
                i++;
            }
        }
    }

    /// <summary>
    /// Read-only. One modified sheet among unmodified ones gives false, because the values differ;
    /// true needs every sheet to report modified.
    /// </summary>
    bool IExtendedFormat.IsModified
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return false;
            }
            bool first = GetStyle(0).IsModified;
            int i = 1;
            while (i < count)
            {
                if (first != GetStyle(i).IsModified)
                {
                    return false;
                }
                i++;
            }
            return first;
        }
    }

    /// <summary>
    /// Forwards the call to each per-sheet style in index order. EndUpdate walks the same indexes,
    /// so calling it afterwards gives each style a matching end. If the sheet count changes between
    /// the two calls, the pairs no longer line up.
    /// </summary>
    public virtual void BeginUpdate()
    {
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).BeginUpdate();
            i++;
        }
    }

    /// <summary>
    /// Ends the update on each per-sheet style in the same order BeginUpdate used.
    /// </summary>
    public virtual void EndUpdate()
    {
        int i = 0;
        int count = GetCount();
        while (i < count)
        {
            GetStyle(i).EndUpdate();
            i++;
        }
    }

    /// <summary>
    /// int.MinValue marks no sheets or mixed format indexes.
    /// </summary>
    int MellaRio.Core.Interfaces.IExtendIndex.ExtendedFormatIndex
    {
        get
        {
            int count = GetCount();
            if (count == 0)
            {
                return int.MinValue;
            }
            // Each per-sheet style is cast to IExtendIndex. A style that does not implement it
            // makes the cast throw InvalidCastException, not return the fallback.
            int valueToReturn = ((MellaRio.Core.Interfaces.IExtendIndex)GetStyle(0)).ExtendedFormatIndex;
            int i = 1;
            while (i < count)
            {
                if (valueToReturn != ((MellaRio.Core.Interfaces.IExtendIndex)GetStyle(i)).ExtendedFormatIndex)
                {
                    return int.MinValue;
                }
                i++;
            }
            return valueToReturn;
        }
    }
}
