/*
 * Text token whose text is a fixed string from PdfNamedAction.b. Its override stores the result of
 * uec.wgt on that text in uef.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class NamedTextToken : TextTokenizerBase
{
	public NamedTextToken(TextTokenBase owner, string text, TextTokenType type)
		: base(owner, text, type)
	{
	}

	protected override string GetTokenText()
	{
		return PdfNamedAction.b("?####", 9);
	}

	protected override void __n5feceb66ffc86f38d952786c()
	{
		uef = uec.wgt(GetTokenText());
	}
}
