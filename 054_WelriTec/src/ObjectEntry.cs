/*
 * Holds a raw byte payload: reading fills it with as many bytes as base.izi() gives, and writing
 * emits the stored bytes unchanged.
 */
using System.IO;

internal class ObjectEntry : SerializableEntry
{
	private byte[] data;

	internal ObjectEntry(int A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	internal ObjectEntry(int A_0, byte[] A_1)
		: base(A_0, A_1.Length)
	{
		this.data = A_1;
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryReader A_0)
	{
		data = A_0.ReadBytes(base.izi());
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryWriter A_0)
	{
		A_0.Write(data);
	}

	internal byte[] GetData()
	{
		return data;
	}
}
