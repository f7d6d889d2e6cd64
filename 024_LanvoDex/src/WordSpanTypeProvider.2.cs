/*
 * Supplies the Word layout span type through an FSpan override.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanTypeProvider : FSpan
{
	/// <summary>
	/// Returns the constant Word member on every call without reading any state.
	/// </summary>
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Word;
	}
}
