/*
 * Serializes a block record as a 32-bit length, then a packed flags word, then a payload that is
 * written only when flag 0x20 is set.
 */
using System.IO;

internal partial class BlockRecord : RecordBase
{
	public int Length()
	{
		return nov;
	}

	public byte Kind()
	{
		return now;
	}

	public PayloadBlock Payload()
	{
		return npa;
	}

	protected override void ReadContent(BinaryReader brInput)
	{
		nov = brInput.ReadInt32();
		uint num = brInput.ReadUInt32();
		// Bits 0-3 hold the kind, bits 4 and 5 hold two flags, and bits 6-13 hold a byte. For
		// example, 0x65 yields kind 5, bit 5 set and byte 1.
		now = (byte)(num & 0xFu);
		nox = (num & 0x10) == 16;
		noy = (num & 0x20) == 32;
		noz = (byte)((num >> 6) & 0xFFu);
		if (noy)
		{
			npa = new PayloadBlock();
			npa.__n5feceb66ffc86f38d952786c(brInput);
		}
	}

	protected override void WriteContent(BinaryWriter bwOutput)
	{
		bwOutput.Write(nov);
		bwOutput.Write((uint)(now | (nox ? 16 : 0) | (noy ? 32 : 0)) | (uint)noz << 6);
		if (noy)
		{
			npa.__n06de973bb45531d52cdbd483(bwOutput);
		}
	}
}
