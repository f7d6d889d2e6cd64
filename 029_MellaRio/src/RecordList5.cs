/*
 * Keeps an ordered list of CellEntry objects for one SheetContext and builds them from formula
 * text. ParseRows, which ParseTrimmed calls after converting R1C1 text to A1, parses the text with
 * WriterFactory.Create. It then appends one entry for a single value, or one entry per row or
 * column of a referenced range. New entries from those paths go through AddEntry, whose chart-type
 * defaults depend on how many entries already exist, so their order of arrival matters.
 * ParseRecords does not add entries: it rewrites the input of entries already present, starting at
 * an index. The remaining members reorder, remove, copy and read or write text directly through
 * InnerList.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordList5 : CollectionBase
{
    /// <summary>
    /// The SheetContext supplies the chart type (puf), the shared records reached through prp.krn,
    /// and the workbook used by every parse.
    /// </summary>
    private SheetContext context;

    internal RecordList5(SheetContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Calls context.ptj() on each read without caching the result; it is passed to
    /// WriterFactory.Create together with Factory.
    /// </summary>
    internal Worksheet2 Context
    {
        get { return context.ptj(); }
    }

    internal WorkbookContext Factory
    {
        get { return context.Workbook; }
    }

    /// <summary>
    /// A bad index throws ArgumentOutOfRangeException from the underlying ArrayList.
    /// </summary>
    public CellEntry this[int index]
    {
        get { return (CellEntry)InnerList[index]; }
    }

    // The entry at an index under the names the sheet, chart and XML writer code gives it.
    internal CellEntry GetAt(int index) { return this[index]; }
    internal CellEntry GetRecord(int index) { return this[index]; }
    internal CellEntry Get(int index) { return this[index]; }
    internal CellEntry GetItem(int index) { return this[index]; }
    internal CellEntry ItemAt(int index) { return this[index]; }
    internal CellEntry RecordAt(int index) { return this[index]; }
    internal CellEntry aicp(int index) { return this[index]; }

    /// <summary>
    /// Works on InnerList, so CollectionBase's OnRemove and OnRemoveComplete hooks are not raised.
    /// </summary>
    public void RemoveRecordAt(int index)
    {
        InnerList.RemoveAt(index);
    }

    internal void RemoveRange(int index, int count)
    {
        InnerList.RemoveRange(index, count);
    }

    /// <summary>
    /// Returns the LowerBoundText of the first entry that is not wrapped, or an empty string when
    /// the list is empty or every entry is wrapped.
    /// </summary>
    public string Text
    {
        get
        {
            foreach (CellEntry entry in this)
            {
                if (!entry.IsWrapped)
                {
                    return entry.LowerBoundText;
                }
            }
            return "";
        }
    }

    /// <summary>
    /// Writes the trimmed value to every non-wrapped entry, not just the first one that Text reads.
    /// A null value throws on Trim.
    /// </summary>
    public void ApplyText(string value)
    {
        string trimmed = value.Trim();
        foreach (CellEntry entry in this)
        {
            if (!entry.IsWrapped)
            {
                entry.LowerBoundText = trimmed;
            }
        }
    }

    /// <summary>
    /// Reads like Text but from the first wrapped entry, so Text and Caption come from two disjoint
    /// sets of entries.
    /// </summary>
    public string Caption
    {
        get
        {
            foreach (CellEntry entry in this)
            {
                if (entry.IsWrapped)
                {
                    return entry.LowerBoundText;
                }
            }
            return "";
        }
    }

    public void ApplyCaption(string value)
    {
        string trimmed = value.Trim();
        foreach (CellEntry entry in this)
        {
            if (entry.IsWrapped)
            {
                entry.LowerBoundText = trimmed;
            }
        }
    }

    /// <summary>
    /// Runs before the entry is added, so InnerList.Count is the index the new entry will get. For
    /// StockVolumeHighLowClose, the first entry uses krn(0) with RowIndex 3. The second and third
    /// use krn(1) with RowIndex 0 and 1. The fourth also uses krn(1), turns bold and black, and
    /// gets RowIndex 2. Later entries get only the hidden MinBound and no alignment.
    /// </summary>
    private void ApplyChartTypeDefaults(CellEntry entry)
    {
        switch (context.puf())
        {
            case FunctionId.StockHighLowClose:
                entry.MinBound.SetVisible(false);
                // Only the third entry of a high-low-close chart gets bold black styling.
                if (InnerList.Count == 2)
                {
                    entry.HorizontalAlign = FontWeight.Bold;
                    entry.BackColor = Color.Black;
                    entry.ForeColor = Color.Black;
                }
                break;
            case FunctionId.StockOpenHighLowClose:
                entry.MinBound.SetVisible(false);
                break;
            case FunctionId.StockVolumeHighLowClose:
                entry.MinBound.SetVisible(false);
                entry.HorizontalAlign = FontWeight.None;
                if (InnerList.Count == 0)
                {
                    entry.SetCurrentRecord(context.prp.krn(0));
                    entry.RowIndex = 3;
                }
                else if (InnerList.Count < 3)
                {
                    entry.SetCurrentRecord(context.prp.krn(1));
                    entry.RowIndex = InnerList.Count - 1;
                }
                else if (InnerList.Count == 3)
                {
                    entry.SetCurrentRecord(context.prp.krn(1));
                    entry.HorizontalAlign = FontWeight.Bold;
                    entry.BackColor = Color.Black;
                    entry.ForeColor = Color.Black;
                    entry.RowIndex = InnerList.Count - 1;
                }
                break;
            case FunctionId.StockVolumeOpenHighLowClose:
                // For StockVolumeOpenHighLowClose, the first entry uses krn(0) with RowIndex 4,
                // the next four use krn(1) with RowIndex 0 to 3, and the sixth onward are left
                // untouched.
                if (InnerList.Count == 0)
                {
                    entry.SetCurrentRecord(context.prp.krn(0));
                    entry.RowIndex = 4;
                }
                else if (InnerList.Count < 5)
                {
                    entry.MinBound.SetVisible(false);
                    entry.HorizontalAlign = FontWeight.None;
                    entry.SetCurrentRecord(context.prp.krn(1));
                    entry.FontIndex = 100;
                    entry.RowIndex = InnerList.Count - 1;
                }
                break;
        }
    }

    /// <summary>
    /// The chart-type defaults are applied first; afterwards, an entry whose ValueKind is Line is
    /// also marked as a merge target.
    /// </summary>
    private void PrepareEntry(CellEntry entry)
    {
        ApplyChartTypeDefaults(entry);
        if (entry.ValueKind() == FunctionId.Line)
        {
            entry.SetMergeTarget(true);
        }
    }

    private void AddEntry(CellEntry entry)
    {
        PrepareEntry(entry);
        InnerList.Add(entry);
    }

    /// <summary>
    /// Both items are read before either slot is written, so equal indices leave the list
    /// unchanged.
    /// </summary>
    public void SwapRecords(int first, int second)
    {
        object secondItem = InnerList[second];
        object firstItem = InnerList[first];
        InnerList[second] = firstItem;
        InnerList[first] = secondItem;
    }

    /// <summary>
    /// This suits a target at or before the source, because the insert shifts the original one
    /// place right. Example: with [A,B,C,D], from 2 to 0 gives [C,A,B,C,D], and removing index 3
    /// gives [C,A,B,D].
    /// </summary>
    internal void MoveRecord(int from, int to)
    {
        object item = InnerList[from];
        InnerList.Insert(to, item);
        InnerList.RemoveAt(from + 1);
    }

    /// <summary>
    /// This suits a target after the source, because the original stays at from. Example: with
    /// [A,B,C,D], from 0 to 3 gives [A,B,C,A,D], and removing index 0 gives [B,C,A,D], so A lands
    /// at index 2.
    /// </summary>
    internal void ReorderRecord(int from, int to)
    {
        object item = InnerList[from];
        InnerList.Insert(to, item);
        InnerList.RemoveAt(from);
    }

    /// <summary>
    /// An index at or past Count appends instead of throwing. Unlike AddEntry, neither this method
    /// nor Include applies chart-type defaults.
    /// </summary>
    internal void InsertRecord(int index, CellEntry entry)
    {
        if (index >= Count)
        {
            InnerList.Add(entry);
            return;
        }
        InnerList.Insert(index, entry);
    }

    internal void Include(CellEntry entry)
    {
        InnerList.Add(entry);
    }

    /// <summary>
    /// Overwrites the input of existing entries from index onward, one value per entry. It never
    /// adds entries and stops silently when the list runs out, so an index at or past Count does
    /// nothing.
    /// </summary>
    internal void ParseRecords(int index, string text)
    {
        if (index >= Count)
        {
            return;
        }
        text = text.Trim();
        FormulaBase formula = WriterFactory.Create(Factory, Context, text);
        switch (formula.ResultKind)
        {
            case ValueKind4.Values:
            case ValueKind4.Array:
            {
                ArrayList values = formula.Tokens;
                if (values == null || values.Count == 0)
                {
                    return;
                }
                // The index advances with each value and is checked against Count on every pass,
                // so extra tokens are dropped.
                for (int i = 0; index < Count && i < values.Count; i++)
                {
                    this[index++].ParseCellInput(values[i].ToString());
                }
                break;
            }
            case ValueKind4.Constant:
                // A constant fills only the entry at index.
                this[index].CellValue(formula.Data);
                break;
            case ValueKind4.Reference:
            {
                // FormulaBase's 12th and 13th members hold the first column and the last row (bodies: ParsedFormula.StartColumn/FirstColumn, FormulaBuilder.ReadFirstColumn/ReadFirstRow).
                int firstRow = formula.FirstRow;
                // The properties are read into these locals in this crossed order; the loops below
                // use the locals.
                int firstColumn = formula.LastRow;
                int lastRow = formula.FirstColumn;
                int lastColumn = formula.LastColumn;
                // A single-row reference spreads across its columns, and any other reference runs
                // down its rows from firstColumn. Either way each entry receives a prefixed cell
                // address.
                if (firstRow == lastRow)
                {
                    for (int column = firstColumn; column <= lastColumn && index < Count; column++)
                    {
                        this[index++].ParseCellInput(string.Concat(RecordTableEnumerator.b("", 19), FormatDetector.FormatCellAddress(firstRow, column)));
                    }
                }
                else
                {
                    for (int row = firstRow; row <= lastRow && index < Count; row++)
                    {
                        this[index++].ParseCellInput(string.Concat(RecordTableEnumerator.b("", 19), FormatDetector.FormatCellAddress(row, firstColumn)));
                    }
                }
                break;
            }
            case ValueKind4.NamedRange:
            {
                CellRange6 range = formula.Range;
                if (range == null)
                {
                    return;
                }
                RangeBounds bounds = range.Bounds;
                int firstX = bounds.FirstX;
                int firstY = bounds.FirstY;
                int lastX = bounds.LastX;
                int lastY = bounds.LastY;
                // FormatCellAddress takes the row first here as elsewhere, so X is the row. A
                // one-row range walks Y across columns, and otherwise X walks down rows in column
                // firstY.
                if (firstX == lastX)
                {
                    for (int y = firstY; y <= lastY && index < Count; y++)
                    {
                        this[index++].ParseCellInput(string.Concat(RecordTableEnumerator.b("", 19), FormatDetector.FormatCellAddress(firstX, y)));
                    }
                }
                else
                {
                    for (int x = firstX; x <= lastX && index < Count; x++)
                    {
                        this[index++].ParseCellInput(string.Concat(RecordTableEnumerator.b("", 19), FormatDetector.FormatCellAddress(x, firstY)));
                    }
                }
                break;
            }
            case ValueKind4.List:
            {
                // Parts are split on commas without regard to quoting. After trimming, a leading
                // '=' is removed from the first part only, because only the start of the formula
                // carries it.
                string[] parts = text.Split(new char[] { ',' });
                for (int i = 0; i < parts.Length; i++)
                {
                    parts[i] = parts[i].Trim();
                }
                if (parts.Length > 0 && parts[0][0] == '=')
                {
                    parts[0] = parts[0].Substring(1);
                }
                for (int i = 0; i < parts.Length && index < Count; i++)
                {
                    this[index++].ParseCellInput(string.Concat(RecordTableEnumerator.b("", 19), parts[i]));
                }
                break;
            }
        }
    }

    public int ParseTrimmed(string text, bool byColumns)
    {
        text = StringSplitter.ConvertR1C1ToA1(text, 0, 0);
        return ParseRows(text, byColumns);
    }

    /// <summary>
    /// Returns the index at which the new entries start, which is the Count before parsing, or -1
    /// for null text.
    /// </summary>
    public int ParseRows(string text, bool byColumns)
    {
        if (text == null)
        {
            return -1;
        }
        text = text.Trim();
        FormulaBase formula = WriterFactory.Create(Factory, Context, text);
        int start = Count;
        CellEntry entry;
        switch (formula.ResultKind)
        {
            case ValueKind4.Values:
            case ValueKind4.Array:
            case ValueKind4.Constant:
            case ValueKind4.List:
                // Any non-range result becomes one entry whose formula text is the whole trimmed
                // input.
                entry = new CellEntry(Factory, this, Count);
                entry.FormulaText = text;
                entry.ResetRecord(context.puf());
                AddEntry(entry);
                break;
            case ValueKind4.Reference:
            {
                string sheetName = "";
                int unused = 0;
                int sheetIndex = 0;
                // Only the second out value, the sheet index, is used. A sheet other than
                // Context.Count() gets its name prefixed; if the index matches and that sheet is a
                // chart, parsing is rejected.
                formula.GetBounds(out unused, out sheetIndex);
                if (sheetIndex != Context.Count())
                {
                    sheetName = Factory.rgm(sheetIndex).SheetName();
                }
                else if (Factory.rgm(Context.Count()).PrintMode() == BoundSheetType.Chart)
                {
                    throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 17));
                }
                // Arguments follow the same crossed order as in ParseRecords: LastRow fills the
                // firstColumn parameter and FirstColumn fills lastRow.
                AddRangeEntries(byColumns, sheetName, formula.FirstRow, formula.LastRow, formula.FirstColumn, formula.LastColumn, false);
                break;
            }
            case ValueKind4.NamedRange:
            {
                CellRange6 range = formula.Range;
                if (range != null)
                {
                    // When the range is one cell deep in the chosen direction, it becomes a single
                    // entry holding the parsed formula, and the method returns at once.
                    int extent = byColumns ? range.Height() : range.Width();
                    if (extent == 1)
                    {
                        entry = new CellEntry(Factory, this, Count);
                        entry.SetFormula(formula);
                        entry.ResetRecord(context.puf());
                        AddEntry(entry);
                        return start;
                    }
                    RangeBounds bounds = range.Bounds;
                    AddRangeEntries(byColumns, range.SheetData().SheetName(), bounds.FirstX, bounds.FirstY, bounds.LastX, bounds.LastY, false);
                }
                break;
            }
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 17));
        }
        // The check runs after the entries are added, so on this exception the new entries remain
        // in the list.
        if (Count >= 256)
        {
            throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.b("", 17));
        }
        return start;
    }

    internal int CheckFlags(string text, bool first, bool second, bool third, bool fourth, bool fifth)
    {
        return 0;
    }

    /// <summary>
    /// Builds one entry per column (byColumns) or per row, each with formula text sheet prefix +
    /// start address + separator + end address. Example: rows 0 to 4 and columns 1 to 2 by columns
    /// give two entries, each spanning rows 0 to 4 in its own column.
    /// </summary>
    private void AddRangeEntries(bool byColumns, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn, bool reserved)
    {
        if (sheetName != "")
        {
            // Names that pass IsValidNamedRange are enclosed in the delimiter string on both
            // sides; every non-empty name then gets the same string appended.
            if (SpreadsheetUtilities.IsValidNamedRange(sheetName))
            {
                sheetName = RecordTableEnumerator.b("", 6) + sheetName + RecordTableEnumerator.b("", 6);
            }
            sheetName += RecordTableEnumerator.b("", 6);
        }
        if (byColumns)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                string startAddress = FormatDetector.FormatCellAddress(firstRow, column);
                string endAddress = FormatDetector.FormatCellAddress(lastRow, column);
                // The entry is created with the current Count as its position, which matches the
                // index it takes when added.
                CellEntry entry = new CellEntry(Factory, this, Count);
                entry.FormulaText = sheetName + startAddress + RecordTableEnumerator.b("", 6) + endAddress;
                entry.ResetRecord(context.puf());
                // Past 65535 entries, the loop keeps building entries but discards them.
                if (Count < 65535)
                {
                    AddEntry(entry);
                }
            }
        }
        else
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                string startAddress = FormatDetector.FormatCellAddress(row, firstColumn);
                string endAddress = FormatDetector.FormatCellAddress(row, lastColumn);
                CellEntry entry = new CellEntry(Factory, this, Count);
                entry.FormulaText = sheetName + startAddress + RecordTableEnumerator.b("", 6) + endAddress;
                entry.ResetRecord(context.puf());
                if (Count < 65535)
                {
                    AddEntry(entry);
                }
            }
        }
    }

    /// <summary>
    /// Appends a new entry for each source entry and fills it with CellEntry.CopyFrom. Positions
    /// continue from this list's Count, and the entries are added without chart-type defaults.
    /// </summary>
    internal void CopyFrom(RecordList5 source, PropertyBag properties)
    {
        for (int i = 0; i < source.InnerList.Count; i++)
        {
            CellEntry original = (CellEntry)source.InnerList[i];
            CellEntry copy = new CellEntry(Factory, this, Count);
            copy.CopyFrom(original, properties);
            InnerList.Add(copy);
        }
    }

    /// <summary>
    /// The getter reads krn(0).Printable. The setter writes it for any pie-family chart type, and
    /// otherwise only when the list holds exactly one entry; with any other count the value is
    /// ignored.
    /// </summary>
    public bool IsLocked
    {
        get { return context.prp.krn(0).Printable(); }
        set
        {
            switch (context.puf())
            {
                case FunctionId.Pie:
                case FunctionId.Pie3D:
                case FunctionId.PieOfPie:
                case FunctionId.PieExploded:
                case FunctionId.Pie3DExploded:
                case FunctionId.BarOfPie:
                    context.prp.krn(0).Printable(value);
                    return;
            }
            if (Count == 1)
            {
                context.prp.krn(0).Printable(value);
            }
        }
    }

    internal SheetContext Host
    {
        get { return context; }
    }

    /// <summary>
    /// Counts entries whose current record's Enabled() equals the flag; with an empty list the
    /// result is 0.
    /// </summary>
    internal int CountMatching(bool enabled)
    {
        int count = 0;
        foreach (CellEntry entry in this)
        {
            if (entry.CurrentRecord().Enabled() == enabled)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Acts only on entries whose current record is the same object as options. Such an entry gets
    /// format copied into its merge region only when PeekMergeRegion shows it has none yet, so
    /// existing regions stay as they are.
    /// </summary>
    internal void VisitMatching(ChartOptions options, CellFormat3 format)
    {
        foreach (CellEntry entry in this)
        {
            if (!object.ReferenceEquals(entry.CurrentRecord, options))
            {
                continue;
            }
            if (entry.PeekMergeRegion() == null)
            {
                entry.MergeRegion().CopyFrom(format);
            }
        }
    }
}
