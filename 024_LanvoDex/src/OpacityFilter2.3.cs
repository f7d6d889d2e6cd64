/// <summary>
/// Scales a colour's alpha level by the filter offset and rebuilds the colour with it.
/// </summary>
class OpacityFilter2 : ColorFilter
{
    public override Color Apply(Color color)
    {
        AlphaChannel alphaChannel = new AlphaChannel(color);
        // The level is multiplied, so an offset of 0.5 halves it and 1 keeps it.
        alphaChannel.SetLevel(alphaChannel.Level() * Offset().Value());
        return new Color(color.Alpha(), alphaChannel.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new OpacityFilter2();
    }
}
