internal class OpacityFilter : ColorEffect {
    public override Color Transform(Color A_0) {
        // Keeps red, green and blue, and sets alpha to 255 times the level, so level 0.5 gives
        // 127.5 before byte conversion.
        return new Color(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), ColorMath.ToByte(255d * GetLevel().GetValue()));
    }
    protected override ColorEffect Clone() {
        return new OpacityFilter();
    }
    public OpacityFilter() {
    }
}
