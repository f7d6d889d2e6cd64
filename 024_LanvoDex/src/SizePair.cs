/*
 * Holds a width and height as unsigned 16-bit values, set by the constructor and read or replaced
 * through explicit getter and setter methods.
 */
using System.Runtime.CompilerServices;

internal class SizePair : SizeBase
{
	public SizePair(ushort width, ushort height)
	{
		this.set_Width(width);
		this.set_Height(height);
	}

	[SpecialName]
	public ushort get_Width()
	{
		return this.width;
	}

	[SpecialName]
	public void set_Width(ushort value)
	{
		this.width = value;
	}

	[SpecialName]
	public ushort get_Height()
	{
		return this.height;
	}

	[SpecialName]
	public void set_Height(ushort value)
	{
		this.height = value;
	}

	private ushort width;

	private ushort height;
}
