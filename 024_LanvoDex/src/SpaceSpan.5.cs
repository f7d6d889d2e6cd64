/// <summary>
/// Layout span whose only added behavior is reporting its type as BasicLayoutSpanType.Space.
/// </summary>
internal class SpaceSpan : LayoutSpan
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType __n2c624232cdd221771294dfbb()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
	}
}
