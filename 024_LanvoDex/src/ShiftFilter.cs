/// <summary>
/// Shifts a color by adding the filter's parameter to an Accumulator total built from it.
/// </summary>
internal class ShiftFilter : Filter
{
    public override FilterColor Apply(FilterColor color)
    {
        Accumulator accumulator = new Accumulator(color);
        // The new total feeds the result that becomes the returned color's value.
        accumulator.SetTotal(accumulator.GetTotal() + GetParameter().GetValue());
        return new FilterColor(color.GetKind(), accumulator.GetResult());
    }

    protected override Filter CreateCopy()
    {
        return new ShiftFilter();
    }
}
