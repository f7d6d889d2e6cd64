/*
 * Holds a value as two short halves, low and high, reads and writes it as an even integer through
 * GetValue and SetValue, and can test the next stream byte's low bit without consuming it.
 */
using System;
using System.IO;
using LanvoDex.Actions;
internal class CompactValueOperand:ValueOperand
{
	private short low;
	private short high;
	public short Low()
	{
		return low;
	}
	public void SetLow(short A_0)
	{
		low = A_0;
	}
	public short High()
	{
		return high;
	}
	public void SetHigh(short A_0)
	{
		high = A_0;
	}
	protected override int GetValue()
	{
		return ((high << 8) | Low()) << 1;
	}
	protected override void SetValue(int A_0)
	{
		if ((A_0 & 1) == 1)
		{
			throw new Exception(PdfNamedAction.DecryptString("", 2));
		}
		SetLow((short)((A_0 >> 1) & 0x7F));
		high = (short)(A_0 >> 8);
	}
	public bool CanRead(BinaryReader A_0)
	{
		bool result = (A_0.ReadByte() & 1) != 1;
		// The byte is read and the position stepped back, so the caller's next read starts at the
		// same byte.
		A_0.BaseStream.Position--;
		return result;
	}
	public override bool ValueEquals(object A_0)
	{
		CompactValueOperand obj = A_0 as CompactValueOperand;
		return obj.GetValue().Equals(GetValue());
	}
}
