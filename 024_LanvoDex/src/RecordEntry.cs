/*
 * Reads and writes one record: a 32-bit offset, then a 32-bit word packing a kind, two flags and
 * an extra byte, then a nested PageEntry only when the payload bit is set.
 */
using System.IO;

internal class RecordEntry : RecordBase
{
	public int Offset
	{
		get
		{
			return this.offset;
		}
	}

	public byte Kind
	{
		get
		{
			return this.kind;
		}
	}

	public PageEntry Payload
	{
		get
		{
			return this.payload;
		}
	}

	protected override void ReadRecord(BinaryReader reader)
	{
		this.offset = reader.ReadInt32();
		uint num = reader.ReadUInt32();
		// Bits 0-3 hold kind, bit 4 the marker, bit 5 the payload flag and bits 6-13 extra; for
		// example 421 gives kind 5, no marker, a payload and extra 6.
		this.kind = (byte)(num & 15U);
		this.markerFlag = ((num & 16U) == 16U);
		this.hasPayload = ((num & 32U) == 32U);
		this.extra = (byte)(num >> 6 & 255U);
		if (this.hasPayload)
		{
			this.payload = new PageEntry();
			this.payload.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteRecord(BinaryWriter writer)
	{
		writer.Write(this.offset);
		writer.Write((uint)((int)this.kind | (this.markerFlag ? 16 : 0) | (this.hasPayload ? 32 : 0)) | (uint)this.extra << 6);
		if (this.hasPayload)
		{
			this.payload.__n06de973bb45531d52cdbd483(writer);
		}
	}

	private int offset;

	private byte kind;

	private bool markerFlag;

	private bool hasPayload;

	private byte extra;

	private PageEntry payload;
}
