/// <summary>
/// A text token whose text is its raw input unchanged. Layout stores the result of shaping this
/// token with the context's shaper.
/// </summary>
internal class PlainTextToken : TextTokenBase
{
	public PlainTextToken(TextLayoutContext context, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type)
		: base(context, text, type)
	{
	}

	protected override string GetText()
	{
		return rawText;
	}

	protected override void Layout()
	{
		shapedText = Context().Shaper().Shape(this);
	}
}
