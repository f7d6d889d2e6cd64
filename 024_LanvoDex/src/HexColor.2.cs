internal partial class HexColor : ColorValue
{
	public HexColor()
	{
	}

	public HexColor(string value)
	{
		Hex = value;
	}

	/// <summary>
	/// The getter turns a null backing field into an empty string and stores it, so Hex never
	/// returns null.
	/// </summary>
	public string Hex
	{
		get
		{
			if (hex != null)
			{
				return hex;
			}

			hex = string.Empty;
			return hex;
		}
		set
		{
			hex = value;
		}
	}

	protected override ArgbColor ToColor(NodeQuery query)
	{
		// An empty hex string yields ArgbColor.Empty instead of being parsed.
		if (Hex.Length == 0)
		{
			return ArgbColor.Empty;
		}
		return ParseHex(Hex);
	}

	public override Link Clone()
	{
		HexColor copy = new HexColor();
		copy.Hex = Hex;
		this.CopyTo(copy);
		return copy;
	}

	internal static ArgbColor ParseHex(string value)
	{
		// ORing with -16777216 sets the top eight bits of the parsed value to ones, whatever those
		// bits held before.
		int argb = ColorParser.ParseHexValue(value) | -16777216;
		return new ArgbColor(argb);
	}
}
