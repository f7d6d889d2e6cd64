/// <summary>
/// A span layout that reports its span type as Space and adds nothing else to its base.
/// </summary>
internal class SpaceSpanLayout : SpanLayoutBase
{
	public SpaceSpanLayout()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
	}
}
