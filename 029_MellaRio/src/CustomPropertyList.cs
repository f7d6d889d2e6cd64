/*
 * Holds a worksheet's custom properties keyed and sorted by name, filled either by Add calls or
 * from a run of CustomPropertyRecord entries, and written back by appending each property's
 * record.
 */
#pragma warning disable
#pragma warning disable
#pragma warning disable
using System.Collections;
using System.Windows;
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class CustomPropertyList : TypedSortedListEx<string, ICustomProperty>, IWorksheetCustomProperties
{
	public CustomPropertyList()
	{
	}

	public CustomPropertyList(IList records, int startIndex)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0741\u070a\u0748\u0747\u073a\u0749\u074f\u074e\u073c\u0740\u0756\u0740\u074e\u0740\u074d\u074a\u0754\u074b\u074a\u0748", 10));
		}
		int count = records.Count;
		// An empty record list always throws here, because no start index is valid.
		if (startIndex < 0 || startIndex >= count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\u0741\u070a\u0748\u0747\u073a\u0749\u074f\u074e\u073c\u0740\u0756\u0740\u074e\u0740\u074d\u074a\u0754\u074b\u074a\u0748", 10));
		}
		// Loads consecutive records and stops at the first non-CustomPropertyRecord or at the
		// list's end; with [X, CP, CP, Y] and startIndex 1, two properties are added.
		while (startIndex < count)
		{
			if (!(records[startIndex] is CustomPropertyRecord record))
			{
				return;
			}
			Add(record);
			startIndex++;
		}
	}

	/// <summary>
	/// The index follows the sorted name order, not insertion order.
	/// </summary>
	ICustomProperty IWorksheetCustomProperties.this[int index]
	{
		get
		{
			return GetByIndex(index);
		}
	}

	public ICustomProperty GetByName(string name)
	{
		return base[name];
	}

	public void Serialize(RecordArrayList records)
	{
		// Records are appended in sorted name order.
		for (int i = 0; i < Count; i++)
		{
			WorksheetCustomProperty property = GetByIndex(i) as WorksheetCustomProperty;
			property.AddRecordTo(records);
		}
	}

	/// <summary>Adds a Custom property
	/// </summary>
	/// <param name="name">Name of property</param>
	/// <returns>Added property object</returns>
	public ICustomProperty Add(string name)
	{
		WorksheetCustomProperty property = new WorksheetCustomProperty(name);
		return Add(property);
	}

	public ICustomProperty Add(ICustomProperty prop)
	{
		// The property's Name is the key, so it sets sort position and lookups by GetByName and
		// Contains.
		Add(prop.Name, prop);
		return prop;
	}

	internal void Add(CustomPropertyRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0741\u070a\u0748\u0747\u073a\u0749\u074f\u074e\u073c\u0740\u0756\u0740\u074e\u0740\u074d\u074a\u0754\u074b\u074a\u0748", 8));
		}
		WorksheetCustomProperty property = new WorksheetCustomProperty(record);
		Add(property);
	}

	public bool Contains(string name)
	{
		return base.Contains(name);
	}
}
