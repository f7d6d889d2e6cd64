/// <summary>
/// Stores a length in twips, converts it to points, and presents it as a leaf node whose single
/// entry holds the twip count as text.
/// </summary>
internal class TwipLength : INode, ILength
{
	private uint twips;

	internal TwipLength()
	{
	}

	internal TwipLength(uint value)
	{
		twips = value;
	}

	public uint Twips()
	{
		return twips;
	}

	public void SetTwips(uint value)
	{
		twips = value;
	}

	public float Points()
	{
		// Twenty twips make one point, so 30 twips gives 1.5.
		return (float)twips / 20f;
	}

	public NodeItem[] Items()
	{
		return new NodeItem[0];
	}

	NodeItem[] INode.Items()
	{
		return this.Items();
	}

	public NodeEntry[] Entries()
	{
		return new NodeEntry[] { new NodeEntry(LanvoDex.Actions.PdfNamedAction.b("", 9), twips.ToString()) };
	}

	NodeEntry[] INode.Entries()
	{
		return this.Entries();
	}

	public string Text()
	{
		return twips.ToString();
	}
}
