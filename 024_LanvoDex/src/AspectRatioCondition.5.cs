/*
 * Reads an aspect-ratio media feature as two numbers, a width and a height, and matches a layout
 * box whose device bounds have exactly that ratio.
 */
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// 宽高比条件。
/// </summary>
internal class AspectRatioCondition : AspectRatioBase, IRatioCondition
{
	private float ratioWidth;
	private float ratioHeight;

	public AspectRatioCondition(CssTokenReader name, CssTokenReader value) : base(name, value)
	{
		if (value.Type != TokenType.AspectRatio)
		{
			throw new UnexpectedTokenException(value);
		}

		// The token data splits into number tokens, and the first two are read in order as width
		// and then height.
		using (TokenEnumerator tokens = TokenConverter.ToNumberTokens(value.Data, TokenConverter.NumberType.Number))
		{
			tokens.MoveNext();
			this.ratioWidth = new NumberParser(true).Parse(tokens.Current).ToSingle();
			tokens.MoveNext();
			this.ratioHeight = new NumberParser(true).Parse(tokens.Current).ToSingle();
		}
	}

	public override bool MatchesAspectRatio(LayoutBox box)
	{
		// Compares the two ratios as exact floats, so 16/9 matches a 1920×1080 device.
		return this.ratioWidth / this.ratioHeight == (float)box.DeviceBounds.Width / (float)box.DeviceBounds.Height;
	}
}
