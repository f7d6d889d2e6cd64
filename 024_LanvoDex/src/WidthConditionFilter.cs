/// <summary>
/// 宽度条件。
/// </summary>
internal class WidthConditionFilter : WidthConditionBase
{
	public WidthConditionFilter(CssTokenReader name, CssTokenReader value) : base(name, value)
	{
	}

	public override bool FitsWidth(LayoutBox box)
	{
		// Matches when the viewport width, in pixels, is at most the limit; for example, a limit
		// of 600 matches widths up to 600.
		return this.Limit.ToPixels() >= box.ViewportBounds.Width;
	}
}
