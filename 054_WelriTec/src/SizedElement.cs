/*
 * An 8-byte record of two 32-bit integers: the size, stored in recordSize, followed by a second
 * base value. Both are written back in the same order.
 */
using System.IO;

internal class SizedElement : ElementBase, IBinarySerializable
{
	#region Fields

	/// <summary>
	/// Two 4-byte integers.
	/// </summary>
	internal const int RecordSize = 8;

	#endregion

	#region Constructors

	internal SizedElement()
		: base()
	{
	}

	internal SizedElement(BinaryReader reader)
	{
		Size = reader.ReadInt32();
		base.ᜀ = reader.ReadInt32();
	}

	#endregion

	#region Methods

	void IBinarySerializable.WriteTo(BinaryWriter writer)
	{
		writer.Write(this.Size);
		writer.Write(base.ᜀ);
	}

	#endregion

	#region Properties

	internal int Size
	{
		get { return recordSize; }
		set { recordSize = value; }
	}

	#endregion
}
