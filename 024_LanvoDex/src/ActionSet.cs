/*
 * Stores two TwipsValue entries, whose SpecialName accessor methods make them readable as the
 * FirstAction and SecondAction properties, and reports them as child nodes in a fixed order. It
 * lists no named-action entries.
 */
using LanvoDex.Actions;
using LanvoDex;
using System.Collections;
using LanvoDex.General;

internal class ActionSet: PropertyBase
{
	private TwipsValue firstAction;
	private TwipsValue secondAction;

	[System.Runtime.CompilerServices.SpecialName]
	public TwipsValue get_FirstAction() { return firstAction; }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_FirstAction(TwipsValue value) { firstAction = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public TwipsValue get_SecondAction() { return secondAction; }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_SecondAction(TwipsValue value) { secondAction = value; }

	/// <summary>
	/// Always builds exactly two nodes, first then second, each named by the same PdfNamedAction.b
	/// call; the values are not checked for null here.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		ArrayList arrayList = new ArrayList();
		int subtype = 3;
		arrayList.Add(new ChildNode(PdfNamedAction.b(@"", subtype), firstAction));
		arrayList.Add(new ChildNode(PdfNamedAction.b(@"", subtype), secondAction));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetEmptyEntries()
	{
		// Returns a new zero-length array rather than null.
		return new NamedActionItem[0];
	}
}
