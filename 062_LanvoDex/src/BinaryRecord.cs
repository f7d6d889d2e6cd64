/*
 * Base for binary records: the public ReadFrom/WriteTo and the explicit IBinarySerializable
 * methods all forward to the ReadContent/WriteContent overrides, so both entry points behave the
 * same.
 */
using System.IO;

internal abstract class BinaryRecord : IBinarySerializable
{
	#region  Methods 

	protected abstract void ReadContent(BinaryReader reader);
	protected abstract void WriteContent(BinaryWriter writer);

	#endregion

	#region  Reading 

	public void ReadFrom(BinaryReader reader)
	{
		ReadContent(reader);
	}

	void IBinarySerializable.Read(BinaryReader reader)
	{
		ReadFrom(reader);
	}

	#endregion

	#region  Writing 

	public void WriteTo(BinaryWriter writer)
	{
		WriteContent(writer);
	}

	void IBinarySerializable.Write(BinaryWriter writer)
	{
		WriteTo(writer);
	}

	#endregion
}
