/*
 * Reads or writes the payload body only while the count is positive. The count starts at 1 and
 * changes only through SetCount, so SetCount(0) skips the body.
 */
using System.IO;

internal class RepeatedBlock : RecordBase, IShortSink
{
	private short count;
	private RecordBody body;

	public RecordBody Payload
	{
		get
		{
			return this.body;
		}
		set
		{
			this.body = value;
		}
	}

	protected override void ReadRepeated(BinaryReader A_0)
	{
		if (this.count > 0)
		{
			this.body.Deserialize(A_0);
		}
	}

	protected override void WriteRepeated(BinaryWriter A_0)
	{
		if (this.count > 0)
		{
			this.body.Serialize(A_0);
		}
	}

	public void SetCount(short A_0)
	{
		this.count = A_0;
	}

	public RepeatedBlock()
	{
		this.count = 1;
		this.body = new RecordBody();
	}
}
