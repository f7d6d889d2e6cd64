/*
 * Pairs a margin box with an item collection and renders both as text, formatting the box through
 * the value registry's MarginBox formatter.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class MarginBoxEntry
{
	private IItemCollection context;

	private MarginBox box;

	public MarginBoxEntry(MarginBox box, IItemCollection context)
	{
		this.context = context;
		this.box = box;
	}

	[SpecialName]
	public MarginBox Box()
	{
		return box;
	}

	[SpecialName]
	public IItemCollection Context()
	{
		return context;
	}

	public override string ToString()
	{
		int num = 3;
		StringBuilder val = new StringBuilder();
		val.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), CssValueRegistry.umv<MarginBox>().FormatValue(Box()), context);
		return val.ToString();
	}
}
