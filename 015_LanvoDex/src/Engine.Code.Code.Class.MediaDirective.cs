/*
 * Holds a media rule made of a block of nested rules and, through the base CssRule, a condition.
 * ToCssText fills a fixed format string with the rules block as argument 0 and the base condition
 * as argument 1.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

internal class MediaDirective : CssRule
{
	private Block2 rules;

	internal MediaDirective(Block2 rules)
		: base(DirectiveType.Media)
	{
		this.rules = rules;
	}

	public Block2 Rules()
	{
		return rules;
	}

	public override string ToCssText()
	{
		int num = 19;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(PdfNamedAction.b("", num), Rules(), base.Condition());
		return stringBuilder.ToString();
	}
}
