using System;

internal partial class Cell3
{
    /// <summary>
    /// Fills in any unset border edge of this cell from the facing edge of the adjacent cell: top
    /// from the bottom of the cell above, bottom from the top of the cell below, left from the
    /// right of the left neighbour, and right from the left of the right neighbour. When shared is
    /// true, the shape is replaced by a new SheetShape built from shape.Drawing() before the first
    /// write, so the caller's shape is not changed. Later edits go to that copy because shared is
    /// then false.
    /// </summary>
    private SheetShape LocateRecord(SheetShape shape, bool shared)
    {
        // An edge counts as unset when there is no ExistingTextFrame or its line style is 0. Row 0
        // has no row above it.
        if (Row != 0 && (shape.ExistingTextFrame == null || (int)shape.TextBody[BorderEdge.Top].LineStyle() == 0))
        {
            Track above = Workbook.GetCellStore().GetRow(Row - 1, true, false);
            // A row that reports IsSelected() is not used as a neighbour.
            if (above != null && !above.IsSelected())
            {
                Cell3 aboveCell = above.FindAt(Column);
                if (aboveCell != null)
                {
                    SheetShape aboveShape = aboveCell.GetRoot();
                    if (aboveShape.ExistingTextFrame != null && (int)aboveShape.TextBody[BorderEdge.Bottom].LineStyle() != 0)
                    {
                        if (shared)
                        {
                            shape = new SheetShape(shape.Drawing());
                            shared = false;
                        }
                        shape.TextBody[BorderEdge.Top].LineStyle = aboveShape.TextBody[BorderEdge.Bottom].LineStyle();
                        shape.TextBody[BorderEdge.Top].Color.CopyFrom(aboveShape.TextBody[BorderEdge.Bottom].Color());
                    }
                }
            }
        }

        // 1048575 is the last row index for which a row below is looked up.
        if (Row != 1048575 && (shape.ExistingTextFrame == null || (int)shape.TextBody[BorderEdge.Bottom].LineStyle() == 0))
        {
            Track below = Workbook.GetCellStore().GetRow(Row + 1, true, false);
            if (below != null && !below.IsSelected())
            {
                Cell3 belowCell = below.FindAt(Column);
                if (belowCell != null)
                {
                    SheetShape belowShape = belowCell.GetRoot();
                    if (belowShape.ExistingTextFrame != null && (int)belowShape.TextBody[BorderEdge.Top].LineStyle() != 0)
                    {
                        if (shared)
                        {
                            shape = new SheetShape(shape.Drawing());
                            shared = false;
                        }
                        shape.TextBody[BorderEdge.Bottom].LineStyle = belowShape.TextBody[BorderEdge.Top].LineStyle();
                        shape.TextBody[BorderEdge.Bottom].Color.CopyFrom(belowShape.TextBody[BorderEdge.Top].Color());
                    }
                }
            }
        }

        // row and index carry this row lookup into the right-neighbour step. index stays -1 when
        // the left step is skipped.
        Track row = null;
        int index = -1;
        if (Column != 0 && (shape.ExistingTextFrame == null || (int)shape.TextBody[BorderEdge.Left].LineStyle() == 0))
        {
            row = Workbook.GetCellStore().GetRow(Row, true, false);
            if (row == null)
            {
                // Index 0 marks a row that was requested but is missing, so the right step does
                // not request it again.
                index = 0;
            }
            else
            {
                // A non-negative result is this cell's position in the row. The entry before it is
                // used only if its column is exactly Column - 1.
                index = row.BinarySearchIndex(Column, 0, row.Count() - 1);
                if (index > 0)
                {
                    Cell3 leftCell = row.GetItem(index - 1);
                    if (leftCell.Column == Column - 1)
                    {
                        SheetShape leftShape = leftCell.GetRoot();
                        if (leftShape.ExistingTextFrame != null && (int)leftShape.TextBody[BorderEdge.Right].LineStyle() != 0)
                        {
                            if (shared)
                            {
                                shape = new SheetShape(shape.Drawing());
                                shared = false;
                            }
                            shape.TextBody[BorderEdge.Left].LineStyle = leftShape.TextBody[BorderEdge.Right].LineStyle();
                            shape.TextBody[BorderEdge.Left].Color.CopyFrom(leftShape.TextBody[BorderEdge.Right].Color());
                        }
                    }
                }
            }
        }

        // 16383 is the last column index for which a right neighbour is looked up.
        if (Column == 16383)
        {
            return shape;
        }
        // If this cell's own right edge is already set, nothing on the right is borrowed.
        if (shape.ExistingTextFrame != null && (int)shape.TextBody[BorderEdge.Right].LineStyle() != 0)
        {
            return shape;
        }

        Cell3 rightCell = null;
        if (row != null)
        {
            if (index >= 0)
            {
                // Example: the row holds cells at columns 3, 4 and 7, and Column 4 is found at
                // index 1. Index 2 then holds column 7, which is not Column + 1, so no neighbour
                // is used.
                index++;
                if (index < row.Count())
                {
                    rightCell = row.GetItem(index);
                    if (rightCell.Column != Column + 1)
                    {
                        rightCell = null;
                    }
                }
            }
            else
            {
                // This column was not found in the row, so Column + 1 is searched for directly.
                index = row.BinarySearchIndex(Column + 1, 0, row.Count() - 1);
                if (index >= 0)
                {
                    rightCell = row.GetItem(index);
                }
            }
        }
        else if (index < 0)
        {
            // This runs only when the left step never ran (Column 0, or the left edge is already
            // set). A missing row found earlier leaves index at 0 and skips this.
            row = Workbook.GetCellStore().GetRow(Row, true, false);
            if (row != null)
            {
                index = row.BinarySearchIndex(Column + 1, 0, row.Count() - 1);
                if (index >= 0)
                {
                    rightCell = row.GetItem(index);
                }
            }
        }

        if (rightCell != null)
        {
            SheetShape rightShape = rightCell.GetRoot();
            if (rightShape.ExistingTextFrame != null && (int)rightShape.TextBody[BorderEdge.Left].LineStyle() != 0)
            {
                if (shared)
                {
                    shape = new SheetShape(shape.Drawing());
                    shared = false;
                }
                shape.TextBody[BorderEdge.Right].LineStyle = rightShape.TextBody[BorderEdge.Left].LineStyle();
                shape.TextBody[BorderEdge.Right].Color.CopyFrom(rightShape.TextBody[BorderEdge.Left].Color());
            }
        }
        return shape;
    }

