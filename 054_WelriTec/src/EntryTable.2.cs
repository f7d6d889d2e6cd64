/*
 * A RecordBase built with 26 whose entries are read and returned, cast, as ShapeFrame.
 */
using System.IO;

internal class EntryTable : RecordBase
{
	internal EntryTable() : base(26)
	{
	}

	internal ShapeFrame this[int index]
	{
		get
		{
			return (ShapeFrame)this.dmv(index);
		}
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		return new ShapeFrame(reader);
	}
}
