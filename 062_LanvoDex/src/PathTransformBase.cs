/// <summary>
/// Color transform base whose GetBrush returns the color unchanged unless overridden.
/// </summary>
internal abstract class PathTransformBase : IColorTransform
{
    public abstract IColorTransform Clone();

    public virtual ArgbColor GetBrush(ArgbColor A_0)
    {
        return A_0;
    }
}
