/*
 * Serializes an entry as Sequence, the nested Bounds and Detail records, then Size, Rank and
 * Level, in the same order for reading and writing.
 */
using System.IO;

internal class FileEntry : RecordBase
{
	public long Sequence { get; set; }

	internal BoundsRecord Bounds { get; private set; }

	internal SubRecord Detail { get; private set; }

	public long Size { get; set; }

	public short Rank { get; set; }

	public short Level { get; set; }

	public FileEntry()
	{
		// Bounds and Detail have private setters and are only set here, so they are never null and
		// reads fill these instances in place.
		Bounds = new BoundsRecord();
		Detail = new SubRecord();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		Sequence = BinaryHelper.hni(reader);
		Bounds.__n5feceb66ffc86f38d952786c(reader);
		Detail.__n5feceb66ffc86f38d952786c(reader);
		Size = BinaryHelper.hni(reader);
		Rank = BinaryHelper.hnh(reader);
		Level = BinaryHelper.hnh(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, Sequence);
		Bounds.__n353767b239099863e13ca954(writer);
		Detail.__n353767b239099863e13ca954(writer);
		BinaryHelper.hnh(writer, Size);
		BinaryHelper.hnh(writer, Rank);
		BinaryHelper.hnh(writer, Level);
	}
}
