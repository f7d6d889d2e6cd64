using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// A layout span whose one behavior is reporting the Space span type.
/// </summary>
internal class SpaceSpan : BasicLayoutSpan
{
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
