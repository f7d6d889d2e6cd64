/// <summary>
/// Gives the complementary color by moving the HSL hue half a turn and wrapping past 1, so hue 0.8
/// becomes 0.3.
/// </summary>
internal class ComplementTransform : ColorTransform {
    public override ColorValue Transform(ColorValue A_0) {
        HslColor hsl = new HslColor(A_0);
        double num = hsl.GetHue() + 0.5;
        while (num > 1.0) {
            num -= 1.0;
        }
        hsl.SetHue(num);
        return hsl.ToColor();
    }

    public override ColorModifier Clone() {
        return new ComplementTransform();
    }
}
