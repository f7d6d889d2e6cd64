/*
 * A formula token wraps a CellRange3 and can evaluate it to one value, expand it into row cursors,
 * or write it back as reference text. Each entry point first calls ResolveAddress to get the
 * range's key. Single-value evaluation intersects the range with a row and column. It then reads
 * one cell from the local allocator, from an entry of cell.Table, or through
 * RangeEvaluator.ExtractCellValue when the key's ColumnIndex differs from cell.FormatVersion.
 * Resolve builds cursors over the whole range and caches them per range and address through
 * cell.FindCell and cell.Register. AppendTo chooses A1 text when there is no cell or cell.IsActive
 * is set, and R1C1 text otherwise.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class AreaReferenceToken : NodeBase
{
    /// <summary>
    /// The range this token stands for; Area and Value hand it out directly, and Resolve copies it
    /// rather than changing it when the address differs.
    /// </summary>
    private CellRange3 khx;
    public AreaReferenceToken(CellRange3 range)
    {
        khx = range;
    }

    public CellRange3 Area()
    {
        return khx;
    }

    internal bool HasRowMismatch(FormulaEvaluationCell cell)
    {
        CellAddress address = ResolveAddress(cell);
        // True only for a resolved, non-null key whose ColumnIndex differs from
        // cell.FormatVersion, which is the same test EvaluateAt uses to send a read through
        // RangeEvaluator.ExtractCellValue.
        return address != null && address.ColumnIndex != cell.FormatVersion;
    }

    public override SlotKind DataType()
    {
        return SlotKind.apfl;
    }

    public override object Value()
    {
        return khx;
    }

    public override OperandKind GetMode(FormulaEvaluationCell cell)
    {
        // Resolve treats kind 0 as a request for a plain RangeCursor over the range, so this mode
        // selects that path.
        return 0;
    }

    public override byte TokenCode()
    {
        return 255;
    }

    public override Cell Parent()
    {
        return khy;
    }

    public override bool SetParent(Cell parent)
    {
        khy = parent;
        return true;
    }

    public override IRangeFormatter __nef2d127de37b942baad06145(FormulaEvaluationCell cell)
    {
        CellAddress address = ResolveAddress(cell);
        // A key whose RowIndex and SheetIndex differ spans more than one cell.Table entry, and no
        // single value can be taken from it, so it yields ErrorToken.rtn.
        if (address != null && address.RowIndex != address.SheetIndex)
        {
            return ErrorToken.rtn;
        }
        // With no khy, the range is intersected with the evaluating cell's own Row and Column.
        if (khy == null)
        {
            return IntersectAndEvaluate(cell, address, cell.Row, (int)cell.Column, true);
        }
        if (!khy.Commit(cell))
        {
            return khy.CreateEmptyValue(cell);
        }
        // When there is no key and khy's document is not cell.Range, an address is built from
        // jxq() with the same value at both ends, so the read targets khy's document.
        if (address == null && (object)khy.Context().Document() != (object)cell.Range)
        {
            int leftReferenceChar = khy.Context().Document().jxq();
            address = cell.MakeAddress(leftReferenceChar, leftReferenceChar);
        }
        IRangeFormatter returnValue = IntersectAndEvaluate(cell, address, khy.Row(), khy.Column(), true);
        // khy is null while WriteValue runs, so any call back into this token during the write
        // takes the khy == null path; it is restored before returning.
        Cell parent = khy;
        khy = null;
        parent.WriteValue(returnValue, cell, true);
        khy = parent;
        return returnValue;
    }

    public override IRangeFormatter EvaluateOffset(int rowOffset, int columnOffset, FormulaEvaluationCell cell)
    {
        // Offsets are added to the range's top-left corner without checking them against the
        // range: offsets (1, 0) on a range starting at row 3, column 2 read row 4, column 2.
        return EvaluateAt(cell, ResolveAddress(cell), khx.FirstRow() + rowOffset,
               khx.FirstColumn() + columnOffset, false);
    }

    /// <summary>
    /// Implements implicit intersection: a single cell is always used, and a single row needs the
    /// column inside FirstColumn..LastColumn. Any other range needs the row inside
    /// FirstRow..LastRow and then a fixed or in-range column. For rows 5-9 in column 2, evaluating
    /// from row 7, column 10 reads row 7, column 2, while row 12 yields ErrorToken.rto.
    /// </summary>
    private IRangeFormatter IntersectAndEvaluate(FormulaEvaluationCell cell, CellAddress address, int row, int column,
                                                 bool resolveFormulas)
    {
        if (khx.FirstRow() == khx.LastRow())
        {
            if (khx.FirstColumn() == khx.LastColumn())
            {
                row = khx.FirstRow();
                column = khx.FirstColumn();
            }
            else
            {
                if (khx.FirstColumn() > column || khx.LastColumn() < column)
                    return ErrorToken.rto;
                row = khx.FirstRow();
            }
        }
        else
        {
            if (khx.FirstRow() > row || khx.LastRow() < row)
                return ErrorToken.rto;
            if (khx.FirstColumn() == khx.LastColumn())
            {
                column = khx.FirstColumn();
            }
            else if (khx.FirstColumn() > column || khx.LastColumn() < column)
                return ErrorToken.rto;
        }
        return EvaluateAt(cell, address, row, column, resolveFormulas);
    }

    private IRangeFormatter EvaluateAt(FormulaEvaluationCell cell, CellAddress address, int row, int column,
                                       bool resolveFormulas)
    {
        Cell target;
        // With no key the cell comes from cell.Range's allocator. resolveFormulas chooses between
        // ResolveCell and FormulaHelpers.ResolveSource.
        if (address == null)
        {
            target = cell.Range.jvi().GetCellOrCreate(row, column);
            if (resolveFormulas)
                return ResolveCell(target, cell);
            return FormulaHelpers.ResolveSource(target, cell);
        }

        // Keys whose ColumnIndex differs from FormatVersion are read by index from cell.Table
        // rather than through an allocator.
        if (address.ColumnIndex != cell.FormatVersion)
            return FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)address.ColumnIndex, (int)address.RowIndex, row, column), cell);
        // Guards the rgm lookup below; RowIndex at or beyond Table.Count gives ErrorToken.rtn.
        if (address.RowIndex >= cell.Table.Count)
            return ErrorToken.rtn;

        target = cell.Table.rgm((int)address.RowIndex).jvi().GetCellOrCreate(row, column);
        if (resolveFormulas)
            return ResolveCell(target, cell);
        return FormulaHelpers.ResolveSource(target, cell);
    }

    private IRangeFormatter ResolveCell(Cell target, FormulaEvaluationCell cell)
    {
        // A record target gets FormulaHelpers.ApplyContext only when the evaluating cell is
        // enabled and target.Commit succeeds; its empty value is returned either way.
        if (target == null)
            return null;
        if (target.IsRecord() && cell.IsEnabled && target.Commit(cell))
            FormulaHelpers.ApplyContext(target, cell);
        return target.CreateEmptyValue(cell);
    }

    private CellAddress ResolveAddress(FormulaEvaluationCell cell)
    {
        CellAddress address = khx.Key();
        // A key with both RowIndex and SheetIndex at 65534 whose rgg().ahio(ColumnIndex) entry
        // reports anlv is dropped to null, so callers use the local cell.Range path.
        if (address != null && address.RowIndex == 65534 && address.SheetIndex == 65534 &&
            cell.Table.rgg().ahio((int)address.ColumnIndex).alpz() == RecordKind2.anlv)
        {
            address = null;
        }
        return address;
    }

    internal bool IsBeyondSheet(CellAddress address, FormulaEvaluationCell cell)
    {
        // Only keys matching FormatVersion are checked, and only RowIndex is compared with
        // Table.Count, not SheetIndex.
        if (address != null && address.ColumnIndex == cell.FormatVersion &&
            address.RowIndex >= cell.Table.Count)
            return true;
        return false;
    }

    public override IRangeFormatter Bind(FormulaEvaluationCell cell)
    {
        if (IsBeyondSheet(ResolveAddress(cell), cell))
            return ErrorToken.rtn;
        return this;
    }

    public override IRowCollection Resolve(FormulaEvaluationCell cell, OperandKind kind)
    {
        CellAddress address = ResolveAddress(cell);
        if (IsBeyondSheet(address, cell))
        {
            return new EmptyCursor(ErrorToken.rtn);
        }

        // If ResolveAddress replaced the key, a copy of the range gets the new key so khx itself
        // keeps its original key.
        if (kind == 0)
        {
            CellRange3 range = khx;
            if ((object)address != (object)khx.Key())
            {
                range = new CellRange3(khx);
                range.Key(address);
            }
            return new RangeCursor(range);
        }

        IRangeFormatter rs;
        // A single-cell range is read immediately and wrapped in an EmptyCursor, bypassing the
        // FindCell cache.
        if (khx.IsSingleCell)
        {
            if (address == null || (object)address == (object)cell.Address)
            {
                rs = FormulaHelpers.ResolveSource(cell.Range.jvi().GetCellOrCreate(khx.FirstRow(), khx.FirstColumn()), cell);
            }
            else if (address.ColumnIndex != cell.FormatVersion)
            {
                rs = FormulaHelpers.WrapValue(RangeEvaluator.ExtractCellValue(cell.Table, (int)address.ColumnIndex, (int)address.RowIndex,
                                                                             khx.FirstRow(), khx.FirstColumn()), cell);
            }
            else
            {
                rs = FormulaHelpers.ResolveSource(cell.Table.rgm((int)address.RowIndex).jvi().GetCellOrCreate(khx.FirstRow(), khx.FirstColumn()), cell);
            }
            return new EmptyCursor(rs, SlotKind.apfl);
        }

        if (address == null)
        {
            // A missing key falls back to cell.Address, which the cache lookup and the identity
            // tests below then use.
            address = cell.Address;
        }

        // Cached cursors are keyed by both the range and the address.
        IRowCollection retValue = cell.FindCell(khx, address);
        if (retValue != null)
        {
            return retValue;
        }

        if ((object)address == (object)cell.Address)
        {
            retValue = CreateCursor(cell, cell.Range.jvi());
            cell.Register(khx, address, retValue);
            return retValue;
        }

        if (address.ColumnIndex != cell.FormatVersion)
        {
            // Keys with a different ColumnIndex get a LinearRegion, and null is registered in the
            // cache rather than the region.
            retValue = new LinearRegion(cell, khx);
            cell.Register(khx, address, null);
            return retValue;
        }

        WorkbookContext linkList = cell.Table;
        // One entry gets one cursor. A span builds one cursor per index, inclusive, combined into
        // a CompositeNode of the range's size: RowIndex 1 and SheetIndex 3 give three cursors, for
        // entries 1, 2 and 3.
        if (address.RowIndex == address.SheetIndex)
        {
            retValue = CreateCursor(cell, linkList.rgm((int)address.RowIndex).jvi());
        }
        else
        {
            IRowCollection[] cursors = new IRowCollection[address.SheetIndex - address.RowIndex + 1];
            for (int i = 0; i < cursors.Length; i++)
            {
                cursors[i] = CreateCursor(cell, linkList.rgm((int)address.RowIndex + i).jvi());
            }
            retValue = new CompositeNode(cursors, khx.RowCount, khx.ColumnCount);
        }
        cell.Register(khx, address, retValue);
        return retValue;
    }

    private IRowCollection CreateCursor(FormulaEvaluationCell cell, Allocator allocator)
    {
        Track track = null;

        // A single-row range uses the allocator's row handle. A missing row yields an ArrayView
        // one row high and ColumnCount wide with no data. Taller ranges get a RangeCursor2 over
        // the full rectangle.
        if (khx.RowCount == 1)
        {
            track = allocator.GetRowHandle(khx.FirstRow());
            if (track == null)
                return new ArrayView(null, false, 0, khx.ColumnCount, 0, 1, SlotKind.apfl);
            return new ItemRangeCursor(cell, track, khx.FirstColumn(), khx.LastColumn());
        }
        else
        {
            return
                new RangeCursor2(cell, allocator,
                              khx.FirstRow(), khx.FirstColumn(),
                              khx.LastRow(), khx.LastColumn());
        }
    }

    public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell)
    {
        // key is passed to RecordTableEnumerator.b to produce the text placed between the two ends
        // of an R1C1 reference.
        int key = 2;
        // The key is written first and followed by '!'. Without a cell it is formatted by
        // AppendRange, with one by AppendReferenceToken.
        if (khx.Key() != null)
        {
            if (cell == null)
                ReferenceFormatter.AppendRange(khx.Key(), builder);
            else
                ReferenceFormatter.AppendReferenceToken(cell, khx.Key(), builder);
            builder.Append('!');
        }

        // Whole-row form applies when the range runs from column 0 to cell.MaxColumns and Enabled
        // equals Locked. Only rows are written, 1-based, so rows 0-4 print as 1:5, with '$' added
        // where IsVisible or Selected is set.
        if (cell != null && khx.FirstColumn() == 0 && khx.Enabled() == khx.Locked() &&
            khx.LastColumn() == cell.MaxColumns)
        {
            if (cell.IsActive)
            {
                if (khx.IsVisible())
                {
                    builder.Append('$');
                }
                builder.Append(khx.FirstRow() + 1);
                builder.Append(':');
                if (khx.Selected())
                {
                    builder.Append('$');
                }
                builder.Append(khx.LastRow() + 1);
            }
            else
            {
                // In R1C1 text a flagged row is written as an absolute 1-based number and an
                // unflagged one as a bracketed offset from cell.Row. FirstRow 9 seen from row 7
                // prints R[2].
                builder.Append('R');
                if (khx.IsVisible())
                {
                    builder.Append(khx.FirstRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.FirstRow() - cell.Row);
                    builder.Append(']');
                }
                builder.Append(RecordTableEnumerator.b("", key));
                if (khx.Selected())
                {
                    builder.Append(khx.LastRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.LastRow() - cell.Row);
                    builder.Append(']');
                }
            }
            return;
        }

        // Whole-column form applies when the range runs from row 0 to cell.MaxRows and IsVisible
        // equals Selected. Columns are written as letters in A1 form, with Enabled and Locked
        // controlling '$'.
        if (cell != null && khx.FirstRow() == 0 && khx.IsVisible() == khx.Selected() &&
            khx.LastRow() == cell.MaxRows)
        {
            if (cell.IsActive)
            {
                if (khx.Enabled())
                {
                    builder.Append('$');
                }
                builder.Append(FormatDetector.ColumnNumberToLetters(khx.FirstColumn()));
                builder.Append(':');
                if (khx.Locked())
                {
                    builder.Append('$');
                }
                builder.Append(FormatDetector.ColumnNumberToLetters(khx.LastColumn()));
            }
            else
            {
                builder.Append('C');
                if (khx.Enabled())
                {
                    builder.Append(khx.FirstColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.FirstColumn() - cell.Column);
                    builder.Append(']');
                }
                builder.Append(RecordTableEnumerator.b("", key));
                if (khx.Locked())
                {
                    builder.Append(khx.LastColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.LastColumn() - cell.Column);
                    builder.Append(']');
                }
            }
            return;
        }

        // A1 form is also used when cell is null, because the R1C1 branch below needs cell.Row and
        // cell.Column for offsets.
        if (cell == null || cell.IsActive)
        {
            if (khx.Enabled())
            {
                builder.Append('$');
            }
            builder.Append(FormatDetector.ColumnNumberToLetters(khx.FirstColumn()));
            if (khx.IsVisible())
            {
                builder.Append('$');
            }
            builder.Append(khx.FirstRow() + 1);
            // The second half is written only for a Reversed range or one covering more than one
            // cell, so a plain single cell prints as just, for example, B3.
            if (khx.Reversed || khx.FirstRow() != khx.LastRow() || khx.FirstColumn() != khx.LastColumn())
            {
                builder.Append(':');
                if (khx.Locked())
                {
                    builder.Append('$');
                }
                builder.Append(FormatDetector.ColumnNumberToLetters(khx.LastColumn()));
                if (khx.Selected())
                {
                    builder.Append('$');
                }
                builder.Append(khx.LastRow() + 1);
            }
        }
        else
        {
            builder.Append('R');
            if (khx.IsVisible())
            {
                builder.Append(khx.FirstRow() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(khx.FirstRow() - cell.Row);
                builder.Append(']');
            }
            builder.Append('C');
            if (khx.Enabled())
            {
                builder.Append(khx.FirstColumn() + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(khx.FirstColumn() - cell.Column);
                builder.Append(']');
            }
            // Same rule as the A1 branch: a single, non-reversed cell ends after its first R and C
            // parts.
            if (khx.Reversed || khx.FirstRow() != khx.LastRow() || khx.FirstColumn() != khx.LastColumn())
            {
                builder.Append(RecordTableEnumerator.b("", key));
                if (khx.Selected())
                {
                    builder.Append(khx.LastRow() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.LastRow() - cell.Row);
                    builder.Append(']');
                }
                builder.Append('C');
                if (khx.Locked())
                {
                    builder.Append(khx.LastColumn() + 1);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(khx.LastColumn() - cell.Column);
                    builder.Append(']');
                }
            }
        }
    }
}
