using System;
using System.Security.Permissions;

internal partial class Cell
{
    private CellFormat7 ResolveRecord(CellFormat7 format, bool copyOnWrite)
    {
        if (this.rowIndex != 0 && (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Top).ayeb() == 0))
        {
            Track above = this.context.Cells().FindOrInsertBlock(this.rowIndex - 1, true, false);
            if (above != null && !above.IsSelected())
            {
                Cell aboveCell = above.FindEventAtOrAfter(this.columnIndex);
                if (aboveCell != null)
                {
                    CellFormat7 aboveFormat = aboveCell.GetRecord2();
                    if (aboveFormat.Annotation() != null && aboveFormat.Annotation2().ysb(BorderEdge.Bottom).ayeb() != 0)
                    {
                        if (copyOnWrite)
                        {
                            format = new CellFormat7(format.Workbook());
                            copyOnWrite = false;
                        }
                        format.Annotation2().ysb(BorderEdge.Top).aydz(aboveFormat.Annotation2().ysb(BorderEdge.Bottom).ayeb());
                        format.Annotation2().ysb(BorderEdge.Top).aydw.fqf(aboveFormat.Annotation2().ysb(BorderEdge.Bottom).aydw);
                    }
                }
            }
        }
        if (this.rowIndex != 1048575 && (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Bottom).ayeb() == 0))
        {
            Track below = this.context.Cells().FindOrInsertBlock(this.rowIndex + 1, true, false);
            if (below != null && !below.IsSelected())
            {
                Cell belowCell = below.FindEventAtOrAfter(this.columnIndex);
                if (belowCell != null)
                {
                    CellFormat7 belowFormat = belowCell.GetRecord2();
                    if (belowFormat.Annotation() != null && belowFormat.Annotation2().ysb(BorderEdge.Top).ayeb() != 0)
                    {
                        if (copyOnWrite)
                        {
                            format = new CellFormat7(format.Workbook());
                            copyOnWrite = false;
                        }
                        format.Annotation2().ysb(BorderEdge.Bottom).aydz(belowFormat.Annotation2().ysb(BorderEdge.Top).ayeb());
                        format.Annotation2().ysb(BorderEdge.Bottom).aydw.fqf(belowFormat.Annotation2().ysb(BorderEdge.Top).aydw);
                    }
                }
            }
        }
        Track row = null;
        int position = -1;
        if (this.columnIndex != 0 && (format.Annotation() == null || format.Annotation2().ysb(BorderEdge.Left).ayeb() == 0))
        {
            row = this.context.Cells().FindOrInsertBlock(this.rowIndex, true, false);
            if (row == null)
            {
                position = 0;
            }
            else
            {
                position = row.BinarySearchEvent(this.columnIndex, 0, row.Count() - 1);
                if (position > 0)
                {
                    Cell leftCell = row.GetEvent(position - 1);
                    if (leftCell.columnIndex == this.columnIndex - 1)
                    {
                        CellFormat7 leftFormat = leftCell.GetRecord2();
                        if (leftFormat.Annotation() != null && leftFormat.Annotation2().ysb(BorderEdge.Right).ayeb() != 0)
                        {
                            if (copyOnWrite)
                            {
                                format = new CellFormat7(format.Workbook());
                                copyOnWrite = false;
                            }
                            format.Annotation2().ysb(BorderEdge.Left).aydz(leftFormat.Annotation2().ysb(BorderEdge.Right).ayeb());
                            format.Annotation2().ysb(BorderEdge.Left).aydw.fqf(leftFormat.Annotation2().ysb(BorderEdge.Right).aydw);
                        }
                    }
                }
            }
        }
        if (this.columnIndex == 16383) return format;
        if (format.Annotation() != null && format.Annotation2().ysb(BorderEdge.Right).ayeb() != 0) return format;
        Cell rightCell = null;
        if (row != null)
        {
            if (position >= 0)
            {
                position++;
                if (position < row.Count())
                {
                    rightCell = row.GetEvent(position);
                    if (rightCell.columnIndex != this.columnIndex + 1) rightCell = null;
                }
            }
            else
            {
                position = row.BinarySearchEvent(this.columnIndex + 1, 0, row.Count() - 1);
                if (position >= 0) rightCell = row.GetEvent(position);
            }
        }
        else if (position < 0)
        {
            row = this.context.Cells().FindOrInsertBlock(this.rowIndex, true, false);
            if (row != null)
            {
                position = row.BinarySearchEvent(this.columnIndex + 1, 0, row.Count() - 1);
                if (position >= 0) rightCell = row.GetEvent(position);
            }
        }
        if (rightCell == null) return format;
        CellFormat7 rightFormat = rightCell.GetRecord2();
        if (rightFormat.Annotation() == null || rightFormat.Annotation2().ysb(BorderEdge.Left).ayeb() == 0) return format;
        if (copyOnWrite)
        {
            format = new CellFormat7(format.Workbook());
            copyOnWrite = false;
        }
        format.Annotation2().ysb(BorderEdge.Right).aydz(rightFormat.Annotation2().ysb(BorderEdge.Left).ayeb());
        format.Annotation2().ysb(BorderEdge.Right).aydw.fqf(rightFormat.Annotation2().ysb(BorderEdge.Left).aydw);
        return format;
    }
    internal CellFormat7 GetRecord2()
    {
        return this.ResolveFormat(this.context.Context().rhx());
    }
    internal CellFormat7 ResolveFormat(CellFormat7 defaultFormat)
    {
        if (this.CompareResult == 15) return defaultFormat;
        int index = this.ComputeIndex();
        if (index == 15) return defaultFormat;
        if (index < 0) return defaultFormat;
        if (index >= this.context.Context().rhv().Count) return defaultFormat;
        return this.context.Context().rhv().yqz(index);
    }
    internal bool IsValidState()
    {
        return this.CompareResult != -1 && this.CompareResult != 15;
    }

    public int CurrentIndex() { return this.ComputeIndex(); }

    internal int ComputeIndex()
    {
        if (this.CompareResult != -1)
        {
            return this.CompareResult;
        }
        else
        {
            int index = this.context.MeasureHeight(this, this.rowIndex, this.columnIndex);
            if (index == -1) return 15;
            else return index;
        }
    }
    internal int GetState()
    {
        return this.CompareResult;
    }
    internal void SetState(int state)
    {
        if (state < this.context.Context().rhv().Count)
        {
            this.CompareResult = state;
        }
    }
    internal bool IsBlockMatch(Track track)
    {
        if (this.Value != null) return false;
        int state = this.GetState();
        if (state == -1) return true;
        if (track != null && track.HasSelection())
        {
            return state == track.Velocity();
        }
        int formatIndex = this.context.FormatTable().BinarySearchIndex(this.columnIndex);
        if (formatIndex == -1) return state == 15;
        AttributeValue attribute = this.context.FormatTable().ReadEntry(formatIndex);
        if (!attribute.IsHandleValid()) return state == 15;
        return attribute.GetHandle() == state;
    }
