/*
 * Stores a ushort minimum and maximum set by the constructor or the setters. Nothing here compares
 * the two, so minimum may exceed maximum.
 */
using System.Runtime.CompilerServices;

internal class MinMaxPair : spr9742
{
	private ushort minimum;

	private ushort maximum;

	public MinMaxPair(ushort minimum, ushort maximum)
	{
		this.SetMinimum(minimum);
		this.SetMaximum(maximum);
	}
	[SpecialName]
	public ushort GetMinimum()
	{
		return this.minimum;
	}
	[SpecialName]
	public void SetMinimum(ushort value)
	{
		this.minimum = value;
	}
	[SpecialName]
	public ushort GetMaximum()
	{
		return this.maximum;
	}
	[SpecialName]
	public void SetMaximum(ushort value)
	{
		this.maximum = value;
	}
}
