/*
 * Keeps a flag whose raw integer is always odd by storing only the bits above the lowest one in a
 * short.
 */
using System;
using LanvoDex.Actions;

internal class OddFlagValue : FlagBase
{
	private short storedValue;

	protected override int RawValue
	{
		get
		{
			// A stored value of 5 gives a raw value of (5 << 1) | 1 = 11.
			return (int)(this.storedValue << 1) | 1;
		}
		set
		{
			// Even raw values are rejected. Odd ones keep value >> 1, so 11 is stored as 5, and
			// the cast to short keeps only the low 16 bits.
			if ((value & 1) != 1)
			{
				throw new Exception(PdfNamedAction.b("", 7));
			}
			this.storedValue = (short)(value >> 1);
		}
	}

	public override bool Equals4(object obj)
	{
		OddFlagValue other = obj as OddFlagValue;
		if (other == null)
		{
			return false;
		}
		return other.RawValue.Equals(this.RawValue);
	}
}
