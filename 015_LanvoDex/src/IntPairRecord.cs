/*
 * Holds two ints stored as consecutive 32-bit values, First then Second. ReadFields and
 * WriteFields must keep the same order to stay compatible.
 */
using System.IO;

internal class IntPairRecord : BinaryRecord
{
	private int first;

	private int second;

	internal IntPairRecord()
	{
	}

	internal IntPairRecord(int first, int second)
	{
		this.first = first;
		this.second = second;
	}

	internal int First
	{
		get
		{
			return first;
		}
		set
		{
			first = value;
		}
	}

	internal int Second
	{
		get
		{
			return second;
		}
		set
		{
			second = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		First = reader.ReadInt32();
		Second = reader.ReadInt32();
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(First);
		writer.Write(Second);
	}
}
