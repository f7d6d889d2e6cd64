/*
 * Marks a basic layout span as the Word kind by overriding its span-type query.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordLayoutSpan : BasicLayoutSpanBase
{
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Word;
	}
}
