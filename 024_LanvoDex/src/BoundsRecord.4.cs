using System.IO;

internal class BoundsRecord : RecordBase
{
	private int left;
	private int right;
	private int top;
	private int bottom;

	internal int Left() => this.left;

	internal void Left(int value)
	{
		this.left = value;
	}

	internal int Right() => this.right;

	internal void Top(int value)
	{
		this.right = value;
	}

	internal int Top() => this.top;

	internal void Right(int value)
	{
		this.top = value;
	}

	internal int Bottom() => this.bottom;

	internal void Bottom(int value)
	{
		this.bottom = value;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		this.Top(reader.ReadInt32());
		this.Bottom(reader.ReadInt32());
		this.Right(reader.ReadInt32());
		this.Left(reader.ReadInt32());
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(this.Right());
		writer.Write(this.Bottom());
		writer.Write(this.Top());
		writer.Write(this.Left());
	}
}
