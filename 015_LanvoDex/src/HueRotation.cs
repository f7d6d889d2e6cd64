/// <summary>
/// Rotates hue by Rotation: the color goes through a ChannelBuffer, its hue gains degrees divided
/// by 360 (90 degrees adds 0.25), and the input alpha is kept. Clone carries Rotation over to a new
/// instance.
/// </summary>
internal class HueRotation : ColorAdjustment
{
    private Angle rotation;

    public HueRotation()
    {
        rotation = new Angle();
    }

    public Angle Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    public override Argb Apply(Argb color)
    {
        ChannelBuffer buffer = new ChannelBuffer(color);
        buffer.Hue = buffer.Hue + Rotation.Degrees / 360d;
        return new Argb(color.Alpha, buffer.Color);
    }

    public override Filter Clone()
    {
        HueRotation copy = new HueRotation();
        copy.Rotation = Rotation;
        return copy;
    }
}
