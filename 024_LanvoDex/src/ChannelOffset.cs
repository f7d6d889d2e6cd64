internal class ChannelOffset : ColorEffect2 {
    public override Color Apply(Color A_0) {
        Color b;
        b = new Color(A_0.Alpha(), A_0.Red(), A_0.Green(), A_0.Blue() + MathUtil.RoundToInt(255d * Amount().Value()));

        return b;
    }
    protected override ColorEffect2 Clone()
    {
        ColorEffect2 a;

        a = new ChannelOffset();

        return a;
    }
}