    /// <summary>
    /// Resolves the cell's style entry, with the workbook's default style as the fallback.
    /// </summary>
    internal SheetShape GetRoot()
    {
        return ResolveTarget(Workbook.Workbook.GetDefaultStyle());
    }

    /// <summary>
    /// Returns fallback when Position is 15, when ComputeIndex gives 15 or a negative value, or
    /// when the index is past the end of Styles. Otherwise it returns the style at that index.
    /// </summary>
    internal SheetShape ResolveTarget(SheetShape fallback)
    {
        if (Position == 15)
        {
            return fallback;
        }
        int index = ComputeIndex();
        if (index == 15 || index < 0)
        {
            return fallback;
        }
        if (index < Workbook.Workbook.Styles.Count)
        {
            return Workbook.Workbook.Styles[index];
        }
        return fallback;
    }

    internal bool IsValid
    {
        get
        {
            // Returns false for -1, the value ComputeIndex treats as unresolved, and for 15.
            return Position != -1 && Position != 15;
        }
    }

    public int Position2
    {
        get
        {
            return ComputeIndex();
        }
    }

    /// <summary>
    /// Position -1 means no index is stored. The workbook's FindSlot is asked for one by row and
    /// column, and a -1 answer becomes 15. The result is not written back into Position.
    /// </summary>
    internal int ComputeIndex()
    {
        if (Position == -1)
        {
            int index = Workbook.FindSlot(this, Row, Column);
            if (index != -1)
            {
                return index;
            }
            return 15;
        }
        return Position;
    }

