/// <summary>
/// Defines a css color function that adds its argument to the color level.
/// </summary>
internal class LevelAdjustFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        ColorLevel level = new ColorLevel(color);
        level.SetLevel(level.GetLevel() + this.GetArgument().GetValue());
        return new Color(color.GetRed(), level.ToComponents());
    }
    protected override ColorFilter Clone()
    {
        return new LevelAdjustFilter();
    }
}
