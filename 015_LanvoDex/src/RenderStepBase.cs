internal abstract class RenderStepBase : ColorModifier
{
    public abstract ColorModifier  Clone();

    /// <summary>
    /// Returns the colour unchanged unless a subclass overrides it.
    /// </summary>
    public virtual ArgbColor  __n5feceb66ffc86f38d952786c(ArgbColor  color)
    {
        return color;
    }
}
