/*
 * Reads a fixed number of entries, then makes a second pass that reads a section for each entry
 * that asks for one, so all entries precede all sections in the stream. Each section's type is
 * chosen from the entry's property, with a counted section as the fallback. Writing keeps the same
 * two-pass order.
 */
using System.Collections;
using System.IO;

internal class ObjectListRecord : RecordBase
{
	private byte[] data;

	private ArrayList items;

	private int count;

	public ArrayList GetItems()
	{
		return items;
	}

	public byte[] GetData()
	{
		return data;
	}

	public void SetData(byte[] value)
	{
		data = value;
	}

	/// <summary>
	/// Only this constructor sets count; the parameterless one leaves it at zero, so reading then
	/// adds no items.
	/// </summary>
	public ObjectListRecord(int value, int itemCount)
	{
		items = new ArrayList();
		count = itemCount;
	}

	public ObjectListRecord()
	{
		items = new ArrayList();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		_ = reader.BaseStream.Position;
		for (int i = 0; i < count; i++)
		{
			ContentObject item = new ContentObject();
			item.__n5feceb66ffc86f38d952786c(reader);
			GetItems().Add(item);
		}
		foreach (ContentObject current in GetItems())
		{
			// Entries whose tjn() is false or whose apfm() is zero or negative get no section and
			// consume no further bytes.
			if (!current.apfn().tjn() || current.apfm() <= 0L)
			{
				continue;
			}
			GraphicsData.Properties properties = current.apfn().tjk();
			switch (properties)
			{
			case GraphicsData.Properties.pVertices:
				current.apfn().tjk(new ComponentBase());
				break;
			case GraphicsData.Properties.pSegmentInfo:
				current.apfn().tjk(new SegmentInfoSection());
				break;
			case GraphicsData.Properties.pConnectionSites:
				current.apfn().tjk(new DefaultComponent());
				break;
			case GraphicsData.Properties.pGuides:
				current.apfn().tjk(new GuidesSection());
				break;
			default:
				// The fallback section is sized by apfm() cast to int, so an apfm() of 12 builds a
				// section with 12.
				current.apfn().tjk(new CountedSection((int)current.apfm()));
				break;
			}
			current.apfn().tjm().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		foreach (ContentObject item in GetItems())
		{
			item.__n06de973bb45531d52cdbd483(writer);
		}
		foreach (ContentObject item in GetItems())
		{
			// Entries with no section object are skipped, matching the entries that got none on
			// read.
			if (item.apfn().tjn() && item.apfn().tjm() != null)
			{
				item.apfn().tjm().__n06de973bb45531d52cdbd483(writer);
			}
		}
	}
}
