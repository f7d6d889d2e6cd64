/*
 * Reads and writes a header of four 16-bit words followed by a FlagsRecord extension block. The
 * second and third words each pack a 4-bit field in the low nibble and a 12-bit field above it:
 * version with depth code, then kind with instance.
 */
using System;
using System.IO;
internal class HeaderRecord:FieldRecord
{
	private ushort recordId;
	private ushort version;
	private ushort depthCode;
	private ushort kind;
	private ushort instance;
	private ushort extraCode;
	private FlagsRecord extensionBlock = new FlagsRecord();
	public ushort RecordId()
	{
		return recordId;
	}
	public void SetRecordId(ushort A_0)
	{
		recordId = A_0;
	}
	public ushort Version()
	{
		return version;
	}
	public void SetVersion(ushort A_0)
	{
		version = A_0;
	}
	public ushort DepthCode()
	{
		return depthCode;
	}
	public void SetDepthCode(ushort A_0)
	{
		depthCode = A_0;
	}
	public ushort Kind()
	{
		return kind;
	}
	public void SetKind(ushort A_0)
	{
		kind = A_0;
	}
	public ushort Instance()
	{
		return instance;
	}
	public void SetInstance(ushort A_0)
	{
		instance = A_0;
	}
	public ushort ExtraCode()
	{
		return extraCode;
	}
	public void SetExtraCode(ushort A_0)
	{
		extraCode = A_0;
	}
	public FlagsRecord ExtensionBlock()
	{
		return extensionBlock;
	}
	public void SetExtensionBlock(FlagsRecord A_0)
	{
		extensionBlock = A_0;
	}
	protected override void ReadFields(BinaryReader A_0)
	{
		ushort num2 = A_0.ReadUInt16();
		// Only the low 12 bits of the first word are kept, so any top four bits are dropped on
		// read.
		SetRecordId((ushort)(num2 & 0xFFF));
		num2 = A_0.ReadUInt16();
		SetVersion((ushort)(num2 & 0xF));
		SetDepthCode((ushort)(num2 >> 4));
		num2 = A_0.ReadUInt16();
		SetKind((ushort)(num2 & 0xF));
		SetInstance((ushort)(num2 >> 4));
		SetExtraCode(A_0.ReadUInt16());
		// The extension block is read into the existing FlagsRecord directly after the four words,
		// and WriteFields writes it back in the same position.
		ExtensionBlock().Read(A_0);
	}
	protected override void WriteFields(BinaryWriter A_0)
	{
		A_0.Write(RecordId());
		// For example, version 3 and depth code 0x12 pack to 3 | 0x120 = 0x0123.
		ushort num2 = (ushort)(Version() | (DepthCode() << 4));
		A_0.Write(num2);
		num2 = (ushort)(Kind() | (Instance() << 4));
		A_0.Write(num2);
		A_0.Write(ExtraCode());
		ExtensionBlock().Write(A_0);
	}
}
