/*
 * Shows a parent node's children as an indexed list by following sibling links from the first
 * child. Indexing, counting and enumeration all read the live links, so each lookup or count takes
 * time in proportion to the number of children.
 */
using System.Collections.Generic;

[System.Reflection.DefaultMember("Item")]
internal partial class LinkedSequence : NodeList
{
	public LinkedSequence(DomNode2 parent)
	{
		akhv = parent;
	}

	/// <summary>
	/// A negative or past-the-end index returns null; index 2 returns the third child.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override DomNode2 __ne7f6c011776e8db7cd330b54(int index)
	{
		if (index < 0)
		{
			return null;
		}
		DomNode2 node = akhv.GetFirstChild();
		while (node != null)
		{
			if (index == 0)
			{
				return node;
			}
			node = node.FindNextSibling();
			index--;
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Count()
	{
		int result = 0;
		DomNode2 node = akhv.GetFirstChild();
		while (node != null)
		{
			result++;
			node = node.FindNextSibling();
		}
		return result;
	}

	public override IEnumerator<DomNode2> GetEnumerator3()
	{
		return new ChildNodeEnumerator(akhv);
	}
}
