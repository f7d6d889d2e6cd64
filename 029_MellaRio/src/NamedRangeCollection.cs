/*
 * Keeps a workbook's list of named records and finds them by name, either within one sheet or
 * across the whole workbook. Each record's Index() holds its sheet position plus one, and 0 marks
 * a workbook-level record. Lookups go through a lazily built key-to-position table (keyIndex), and
 * any method that reorders, renames or rescopes records sets that table back to null. Removing,
 * merging or compacting records shifts later positions. So those methods build an old-to-new
 * position map and pass it to RemapReferences, which rewrites the stored position in each formula
 * byte array the workbook holds.
 */
using System;
using System.Collections;

internal partial class NamedRangeCollection : System.Collections.CollectionBase
{
	private WorkbookContext workbook;

	/// <summary>
	/// Cache from MakeKey(sheet, upper-cased text) to list position. Null means it must be rebuilt
	/// from InnerList on the next lookup.
	/// </summary>
	private Hashtable keyIndex = null;

	internal NamedRangeCollection(WorkbookContext workbook)
	{
		this.workbook = workbook;
	}

	internal WorkbookContext GetWorkbook()
	{
		return workbook;
	}

	/// <summary>
	/// Returns the GetRange() result of each record whose Alignment is nonzero, skipping null
	/// ranges. It returns null rather than an empty array when nothing matches.
	/// </summary>
	internal CellRange6[] CollectMatchingReferences(WorkbookContext context)
	{
		CellRecord record = null;
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < InnerList.Count; i++)
		{
			record = (CellRecord)InnerList[i];
			if (record.Alignment != 0)
			{
				CellRange6 range = record.GetRange();
				if (range != null)
				{
					arrayList.Add(range);
				}
			}
		}
		if (arrayList.Count == 0)
		{
			return null;
		}
		CellRange6[] array = new CellRange6[arrayList.Count];
		arrayList.CopyTo(array);
		return array;
	}

	/// <summary>
	/// An optional "Sheet!" prefix picks the sheet scope. The name is then found or created through
	/// AddUnique, so a position is returned either way.
	/// </summary>
	public int IndexOf(string name)
	{
		int sheetIndex = -1;
		name = SplitSheetName(name, out sheetIndex);
		return AddUnique(sheetIndex, name);
	}

	/// <summary>
	/// The lookup does not fall back to workbook scope, so a sheet-level record is created even
	/// when a workbook-level one with the same name exists. The new record stores sheetIndex + 1,
	/// so -1 gives a workbook-level record.
	/// </summary>
	internal int AddUnique(int sheetIndex, string name)
	{
		int num = Resolve(name, sheetIndex, false);
		if (num != -1)
		{
			return num;
		}
		CellRecord record = new CellRecord(workbook, name);
		record.Index(sheetIndex + 1);
		return AddItem(record, true);
	}

	/// <summary>
	/// Differs from AddUnique only in allowing the workbook-scope fallback, so an existing
	/// workbook-level record is returned instead of creating a sheet-level copy.
	/// </summary>
	internal int IndexOf(int sheetIndex, string name)
	{
		int num = Resolve(name, sheetIndex, true);
		if (num != -1)
		{
			return num;
		}
		CellRecord record = new CellRecord(workbook, name);
		record.Index(sheetIndex + 1);
		return AddItem(record, true);
	}

	/// <summary>
	/// The table is rebuilt by walking the list in order, and the first record wins for duplicate
	/// keys. For example, a record with Index() 3 and text "Total" is stored under MakeKey(2,
	/// "TOTAL"), while one with Index() 0 is stored under plain "TOTAL".
	/// </summary>
	private Hashtable GetKeyIndex()
	{
		if (keyIndex != null)
		{
			return keyIndex;
		}
		keyIndex = new Hashtable();
		for (int i = 0; i < Count; i++)
		{
			CellRecord record = GetItem(i);
			string text = MakeKey(record.Index() - 1, record.Text().ToUpper());
			if (keyIndex[text] != null)
			{
				continue;
			}
			keyIndex.Add(text, i);
		}
		return keyIndex;
	}

	/// <summary>
	/// The position is taken before the Add, so it equals the new record's index. GetKeyIndex runs
	/// before InnerList.Add, so a freshly built table does not also pick the record up from the
	/// list.
	/// </summary>
	internal int AddItem(CellRecord record, bool register)
	{
		int count = Count;
		if (register)
		{
			string key = MakeKey(record.Index() - 1, record.Text());
			GetKeyIndex()[key] = count;
		}
		InnerList.Add(record);
		return count;
	}

	/// <summary>
	/// Handles only records whose Data() is null. keepFormula copies Formula() into Formula2;
	/// otherwise Formula() is passed back through UpdateFormula.
	/// </summary>
	internal void Compact(bool keepFormula)
	{
		if (keepFormula)
		{
			for (int i = 0; i < Count; i++)
			{
				CellRecord record = GetItem(i);
				if (record.Data() == null)
				{
					record.Formula2 = record.Formula();
				}
			}
			return;
		}
		for (int j = 0; j < Count; j++)
		{
			CellRecord record = GetItem(j);
			if (record.Data() == null)
			{
				record.UpdateFormula(record.Formula());
			}
		}
	}

	public CellRecord GetItem(int index)
	{
		return (CellRecord)InnerList[index];
	}

	// The members above under the names the callers use.
	internal CellRecord ouq(int index) { return GetItem(index); }
	internal int ouq(string name, int sheetIndex) { return FindIndex(name, sheetIndex); }
	internal CellRecord ouo(string name) { return FindByName(name); }
	internal CellRecord ouo(string name, int sheetIndex) { return FindByName(name, sheetIndex); }
	internal int ouo(string name, int sheetIndex, bool fallbackToGlobal) { return Resolve(name, sheetIndex, fallbackToGlobal); }
	internal int ouo(CellRecord record, bool register) { return AddItem(record, register); }
	internal int[] ouo(int sheetIndex, string name, bool setFlags, bool create) { return ResolveExternal(sheetIndex, name, setFlags, create); }
	internal CellRecord Find(string name) { return FindByName(name); }
	internal CellRecord Find(string name, int sheetIndex) { return FindByName(name, sheetIndex); }
	internal CellRecord GetAt(int index) { return GetItem(index); }
	internal CellRecord ItemAt(int index) { return GetItem(index); }
	internal int Add(CellRecord record, bool register) { return AddItem(record, register); }

	/// <summary>
	/// Same lookup as FindByName(name, sheet), but the sheet comes from a "Sheet!" prefix in the
	/// name. It returns null when nothing matches, with no fallback to workbook scope.
	/// </summary>
	public CellRecord FindByName(string name)
	{
		name = name.ToUpper();
		int sheetIndex = -1;
		name = SplitSheetName(name, out sheetIndex);
		int num = Resolve(name, sheetIndex, false);
		if (num == -1)
		{
			return null;
		}
		return GetItem(num);
	}

	/// <summary>
	/// Keys of entries are record positions, read in ascending order because SortedList sorts them.
	/// After every formula in the workbook is passed to WriteSorted with entries, a position whose
	/// value is true is Reset and kept, and one whose value is false is removed.
	/// </summary>
	private void RemoveEntries(SortedList entries)
	{
		keyIndex = null;
		for (int i = 0; i < workbook.Count; i++)
		{
			Allocator allocator = workbook.GetSheet(i).Context();
			for (int j = 0; j < allocator.Cells().Count; j++)
			{
				Track track = allocator.Cells().GetBlock(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (!cell.IsRecord())
					{
						continue;
					}
					if (cell.Handle() != null)
					{
						SerializerDispatch.WriteSorted(cell.Handle().Data, -1, -1, entries, workbook);
					}
					else
					{
						SerializerDispatch.WriteSorted(cell.RawData(), -1, -1, entries, workbook);
					}
				}
			}
			Worksheet2 sheet = workbook.GetSheet(i);
			if (sheet.CurrentSorting() != null && sheet.Children().Count > 0)
			{
				sheet.Children().HasImagesSorted(entries);
			}
			RowCollection rows = sheet.Subtotals2();
			for (int l = 0; l < rows.Count; l++)
			{
				RecordTable table = rows[l];
				for (int m = 0; m < table.RecordCount(); m++)
				{
					FormulaCell3 formulaCell = table.GetRecord(m);
					formulaCell.RefreshEncodedForms();
					if (formulaCell.FormulaBytes != null)
					{
						byte[] expr = formulaCell.FormulaBytes;
						SerializerDispatch.WriteSorted(expr, -1, expr.Length - 1, entries, workbook);
					}
					if (formulaCell.ValueBytes != null)
					{
						byte[] expr2 = formulaCell.ValueBytes;
						SerializerDispatch.WriteSorted(expr2, -1, expr2.Length - 1, entries, workbook);
					}
				}
			}
			CellRangeCollection3 ranges = sheet.Rows2();
			for (int n = 0; n < ranges.Count; n++)
			{
				SharedFormula sharedFormula = ranges[n];
				if (sharedFormula.TextBytes != null)
				{
					byte[] expr3 = sharedFormula.TextBytes;
					SerializerDispatch.WriteSorted(expr3, 0, expr3.Length - 1, entries, workbook);
				}
				if (sharedFormula.FormulaBytes != null)
				{
					byte[] expr4 = sharedFormula.FormulaBytes;
					SerializerDispatch.WriteSorted(expr4, 0, expr4.Length - 1, entries, workbook);
				}
			}
		}
		// Maps each surviving position after the first removed one to its new position. Example:
		// with Count 6 and entries {1:false, 3:false}, the map gets 2→1, 4→2 and 5→3, while 0
		// stays put and is left out of the map.
		int removed = 0;
		int last = -1;
		Hashtable map = new Hashtable();
		IEnumerator enumerator = entries.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int index = (int)enumerator.Current;
			if ((bool)entries[index])
			{
				((CellRecord)InnerList[index]).Reset();
				continue;
			}
			if (last != -1 && last + 1 != index)
			{
				for (last++; last < index; last++)
				{
					map.Add(last, last - removed);
				}
			}
			last = index;
			removed++;
		}
		// No false entry was found, so nothing is removed or remapped.
		if (last == -1)
		{
			return;
		}
		for (last++; last < Count; last++)
		{
			map.Add(last, last - removed);
		}
		// Positions arrive in ascending order, so subtracting the number already removed gives
		// each one's current place. In the example above, 1 is removed at 1 and 3 is removed at 2.
		removed = 0;
		IEnumerator enumerator2 = entries.Keys.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			int index = (int)enumerator2.Current;
			if ((bool)entries[index])
			{
				continue;
			}
			InnerList.RemoveAt(index - removed);
			removed++;
		}
		RemapReferences(map);
	}

	/// <summary>
	/// Names that resolve to nothing are skipped. Two names resolving to the same position make
	/// SortedList.Add throw ArgumentException.
	/// </summary>
	public void AddRange(string[] names)
	{
		SortedList sortedList = new SortedList();
		for (int i = 0; i < names.Length; i++)
		{
			string text = names[i];
			int sheetIndex = -1;
			text = SplitSheetName(text, out sheetIndex);
			int num = Resolve(text, sheetIndex, false);
			if (num == -1)
			{
				continue;
			}
			sortedList.Add(num, false);
		}
		RemoveEntries(sortedList);
	}

	public void Remove(string name)
	{
		int sheetIndex = -1;
		name = SplitSheetName(name, out sheetIndex);
		int num = Resolve(name, sheetIndex, false);
		if (num != -1)
		{
			RemoveAt(num);
		}
	}

	/// <summary>
	/// A record whose ContainsText is set is only Reset and keeps its slot. Otherwise every later
	/// record moves down by one; for example, removing 1 from four records maps 2→1 and 3→2 before
	/// the remap.
	/// </summary>
	public void RemoveAt(int index)
	{
		CellRecord record = GetItem(index);
		if (record.ContainsText)
		{
			record.Reset();
			return;
		}
		keyIndex = null;
		Hashtable hashtable = new Hashtable();
		for (int i = index + 1; i < Count; i++)
		{
			hashtable.Add(i, i - 1);
		}
		InnerList.RemoveAt(index);
		RemapReferences(hashtable);
	}

	/// <summary>
	/// Visits the same formula sources as RemoveEntries: record cells, sorting children, formula
	/// cells and shared formulas. Each one goes to WriteFlags with one bool per current record, and
	/// the array is returned for Rebuild to read.
	/// </summary>
	private bool[] CollectUsage()
	{
		bool[] array = new bool[Count];
		Cell cell = null;
		for (int i = 0; i < workbook.Count; i++)
		{
			Allocator allocator = workbook.GetSheet(i).Context();
			for (int j = 0; j < allocator.Cells().Count; j++)
			{
				Track track = allocator.Cells().GetBlock(j);
				for (int k = 0; k < track.Count(); k++)
				{
					cell = track.GetEvent(k);
					if (!cell.IsRecord())
					{
						continue;
					}
					if (cell.Handle() != null)
					{
						SerializerDispatch.WriteFlags(cell.Handle().Data, -1, -1, array, workbook);
					}
					else
					{
						SerializerDispatch.WriteFlags(cell.RawData(), -1, -1, array, workbook);
					}
				}
			}
			Worksheet2 sheet = workbook.GetSheet(i);
			if (sheet.CurrentSorting() != null && sheet.Children().Count > 0)
			{
				sheet.Children().HasImagesMasked(array);
			}
			RowCollection rows = sheet.Subtotals2();
			for (int l = 0; l < rows.Count; l++)
			{
				RecordTable table = rows[l];
				for (int m = 0; m < table.RecordCount(); m++)
				{
					FormulaCell3 formulaCell = table.GetRecord(m);
					formulaCell.RefreshEncodedForms();
					if (formulaCell.FormulaBytes != null)
					{
						byte[] expr = formulaCell.FormulaBytes;
						SerializerDispatch.WriteFlags(expr, -1, expr.Length - 1, array, workbook);
					}
					if (formulaCell.ValueBytes != null)
					{
						byte[] expr2 = formulaCell.ValueBytes;
						SerializerDispatch.WriteFlags(expr2, -1, expr2.Length - 1, array, workbook);
					}
				}
			}
			CellRangeCollection3 ranges = sheet.Rows2();
			for (int n = 0; n < ranges.Count; n++)
			{
				SharedFormula sharedFormula = ranges[n];
				if (sharedFormula.TextBytes != null)
				{
					byte[] expr3 = sharedFormula.TextBytes;
					SerializerDispatch.WriteFlags(expr3, 0, expr3.Length - 1, array, workbook);
				}
				if (sharedFormula.FormulaBytes != null)
				{
					byte[] expr4 = sharedFormula.FormulaBytes;
					SerializerDispatch.WriteFlags(expr4, 0, expr4.Length - 1, array, workbook);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// num is the original position and num2 the current one. num2 steps back after a removal, so
	/// both stay aligned. Kept records map to hashtable.Count; for example, flags [true, false,
	/// true] give 0→0 and 2→1. Identity entries make the map non-empty whenever anything is kept.
	/// </summary>
	public void Rebuild()
	{
		bool[] array = CollectUsage();
		Hashtable hashtable = new Hashtable();
		keyIndex = null;
		int num = 0;
		int num2 = 0;
		while (num2 < base.Count)
		{
			CellRecord record = GetItem(num2);
			if (!array[num])
			{
				InnerList.RemoveAt(num2--);
			}
			else
			{
				hashtable.Add(num, hashtable.Count);
				record.Reset();
			}
			num++;
			num2++;
		}
		RemapReferences(hashtable);
	}

	internal void Reset()
	{
		keyIndex = null;
		InnerList.Clear();
	}

	/// <summary>
	/// Built-in records are refreshed first so that they are compared too. Records match when their
	/// Index() values are equal and their Caption() values are equal ignoring case. Example:
	/// captions [A, B, a, C] on one sheet map 0→0, 2→0, 1→1 and 3→2, so references to the dropped
	/// "a" point at "A".
	/// </summary>
	public void RemoveDuplicates()
	{
		UpdateBuiltInNames();
		keyIndex = null;
		Hashtable hashtable = new Hashtable();
		bool[] array = new bool[base.Count];
		int num = 0;
		for (int i = 0; i < base.Count; i++)
		{
			if (array[i])
			{
				num++;
				continue;
			}
			CellRecord record = GetItem(i);
			hashtable.Add(i, i - num);
			for (int j = i + 1; j < base.Count; j++)
			{
				CellRecord other = GetItem(j);
				if (record.Index() == other.Index() && string.Compare(record.Caption(), other.Caption(), ignoreCase: true) == 0)
				{
					array[j] = true;
					hashtable.Add(j, i - num);
				}
			}
		}
		// Removing from the end keeps the earlier flagged positions valid while the list shrinks.
		for (int k = base.Count - 1; k >= 0; k--)
		{
			if (array[k])
			{
				InnerList.RemoveAt(k);
			}
		}
		RemapReferences(hashtable);
	}

	/// <summary>
	/// The old-to-new map is built outside this class from the workbook. Built-in records are
	/// updated before it is built.
	/// </summary>
	public void ReloadFromWorkbook()
	{
		UpdateBuiltInNames();
		keyIndex = null;
		Hashtable hashtable = RecordIndexBuilder.BuildKeyIndexMap(workbook);
		RemapReferences(hashtable);
	}

	/// <summary>
	/// Must run after the list has changed, with old positions as keys. An empty map returns at
	/// once. Otherwise it rewrites the Data() of each record, each record cell, sorting ids,
	/// formula cells and shared formulas on every sheet.
	/// </summary>
	private void RemapReferences(Hashtable map)
	{
		if (map.Count == 0)
		{
			return;
		}
		byte[] data = null;
		for (int a = 0; a < Count; a++)
		{
			data = GetItem(a).Data();
			if (data != null)
			{
				SerializerDispatch.WriteItems(data, -1, data.Length - 1, map, workbook);
			}
		}
		for (int i = 0; i < workbook.Count; i++)
		{
			Allocator allocator = workbook.GetSheet(i).Context();
			for (int j = 0; j < allocator.Cells().Count; j++)
			{
				Track track = allocator.Cells().GetBlock(j);
				for (int k = 0; k < track.Count(); k++)
				{
					Cell cell = track.GetEvent(k);
					if (cell.IsRecord())
					{
						cell.ApplyAttributes(map);
					}
				}
			}
			Worksheet2 sheet = workbook.GetSheet(i);
			if (sheet.CurrentSorting() != null)
			{
				sheet.Sorting().RemapIds(map);
			}
			RowCollection rows = workbook.GetSheet(i).Subtotals2();
			for (int l = 0; l < rows.Count; l++)
			{
				RecordTable table = rows[l];
				for (int m = 0; m < table.RecordCount(); m++)
				{
					FormulaCell3 formulaCell = table.GetRecord(m);
					// Encoded forms are refreshed before FormulaBytes and ValueBytes are read, as
					// in the other two traversals.
					formulaCell.RefreshEncodedForms();
					if (formulaCell.FormulaBytes != null)
					{
						byte[] expr = formulaCell.FormulaBytes;
						SerializerDispatch.WriteItems(expr, -1, expr.Length - 1, map, workbook);
					}
					if (formulaCell.ValueBytes != null)
					{
						byte[] expr2 = formulaCell.ValueBytes;
						SerializerDispatch.WriteItems(expr2, -1, expr2.Length - 1, map, workbook);
					}
				}
			}
			CellRangeCollection3 ranges = sheet.Rows2();
			for (int n = 0; n < ranges.Count; n++)
			{
				SharedFormula sharedFormula = ranges[n];
				if (sharedFormula.TextBytes != null)
				{
					byte[] expr3 = sharedFormula.TextBytes;
					SerializerDispatch.WriteItems(expr3, 0, expr3.Length - 1, map, workbook);
				}
				if (sharedFormula.FormulaBytes != null)
				{
					byte[] expr4 = sharedFormula.FormulaBytes;
					SerializerDispatch.WriteItems(expr4, 0, expr4.Length - 1, map, workbook);
				}
			}
		}
	}

	/// <summary>
	/// First tries the sheet-scoped key. Only when fallbackToGlobal is set and a real sheet is
	/// given does it try the workbook-level key. Example: ("x", 2, true) looks for the MakeKey(2,
	/// "X") entry and then "X", and returns -1 if neither exists.
	/// </summary>
	internal int Resolve(string name, int sheetIndex, bool fallbackToGlobal)
	{
		name = name.ToUpper();
		object obj = GetKeyIndex()[MakeKey(sheetIndex, name)];
		if (obj != null)
		{
			return (int)obj;
		}
		if (!fallbackToGlobal || sheetIndex < 0)
		{
			return -1;
		}
		obj = GetKeyIndex()[name];
		if (obj == null)
		{
			return -1;
		}
		return (int)obj;
	}

	internal CellRecord FindByName(string name, int sheetIndex)
	{
		int num = Resolve(name, sheetIndex, false);
		if (num == -1)
		{
			return null;
		}
		return GetItem(num);
	}

	internal int FindIndex(string name, int sheetIndex)
	{
		return Resolve(name, sheetIndex, false);
	}

	/// <summary>
	/// Returns {reference, position}. Without a separator in the name, the reference is -1 and the
	/// position comes from the caller's sheet with the workbook fallback.
	/// </summary>
	internal int[] ResolveExternal(int sheetIndex, string name, bool setFlags, bool create)
	{
		int localSheet = -1;
		int separator = name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		int reference = -1;
		int index = -1;
		if (separator != -1)
		{
			string text = name.Substring(0, separator);
			name = name.Substring(separator + 1);
			string text2 = name.ToUpper();
			// The part before the separator is parsed into reference, book index and sheet, in
			// that order.
			int[] array = FormulaHelper.ParseReference(workbook, text);
			reference = array[0];
			int bookIndex = array[1];
			localSheet = array[2];
			// For another book, its entries are searched by upper-cased text. The last match wins
			// because the loop does not stop, and a missing entry is appended with the name's
			// original case.
			if (bookIndex != workbook.CurrentBookIndex())
			{
				Hyperlink3 book = workbook.ExternalBooks().GetBook(bookIndex);
				for (int i = 0; i < book.Entries().Count; i++)
				{
					CellRecord3 entry = (CellRecord3)book.Entries()[i];
					if (entry.Text().ToUpper() == text2)
					{
						index = i;
					}
				}
				if (index == -1)
				{
					CellRecord3 newEntry = new CellRecord3(book);
					newEntry.SetText(name);
					index = book.Entries().Add(newEntry);
				}
				return new int[2]
				{
					reference,
					index
				};
			}
			if (localSheet == -1)
			{
				index = Resolve(name, sheetIndex, true);
			}
			else
			{
				index = Resolve(name, localSheet, true);
			}
		}
		else
		{
			index = Resolve(name, sheetIndex, true);
		}
		// A match on a workbook-level record (Index() 0) drops the reference.
		if (index != -1)
		{
			if (reference != -1 && GetItem(index).Index() == 0)
			{
				reference = -1;
			}
		}
		else if (create)
		{
			// Uses localSheet, so a name without a separator, or a prefix that gave no sheet,
			// creates a workbook-level record.
			CellRecord record = new CellRecord(workbook, name);
			record.Index(localSheet + 1);
			index = AddItem(record, true);
			if (setFlags)
			{
				record.Flags = 14;
			}
		}
		return new int[2]
		{
			reference,
			index
		};
	}

	/// <summary>
	/// Only the first record for the sheet with Alignment 0 and a matching Kind is hidden and
	/// Reset. The record stays in the list.
	/// </summary>
	internal void ResetBuiltIn(int sheetIndex, byte kind)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRecord record = (CellRecord)InnerList[i];
			if (record.Index() == sheetIndex + 1 && record.Alignment == 0 && record.Kind == kind)
			{
				record.IsHidden = true;
				record.Reset();
				break;
			}
		}
	}

	/// <summary>
	/// Records of the removed sheet are queued for RemoveEntries. Records of later sheets go
	/// through DecrementIndex, and workbook-level records are untouched.
	/// </summary>
	internal void RemoveSheetNames(int sheetIndex)
	{
		SortedList sortedList = new SortedList();
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRecord record = (CellRecord)InnerList[i];
			if (record.Index() == sheetIndex + 1)
			{
				sortedList.Add(i, false);
			}
			else if (record.Index() > sheetIndex + 1)
			{
				record.DecrementIndex();
			}
		}
		RemoveEntries(sortedList);
	}

	/// <summary>
	/// The increment converts to the Index() form. ShiftFrom(1) moves every record with Index() of
	/// 2 or more up by one, leaving workbook-level records alone.
	/// </summary>
	internal void ShiftFrom(int sheetIndex)
	{
		sheetIndex++;
		keyIndex = null;
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRecord record = (CellRecord)InnerList[i];
			if (record.Index() >= sheetIndex)
			{
				record.Index(record.Index() + 1);
			}
		}
	}

	/// <summary>
	/// Example: from 3 to 1 turns Index() 4 into 2, and 2 and 3 into 3 and 4. When to is greater
	/// than from, the middle condition matches nothing, so only the moved sheet's records change.
	/// </summary>
	internal void MoveSheet(int from, int to)
	{
		keyIndex = null;
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRecord record = (CellRecord)InnerList[i];
			if (record.Index() == from + 1)
			{
				record.Index(to + 1);
			}
			else if (record.Index() <= from && record.Index() > to)
			{
				record.Index(record.Index() + 1);
			}
		}
	}

	/// <summary>
	/// Copies are added without registering keys. The cache was nulled first, so the next lookup
	/// builds it from the copies.
	/// </summary>
	internal void CopyFrom(NamedRangeCollection other)
	{
		InnerList.Clear();
		keyIndex = null;
		for (int i = 0; i < other.Count; i++)
		{
			CellRecord source = (CellRecord)other.InnerList[i];
			CellRecord copy = new CellRecord(workbook);
			copy.CopyFrom(source);
			AddItem(copy, false);
			source = null;
			copy = null;
		}
	}

	/// <summary>
	/// Applies only to workbook-level records and records of this sheet that carry Data().
	/// </summary>
	internal void FillRangeWith(int sheetIndex, int start, int end)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord record = GetItem(i);
			if ((record.Index() == 0 || record.Index() == sheetIndex + 1) && record.Data() != null)
			{
				record.FillRangeWith(sheetIndex, start, end);
			}
		}
	}

	internal void FillRange(int sheetIndex, int start, int end)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord record = GetItem(i);
			if ((record.Index() == 0 || record.Index() == sheetIndex + 1) && record.Data() != null)
			{
				record.FillRange(sheetIndex, start, end);
			}
		}
	}

	/// <summary>
	/// Records are picked by comparing Index() with sheet.RowCount() + 1, rather than with a sheet
	/// position. After WriteStage rewrites Data(), SetFormula(null) is called on the record.
	/// </summary>
	internal void ApplyChange(Worksheet2 sheet, RangeBounds bounds, int position, ChangeKind kind)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord record = GetItem(i);
			if ((record.Index() == 0 || record.Index() == sheet.RowCount() + 1) && record.Data() != null)
			{
				SerializerDispatch.WriteStage(bounds, position, kind, sheet, false, record.Data(), -1, -1, 0, 0, 0, 0);
				record.SetFormula(null);
			}
		}
	}

	/// <summary>
	/// For each sheet, the filter record is created or reset, and then the print area and print
	/// titles are refreshed if flagged. Any failure in the filter step becomes a CriteriaException
	/// with StatusCode.Warn.
	/// </summary>
	internal void UpdateBuiltInNames()
	{
		for (int i = 0; i < workbook.Count; i++)
		{
			Worksheet2 sheet = workbook.GetSheet(i);
			try
			{
				if (sheet.FilterCount() > 0)
				{
					int num = AddUnique(i, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					CellRecord record = GetItem(num);
					record.IsHidden = true;
					record.Index(i + 1);
					record.Text(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					record.LoadFormula(i, sheet.Filters().CurrentRange);
				}
				else
				{
					ResetBuiltIn(sheet.RowCount(), 13);
				}
			}
			catch
			{
				throw new CriteriaException(StatusCode.Warn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			// Each flag is cleared only after its update returns, so a thrown exception leaves it
			// set.
			if (sheet.Context().Comments().IsPrintAreaChanged)
			{
				UpdatePrintArea(sheet, i);
				sheet.Context().Comments().IsPrintAreaChanged = false;
			}
			if (sheet.Context().Comments().IsPrintTitlesChanged)
			{
				UpdatePrintTitles(sheet, i);
				sheet.Context().Comments().IsPrintTitlesChanged = false;
			}
		}
	}

	/// <summary>
	/// Rows and columns are joined with a separator when both are present, and whichever one is
	/// non-empty is used alone. When both are empty, the existing record of Kind 7 is hidden and
	/// reset instead.
	/// </summary>
	private void UpdatePrintTitles(Worksheet2 sheet, int sheetIndex)
	{
		string text = null;
		text = sheet.ActiveCell().PrintTitleRows();
		if (sheet.ActiveCell().PrintTitleColumns() != null && sheet.ActiveCell().PrintTitleColumns() != "")
		{
			if (text == null || text == "")
			{
				text = sheet.ActiveCell().PrintTitleColumns();
			}
			else
			{
				text = text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + sheet.ActiveCell().PrintTitleColumns();
			}
		}
		if (text != null && text != "")
		{
			try
			{
				int num = AddUnique(sheetIndex, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				CellRecord record = GetItem(num);
				record.Load(workbook, sheetIndex, text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
			}
			catch
			{
				throw new CriteriaException(StatusCode.Warn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
			}
			return;
		}
		if (Count != 0)
		{
			ResetBuiltIn(sheetIndex, 7);
		}
	}

	/// <summary>
	/// A non-empty PrintArea is loaded into the sheet's record; otherwise the existing record of
	/// Kind 6 is hidden and reset.
	/// </summary>
	private void UpdatePrintArea(Worksheet2 sheet, int sheetIndex)
	{
		string text = sheet.Context().Comments().PrintArea;
		if (text != null && text != "")
		{
			try
			{
				int num = AddUnique(sheetIndex, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
				CellRecord record = GetItem(num);
				record.Load(workbook, sheetIndex, text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
			}
			catch
			{
				throw new CriteriaException(StatusCode.Warn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
			}
			return;
		}
		if (Count != 0)
		{
			ResetBuiltIn(sheetIndex, 6);
		}
	}

	/// <summary>
	/// Only the cache entry moves; the record's own text is not changed here. With no cache there
	/// is nothing to do, because the next build reads the current text. A name already taken in the
	/// same scope throws CriteriaException with StatusCode.Error.
	/// </summary>
	internal void Rename(CellRecord record, string newName)
	{
		if (keyIndex == null)
		{
			return;
		}
		string text = MakeKey(record.Index() - 1, record.Text());
		string text2 = MakeKey(record.Index() - 1, newName);
		if (keyIndex[text2] != null)
		{
			throw new CriteriaException(StatusCode.Error, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + newName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		object obj = keyIndex[text];
		if (obj != null)
		{
			keyIndex.Remove(text);
			keyIndex[text2] = obj;
		}
	}

	/// <summary>
	/// Upper-cases the name so that keys ignore case. A negative sheet gives the bare name, which
	/// is the workbook-level key.
	/// </summary>
	private static string MakeKey(int sheetIndex, string name)
	{
		name = name.ToUpper();
		if (sheetIndex >= 0)
		{
			return string.Concat(sheetIndex, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), name);
		}
		return name;
	}

	/// <summary>
	/// Splits at the last '!'. A quoted prefix loses its first and last characters, and the prefix
	/// is matched to sheet names ignoring case. Example: "'My Sheet'!Total" with sheet 2 named "my
	/// sheet" yields 2 and "Total". An unknown sheet leaves the name whole and the sheet as -1, and
	/// a name starting with '!' makes text[0] throw IndexOutOfRangeException.
	/// </summary>
	private string SplitSheetName(string name, out int sheetIndex)
	{
		sheetIndex = -1;
		int num = name.LastIndexOf('!');
		if (num != -1)
		{
			string text = name.Substring(0, num);
			if (text[0] == '\'')
			{
				text = text.Substring(1, text.Length - 2);
			}
			text = text.ToUpper();
			for (int i = 0; i < workbook.Count; i++)
			{
				if (workbook.GetSheet(i).SheetName().ToUpper().Equals(text))
				{
					sheetIndex = i;
					name = name.Substring(num + 1);
					break;
				}
			}
		}
		return name;
	}
}
