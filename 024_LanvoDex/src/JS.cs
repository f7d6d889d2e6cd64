/// <summary>
/// Colour transforms that each return a new ColorValue keeping the input's Offset: PointTransform
/// raises the accumulator's Level by Settings.Amount, and AlphaTransform sets a channel from
/// Amount.
/// </summary>
internal class PointTransform : ColorTransform
{
    public override ColorValue Transform(ColorValue color)
    {
        ColorAccumulator accumulator = new ColorAccumulator(color);
        accumulator.Level = accumulator.Level + this.Settings.Amount;
        return new ColorValue(color.Offset, accumulator.Result);
    }

    protected override ColorTransform CreateInstance()
    {
        return new PointTransform();
    }
}

internal class AlphaTransform : ColorTransform
{
    public override ColorValue Transform(ColorValue imageToDraw)
    {
        // Amount is scaled to 0–255 before conversion, e.g. 0.5 gives 127.5; green and blue are
        // copied unchanged.
        return new ColorValue(imageToDraw.Offset, ChannelConverter.ToByte(255d * this.Settings.Amount), imageToDraw.Green, imageToDraw.Blue);
    }

    protected override ColorTransform CreateInstance()
    {
        return new AlphaTransform();
    }
}