    /// <summary>
    /// Unlike ComputeIndex, this returns the raw Position, including -1.
    /// </summary>
    internal int StyleIndex()
    {
        return Position;
    }

    internal void SetXfIndex(int index)
    {
        // An index at or past the end of Styles is ignored, and Position keeps its old value.
        if (index < Workbook.Workbook.Styles.Count)
        {
            Position = index;
        }
    }

    /// <summary>
    /// Checks, in order: a cell with a Value never matches; style -1 always matches; a track with a
    /// target is compared by its ItemIndex; otherwise the column's style is compared. A missing
    /// column, or one without a style, compares against 15.
    /// </summary>
    internal bool MatchesFormat(Track track)
    {
        if (Value != null)
        {
            return false;
        }
        int styleIndex = StyleIndex();
        if (styleIndex == -1)
        {
            return true;
        }
        if (track != null && track.HasTarget)
        {
            return styleIndex == track.ItemIndex;
        }
        int columnIndex = Workbook.Cells.FindColumnIndex(Column);
        if (columnIndex == -1)
        {
            return styleIndex == 15;
        }
        Cell column = Workbook.Cells.GetColumnAt(columnIndex);
        if (!column.HasStyle)
        {
            return styleIndex == 15;
        }
        return column.StyleIndex == styleIndex;
    }

    /// <summary>
    /// Evaluates the expression with this cell entered on the context, then stores the result
    /// through ApplyValue. Weight is set to 1 before evaluation so that IsSaveValid treats reaching
    /// the cell again as a circular reference; ApplyValue sets it to 2. When isolate is true, a
    /// copied ParseContext bound to this cell is used.
    /// </summary>
    internal void WriteRecord(Expression expression, ParseContext context, bool isolate)
    {
        if (expression != null && !expression.IsEvaluated())
        {
            if (isolate)
            {
                context = new ParseContext(context);
                AttachTo(context);
            }
            // Without SuppressErrors, exceptions propagate and Leave is not reached.
            if (!context.SuppressErrors)
            {
                context.Enter(this);
                Weight(1);
                expression = expression.Evaluate(context);
                context.Leave();
            }
            else
            {
                try
                {
                    context.Enter(this);
                    Weight(1);
                    expression = expression.Evaluate(context);
                    context.Leave();
                }
                catch (CalculationException)
                {
                    // A CalculationException is passed on even when errors are suppressed.
                    throw;
                }
                catch (RecordException ex)
                {
                    if (ex.GetSource() == ErrorCode.CircularReference)
                    {
                        DiagnosticHelper.Trace(ex.Message);
                    }
                    else
                    {
                        DiagnosticHelper.Trace(string.Concat(new object[]
                        {
                            "", ex.GetSource(), "", ex.Message, "", Sheet().GetName(), "", Address, ""
                        }));
                    }
                    // A failed evaluation still marks the cell as 2 and leaves the context, but
                    // stores no value.
                    Weight(2);
                    context.Leave();
                    return;
                }
                catch (Exception ex)
                {
                    DiagnosticHelper.Trace(string.Concat(new string[]
                    {
                        "", Sheet().GetName(), "", Address(), "", DiagnosticHelper.GetMessage(ex)
                    }));
                    Weight(2);
                    context.Leave();
                    return;
                }
            }
        }
        ApplyValue(expression);
    }

