/*
 * Builds the deduplicated fill, border, style and cell-format tables for a workbook from the
 * workbook's format list. Create seeds the default entries first, then passes every format through
 * WriteCell, which records fill and border references and files each record as either a style or a
 * cell format. CellRecordIndexMap and FormatIndexMap map source format positions to table
 * positions, and cell formats use the first map to find their parent style.
 */
using System.Collections;

internal class StyleTableBuilder
{
    private WorkbookContext4 context;

    /// <summary>
    /// Two default entries are added at positions 0 and 1, so the first distinct fill gets position
    /// 2.
    /// </summary>
    internal ArrayList CellStyles = new ArrayList();
    internal ArrayList Borders = new ArrayList();
    internal ArrayList CellRecords = new ArrayList();
    internal ArrayList FormatRecords = new ArrayList();
    internal ArrayList NamedEntries = new ArrayList();
    /// <summary>
    /// Values are int positions, or text from ValueConverter4.ToText when context.UseTextKeys is
    /// set, so readers must expect either.
    /// </summary>
    internal Hashtable FormatIndexMap = new Hashtable();
    internal Hashtable CellRecordIndexMap = new Hashtable();

    public StyleTableBuilder()
    {
    }

    internal static StyleTableBuilder Create(WorkbookContext4 context)
    {
        StyleTableBuilder builder = new StyleTableBuilder();
        builder.context = context;
        // The defaults must exist before any WriteCell call, because index 0 of the fill and
        // border tables refers to them.
        builder.AddDefaultCellStyles();
        builder.AddDefaultBorders();

        CellList formats = context.Workbook.GetFormatSource().GetCellList();

        // Format 0 is forced to be a style and format 15 a cell format, so format 15 becomes
        // position 0 of FormatRecords. The loop below skips both.
        CellFormat7 format = formats.GetItem(0);
        format.SetCellFormat(false);
        builder.WriteCell(format, 0);

        format = formats.GetItem(15);
        format.SetCellFormat(true);
        builder.WriteCell(format, 15);

        for (int i = 1; i < formats.Count; i++)
        {
            if (i == 15)
            {
                continue;
            }
            format = formats.GetItem(i);
            builder.WriteCell(format, i);
        }
        return builder;
    }

    internal void AddDefaultCellStyles()
    {
        FormatRecord4 first = new FormatRecord4();
        first.Style = new CellEntry3();
        first.Style.Pattern = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7);
        first.Index = this.CellStyles.Add(first);

        FormatRecord4 second = new FormatRecord4();
        second.Style = new CellEntry3();
        second.Style.Pattern = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7);
        second.Index = this.CellStyles.Add(second);
    }

    internal void AddDefaultBorders()
    {
        BorderTableEntry border = new BorderTableEntry();
        border.RightFormat = new AddressInfo();
        border.TopFormat = new AddressInfo();
        border.LeftFormat = new AddressInfo();
        border.BottomFormat = new AddressInfo();
        border.InnerFormat = new AddressInfo();
        border.Index = this.Borders.Add(border);
    }

    internal void WriteCell(CellFormat7 format, int index)
    {
        CellRecord4 record = new CellRecord4();
        record.Format = format;
        record.IsCellFormat = format.IsCellFormat();

        // Both -1 and 0 leave ApplyNumberFormat false, but the index is still stored, so -1 is
        // kept as -1.
        if (format.GetNumberFormatIndex() != -1 && format.GetNumberFormatIndex() != 0)
        {
            record.ApplyNumberFormat = true;
        }
        record.NumberFormatIndex = (short)format.GetNumberFormatIndex();

        if (format.GetFont() != null)
        {
            record.FontIndex = (short)format.GetFontRecord().GetIndex();
            record.ApplyFont = true;
        }

        if (format.GetFillPattern() != 0 || format.HasFill())
        {
            record.FillIndex = this.GetCellStyleIndex(format);
            record.ApplyFill = true;
        }

        // When GetBorders is non-null but HasBorder is false, GetBorderIndex returns 0, so
        // ApplyBorder is set and points at the default border.
        if (format.GetBorders() != null)
        {
            record.BorderIndex = this.GetBorderIndex(format);
            record.ApplyBorder = true;
        }

        record.PageInfo = PageRecord.ReadFrom(format);
        if (record.PageInfo != null)
        {
            record.ApplyPageInfo = true;
        }

        record.Protection = ValueConverter5.ReadProtection(format);
        if (record.Protection != null)
        {
            record.ApplyProtection = true;
        }

        record.SourceIndex = (short)index;

        // Styles go to CellRecords and are registered by source index. Hashtable.Add throws on a
        // repeated index, so each position may be written only once.
        if (!format.IsCellFormat())
        {
            int styleIndex = this.CellRecords.Add(record);
            record.Index = styleIndex;
            this.CellRecordIndexMap.Add(index, styleIndex);
            if (index == 0)
            {
                this.AddNamedEntry(format, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0), record.Index);
            }
            else if (format.GetStyleName() != null)
            {
                this.AddNamedEntry(format, format.GetStyleName(), record.Index);
            }
            return;
        }

        // A parent index of 0, or one not yet recorded as a style, leaves ParentIndex unset.
        if (format.GetParentIndex() != 0 && this.CellRecordIndexMap.ContainsKey(format.GetParentIndex()))
        {
            record.ParentIndex = NumberConverter.FromInt32((int)this.CellRecordIndexMap[format.GetParentIndex()]);
        }

        int formatIndex = this.FormatRecords.Add(record);
        record.Index = formatIndex;
        if (!this.context.UseTextKeys)
        {
            this.FormatIndexMap.Add(index, formatIndex);
        }
        else
        {
            this.FormatIndexMap.Add(index, ValueConverter4.ToText(formatIndex));
        }
    }

    internal void AddNamedEntry(CellFormat7 format, string name, int index)
    {
        FontEntry entry = new FontEntry();
        entry.Name = name;
        entry.Index = index;
        this.NamedEntries.Add(entry);
    }

    /// <summary>
    /// Searches CellStyles linearly with FormatRecord4.SameAs, so an equal fill reuses its
    /// position, including the defaults. For example, two formats with the same new fill both get
    /// 2.
    /// </summary>
    private short GetCellStyleIndex(CellFormat7 format)
    {
        if (format.GetFillPattern() == 0 && !format.HasFill())
        {
            return 0;
        }

        FormatRecord4 style = FormatRecord4.ReadFormat(format);
        for (int i = 0; i < this.CellStyles.Count; i++)
        {
            FormatRecord4 existing = (FormatRecord4)this.CellStyles[i];
            if (FormatRecord4.SameAs(style, existing))
            {
                return (short)existing.Index;
            }
        }

        int index = this.CellStyles.Add(style);
        style.Index = index;
        return (short)index;
    }

    /// <summary>
    /// Deduplicates in the same way against the Borders table, where position 0 holds the default
    /// border.
    /// </summary>
    private short GetBorderIndex(CellFormat7 format)
    {
        if (!format.HasBorder())
        {
            return 0;
        }

        BorderTableEntry border = BorderTableEntry.ReadFrom(format);
        for (int i = 0; i < this.Borders.Count; i++)
        {
            BorderTableEntry existing = (BorderTableEntry)this.Borders[i];
            if (BorderTableEntry.IsEquivalent(border, existing))
            {
                return (short)existing.Index;
            }
        }

        int index = this.Borders.Add(border);
        border.Index = index;
        return (short)index;
    }
}
