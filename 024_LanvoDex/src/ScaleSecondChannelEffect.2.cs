/// <summary>
/// Scales a coordinate's second channel by the parameter value and rounds it, copying the other
/// three channels unchanged.
/// </summary>
internal class ScaleSecondChannelEffect : CoordinateTransform {
    public override Coordinate Apply(Coordinate coordinate) {
        // For example, second channel 200 with parameter 0.5 gives the rounded product of 100.
        return new Coordinate(coordinate.GetFirst(), ChannelMath.Round(coordinate.GetSecond() * GetParameter().GetValue()), coordinate.GetThird(), coordinate.GetFourth());
    }
    protected override CoordinateTransform Clone() {
        return new ScaleSecondChannelEffect();
    }
    public ScaleSecondChannelEffect() {
    }
}
