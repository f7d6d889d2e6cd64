/// <summary>
/// Builds an Angle2D from each stop, adds iqy().ainb() through ajgf, and returns a new stop from
/// aavw() and ajgg().
/// </summary>
internal class OffsetTransform : EffectBase2
{
    public override GradientStop Transform(GradientStop stop)
    {
        var angle = new Angle2D(stop);
        angle.ajgf(angle.ajgh() + (iqy().ainb()));
        return new GradientStop(stop.aavw(), angle.ajgg());
    }

    protected override EffectBase2 CreateNew()
    {
        return new OffsetTransform();
    }
}
