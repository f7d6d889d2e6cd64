/*
 * Stores a destination name and a destination page element with plain accessors, and exposes them
 * as two child nodes, name first and then page, with no action entries.
 */
using System.Collections;
using LanvoDex.Actions;

internal class NamedActionBinding : ElementBase
{
	private string destinationName;

	private ChildElement destinationPage;

	public string GetDestinationName()
	{
		return destinationName;
	}

	public void SetDestinationName(string value)
	{
		destinationName = value;
	}

	public ChildElement GetDestinationPage()
	{
		return destinationPage;
	}

	public void SetDestinationPage(ChildElement value)
	{
		destinationPage = value;
	}

	public ChildNode[] GetChildNodes()
	{
		int key = 9;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), destinationName));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), (DestinationBase)destinationPage));
		// Passing typeof(ChildNode) makes ToArray build a typed ChildNode array, which is what
		// lets this cast succeed.
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public ActionItem[] GetEmptyEntries()
	{
		// A new empty array, not null, so callers can loop over the result without a null check.
		return new ActionItem[0];
	}
}
