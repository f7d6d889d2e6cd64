/*
 * Reads and writes a table whose objects are stored as longs and whose items are TableItem
 * records. Each item read skips to a fixed hlp() stride past its start, and each item written is
 * padded with zeros to at least 22 bytes. FindItemByOffset matches on Items and returns from
 * Children at the same index, so the two lists must stay parallel.
 */
using System;
using System.IO;

internal class ObjectTable2 : BaseObjectTable
{
	#region Constructors

	public ObjectTable2(Int64 objectByteStreamOffset) : base(objectByteStreamOffset)
	{
		hlq(26L);
	}

	public ObjectTable2() : base()
	{
		hlq(26L);
	}

	#endregion


	#region Properties

	internal System.Collections.ArrayList Items
	{
		get
		{
			return hll;
		}
	}

	internal System.Collections.ArrayList Children
	{
		get
		{
			return hln;
		}
	}

	#endregion


	#region Methods

	protected override System.Object ReadObject(System.IO.BinaryReader br)
	{
		return ActionIo.hnd(br);
	}

	protected override System.Object ReadItem(System.IO.BinaryReader br)
	{
		Int64 currentPosition = br.BaseStream.Position;
		TableItem value = new TableItem();

		value.__n5feceb66ffc86f38d952786c(br);

		// Seeking from the start position keeps the reader on the record stride even when
		// TableItem reads fewer bytes.
		br.BaseStream.Position = currentPosition + hlp();

		return value;
	}

	protected override void WriteObject(System.IO.BinaryWriter bw, System.Object obj)
	{
		ActionIo.hnc(bw, (long)obj);
	}

	protected override void WriteItem(System.IO.BinaryWriter bw, System.Object obj)
	{
		Int64 startPosition = bw.BaseStream.Position;

		TableItem value = (TableItem)obj;
		value.__n353767b239099863e13ca954(bw);

		Int64 length = bw.BaseStream.Position - startPosition;

		if (length < 22)
		{
			bw.Write(new byte[22 - length]);
		}
	}

	internal TableItem FindItemByOffset(Int64 objectByteOffset)
	{
		Int32 index = -1;
		for (Int32 position = 0; position < hll.Count; position++)
		{
			if ((Int64)hll[position] == objectByteOffset)
			{
				index = position;
				break;
			}
		}

		// Returns null when no offset matches; with duplicate offsets the first match wins.
		if (index == -1)
		{
			return null;
		}
		return Children[index] as TableItem;
	}

	#endregion
}
