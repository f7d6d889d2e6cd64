/// <summary>
/// Layout span whose SpanType always reports Space; it adds no state or behaviour of its own.
/// </summary>
internal class SpaceSpan : SpanLayoutBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
	}

	public SpaceSpan()
	{
	}
}