    /// <summary>
    /// Writes the result into the cell's Value, which must be a ResourceEntry. Null becomes
    /// ZeroDouble. Num errors, infinities and NaN become "". Other errors become text via
    /// ErrorConverter, numbers are stored as double, and any other kind stores expression.Value.
    /// </summary>
    private void ApplyValue(Expression expression)
    {
        Weight(2);
        ResourceEntry entry = (ResourceEntry)Value;
        if (expression == null)
        {
            entry.Origin = SpreadsheetConstants.ZeroDouble;
            return;
        }
        SlotKind kind = expression.GetKind();
        if (kind == SlotKind.Error)
        {
            ErrorPtg error = (ErrorPtg)expression;
            if (error.GetErrorCode() != ErrorValue2.Num)
            {
                entry.Origin = ErrorConverter.ToText(error.GetErrorCode());
                return;
            }
            entry.Origin = "";
            return;
        }
        if (kind == SlotKind.Number)
        {
            double number = ((DoubleConstant)expression).Value5();
            if (double.IsInfinity(number) || double.IsNaN(number))
            {
                entry.Origin = "";
                return;
            }
            entry.Origin = number;
            return;
        }
        entry.Origin = expression.Value;
    }

    internal bool CanSave(ParseContext context)
    {
        // Weights 0 and 1 allow saving; any other value, such as the 2 set after evaluation, gives
        // false.
        byte weight = Weight();
        switch (weight)
        {
            case 0:
            case 1:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Weight 1 means the cell is already being evaluated, so reaching it again is a cycle. With
    /// SuppressErrors the path is traced and the cell is marked 2; otherwise a CircularReference
    /// RecordException is thrown.
    /// </summary>
    internal bool IsSaveValid(ParseContext context)
    {
        byte weight = Weight();
        switch (weight)
        {
            case 0:
                return true;
            case 1:
                if (context.SuppressErrors)
                {
                    DiagnosticHelper.Trace(DescribePath(this));
                    Weight(2);
                    return false;
                }
                throw new RecordException(ErrorCode.CircularReference, DescribePath(this));
        }
        return false;
    }

    internal Expression LoadCell(ParseContext context)
    {
        Expression expression = null;
        if (IsFormula())
        {
            // The style is read at this cell's offset inside the range. For example, Row 12 in a
            // range whose FirstRow is 10 gives row offset 2. If that yields nothing,
            // ApplyValue(null) stores ZeroDouble.
            StyledRangeCursor cursor = ReadRange(context, false);
            if (cursor != null)
            {
                expression = LocateCell(cursor.Style, context, Row - cursor.Range.FirstRow, Column - cursor.Range.FirstColumn);
                if (expression == null)
                {
                    ApplyValue(expression);
                }
            }
        }
        else
        {
            // In this branch the context is bound to this cell before its formula is read.
            AttachTo(context);
            expression = ReadFormula(context, true);
        }
        if (expression == null)
        {
            // With no expression, the cell's current unwrapped value is converted instead.
            return FormulaEvaluator5.ConvertObject(GetUnwrappedValue(), context);
        }
        // When Attach(this) returns true, an OwnershipLink is attached as well. Otherwise the
        // expression's result is written into the cell at once.
        if (expression.Attach(this))
        {
            expression.Attach(new OwnershipLink());
        }
        else
        {
            ApplyValue(expression);
        }
        return expression;
    }

    /// <summary>
    /// This is the same conversion as the fallback in LoadCell, without any evaluation.
    /// </summary>
    internal Expression CreateEmptyValue(ParseContext context)
    {
        return FormulaEvaluator5.ConvertObject(GetUnwrappedValue(), context);
    }

    internal void AttachTo(ParseContext context)
    {
        // Options are replaced only when the context holds a different instance from the
        // workbook's.
        if (!object.ReferenceEquals(context.Options, Workbook.GetOptions()))
        {
            context.SetOptions(Workbook.GetOptions());
        }
        context.Cell = this;
        context.Mode = BindingMode.Default;
        context.Row = Row;
        context.Column = Column;
        // The span is 1x1 when IsFormula() is true and 0x0 otherwise.
        if (IsFormula())
        {
            context.RowSpan = 1;
            context.ColumnSpan = 1;
            return;
        }
        context.RowSpan = 0;
        context.ColumnSpan = 0;
    }
}
