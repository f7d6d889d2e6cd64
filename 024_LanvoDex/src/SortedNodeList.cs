/// <summary>
/// Builds a tree of ListNode entries under a root of level -1, with the most recently added node
/// serving as a cursor. AddNode compares the new level with the cursor's. A deeper node becomes the
/// cursor's child, and an equal one is attached through the cursor's amqf. A shallower one climbs
/// amqf until it reaches a lower level; the root's -1 stops that climb for any non-negative level.
/// WriteTo writes the root first, then each node along the amqh chain starting at amqi.
/// </summary>
internal class SortedNodeList
{
	private PdfPageContext context;

	private ListNode root;

	private ListNode current;

	internal SortedNodeList(PdfPageContext pageContext)
	{
		context = pageContext;
		root = new ListNode(context, "", -1, null, true);
		current = root;
	}

	internal ListNode AddNode(string text, int level, ParentNode parent, bool flag)
	{
		ListNode node = new ListNode(context, text, level, parent, flag);
		if (node.amqd > current.amqd)
		{
			current.__n4523540f1504cd17100c4835(node);
		}
		else if (node.amqd >= current.amqd)
		{
			current.amqf.__n4523540f1504cd17100c4835(node);
		}
		else
		{
			while (current.amqd >= node.amqd)
			{
				current = current.amqf;
			}
			current.__n4523540f1504cd17100c4835(node);
		}
		current = node;
		return node;
	}

	internal void WriteTo(ContentWriter writer)
	{
		writer.akje(root);
		writer.adaj();
		writer.adaf("", "");
		if (root.amqi != null)
		{
			writer.adaf("", root.amqi.nzf());
		}
		if (root.amqj != null)
		{
			writer.adaf("", root.amqj.nzf());
		}
		writer.adak();
		writer.akjf();
		ListNode node = root.amqi;
		while (node != null)
		{
			node.__n4523540f1504cd17100c4835(writer);
			node = node.amqh;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEmpty()
	{
		return root.amqi == null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetText()
	{
		return root.nzf();
	}
}
