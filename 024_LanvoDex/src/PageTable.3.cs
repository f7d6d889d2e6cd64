/*
 * Serializes a record as a fixed 28-byte layout: a revision, a checksum, nine 16-bit codes, a flag
 * byte and one extra byte.
 */
using System.IO;

internal class PageTable : RecordBase
{
	private bool isSecondaryFlagSet;

	private byte extraByte;

	public PageEntry[] Pages { get; private set; }

	public int Revision { get; set; }

	public uint Checksum { get; set; }

	public short[] Codes { get; set; }

	public bool IsEnabled { get; set; }

	public bool IsReadOnly { get; set; }

	protected override void ReadFields(BinaryReader A_0)
	{
		Revision = A_0.ReadInt32();
		Checksum = A_0.ReadUInt32();
		Codes = new short[9];
		for (int i = 0; i < Codes.Length; i++)
		{
			Codes[i] = A_0.ReadInt16();
		}
		byte b = A_0.ReadByte();
		IsEnabled = (b & 1) == 1;
		// An enabled table gets one page slot, otherwise nine; the slots are left unfilled.
		if (IsEnabled)
		{
			Pages = new PageEntry[1];
		}
		else
		{
			Pages = new PageEntry[9];
		}
		// Only flag values 1, 4 and 16 survive; any other bits are written back as zero.
		isSecondaryFlagSet = (b & 4) == 4;
		IsReadOnly = (b & 0x10) == 16;
		extraByte = A_0.ReadByte();
	}

	protected override void WriteFields(BinaryWriter A_0)
	{
		A_0.Write(Revision);
		A_0.Write(Checksum);
		// Every element is written, so Codes must hold exactly nine entries for ReadFields to read
		// it back.
		short[] array = Codes;
		for (int i = 0; i < array.Length; i++)
		{
			A_0.Write(array[i]);
		}
		A_0.Write((byte)((IsEnabled ? 1 : 0) | (isSecondaryFlagSet ? 4 : 0) | (IsReadOnly ? 16 : 0)));
		// The extra byte is kept unchanged from reading.
		A_0.Write(extraByte);
	}
}
