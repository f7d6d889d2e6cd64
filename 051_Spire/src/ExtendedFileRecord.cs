/*
 * Serializes a file record whose fixed header carries an icon index, either to a TransferStream or
 * into a byte array at a running offset. Both paths build the same Header, set the options to the
 * content type, write a cell record header of type 61447, then the bytes from Header.ajb. Only
 * this fixed part is written here, not the file data.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

partial class ExtendedFileRecord : FileDataRecord
{
	private int m_nIconIndex;

	public ExtendedFileRecord(ushort offset, ushort nRow, string sName, Stream tmpStream, int nStatus, int nIconIndex)
		:base(offset, nRow, sName, tmpStream, nStatus)
	{
		m_nIconIndex = nIconIndex;
	}

	public override void __n5feceb66ffc86f38d952786c(TransferStream writer)
	{
		Header record = new Header();
		record.Major = (byte)GetContentType;
		record.Minor = (byte)GetContentType;
		record.Extent.Start = 0;
		record.Extent.End = 0;
		record.Attributes = 255;
		// Length counts the file data plus 25, so 986 data bytes give 1011.
		record.Length = (uint)(GetDataLength() + 25);
		record.Index = (uint)m_nIconIndex;
		record.Checksum = 0;
		record.Reserved1 = 0;
		record.Reserved2 = 0;
		record.Version = 574;

		// The options take the content type, which is the status passed to the base constructor.
		SetOptions(record.Major);

		CellBinaryUtils.WriteCellRecord(61447, GetCode(), GetOptions(), GetPayloadSize(), writer);

		byte[] data = Header.ajb(record);

		writer.__n5feceb66ffc86f38d952786c(data, GetPayloadSize());
	}

	public override void __n5feceb66ffc86f38d952786c(byte[] data, ref int offset)
	{
		Header record = new Header();
		record.Major = (byte)GetContentType;
		record.Minor = (byte)GetContentType;
		record.Extent.Start = 0;
		record.Extent.End = 0;
		record.Attributes = 255;
		record.Length = (uint)(GetDataLength() + 25);
		record.Index = (uint)m_nIconIndex;
		record.Checksum = 0;
		record.Reserved1 = 0;
		record.Reserved2 = 0;
		record.Version = 574;

		SetOptions(record.Major);

		CellBinaryUtils.WriteCellRecord(61447, GetCode(), GetOptions(), GetPayloadSize(), data, ref offset);

		byte[] recordData = Header.ajb(record);
		// The offset moves past the Header bytes so the caller can keep writing after them.
		Array.Copy(recordData, 0, data, offset, recordData.Length);
		offset += recordData.Length;
	}

	public override unsafe int RecordSize
	{
		get
		{
			// With Pack = 1 the Header takes 36 bytes, so the size is 36 plus the BiffHeader size;
			// the file data is not counted.
			return sizeof(Header) + sizeof(BiffHeader);
		}
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	private partial struct Header
	{
		public byte Major;
		public byte Minor;
		public Span Extent;
		public ushort Attributes;
		public uint Length;
		public uint Index;
		public uint Checksum;
		public byte Reserved1;
		public byte Reserved2;
		public ushort Version;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

		public static unsafe int GetSize
		{
			get { return sizeof(Header); }
		}
	}

	private struct Span
	{
		public long Start;
		public long End;
	}
}
