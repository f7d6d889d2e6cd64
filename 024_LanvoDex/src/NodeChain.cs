/*
 * Indexed and counted view over a linked chain that starts at owner.ihq() and follows iht() links.
 * It stores only the owner, so each indexer or Length call walks the chain from its start, in time
 * linear in the position.
 */
using System.Collections.Generic;

internal class NodeChain : NodeListBase
{
	private readonly LinkedNode owner;

	public override LinkedNode this[int index]
	{
		get
		{
			LinkedNode node = owner.ihq();
			while (node != null)
			{
				// Index 2 returns the third node; an index past the end returns null, and so does
				// a negative one, since it never reaches zero before the chain runs out.
				if (index-- == 0)
				{
					return node;
				}
				node = node.iht();
			}
			return null;
		}
	}

	public override int Length
	{
		get
		{
			int num = 0;
			LinkedNode node = owner.ihq();
			while (node != null)
			{
				num++;
				node = node.iht();
			}
			return num;
		}
	}

	public override IEnumerator<LinkedNode> GetEnumerator()
	{
		// Enumeration is handed to NodeEnumerator with the same owner rather than walking here.
		return new NodeEnumerator(owner);
	}

	public NodeChain(LinkedNode owner)
	{
		this.owner = owner;
	}
}
