/// <summary>
/// Adds ceil(255 × offset) to the alpha, so an offset of 0.5 adds 128, and builds the result from
/// the colour.
/// </summary>
class ContrastEffect : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.Alpha() + MathTool.Ceil(255.0 * Offset().Value()), color);
    }

    protected override ColorFilter Clone()
    {
        return new ContrastEffect();
    }
}
