/*
 * Pairs a MarginBox value with a MarginBoxContext and renders them as one string: the registry's
 * MarginBox handler formats the box, and the context supplies its own text.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System.Text;

internal class MarginBoxLabel
{
	private MarginBox marginBox;

	private MarginBoxContext context;

	public MarginBox MarginBox
	{
		get
		{
			return this.marginBox;
		}
	}

	public MarginBoxContext Context
	{
		get
		{
			return this.context;
		}
	}

	public MarginBoxLabel(MarginBox marginBox, MarginBoxContext context)
	{
		this.context = context;
		this.marginBox = marginBox;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The composite format string is obtained at run time; argument 0 is the box's formatted
		// name and argument 1 is the context.
		stringBuilder.AppendFormat(PdfNamedAction.DecryptString("", 13), CssEnumRegistry.GetHandler<MarginBox>().Format(this.MarginBox), this.context);
		return stringBuilder.ToString();
	}
}
