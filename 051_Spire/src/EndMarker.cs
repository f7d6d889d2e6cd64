/*
 * Serializes a fixed end record in two steps. First a cell record header is written through
 * CellBinaryUtils, tagged 61448. Then a Header struct with Version 2 and Flags 1025 follows. It
 * can go to a TransferStream or into a byte buffer at a running offset.
 */
using System;
using System.Runtime.InteropServices;

internal partial class EndMarker : RecordBase
{
	private partial struct Header
	{
		public uint Version;

		public uint Flags;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

		/// <summary>
		/// sizeof on a struct needs an unsafe context.
		/// </summary>
		public static unsafe int GetByteSize()
		{
			return sizeof(Header);
		}
	}

	public EndMarker(ushort code, ushort options)
		: base(code, options)
	{
	}

	public override void Write(TransferStream stream)
	{
		Header header = default(Header);
		header.Version = 2u;
		header.Flags = 1025u;
		CellBinaryUtils.WriteCellRecord(61448, GetCode(), GetOptions(), GetPayloadSize(), stream);
		byte[] array = Header.ToBytes(header);
		// Only GetPayloadSize() bytes of the converted header are written.
		stream.Write(array, GetPayloadSize());
	}

	public override void Write(byte[] buffer, ref int offset)
	{
		Header header = default(Header);
		header.Version = 2u;
		header.Flags = 1025u;
		CellBinaryUtils.WriteCellRecord(61448, GetCode(), GetOptions(), GetPayloadSize(), buffer, ref offset);
		byte[] array = Header.ToBytes(header);
		Array.Copy(array, 0, buffer, offset, GetPayloadSize());
		// Moving the offset past the payload lets the next record start right after this one.
		offset += GetPayloadSize();
	}

	public override unsafe int RecordSize
	{
		get
		{
			// The Header struct plus the BiffHeader prefix.
			return sizeof(Header) + sizeof(BiffHeader);
		}
	}
}
