/*
 * Holds a 16-bit flag mask and a label for an owning field, starting with only the lowest bit set;
 * BitCount counts the set bits.
 */
using System;

internal class BitField
{
	internal ushort Flags;

	internal string Label;

	internal PivotField2 Owner;


	internal BitField(PivotField2 owner)
	{
		Owner = owner;
		Flags = 1;
	}


	internal void CopyFrom(BitField other)
	{
		Label = other.Label;
		Flags = other.Flags;
	}


	internal short BitCount
	{
		get
		{
			if (Flags == 1)
			{
				return 1;
			}

			if (Flags == 0)
			{
				return 0;
			}

			int count = 0;
			// Example: Flags 0x0005 gives a count of 2.
			for (int i = 0; i < 16; i++)
			{
				count += (Flags >> i) & 0x0001;
			}

			return (short)count;
		}
	}
}
