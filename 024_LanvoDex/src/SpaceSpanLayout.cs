/// <summary>
/// A line layout span whose CurrentWidth always reports the Space span type and adds nothing else.
/// </summary>
internal class SpaceSpanLayout : LineLayout2 
{
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType CurrentWidth
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
		}
	}

	public SpaceSpanLayout()
	{
	}
}
