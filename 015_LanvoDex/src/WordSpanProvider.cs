/*
 * Layout span whose SpanType is always BasicLayoutSpanType.Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

		internal class WordSpanProvider : LayoutSpan
		{
			public override BasicLayoutSpanType SpanType()
			{
				return BasicLayoutSpanType.Word;
			}
		}
