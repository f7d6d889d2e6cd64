/// <summary>
/// Holds two integer coordinates and a flag byte behind getter and setter pairs. Because it is a
/// struct, setting a value through a copy leaves the original unchanged.
/// </summary>
internal struct CellPosition
{
	private int x;

	private int y;

	private byte flags;

	[System.Runtime.CompilerServices.SpecialName]
	public int X()
	{
		return x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void X(int A_0)
	{
		x = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Y()
	{
		return y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Y(int A_0)
	{
		y = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Flags()
	{
		return flags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Flags(byte A_0)
	{
		flags = A_0;
	}
}
