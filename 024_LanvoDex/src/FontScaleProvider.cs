internal partial class FontScaleProvider : GdiObjectBase
{
    public FixedPointValue Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    public override RendererBase CreateRenderer()
    {
        return new ScalingVisitor(this.scale.Value);
    }

    public FontScaleProvider()
    {
        // Scale starts at 1, so until Scale is set each renderer from CreateRenderer gets 1.
        this.scale = FixedPointValue.FromValue(1d);
    }
}
