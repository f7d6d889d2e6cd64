/*
 * Represents a media rule that holds an IMatchCondition.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
internal class MediaDirective : CssRule {
	private IMatchCondition mediaQueryList;
	internal MediaDirective(IMatchCondition queryList)
		: base(LanvoDex.General.Paper.Css.Model.DirectiveType.Media)
	{
		mediaQueryList = queryList;
	}

	[SpecialName]
	public IMatchCondition MediaQueryList()
	{
		return mediaQueryList;
	}

	public override string __nef2d127de37b942baad06145()
	{
		StringBuilder builder = new StringBuilder();
		// Fills a format string from PdfNamedAction.b with the query list and adcf's result.
		builder.AppendFormat(PdfNamedAction.b("", 11), MediaQueryList(), adcf());
		return builder.ToString();
	}
}
