/*
 * Keeps an ordered list of ItemRecord2 children stored as a byte-length prefix followed by the
 * records. Two lists are equal only when they hold equal items in the same order.
 */
using System.Collections;
using System.IO;

internal class EntryList : RecordBase
{
	private ArrayList items;

	public EntryList()
	{
		this.items = new ArrayList();
	}

	public ArrayList Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	protected override void ReadItems(BinaryReader A_0)
	{
		// The prefix counts bytes, not items, so the loop stops by stream position. It keeps
		// reading records until the position reaches or passes the end.
		int length = BinaryCodec.fkj(A_0);
		long end = A_0.BaseStream.Position + length;
		while (A_0.BaseStream.Position < end)
		{
			ItemRecord2 spr = new ItemRecord2();
			spr.__n5feceb66ffc86f38d952786c(A_0);
			this.Items.Add(spr);
		}
	}

	protected override void WriteItems(BinaryWriter A_0)
	{
		int num = 0;
		foreach (object obj in this.Items)
		{
			ItemRecord2 spr = (ItemRecord2)obj;
			// The length must be written before any record, so each item's acgf() is summed first.
			// The total must match the bytes the second loop writes, or ReadItems stops in the
			// wrong place.
			num += spr.acgf();
		}
		BinaryCodec.fkh(A_0, num);
		foreach (object obj2 in this.Items)
		{
			ItemRecord2 spr2 = (ItemRecord2)obj2;
			spr2.__n353767b239099863e13ca954(A_0);
		}
	}

	public override bool Equals2(object A_0)
	{
		EntryList other = A_0 as EntryList;
		if (other == null)
		{
			return false;
		}
		if (this.Items.Count != other.Items.Count)
		{
			return false;
		}
		for (int i = 0; i < this.Items.Count; i++)
		{
			// Uses each element's own Equals, so order matters.
			if (!this.Items[i].Equals(other.Items[i]))
			{
				return false;
			}
		}
		return true;
	}
}
