/// <summary>
/// Abstract base that requires Clone. TransformColor returns its input unchanged unless it is
/// overridden.
/// </summary>
internal abstract class ChildElement : ChartAxis2
{
	public abstract ChartAxis2 Clone();

	public virtual ArgbColor TransformColor(ArgbColor color)
	{
		return color;
	}
}
