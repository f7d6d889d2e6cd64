/*
 * Keeps an ordered list of Cell2 entries for one worksheet, each tagged with an integer key and
 * insert options. InsertItem checks the key against a bound read from the sheet before building
 * and appending a cell, and RemoveByKey uses the same bound check before deleting a match; AddItem
 * appends with no check.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
internal partial class EntryCollection : CollectionBase
{
	internal Worksheet3 sheet;

	public Cell2 this[int index]
	{
		get
		{
			return (Cell2)InnerList[index];
		}
	}

	internal EntryCollection(Worksheet3 sheet)
	{
		this.sheet = sheet;
	}

	internal void AddItem(Cell2 item)
	{
		InnerList.Add(item);
	}

	public int InsertItem(int key, InsertOptions options)
	{
		// Valid keys run from 0 to one less than the sheet's bound, so a bound of 10 accepts 0
		// through 9; anything else throws before a cell is created.
		if (key < 0 || key >= sheet.eqd().anwf())
		{
			throw new RecordException(ErrorCode.const_12, RecordTableEnumerator.b("", 11));
		}
		Cell2 value = new Cell2(sheet.emy.rlm);
		value.auat = key;
		value.auau = options;
		// The return value is the new cell's position in the list.
		return InnerList.Add(value);
	}

	public void RemoveByKey(int key)
	{
		if (key >= 0 && key < sheet.eqd().anwf())
		{
			int num = 0;
			while (true)
			{
				if (num >= Count)
				{
					return;
				}
				Cell2 cell = this[num];
				if (cell.auat == key)
				{
					break;
				}
				num++;
			}
			// Only the first cell whose key matches is removed; when none matches the method
			// returns with no change.
			RemoveAt(num);
			return;
		}
		throw new RecordException(ErrorCode.const_12, RecordTableEnumerator.b("", 19));
	}
}
