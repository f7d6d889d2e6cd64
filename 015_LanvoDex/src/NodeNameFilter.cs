/*
 * Accepts an element whose upper-cased tag name equals the stored name, ignoring case, and rejects
 * every other node.
 */
using System;

internal class NodeNameFilter : ElementState
{
	private string name;

	public NodeNameFilter(string name)
	{
		this.name = name;
	}

	public short AcceptNode(DomNode2 node)
	{
		if (((DomElement)node).UpperTagName().Equals(name, StringComparison.OrdinalIgnoreCase))
		{
			return 1;
		}
		return 2;
	}
}
