/// <summary>
/// Multiplies only the green channel by the settings amount and converts the product with
/// NumberHelper.ToInt. Alpha, red and blue are copied unchanged.
/// </summary>
internal class ScaleTransform2 : ColorTransform
{
    public ScaleTransform2()
    {
    }

    public override Color Transform(Color color)
    {
        return new Color(color.GetAlpha(), color.GetRed(), NumberHelper.ToInt(color.GetGreen() * GetSettings().GetAmount()), color.GetBlue());
    }

    protected override ColorTransform Clone()
    {
        return new ScaleTransform2();
    }
}
