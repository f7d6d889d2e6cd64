internal partial class HexColor : ColorBase
{
	public HexColor()
	{
	}

	public HexColor(string A_0)
	{
		this.set_Hex(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string get_Hex()
	{
		string result;
		// A null value is replaced by an empty string and stored, so no caller of get_Hex, ToColor
		// included, ever sees null.
		if (this.hexValue == null)
		{
			this.hexValue = string.Empty;
		}
		result = this.hexValue;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Hex(string A_0)
	{
		this.hexValue = A_0;
	}

	protected override ArgbColor ToColor(ColorContext A_0)
	{
		ArgbColor result;
		if (this.get_Hex().Length == 0)
		{
			result = ArgbColor.Empty;
		}
		else
		{
			result = HexColor.FromHex(this.get_Hex());
		}
		return result;
	}

	public override Color Clone()
	{
		HexColor copy = new HexColor();
		copy.set_Hex(this.get_Hex());
		this.CopyTo(copy);
		return copy;
	}

	internal static ArgbColor FromHex(string A_0)
	{
		// ORing with -16777216 (0xFF000000) forces the top eight bits of the converted value on,
		// whatever its upper byte was.
		int argb = HexConverter.ToInt32(A_0) | -16777216;
		return new ArgbColor(argb);
	}
}
