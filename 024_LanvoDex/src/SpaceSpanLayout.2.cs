using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Marks spans of this layout as spaces, so span type checks can identify them.
/// </summary>
internal class SpaceSpanLayout : BasicLayoutSpan
{
	///<summary>
	/// Gets layout span type.
	///</summary>
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
