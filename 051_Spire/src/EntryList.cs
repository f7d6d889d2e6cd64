/*
 * Stores RgbColor entries in an ArrayList, in the order they were added. Colors are looked up by
 * index or by ARGB value, and a total length is summed over the stored entries.
 */
using System.Collections;
using System.Drawing;

internal class EntryList : IEnumerable
{
	private ArrayList items = new ArrayList();

	public EntryList()
	{
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public int Add(RgbColor color)
	{
		return this.items.Add(color);
	}

	public int IndexOfColor(Color color)
	{
		Color current = default(Color);
		// Compares packed ARGB integers, so alpha counts in the match. The first matching index is
		// returned.
		for (int index = 0; index < this.items.Count; index++)
		{
			current = this[index].AsColor;
			if (current.ToArgb() == color.ToArgb())
			{
				return index;
			}
		}
		return -1;
	}

	public int LastIndex()
	{
		// Gives -1 when the list is empty.
		return this.items.Count - 1;
	}

	public RgbColor this[int index]
	{
		get
		{
			return this.items[index] as RgbColor;
		}
		set
		{
			this.items[index] = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCount()
	{
		return this.items.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetTotalLength()
	{
		// With a base length L and entries whose DescriptionLength is 3 and 5, the result is L + 2
		// + 8.
		int num = Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 3).Length + 2;
		for (int index = 0; index < this.items.Count; index++)
		{
			num += this[index].DescriptionLength;
		}
		return num;
	}
}
