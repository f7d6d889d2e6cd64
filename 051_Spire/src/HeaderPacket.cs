/*
 * Builds a fixed-layout PacketHeader struct and writes it as a 0xF007 record, to a ChunkedStream
 * or into a byte buffer. Both overloads fill the header the same way: the sheet index goes into
 * Type and Version, the identifier and checksum are zeroed, and the constructor's size goes into
 * BodySize. Type is also copied into the record's Flags. GetDataSize reports the header struct
 * plus the record header.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

internal partial class HeaderPacket : FileStreamRecord
{
	// Data members
	private int bodySize;

	// Constructors
	public HeaderPacket( ushort recordCode, ushort length, string name, Stream stream, int start, int size ) : base( recordCode, length, name, stream, start )
	{
		// This value is used unchanged as header.BodySize on every write.
		bodySize = size;
	}

	// Methods
	public override void GetRecordBytes( ChunkedStream stream )
	{
		PacketHeader header = new PacketHeader();
		// Type and Version both receive the sheet index truncated to a byte, so an index of 300
		// becomes 44.
		header.Type = (byte)GetSheetIndex();
		header.Version = (byte)GetSheetIndex();
		header.Identifier.Low = 0L;
		header.Identifier.High = 0L;
		header.Marker = 255;
		header.Length = (uint)(ComputeLength() + 25);
		header.BodySize = (uint)bodySize;
		header.Checksum = 0;
		header.Flag = 0;
		header.Reserved = 0;
		header.Signature = 574;
		// Flags must take the type before WriteRecord so that the record header carries it.
		Flags = header.Type;

		BiffUtility.WriteRecord(0xF007, Tag, Flags, PayloadSize, stream);
		byte[] tmpBuff = PacketHeader.ToBytes(header);
		stream.WriteChunk(tmpBuff, PayloadSize);
	}

	public override void GetRecordBytes( byte[] buffer, ref int index )
	{
		PacketHeader header = new PacketHeader();
		header.Type = (byte)GetSheetIndex();
		header.Version = (byte)GetSheetIndex();
		header.Identifier.Low = 0L;
		header.Identifier.High = 0L;
		header.Marker = 255;
		header.Length = (uint)(ComputeLength() + 25);
		header.BodySize = (uint)bodySize;
		header.Checksum = 0;
		header.Flag = 0;
		header.Reserved = 0;
		header.Signature = 574;
		Flags = header.Type;

		BiffUtility.WriteRecordToBuffer(0xF007, Tag, Flags, PayloadSize, buffer, ref index);
		byte[] tmpBuff = PacketHeader.ToBytes(header);
		System.Array.Copy(tmpBuff, 0, buffer, index, tmpBuff.Length);
		// The index advances by the serialized struct's own length.
		index += tmpBuff.Length;
	}

	// Accessors
	public override unsafe int GetDataSize()
	{
		// PacketHeader packs to 36 bytes: 1+1+16+2+4+4+4+1+1+2.
		return sizeof(PacketHeader) + sizeof(RecordHeader2);
	}

	// Types
	[StructLayout( LayoutKind.Sequential, Pack=1 )]
	private partial struct PacketHeader
	{
		public byte Type;
		public byte Version;
		public Identifier128 Identifier;
		public ushort Marker;
		public uint Length;
		public uint BodySize;
		public uint Checksum;
		public byte Flag;
		public byte Reserved;
		public ushort Signature;

		[DllImport( "kernel32", EntryPoint = "CopyMemory" )]
		private static extern void CopyMemory( IntPtr destination, IntPtr source, int length );

		/// <summary>
		/// This gives the same value as sizeof(PacketHeader), which is 36.
		/// </summary>
		public static unsafe int SizeOf
		{
			get
			{
				return sizeof(PacketHeader);
			}
		}
	}

	/// <summary>
	/// Holds two 64-bit halves, 16 bytes in total, and both are set to zero by the writers.
	/// </summary>
	private struct Identifier128
	{
		public long Low;
		public long High;
	}
}
