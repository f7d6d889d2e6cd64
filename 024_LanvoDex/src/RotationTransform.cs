internal partial class RotationTransform : ChildElement, ChartAxis2
{
    public AffineTransform GetRotation()
    {
        return this.rotation;
    }

    public void SetRotation(AffineTransform value)
    {
        this.rotation = value;
    }

    /// <summary>
    /// Shifts the colour's hue by the rotation angle read as degrees over a full turn, so 90 adds
    /// 0.25. The original alpha is kept.
    /// </summary>
    public override ArgbColor RotatePoint(ArgbColor color)
    {
        FrameBuilder builder = new FrameBuilder(color);
        builder.SetHue(builder.GetHue() + this.GetRotation().GetAngle() / 360.0);
        return new ArgbColor(color.GetAlpha(), builder.ToRgb());
    }

    public override ChartAxis2 Clone()
    {
        // The clone receives the same AffineTransform instance, not a copy.
        RotationTransform clone = new RotationTransform();
        clone.SetRotation(this.GetRotation());
        return clone;
    }

    public RotationTransform()
    {
        this.rotation = new AffineTransform();
    }
}
