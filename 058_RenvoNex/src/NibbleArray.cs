internal partial class NibbleArray : IMeasuredValue
{
	/// <summary>
	/// Always 128 entries, whatever the width. Codes exposes this same array, so callers change it
	/// in place.
	/// </summary>
	readonly HourCode[] codes = new HourCode[128];
	ushort width;

	public NibbleArray(ushort width)
	{
		this.width = width;
	}

	public HourCode[] Codes
	{
		get { return codes; }
	}

	public ushort Width
	{
		get { return width; }
		set { width = value; }
	}

	public int Height
	{
		// A constant height of 66 is returned, independent of width.
		get { return 66; }
	}
}
