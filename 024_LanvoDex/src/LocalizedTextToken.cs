/// <summary>
/// Token whose text comes from PdfICCColor.b with argument 19, not from its constructor text;
/// Resolve looks that text up through ids.aget and stores the result in idv.
/// </summary>
internal class LocalizedTextToken : TextTokenBase
{
	public LocalizedTextToken(TextLayoutContext context, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type) : base(context, text, type)
	{
	}

	protected override string GetTokenText()
	{
		return LanvoDex.ColorSpace.PdfICCColor.b("", 19);
	}

	protected override void Resolve()
	{
		idv = ids.aget(GetTokenText());
	}
}
