/// <summary>
/// Filters a color by passing fqn().yam() to yog on its components, and the parameterless override
/// returns a new instance.
/// </summary>
internal class RequestFilter : ColorFilterBase
{
    public override ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.yog(fqn().yam());
        // The first argument keeps the input's sbg() value while the components supply the rest.
        return new ArgbColor(color.sbg(), components.yoh());
    }

    protected override ColorFilterBase __n5feceb66ffc86f38d952786c()
    {
        return new RequestFilter();
    }
}
