/// <summary>
/// Replaces a coordinate's third channel with the parameter value times 255, rounded, and keeps the
/// other three channels.
/// </summary>
internal class SetThirdChannelEffect : CoordinateTransform {
    public override Coordinate Apply(Coordinate coordinate) {
        // The old third channel is ignored, so parameter 0.5 yields the rounded 127.5.
        return new Coordinate(coordinate.GetFirst(), coordinate.GetSecond(), ChannelMath.Round(255d * GetParameter().GetValue()), coordinate.GetFourth());
    }
    protected override CoordinateTransform Clone() {
        return new SetThirdChannelEffect();
    }
    public SetThirdChannelEffect() {
    }
}
