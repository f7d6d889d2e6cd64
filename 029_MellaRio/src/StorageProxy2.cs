/// <summary>
/// Routes formula evaluation for a workbook to one of two evaluators, chosen by IsPendingState when
/// the proxy is built: FormulaEvaluator7 when pending, FormulaEvaluator3 otherwise. Only that one
/// is created, and every member checks IsPendingState again to pick it. Formulas come from the
/// sheets' rhn() helper as parsed nodes, either read from a cell or built from encoded text, and
/// ReadEntry evaluates them. WriteRecords walks a cell's range and writes the evaluated results
/// back into its record cells.
/// </summary>
internal class StorageProxy2
{
    private Workbook2 workbook;
    private FormulaEvaluator3 evaluator;
    private FormulaEvaluator7 calculator;
    internal StorageProxy2(Workbook2 book)
    {
        workbook = book;
        if (workbook.IsPendingState())
        {
            calculator = new FormulaEvaluator7(workbook);
        }
        else
        {
            evaluator = new FormulaEvaluator3(workbook);
        }
    }
    internal object LoadByName(Cell cell, string formula)
    {
        // Encodes the text relative to the cell's row and column, then parses the bytes from
        // offset zero, so the formula evaluates as if it were stored in that cell.
        byte[] array = workbook.Sheets().rhn().EncodeFormulaText(formula, cell.Row(), cell.Column(), GridlineMode.None, OperandKind.Value, true, false);
        DocumentNode node = workbook.Sheets().rhn().ParseStoredFormula(cell, array, 0);
        return ReadEntry(node, cell);
    }
    internal object Find(Cell cell)
    {
        DocumentNode node = workbook.Sheets().rhn().ParseCellFormula(cell);
        // A null node means the cell holds no formula, so the result is null and nothing is
        // evaluated.
        if (node != null)
        {
            return ReadEntry(node, cell);
        }
        return null;
    }
    internal PrintOrientation Backend
    {
        get
        {
            if (workbook.IsPendingState())
            {
                return calculator.CalcSettings;
            }
            return evaluator.Options;
        }
        set
        {
            if (workbook.IsPendingState())
            {
                calculator.CalcSettings = value;
            }
            else
            {
                evaluator.Options = value;
            }
        }
    }
    internal void Commit()
    {
        if (workbook.IsPendingState())
        {
            calculator.Reset();
        }
        else
        {
            evaluator.Reset();
        }
    }
    internal void SetEnabled(bool enabled)
    {
        // Only the pending calculator has this flag; in the other state the call does nothing.
        if (workbook.IsPendingState())
        {
            calculator.HasChanges = enabled;
        }
    }
    internal object ReadEntry(DocumentNode node, Cell cell)
    {
        if (workbook.IsPendingState())
        {
            return calculator.ResolveValue(node, cell);
        }
        return evaluator.EvaluateToken(node, cell);
    }
    internal object LoadItem(Cell cell)
    {
        if (workbook.IsPendingState())
        {
            return calculator.GetCellValue(cell);
        }
        return evaluator.WriteRecord(cell);
    }
    internal void Clear()
    {
        // Only the non-pending evaluator has a drain step, so the call does nothing in the pending
        // state.
        if (!workbook.IsPendingState())
        {
            evaluator.DrainPending();
        }
    }
    internal void WriteRecords(Cell cell)
    {
        RangeBounds bounds = cell.Handle().Range;
        // The outer loop takes FirstX..LastX as rows and the inner loop takes FirstY..LastY as
        // columns, both inclusive.
        for (int i = bounds.FirstX; i <= bounds.LastX; i++)
        {
            Track track = cell.Context().GetRow(i);
            if (track == null)
            {
                continue;
            }
            for (int j = bounds.FirstY; j <= bounds.LastY; j++)
            {
                // The lookup can return a cell at or after column j, so it skips any cell that is
                // not a record or is already marked (mode not zero).
                Cell current = track.FindEventAtOrAfter(j);
                if (current == null || !current.IsRecord() || current.Mode() != 0)
                {
                    continue;
                }
                DocumentNode node = workbook.Sheets().rhn().ParseCellFormula(current);
                if (node == null)
                {
                    // Mode 2 marks a record that has no formula, so a later j in this loop skips
                    // it.
                    current.SetMode(2);
                    continue;
                }
                // Mode 1 is set before evaluating, so a later j in this loop does not pick the
                // record up again.
                current.SetMode(1);
                object obj = null;
                if (workbook.IsPendingState())
                {
                    obj = calculator.ResolveValue(node, current);
                }
                else
                {
                    obj = evaluator.EvaluateToken(node, current);
                }
                current.ApplyValue(obj, 2);
            }
        }
    }
    internal void StoreItem(bool enabled, CustomFunctionHandler options)
    {
        if (workbook.IsPendingState())
        {
            calculator.Configure(enabled, options);
        }
        else
        {
            evaluator.Attach(enabled, options);
        }
    }
}
