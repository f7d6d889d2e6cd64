/// <summary>
/// Resolves a conditional-format threshold into a concrete value for a cell range, while subclasses
/// supply the shapes drawn for a rectangle and say whether they have content. ResolveValue first
/// evaluates the value's own stored formula through the storage proxy. Depending on the value's
/// kind, it then builds formula text from the range's first and last corner addresses, encodes and
/// parses it at the cell's row and column, and reads the result. Computed minimum and maximum are
/// written back into the value's LowerBound and UpperBound, where double.MinValue and
/// double.MaxValue mean "not yet computed".
/// </summary>
internal abstract class CellContent
{
    public abstract ShapeGroup CreateShapes(System.Drawing.RectangleF bounds, double[] values, ItemKind kind);
    public abstract bool HasContent();

    /// <summary>
    /// Returns an object rather than a double, and changes the passed value by caching bounds in
    /// it, so later calls for the same value reuse them.
    /// </summary>
    public static object ResolveValue(Cell cell, CellValue3 value, RangeBounds bounds, StorageProxy2 storage)
    {
        double d1 = 0;
        double d2 = 0;

        object obj = null;

        // Any exception from parsing or reading is discarded, leaving obj null; for kinds not
        // handled below, that null is what gets returned.
        try
        {
            DocumentNode rr = cell.Context().Context().rhn().ParseStoredFormula(cell, value.Data(), -1);
            obj = storage.ReadEntry(rr, cell);
        }
        catch
        {
        }

        // The stored number is divided by 100 and appended to the range formula, and the re-read
        // result replaces it; for example, 90 is written as 0.9.
        if (value.Kind() == ValueKind3.Percentile)
        {
            string s1 = "" + FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + "" + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY) + "" + ValueConverter2.DoubleToInvariantString(((double)obj / 100)) + "";

            byte[] ob1 = cell.Context().Context().rhn().EncodeFormulaText(s1, cell.Row(), cell.Column(),
                GridlineMode.Default,
                OperandKind.Value, true, false);

            DocumentNode ob2 = cell.Context().Context().rhn().ParseStoredFormula(cell, ob1, 0);

            obj = storage.ReadEntry(ob2, cell);
        }
        else if (value.Kind() == ValueKind3.Percent)
        {
            // A lower bound still at double.MinValue is computed once from the range and saved, so
            // the next call takes the else branch.
            if (value.LowerBound == double.MinValue)
            {
                string s2 = "" + FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + "" + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY) + "";

                byte[] ob1 = cell.Context().Context().rhn().EncodeFormulaText(s2, cell.Row(), cell.Column(),
                    GridlineMode.Default,
                    OperandKind.Value, true, false);

                DocumentNode ob2 = cell.Context().Context().rhn().ParseStoredFormula(cell, ob1, 0);

                d1 = (double)storage.ReadEntry(ob2, cell);

                value.LowerBound = d1;
            }
            else
            {
                d1 = value.LowerBound;
            }

            if (value.UpperBound == double.MaxValue)
            {
                string s2 = "" + FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + "" + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY) + "";

                byte[] ob1 = cell.Context().Context().rhn().EncodeFormulaText(s2, cell.Row(), cell.Column(),
                    GridlineMode.Default,
                    OperandKind.Value, true, false);

                DocumentNode ob2 = cell.Context().Context().rhn().ParseStoredFormula(cell, ob1, 0);

                d2 = (double)storage.ReadEntry(ob2, cell);

                value.UpperBound = d2;
            }
            else
            {
                d2 = value.UpperBound;
            }

            // Scales the stored percentage between the two bounds: with d1 = 10, d2 = 50 and a
            // stored 25, (10 − 50) × 0.25 + 50 = 40.
            obj = (double)(d1 - d2) * ((double)obj / 100) + d2;
        }
        else if (value.Kind() == ValueKind3.Lowest || value.Kind() == ValueKind3.AutomaticMin)
        {
            if (value.LowerBound == double.MinValue)
            {
                string s1 = "" + FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + "" + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY) + "";

                byte[] ob1 = cell.Context().Context().rhn().EncodeFormulaText(s1, cell.Row(), cell.Column(),
                    GridlineMode.Default,
                    OperandKind.Value, true, false);

                DocumentNode ob2 = cell.Context().Context().rhn().ParseStoredFormula(cell, ob1, 0);

                obj = storage.ReadEntry(ob2, cell);

                value.LowerBound = (double)obj;
            }
            else
            {
                obj = value.LowerBound;
            }
        }
        else if (value.Kind() == ValueKind3.Highest || value.Kind() == ValueKind3.AutomaticMax)
        {
            if (value.UpperBound == double.MaxValue)
            {
                string s2 = "" + FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY) + "" + FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY) + "";

                byte[] ob3 = cell.Context().Context().rhn().EncodeFormulaText(s2, cell.Row(), cell.Column(),
                    GridlineMode.Default,
                    OperandKind.Value, true, false);

                DocumentNode ob4 = cell.Context().Context().rhn().ParseStoredFormula(cell, ob3, 0);

                obj = storage.ReadEntry(ob4, cell);

                value.UpperBound = (double)obj;
            }
            else
            {
                obj = value.UpperBound;
            }
        }

        return obj;
    }
}
