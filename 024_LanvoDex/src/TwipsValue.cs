/// <summary>
/// Holds a length in twips and offers it in points, as text, and as an action item.
/// </summary>
internal class TwipsValue : ElementBase, DestinationBase
{
	private uint twips;

	internal TwipsValue()
	{
	}

	internal TwipsValue(uint value)
	{
		twips = value;
	}

	public uint Twips
	{
		get
		{
			return twips;
		}
		set
		{
			twips = value;
		}
	}

	public float Points()
	{
		// There are 20 twips to a point, so 240 twips becomes 12 points.
		return (float)twips / 20f;
	}

	public ChildNode[] __n5feceb66ffc86f38d952786c()
	{
		return new ChildNode[0];
	}

	public ActionItem[] ToSprms()
	{
		int b = 18;
		return new ActionItem[]
		{
			new ActionItem(LanvoDex.Actions.PdfNamedAction.b("", b), twips.ToString())
		};
	}

	public string FormatTwips()
	{
		return twips.ToString();
	}
}
