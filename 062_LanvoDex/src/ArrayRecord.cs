/*
 * Base for records that hold a list of entries followed by a list of blocks. The byte length given
 * to the constructor and the per-item size fix how many of each are read. Subclasses decide how a
 * single entry or block is parsed and written.
 */
using System.Collections;
using System.IO;

internal abstract class ArrayRecord : BinaryRecord
{
	#region  Fields 

	protected long totalLength;
	protected ArrayList Entries = new ArrayList();
	protected ArrayList Blocks = new ArrayList();

	private long itemSize;

	#endregion

	#region  Properties 

	public long GetItemSize()
	{
		return itemSize;
	}

	public void SetItemSize(long value)
	{
		itemSize = value;
	}

	#endregion

	#region  Methods 

	public ArrayRecord(long length)
	{
		totalLength = length;
	}

	public ArrayRecord()
	{
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Each item takes a 4-byte entry plus its block, and one extra entry is read. For example,
		// length 28 with item size 4 gives (28-4)/8 = 3 blocks and 4 entries, which is 16+12 = 28
		// bytes.
		long count = (totalLength - 4) / (4 + GetItemSize());

		for (long i = 0; i < count + 1; i++)
		{
			Entries.Add(ReadEntry(reader));
		}

		// When the item size is zero, only entries are read.
		if (GetItemSize() > 0)
		{
			for (long j = 0; j < count; j++)
			{
				Blocks.Add(ReadBlock(reader));
			}
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		foreach (object entry in this.Entries)
		{
			WriteEntry(writer, entry);
		}

		foreach (object block in this.Blocks)
		{
			WriteBlock(writer, block);
		}
	}

	public virtual void SetTitle(string title)
	{
	}

	protected abstract object ReadEntry(BinaryReader reader);
	protected abstract object ReadBlock(BinaryReader reader);
	protected abstract void WriteEntry(BinaryWriter writer, object entry);
	protected abstract void WriteBlock(BinaryWriter writer, object block);

	#endregion
}
