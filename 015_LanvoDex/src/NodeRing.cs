/// <summary>
/// Builds nine RingNodes numbered 0–8 through ᜀ(i). Each node after the first is linked with ᜀ to
/// the one before it, and its ᜈ() is linked with the previous node's ᜈ(). Node 0 is linked the same
/// way to a separate tail node. The getters return fixed nodes, and GetNode throws for any index
/// outside 0–8.
/// </summary>
internal class NodeRing
{
	private readonly RingNode tail;

	private readonly RingNode[] nodes = new RingNode[9];

	public NodeRing()
	{
		for (int i = 0; i < this.nodes.Length; i++)
		{
			this.nodes[i] = new RingNode();
			this.nodes[i].ᜀ(i);
			if (i > 0)
			{
				this.nodes[i].ᜀ(this.nodes[i - 1]);
				this.nodes[i].ᜈ().ᜀ(this.nodes[i - 1].ᜈ());
			}
		}
		this.tail = new RingNode();
		this.nodes[0].ᜀ(this.tail);
		this.nodes[0].ᜈ().ᜀ(this.tail.ᜈ());
	}

	public RingNode get_Tail()
	{
		return this.tail;
	}

	public RingNode get_Node0()
	{
		return this.nodes[0];
	}

	public RingNode get_Node1()
	{
		return this.nodes[1];
	}

	public RingNode get_Node2()
	{
		return this.nodes[2];
	}

	public RingNode get_Node3()
	{
		return this.nodes[3];
	}

	public RingNode get_Node4()
	{
		return this.nodes[4];
	}

	public RingNode get_Node5()
	{
		return this.nodes[5];
	}

	public RingNode get_Node6()
	{
		return this.nodes[6];
	}

	public RingNode get_Node7()
	{
		return this.nodes[7];
	}

	public RingNode get_Node8()
	{
		return this.nodes[8];
	}

	public RingNode GetNode(int index)
	{
		return this.nodes[index];
	}
}
