/// <summary>
/// Adds 0.5 to the value that ChannelScaler.aidc reads, wraps results above 1.0, writes it back,
/// and returns a new, stateless copy of itself.
/// </summary>
internal class ValueNormalizer : TransformBase, ICopyable
{
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0)
    {
        ChannelScaler scaler = new ChannelScaler(A_0);
        var value = scaler.aidc() + 0.5;
        // 0.7 becomes 1.2, which wraps to 0.2. A sum of exactly 1.0 stays 1.0.
        if (value > 1.0)
            value -= 1.0;
        scaler.aidc(value);
        return scaler.aide();
    }

    public override ICopyable __n4e07408562bedb8b60ce05c1()
    {
        return new ValueNormalizer();
    }
}
