/*
 * Holds a primary and a secondary twips value behind plain getters and setters, and exposes both
 * as child nodes while reporting no action children.
 */
using System.Collections;
using LanvoDex.Actions;

internal class BorderPair : ElementBase
{
	private TwipsValue primary;

	private TwipsValue secondary;

	public TwipsValue Primary()
	{
		return primary;
	}

	public void SetPrimary(TwipsValue value)
	{
		primary = value;
	}

	public TwipsValue Secondary()
	{
		return secondary;
	}

	public void SetSecondary(TwipsValue value)
	{
		secondary = value;
	}

	public ChildNode[] __n5feceb66ffc86f38d952786c()
	{
		ArrayList arrayList = new ArrayList();
		// Primary comes first, then secondary, both under the same label.
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 16), primary));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 16), secondary));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public ActionItem[] GetChildren()
	{
		return new ActionItem[0];
	}
}
