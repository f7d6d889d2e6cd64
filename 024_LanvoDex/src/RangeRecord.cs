/*
 * Holds two 64-bit positions, start and end, read and written through BinaryHelper. The stream
 * stores end before start, and both methods keep that order.
 */
using System.IO;

internal partial class RangeRecord : RecordBase
{
	internal  long Start()
	{
		return this.start;
	}
	
	internal  void Start(long value)
	{
		this.start = value;
	}
	
	internal  long End()
	{
		return this.end;
	}
	
	internal  void End(long value)
	{
		this.end = value;
	}
	
	protected override  void Deserialize(BinaryReader reader)
	{
		this.End(BinaryHelper.ReadInt64(reader));
		this.Start(BinaryHelper.ReadInt64(reader));
	}
	
	protected override  void Serialize(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, this.End());
		BinaryHelper.Write(writer, this.Start());
	}
}
