/// <summary>
/// Holds a row height in twips and its height rule, reports the two values as sprms, and writes at
/// most one height item to a content node.
/// </summary>
internal class RowHeightProperties : ElementBase
{
	private Twips style;

	private LanvoDex.General.Paper.Word.Docx.WheightRuleType heightRule;

	public Twips Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public LanvoDex.General.Paper.Word.Docx.WheightRuleType HeightRule
	{
		get
		{
			return heightRule;
		}
		set
		{
			heightRule = value;
		}
	}

	public sprṀ[] BuildSprms()
	{
		int key = 7;
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		// Both entries are always added, in this order, whether or not a height was set.
		list.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), style));
		list.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), heightRule));
		return (sprṀ[])list.ToArray(typeof(sprṀ));
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return BuildSprms();
	}

	public spr᷏[] BuildAttributes()
	{
		return new spr᷏[0];
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return BuildAttributes();
	}

	internal void WriteRowHeight(ContentNode node)
	{
		int key = 12;
		// An explicit height takes precedence: it is converted to points, written, and the rule is
		// ignored.
		if (style != null)
		{
			node.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), FormatUtil.ᜁ(style.ToPoints())));
			return;
		}
		// With no height, only the Auto rule writes an item. Its name and value are both decoded
		// with key 12. Any other rule writes nothing.
		if (heightRule == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Auto)
		{
			node.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		}
	}
}
