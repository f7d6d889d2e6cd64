/// <summary>
/// Color modifier base whose Modify returns its input unless overridden.
/// </summary>
internal abstract class RenderStepBase : ColorModifier
{
    public abstract ColorModifier  Clone();

    public virtual ArgbColor  Modify(ArgbColor  color)
    {
        return color;
    }
}
