/*
 * Holds one 16-bit word read from a BinaryReader2 and exposes single flags and bit ranges by
 * position, where position 0 is the most significant bit.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class BitFieldWord
{
	private ushort word;
	
	public BitFieldWord()
	{
	}
	
	internal BitFieldWord(ushort value)
	{
		word = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool Flag3()
	{
		return GetFlag(3);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool Flag4()
	{
		return GetFlag(4);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool Flag1()
	{
		return GetFlag(1);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int Value()
	{
		return word;
	}
	
	public void Read(BinaryReader2 reader)
	{
		word = reader.ReadUInt16();
	}
	
	public int LowByte()
	{
		return GetBits(8, 15);
	}
	
	public bool GetFlag(int index)
	{
		return BitMath.aazn(word, (ushort) (1 << 15 - index));
	}
	
	public int GetBits(int start, int end)
	{
		// Shifting left by start drops the higher bits, the 65535 mask keeps 16 bits, and the
		// right shift leaves end-start+1 bits; for 0x1234, GetBits(8,15) is 0x3400 >> 8 = 0x34.
		return (word << start & 65535) >> 15 - (end - start);
	}
}
