/*
 * A pair of integers read and written as Start then End, so both methods must keep that order.
 */
#region Using

using System.IO;

#endregion

class IndexRange
{
	internal int Start;
	internal int End;

	/// <summary>
	/// The second argument is stored in End.
	/// </summary>
	internal IndexRange(int objPos, int size)
	{
		this.Start = objPos;
		this.End = size;
	}

	internal IndexRange(BinaryReader reader)
	{
		this.Start = reader.ReadInt32();
		this.End = reader.ReadInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(this.Start);
		writer.Write(this.End);
	}
}
