/*
 * Serializes a list of StringEntry items as one 0xF00B record. It writes a 6-byte code/length pair
 * for every entry, followed by one UTF-16 block that joins the texts of entries whose code has bit
 * 0x8000 set. GetDataSize sizes the record, and both write overloads use its result minus the
 * header size as the record length.
 */
using System;
using System.Text;


using System.Runtime.InteropServices;

internal class EntryListRecord : Record
{
	// Data members
	private ObjectCollection entries = new ObjectCollection();

	// Constructors
	public EntryListRecord( ushort recordCode, ushort length ) : base( recordCode, length)
	{
	}

	// Methods
	public override unsafe void GetRecordBytes( ChunkedStream stream)
	{
		uint cbSud = 0;
		StringBuilder sb = new StringBuilder();
		// Flags carries the entry count and must be set before the header is written, so that the
		// header includes it.
		Flags = (ushort)entries.Count;
		byte[] tmpBuff = null;

		BiffUtility.WriteRecord(0xF00B, Tag, Flags, GetDataSize() - sizeof(RecordHeader2), stream);

		foreach( StringEntry sudTmp in entries)
		{
			tmpBuff = BitConverter.GetBytes(sudTmp.Code);
			stream.WriteChunk(tmpBuff, tmpBuff.Length);
			tmpBuff = BitConverter.GetBytes(sudTmp.ByteLength);
			stream.WriteChunk(tmpBuff, tmpBuff.Length);

			// Only flagged entries contribute text, and their ByteLength values add up to the size
			// of the text block.
			if( (sudTmp.Code & 0x8000) != 0)
			{
				if(sb.Length > 0)
					sb.Append((char)0);
				sb.Append(sudTmp.Text);
				cbSud += sudTmp.ByteLength;
			}
		}
		if(sb.Length > 0)
		{
			tmpBuff = System.Text.Encoding.Unicode.GetBytes(sb.ToString());
			// Exactly cbSud bytes are written, which is the sum of ByteLength and not the encoded
			// string's length.
			stream.WriteChunk(tmpBuff, (int)cbSud);
		}
	}

	public override unsafe void GetRecordBytes(byte[] buffer, ref int index)
	{
		int cbSud = 0;
		StringBuilder sb = new StringBuilder();
		Flags = (ushort)entries.Count;
		byte[] tmpBuff = null;

		BiffUtility.WriteRecordToBuffer(0xF00B, Tag, Flags, GetDataSize() - sizeof(RecordHeader2), buffer, ref index);

		foreach( StringEntry sudTmp in entries)
		{
			tmpBuff = BitConverter.GetBytes(sudTmp.Code);
			System.Array.Copy(tmpBuff, 0, buffer, index, tmpBuff.Length);
			// Each pair takes 2 bytes for the code and 4 for the length, matching the 6-byte
			// PackedPair.
			index += 2;
			tmpBuff = BitConverter.GetBytes(sudTmp.ByteLength);
			System.Array.Copy(tmpBuff, 0, buffer, index, tmpBuff.Length);
			index += 4;

			if( (sudTmp.Code & 0x8000) != 0)
			{
				// As in the stream overload, a separator char is inserted between texts here;
				// ByteLength values are expected to account for that.
				if(sb.Length > 0)
					sb.Append((char)0);
				sb.Append(sudTmp.Text);
				cbSud += (int)sudTmp.ByteLength;
			}
		}
		if(sb.Length > 0)
		{
			tmpBuff = System.Text.Encoding.Unicode.GetBytes(sb.ToString());
			System.Array.Copy(tmpBuff, 0, buffer, index, cbSud);
			index += cbSud;
		}
	}

	// Accessors
	public override unsafe int GetDataSize()
	{
		// Example: for entries (0x8001, ByteLength 4) and (0x0002), the size is the header plus 6
		// + 4 + 6 bytes.
		int dataLen = sizeof(RecordHeader2);
		foreach(StringEntry sud in entries)
		{
			dataLen += sizeof(PackedPair);
			if((sud.Code & 0x8000) != 0)
			{
				dataLen += (int)sud.ByteLength;
			}
		}
		return dataLen;
	}

	public ObjectCollection Entries
	{
		get
		{
			return entries;
		}
	}

	// Types
	[StructLayout( LayoutKind.Sequential, Pack=2 )]
	private struct PackedPair
	{
		public ushort Code;
		public uint Length;

		public PackedPair( ushort code, uint length )
		{
			Code = code;
			Length = length;
		} 
	}
}
