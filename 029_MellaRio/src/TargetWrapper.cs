/// <summary>
/// Adapts a Cell to the Handle interface, passing attach, commit, read and write calls straight to
/// it. IsMatch ignores its argument and is true only when the cell's mode is 0 or 1. Expand wraps
/// the cell's unwrapped value for the given cell, and the axis kind is always Category.
/// </summary>
internal class TargetWrapper : Handle
{
    private Cell target;
    public TargetWrapper(Cell cell)
    {
        target = cell;
    }

    public ChartAxisKind AxisKind()
    {
        return ChartAxisKind.Category;
    }

    public void Attach(FormulaCell cell)
    {
        target.Attach(cell);
    }

    public bool IsMatch(FormulaCell cell)
    {
        switch (target.Mode())
        {
            case 0:
            case 1:
                return true;
            default:
                return false;
        }
    }

    public bool Accepts(FormulaCell cell)
    {
        return target.Commit(cell);
    }

    public void Write(IRangeFormatter value,
      FormulaCell cell, bool flag)
    {
        target.WriteValue(value, cell, flag);
    }

    public IRangeFormatter Read(FormulaCell cell)
    {
        return target.ReadValue(cell);
    }

    public IRangeFormatter Expand(FormulaCell cell)
    {
        return FormulaHelpers.WrapValue(target.UnwrapValue(), cell);
    }
}
