/// <summary>
/// Defines a css color function that sets the color level to its argument.
/// </summary>
internal class LevelSetFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        ColorLevel level = new ColorLevel(color);
        level.SetLevel(this.GetArgument().GetValue());

        return new Color(color.GetRed(), level.ToComponents());
    }
    protected override ColorFilter Clone()
    {
        return new LevelSetFilter();
    } 
}
