using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

#pragma warning disable
/// <summary>
/// A class represents a space span.
/// </summary>
internal class SpaceSpan : sprᯗ
{
	/// <summary>
	/// Gets the span type.
	/// </summary>
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
#pragma warning restore
