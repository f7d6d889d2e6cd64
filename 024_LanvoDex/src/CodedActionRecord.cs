/*
 * Reads and writes a 16-bit code followed by a nested reserved record, in the same order both
 * ways.
 */
using System.Runtime.CompilerServices;
using System.IO;

internal partial class CodedActionRecord : ActionBase
{
	[SpecialName]
	internal ReservedRecord GetReserved()
	{
		return reserved;
	}

	protected override void Deserialize(BinaryReader reader)
	{
		code = reader.ReadUInt16();
		reserved.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Serialize(BinaryWriter writer)
	{
		writer.Write(code);
		reserved.__n353767b239099863e13ca954(writer);
	}

	public CodedActionRecord()
	{
		// reserved is created here because both Deserialize and Serialize call it without a null
		// check.
		reserved = new ReservedRecord();
	}
}
