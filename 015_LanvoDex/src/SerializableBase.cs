/*
 * Read and Write only forward to the abstract SerializeBody overloads, which each record type
 * implements.
 */
using System.IO;

internal abstract class SerializableBase : SerializableRoot
{
	protected abstract void SerializeBody(BinaryReader A_0);

	protected abstract void SerializeBody(BinaryWriter A_0);

	public void Read(BinaryReader A_0)
	{
		SerializeBody(A_0);
	}

	public void Write(BinaryWriter A_0)
	{
		SerializeBody(A_0);
	}
}
