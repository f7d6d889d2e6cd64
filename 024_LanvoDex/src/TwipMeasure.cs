/// <summary>
/// Holds a length as an unsigned twip count and exposes it as points or as its decimal text.
/// </summary>
internal class TwipMeasure:ActionBase4, ActionOwner
{
	// Methods
	internal TwipMeasure()
	{
	}

	internal TwipMeasure(uint A_0)
	{
		this.twips = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Twips()
	{
		return this.twips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Twips(uint A_0)
	{
		this.twips = A_0;
	}

	public float Points()
	{
		// A point is 20 twips, so 240 twips gives 12.0.
		return (float)twips / 20f;
	}

	public ChildNode[] GetChildren()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Returns a single pair whose value is the same decimal text that ValueText returns.
	/// </summary>
	public FormField[] ToPairs()
	{
		var WAction = 18;
		return new FormField[]
		{
				new FormField(LanvoDex.Actions.PdfNamedAction.b("", WAction), this.twips.ToString ())
		};
	}

	public string ValueText()
	{
		return twips.ToString();
	}

	// Fields
	private uint twips;
}
