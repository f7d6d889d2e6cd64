/// <summary>
/// Pairs a margin box with a rule block, both stored by the constructor and only read afterwards.
/// ToString formats the box's converter text together with the rule.
/// </summary>
internal class MarginBoxContext
{
	private BlockBase rule;

	private LanvoDex.General.Paper.Css.Model.MarginBox box;

	public LanvoDex.General.Paper.Css.Model.MarginBox Box()
	{
		return box;
	}

	public BlockBase Rule()
	{
		return rule;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 13), CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.MarginBox>().__nef2d127de37b942baad06145(Box()), rule);
		return stringBuilder.ToString();
	}

	public MarginBoxContext(LanvoDex.General.Paper.Css.Model.MarginBox box, BlockBase rule)
	{
		this.rule = rule;
		this.box = box;
	}
}