#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    internal void WriteValue(IRangeFormatter value, FormulaEvaluationCell formula, bool copyContext)
    {
        if (value == null || value.__n4e07408562bedb8b60ce05c1())
        {
            this.WriteCell(value);
            return;
        }
        if (copyContext)
        {
            formula = new FormulaEvaluationCell(formula);
            this.Attach(formula);
        }
        if (!formula.IsDirty)
        {
            formula.PushFrame(this);
            this.Mode(1);
            value = value.__n4e07408562bedb8b60ce05c1(formula);
            formula.PopFrame();
        }
        else
        {
            try
            {
                formula.PushFrame(this);
                this.Mode(1);
                value = value.__n4e07408562bedb8b60ce05c1(formula);
                formula.PopFrame();
            }
            catch (RecordParseException e)
            {
                throw e;
            }
            catch (CriteriaException e)
            {
                if (e.GetContext() != StatusCode.CircularReference)
                {
                    ErrorLog.LogMessage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + e.GetContext() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + e.Message + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + this.Worksheet().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + this.Address() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                }
                else ErrorLog.LogMessage(e.Message);
                this.Mode(2);
                formula.PopFrame();
                return;
            }
            catch (System.Exception e)
            {
                ErrorLog.LogMessage(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + this.Worksheet().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + this.Address() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + ErrorLog.GetMessage(e));
                this.Mode(2);
                formula.PopFrame();
                return;
            }
        }
        this.WriteCell(value);
    }
    private void WriteCell(IRangeFormatter value)
    {
        this.Mode(2);
        Entry2 entry = (Entry2)(this.Value);
        if (value == null)
        {
            entry.adnn = ExcelConstants.ZeroDoubleValue;
            return;
        }
        SlotKind kind = value.DataType();
        if (kind == SlotKind.Error)
        {
            ErrorToken token = (ErrorToken)(value);
            if (token.ErrorCode != ErrorValue2.Null)
            {
                entry.adnn = CodeConverter.FormatToken(token.ErrorCode);
                return;
            }
            entry.adnn = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            return;
        }
        if (kind == SlotKind.Number)
        {
            double number = ((NumberValue2)(value)).Value47;
            if (double.IsInfinity(number) || double.IsNaN(number))
            {
                entry.adnn = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                return;
            }
            entry.adnn = number;
            return;
        }
        entry.adnn = value.Value();
    }
    internal bool IsReadable(FormulaEvaluationCell formula)
    {
        switch (this.Mode())
        {
            case 0:
            case 1:
                return true;
            default:
                return false;
        }
    }
    internal bool Commit(FormulaEvaluationCell formula)
    {
        switch (this.Mode())
        {
            case 0:
                return true;
            case 1:
                if (!formula.IsDirty) throw new CriteriaException(StatusCode.CircularReference, this.BuildPath(this));
                ErrorLog.LogMessage(this.BuildPath(this));
                this.Mode(2);
                return false;
        }
        return false;
    }
    internal IRangeFormatter ReadValue(FormulaEvaluationCell formula)
    {
        IRangeFormatter result = null;
        if (this.IsArray())
        {
            SheetCellRegion region = this.ReadRecord(formula, false);
            if (region != null)
            {
                result = this.ResolveRef(region.Sheet, formula, this.rowIndex - region.Range.abqk, this.columnIndex - region.Range.abqm);
                if (result == null) this.WriteCell(result);
            }
        }
        else
        {
            this.Attach(formula);
            result = this.ParseFormula(formula, true);
        }
        if (result == null) return FormulaHelpers.WrapValue(this.UnwrapValue(), formula);
        if (!result.__n5feceb66ffc86f38d952786c(this)) this.WriteCell(result);
        else result.__n5feceb66ffc86f38d952786c(new HandlerBinding());
        return result;
    }
    internal IRangeFormatter CreateEmptyValue(FormulaEvaluationCell formula)
    {
        return FormulaHelpers.WrapValue(this.UnwrapValue(), formula);
    }
    internal void Attach(FormulaEvaluationCell formula)
    {
        if (!object.ReferenceEquals(formula.Range, this.context.Document()))
        {
            formula.Initialize(this.context.Document());
        }
        formula.Tag = this;
        formula.Mode = ChartAxisKind.None;
        formula.Row = this.rowIndex;
        formula.Column = this.columnIndex;
        if (this.IsArray())
        {
            formula.Depth = 1;
            formula.SpanIndex = 1;
            return;
        }
        formula.Depth = 0;
        formula.SpanIndex = 0;
    }
#endif
}
