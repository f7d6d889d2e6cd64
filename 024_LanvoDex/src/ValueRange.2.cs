/// <summary>
/// Holds two measure operands. GetDifference evaluates both against the same context and subtracts
/// the right from the left, and ToString joins the operands around a separator that a helper
/// supplies.
/// </summary>
internal class ValueRange : MeasureBase
{
    #region ctor.
    public ValueRange(MeasureOperand start, MeasureOperand end)
        : base(start, end)
    {
    }
    #endregion

    #region Override members
    protected internal override double GetDifference(MeasureContext context)
    {
        return this.LeftOperand().Evaluate(context) - this.RightOperand().Evaluate(context);
    }

    public override string ToString()
    {
        return string.Concat(this.LeftOperand(), LanvoDex.Actions.PdfNamedAction.b("", 9), this.RightOperand());
    }
    #endregion
}
