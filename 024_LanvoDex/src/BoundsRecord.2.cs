internal partial class BoundsRecord : RecordBase
{
	internal int GetHeight()
	{
		return height;
	}

	/// <summary>
	/// Stores the value as given, with no range check, so zero or negative sizes are kept.
	/// </summary>
	internal void SetHeight(int value)
	{
		height = value;
	}

	internal int GetLeft()
	{
		return left;
	}

	internal void SetLeft(int value)
	{
		left = value;
	}

	internal int GetWidth()
	{
		return width;
	}

	internal void SetWidth(int value)
	{
		width = value;
	}

	internal int GetTop()
	{
		return top;
	}

	internal void SetTop(int value)
	{
		top = value;
	}

	/// <summary>
	/// Reads four 32-bit integers in the order left, top, width, height, which must stay identical
	/// to Serialize or the values load into the wrong fields.
	/// </summary>
	protected override void Deserialize(global::System.IO.BinaryReader reader)
	{
		SetLeft(reader.ReadInt32());
		SetTop(reader.ReadInt32());
		SetWidth(reader.ReadInt32());
		SetHeight(reader.ReadInt32());
	}

	/// <summary>
	/// Writes the same four values in the same order, 16 bytes in all.
	/// </summary>
	protected override void Serialize(global::System.IO.BinaryWriter writer)
	{
		writer.Write(GetLeft());
		writer.Write(GetTop());
		writer.Write(GetWidth());
		writer.Write(GetHeight());
	}

	public BoundsRecord()
	{
	}
}
