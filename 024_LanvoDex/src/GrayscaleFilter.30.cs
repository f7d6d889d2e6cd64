/// <summary>
/// Turns a color gray by weighting red, green and blue 0.299, 0.587 and 0.114, keeping its alpha.
/// </summary>
internal class GrayscaleFilter : ColorFilterBase
{
    public override Color Apply(Color A_0)
    {
        double a = (0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue());
        // The cast truncates, so 127.9 becomes 127, and all three channels get this one value.
        var num = (int)a;
        var num2 = (int)a;
        var num3 = (int)a;

        return new Color(A_0.GetAlpha(), num, num2, num3);
    }

    public override ImageFilter Clone()
    {
        return new GrayscaleFilter();
    }
}
