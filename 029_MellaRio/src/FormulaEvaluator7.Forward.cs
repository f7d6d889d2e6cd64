internal partial class FormulaEvaluator7
{
    internal void Forward(Cell A_0, Cell A_1)
    {
        // Does nothing unless CalcSettings holds the default PrintOrientation value.
        if (CalcSettings != default(PrintOrientation))
        {
            return;
        }
        A_1.AttachChild(A_0);
    }
}
