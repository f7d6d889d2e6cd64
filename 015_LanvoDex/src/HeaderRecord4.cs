/*
 * Reads and writes a short type code, followed by a details record only when that code is nonzero.
 */
using System;
using System.IO;

internal partial class HeaderRecord4 : SerializableBase
{
	#region Constructors
	public HeaderRecord4()
	{
		trt = new ContainerRecord3();
		// New instances start visible. Reading a zero code leaves this flag as it was.
		tru = true;
	}
	#endregion

	#region Properties
	public bool IsVisible
	{
		get { return tru; }
		set { tru = value; }
	}
	internal short TypeCode
	{
		get { return trs; }
		set { trs = value; }
	}
	internal ContainerRecord3 Details
	{
		get { return trt; }
		set { trt = value; }
	}
	#endregion

	#region Overrides
	protected override void SerializeBody(BinaryReader reader)
	{
		TypeCode = reader.ReadInt16();
		// A nonzero code marks the record not visible and means a details record follows in the
		// stream.
		if (TypeCode != 0)
		{
			tru = false;
			Details.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		writer.Write(TypeCode);
		if (TypeCode != 0)
		{
			Details.Write(writer);
		}
	}
	#endregion
}
