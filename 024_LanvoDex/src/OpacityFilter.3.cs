/// <summary>
/// Keeps a color's red, green and blue, and replaces its alpha with the filter's opacity scaled to
/// 255.
/// </summary>
internal class OpacityFilter : FilterBase
{
    public override Color Apply(Color color)
    {
        // For example, an opacity of 0.5 passes 127.5 to ToComponent.
        return new Color(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorConverter.ToComponent(255d * GetOpacity().GetValue()));
    }

    protected override FilterBase Clone()
    {
        return new OpacityFilter();
    }
}
