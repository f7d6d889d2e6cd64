/*
 * Fills an 8-byte body for record 0xa9: the slot target's font family code first, then the slot
 * index.
 */
using System;

internal class NumericValueRecord2 : BiffRecord
{
	internal NumericValueRecord2()
	{
		this.recordId = 0xa9;
	}

	internal void WriteValueBytes(ViewSlot slot)
	{
		this.data = new byte[8];
		Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.FontFamilyToCode(slot.Target())), 0, this.data, 0, 4);
		Array.Copy(BitConverter.GetBytes(slot.Index()), 0, this.data, 4, 4);
	}
}
