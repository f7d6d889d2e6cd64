/*
 * Holds font sources added as raw bytes or as names, each wrapped in a NameRecord, and GetItems
 * returns them as a DataSourceBase array that is empty when nothing was added.
 */
using System.Collections;

internal class FontCollection2 : FontSourceBase
{
	private ArrayList items = new ArrayList();

	internal override DataSourceBase[] GetItems()
	{
		if (items == null)
		{
			return new DataSourceBase[0];
		}
		if (items.Count == 0)
		{
			return new DataSourceBase[0];
		}
		return (DataSourceBase[])items.ToArray(typeof(DataSourceBase));
	}

	internal void AddBytes(byte[] fontData)
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		items.Add(new NameRecord(fontData));
	}

	internal void AddName(string fontName)
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		items.Add(new NameRecord(fontName));
	}
}
