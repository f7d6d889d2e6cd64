/*
 * Keeps TextItem runs in the inner list and creates each run through Add.
 */
using System;

internal partial class TextItemCollection2 : System.Collections.CollectionBase, ITextRunCollection
{
	public ISeriesFormat this[int index]
	{
		get
		{
			// An index at or past the end returns null instead of throwing; a negative index still
			// goes to the inner list.
			if (index >= this.InnerList.Count)
			{
				return null;
			}
			return (ISeriesFormat)this.InnerList[index];
		}
	}
	internal TextItem GetTextItemAt(int index)
	{
		if (index >= this.InnerList.Count)
		{
			return null;
		}
		return (TextItem)this.InnerList[index];
	}
	public ISeriesFormat Add(string text, System.Drawing.Font font, System.Drawing.Color color, VerticalAlignment2 style)
	{
		TextItem item = new TextItem(text, font, color, style);
		this.InnerList.Add(item);
		return item;
	}
}
