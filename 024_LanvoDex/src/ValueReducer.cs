/// <summary>
/// Shifts a sample's value by 0.5 through an Accumulator, wrapping results above one back down by
/// one.
/// </summary>
internal class ValueReducer : Processor, IReducer
{
    public override Sample __n4e07408562bedb8b60ce05c1(Sample sample)
    {
        Accumulator accumulator = new Accumulator(sample);
        double value = accumulator.hyj() + 0.5;
        // For example, 0.75 gives 1.25, then 0.25.
        if (value > 1d)
        {
            value--;
        }
        accumulator.hyj(value);
        return accumulator.hyl();
    }

    public override IReducer __n4e07408562bedb8b60ce05c1()
    {
        return new ValueReducer();
    }

    public ValueReducer()
    {
    }
}
