/*
 * Holds four signed 32-bit values and moves them to and from a stream as 16 bytes through the base
 * class's body hooks.
 */
using System.IO;

class IntFieldsRecord
	:SerializableBase
{
	#region Statics

	#endregion

	#region Fields

	private int left;
	private int top;
	private int right;
	private int bottom;

	#endregion

	#region Properties

	internal int Left()
	{
		return this.left;
	}

	internal void Left(int value)
	{
		this.left = value;
	}

	internal int Top()
	{
		return this.top;
	}

	internal void Top(int value)
	{
		this.top = value;
	}

	internal int Right()
	{
		return this.right;
	}

	internal void Right(int value)
	{
		this.right = value;
	}

	internal int Bottom()
	{
		return this.bottom;
	}

	internal void Bottom(int value)
	{
		this.bottom = value;
	}

	#endregion

	#region Constructors
	#endregion

	#region Methods

	/// <summary>
	/// The stream order is top, bottom, right, left, not the order the fields are declared in. The
	/// writer overload below uses the same order, so the two must change together.
	/// </summary>
	protected override void SerializeBody(BinaryReader reader)
	{
		this.Top(reader.ReadInt32());
		this.Bottom(reader.ReadInt32());
		this.Right(reader.ReadInt32());
		this.Left(reader.ReadInt32());
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		writer.Write(this.Top());
		writer.Write(this.Bottom());
		writer.Write(this.Right());
		writer.Write(this.Left());
	}

	#endregion
}
