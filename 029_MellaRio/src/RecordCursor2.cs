/*
 * Holds one keyed entry of a NamedValueCollection together with its text, tag, item list and
 * title. FindIndex locates the entry's Key in the owner's item list by linear search, and Value
 * returns the stored value as a string.
 */
using System;
using MellaRio.Core.Spreadsheet;
using System.Collections;

internal class RecordCursor2
{
	internal int Index = -1;

	internal NamedValueCollection Owner;

	internal string Key;

	internal string Text;

	internal ArrayList Items;

	internal string Tag;

	private string title;

	private object valueObject;

	internal RecordCursor2(NamedValueCollection owner)
	{
		Owner = owner;
		Items = new ArrayList();
		Key = "";
	}

	/// <summary>
	/// Returns the first position whose string equals Key by ordinal comparison, or -1 if none
	/// does. Each element is cast to string, so an element of any other type throws.
	/// </summary>
	internal int FindIndex
	{
		get
		{
			ArrayList list = Owner.itemList;
			for (int i = 0; i < list.Count; i++)
			{
				string item = (string)list[i];
				if (Key == item)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Value
	{
		get
		{
			// A null value reads as an empty string instead of null.
			if (valueObject != null)
			{
				return valueObject.ToString();
			}
			return "";
		}
		set
		{
			valueObject = value;
		}
	}
}
