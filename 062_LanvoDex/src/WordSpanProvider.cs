/*
 * Span provider whose single override reports the Word span type, so the spans it describes are
 * classed as words.
 */
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;

internal class WordSpanProvider : sprṔ
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
	}
}
