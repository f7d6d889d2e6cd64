/// <summary>
/// Holds when the threshold, read as a float, is at least the viewport bounds width.
/// </summary>
internal class MinimumWidthFilter : MinimumWidthFilterBase
{
	public MinimumWidthFilter(Argument feature, Argument value)
		: base(feature, value)
	{
	}

	public override bool IsWideEnough(Viewport viewport)
	{
		return Threshold.ToSingle() >= viewport.Bounds.Width;
	}
}
