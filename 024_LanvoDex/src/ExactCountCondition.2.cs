/// <summary>
/// Compares the device count with the expected count. A negative count is rejected when the object
/// is built, and zero, which is also used when no value is given, matches any positive count. Any
/// other count must match exactly.
/// </summary>
internal class ExactCountCondition : RangeConditionBase, ICondition
{
    public ExactCountCondition(CssTerm feature, CssTerm value)
        : base(feature, value)
    {
        if (GetExpectedCount() < 0)
            throw new ParseException2(value);
    }

    public ExactCountCondition(CssTerm feature)
        : base(feature, 0)
    {
    }

    public override bool Evaluate(LayoutContext context)
    {
        // Without a value any count above zero matches
        if (GetExpectedCount() == 0)
            return context.GetDevice().GetCount() > GetExpectedCount();

        return context.GetDevice().GetCount() == GetExpectedCount();
    }
}
