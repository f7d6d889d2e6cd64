/// <summary>
/// Adds 0.5 to the extent's length value, subtracting 1.0 if the sum exceeds 1.0, and returns the
/// adjusted extent.
/// </summary>
internal class DecayingReducer : ReducerBase, IReducer
{
    public override Extent Reduce(Extent extent)
    {
        LengthValue length = new LengthValue(extent);
        double value = length.GetValue() + 0.5;
        // Example: 0.75 gives 1.25, which becomes 0.25, but 0.5 gives exactly 1.0, which is kept.
        if (value > 1.0)
        {
            value -= 1.0;
        }
        length.SetValue(value);
        return length.ToExtent();
    }

    public override IReducer Clone()
    {
        return new DecayingReducer();
    }
}
