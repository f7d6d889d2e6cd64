/*
 * Stores Kind, Code, Offset and Size for an entry and serializes them as two BinaryFieldIO values:
 * a long packing Kind, Code and Offset, then Size; reading and writing must share this order and
 * bit layout.
 */
using System.IO;

internal partial class PackedRecord : EntryBase
{
	[global::System.Runtime.CompilerServices.SpecialName]
	internal short Code()
	{
		return vur;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Code(short value)
	{
		vur = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal long Size()
	{
		return vus;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Size(long value)
	{
		vus = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int Offset()
	{
		return vut;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Offset(int value)
	{
		vut = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal short Kind()
	{
		return vuu;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Kind(short value)
	{
		vuu = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		long num = BinaryFieldIO.hqb(reader);
		// Kind takes bits 0-3, Code bits 4-15 and Offset the rest, so 0x30125 gives Kind 5, Code
		// 0x12 and Offset 3.
		Kind((short)(num & 0xF));
		Code((short)(num >> 4 & 0xFFF));
		Offset((int)(num >> 16));
		Size(BinaryFieldIO.hqb(reader));
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		long val = Offset() << 16 | Code() << 4 | Kind();
		BinaryFieldIO.hqa(writer, val);
		BinaryFieldIO.hqa(writer, Size());
	}
}
