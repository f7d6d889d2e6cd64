/// <summary>
/// Reads and writes a start and end pair as two 32-bit integers in that order, eight bytes in all.
/// </summary>
internal class RangeRecord : BinaryRecord
{
	private int start;
	private int end;
	internal int Start
	{
		get { return this.start; }
		set { this.start = value; }
	}
	internal int End
	{
		get { return this.end; }
		set { this.end = value; }
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		this.Start = BinaryHelper.ReadInt32(reader);
		this.End = BinaryHelper.ReadInt32(reader);
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		BinaryHelper.Write(writer, this.Start);
		BinaryHelper.Write(writer, this.End);
	}
}
