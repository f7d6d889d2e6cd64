using System;
internal class TextItem : e
{
	private string text;

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal TextItem CloneItem()
	{
		// Goes through the ICloneable interface and casts the result back to TextItem.
		return (TextItem)((ICloneable)this).Clone();
	}
}
