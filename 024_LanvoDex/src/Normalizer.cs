/// <summary>
/// Shifts a boxed value by half, wrapping anything past 1.0 back down by one.
/// </summary>
internal class Normalizer : FilterBase
{
    public override FilterValue Apply(FilterValue value)
    {
        ValueBox box = new ValueBox(value);
        double num = box.GetValue();
        num += 0.5;
        // Example: 0.7 becomes 1.2, then 0.2; exactly 1.0 stays unwrapped.
        if (num > 1.0)
        {
            num -= 1.0;
        }
        box.SetValue(num);
        return box.ToValue();
    }

    public override IFilter Clone()
    {
        return new Normalizer();
    }
}
