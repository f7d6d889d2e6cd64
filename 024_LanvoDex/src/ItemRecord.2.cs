/*
 * Reads and writes a record made of a length, a Tag, a list of Int16 Items and a run of RecordItem
 * children.
 */
using System.Collections;
using System.IO;

internal partial class ItemRecord:RecordBase2
{
	internal short Tag
	{
		get
		{
			return epp;
		}
		set
		{
			epp=value;
		}
	}

	internal ArrayList Items
	{
		get
		{
			return epq;
		}
		set
		{
			epq=value;
		}
	}

	internal ArrayList Children
	{
		get
		{
			return epr;
		}
		set
		{
			epr=value;
		}
	}

	/// <summary>
	/// Counts 3, plus 2 per item, plus 20 per child. Tag 2 with three items and one child gives 29,
	/// and 28 is written.
	/// </summary>
	private int RecordLength
	{
		get
		{
			return 3+Items.Count*2+Children.Count*20;
		}
	}

	protected override void ReadCore(BinaryReader reader)
	{
		Items.Clear();
		Children.Clear();
		// The stored length is one less than the record length, so end marks where the children
		// stop.
		int length=BinaryHelper.ddd(reader);
		long end=reader.BaseStream.Position+length-1L;
		Tag=BinaryHelper.ddb(reader);

		// Reads Tag+1 values, so a round trip holds only when Items has Tag+1 entries.
		for(int i=0;i<=Tag;i++)
		{
			Items.Add(reader.ReadInt16());
		}

		while(end>reader.BaseStream.Position)
		{
			var item=new RecordItem();
			item.__n5feceb66ffc86f38d952786c(reader);
			this.Children.Add(item);
		}
	}

	protected override void WriteCore(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, RecordLength-1);
		BinaryHelper.ddb(writer, Tag);

		foreach(short value in Items)
		{
			writer.Write(value);
		}

		foreach(RecordItem child in Children)
		{
			child.__n353767b239099863e13ca954(writer);
		}
	}

	public ItemRecord()
	{
		epq=new ArrayList();
		epr=new ArrayList();
	}
}
