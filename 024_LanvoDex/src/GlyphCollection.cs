/*
 * Exposes the children of one DOM node as an indexed, countable list without copying them.
 * Indexing and counting each walk the live first-child/next-sibling chain on every call, and
 * enumeration hands the same parent to a child-node enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GlyphCollection : DomNodeListBase
{
	private DomNode items;

	public GlyphCollection(DomNode parent)
	{
		items = parent;
	}

	public override DomNode this[int index]
	{
		get
		{
			// Negative indexes return null, as do indexes past the last child, instead of
			// throwing.
			if (index < 0)
			{
				return null;
			}
			DomNode childNode = items.GetFirstChild();
			while (childNode != null)
			{
				if (index == 0)
				{
					return childNode;
				}
				childNode = childNode.GetNextSibling();
				// Each step decrements the index, so index 2 returns the third child.
				index--;
			}
			return null;
		}
	}

	public override int Count
	{
		get
		{
			int count = 0;
			for (DomNode childNode = items.GetFirstChild(); childNode != null; childNode = childNode.GetNextSibling())
			{
				count++;
			}
			return count;
		}
	}

	public override IEnumerator<DomNode> GetEnumerator()
	{
		return new ChildNodeEnumerator(items);
	}
}
