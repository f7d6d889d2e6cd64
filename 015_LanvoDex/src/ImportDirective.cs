/*
 * Wraps one CSS token as an import rule: Url strips surrounding single or double quotes from the
 * token's value, and ToString returns the token's raw text.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class ImportDirective : CssRule
{
	private readonly CssToken token;

	public string Url()
	{
		return token.Value().Trim('\'', '"');
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("" + token.RawText());
		return stringBuilder.ToString();
	}

	internal ImportDirective(CssToken token)
		: base(DirectiveType.Import)
	{
		this.token = token;
	}
}
