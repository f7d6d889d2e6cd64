/// <summary>
/// Text token whose text comes from GetText; Layout measures that text's width with the font and
/// stores it in ascent.
/// </summary>
internal class WordToken : TextTokenBase
{
	public WordToken(ILabeledItem item, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType)
		: base(item, text, tokenType)
	{
	}

	protected override string GetText()
	{
		int num = 6;
		return num.ToString();
	}

	protected override void Layout()
	{
		ascent = font.MeasureWidth(GetText());
	}
}
