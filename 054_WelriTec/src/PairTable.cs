/*
 * Holds parallel Int32 key and value arrays under a 16-bit id, stored as id, count, a zero UInt16,
 * then each key followed by its value.
 */
using System.IO;

internal class PairTable
{
	internal int Id;

	internal readonly int[] Keys;

	internal readonly int[] Values;

	internal PairTable(int id, int count)
	{
		this.Id = id;
		this.Keys = new int[count];
		this.Values = new int[count];
	}

	internal PairTable(BinaryReader reader)
	{
		this.Id = reader.ReadUInt16();
		int num = reader.ReadUInt16();
		this.Keys = new int[num];
		this.Values = new int[num];
		// This reserved UInt16 is ignored on read, and Write always emits zero in its place.
		reader.ReadUInt16();
		for (int num2 = 0; num2 < num; num2++)
		{
			this.Keys[num2] = reader.ReadInt32();
			this.Values[num2] = reader.ReadInt32();
		}
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write((ushort)this.Id);
		writer.Write((ushort)this.Keys.Length);
		writer.Write((ushort)0);
		int num = 0;
		while (num < this.Keys.Length)
		{
			writer.Write(this.Keys[num]);
			writer.Write(this.Values[num]);
			num++;
		}
	}
}
