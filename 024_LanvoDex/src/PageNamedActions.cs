/// <summary>
/// Style rule with no child nodes; its single entry pairs a name from PdfNamedAction.b with the
/// rule's id as text.
/// </summary>
internal class PageNamedActions : StyleRuleBase
{
	internal PageNamedActions(int id)
		: base(id)
	{
	}

	public override StyleEntry[] CreateEntries()
	{
		StyleEntry[] array = new StyleEntry[1];
		array[0] = new StyleEntry(LanvoDex.Actions.PdfNamedAction.b("", 16), GetId().ToString());
		return array;
	}

	public override StyleNode[] CreateChildren()
	{
		return new StyleNode[0];
	}
}
