/*
 * Writes a Payload struct as a 0xF010 record. It emits the record header through BiffUtility, then
 * the payload's serialized bytes, either to a ChunkedStream or into a byte buffer at a moving
 * index.
 */
using System;

internal class BlobPacket : Record
{
	// Data members
	private ushort tag2;
	private Payload payload;

	// Constructors
	public BlobPacket( ushort recordCode, ushort length, ushort tag, Payload data ) : base( recordCode, length )
	{
		tag2 = tag;
		payload = data;
		// The tag is kept both in tag2 and inside the stored payload.
		payload.Tag = tag;
	}

	// Methods
	public override void GetRecordBytes( ChunkedStream stream )
	{
		BiffUtility.WriteRecord(0xF010, Tag, Flags, PayloadSize, stream);
		byte[] tmpBuff = Payload.ToBytes(payload);
		stream.WriteChunk(tmpBuff, PayloadSize);
	}

	public override void GetRecordBytes( byte[] buffer, ref int index )
	{
		BiffUtility.WriteRecordToBuffer(0xF010, Tag, Flags, PayloadSize, buffer, ref index);
		byte[] tmpBuff = Payload.ToBytes(payload);
		System.Array.Copy(tmpBuff, 0, buffer, index, PayloadSize);
		// Moving the index past the payload lets the next record write after it.
		index += PayloadSize;
	}

	// Accessors
	public override unsafe int GetDataSize()
	{
		// The size is fixed: the header struct plus the payload struct.
		return sizeof(Payload) + sizeof(RecordHeader2);
	}

	public ushort Tag2
	{
		get
		{
			return tag2;
		}
		set
		{
			tag2 = value;
		}
	}
}
