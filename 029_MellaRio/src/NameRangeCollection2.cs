/*
 * Keeps a workbook's defined names as an ordered list, where each name's position is the index
 * formulas use to refer to it, plus a dictionary from text to name for global names only. AddName
 * stamps each new entry with the next free index, and removals renumber the entries after the gap
 * and pass an old-to-new index map to the workbook. Edits set a dirty flag, which is ignored while
 * the workbook is loading. Before serializing, RefreshNameIndexes regroups same-text names across
 * sheets, remaps references and resets every index to its slot. Row and column shifts rewrite the
 * area tokens inside every name's formula.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal class NameRangeCollection2 : CollectionExtended<INamedRange>, INameRanges, ICloneParent
{

	/// <summary>
	/// Resolved once by SetParents in the constructor, which throws when no XlsWorkbook parent
	/// exists, so later members dereference it without checks.
	/// </summary>
	private XlsWorkbook m_book;
	/// <summary>
	/// Set by adds, removals and shifts, and cleared only by RefreshNameIndexes; Clone copies it
	/// directly.
	/// </summary>
	private bool m_isDirty;
	/// <summary>
	/// Filled by OnInsertComplete with global names only (not built-in, local or external), so the
	/// indexer, Contains and Remove see only those, while GetByName scans every entry.
	/// </summary>
	private Dictionary<string, INamedRange> m_nameToRange = new Dictionary<string, INamedRange>();

	internal NameRangeCollection2(IApplicationContext application, object parent) : base(application, parent)
	{
		SetParents();
	}

	public INamedRange GetByIndex(int index)
	{
		if (index < 0 || index >= List.Count)
		{
			throw new ArgumentOutOfRangeException(string.Format(RecordTableEnumerator.b("", 3), index, List.Count));
		}
		return List[index];
	}

	/// <summary>
	/// Returns null for unknown text, because TryGetValue leaves the out value at its default.
	/// </summary>
	INamedRange INameRanges.this[string name]
	{
		get
		{
			INamedRange value;
			m_nameToRange.TryGetValue(name, out value);
			return value;
		}

	}
	/// <summary>
	/// Linear scan over all entries, local and built-in included; returns the first match by exact,
	/// case-sensitive string equality.
	/// </summary>
	public INamedRange GetByName(string name)
	{
		for (int i = 0; i < List.Count; i++)
		{
			if (List[i].Name == name)
			{
				return List[i];
			}
		}
		return null;
	}

	IWorksheet INameRanges.ParentWorksheet
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Counts only entries whose RefersToRange is non-null, so it can be smaller than CountEntries,
	/// which counts every entry.
	/// </summary>
	int INameRanges.Count
	{
		get
		{
			return CountReferringNames();
		}
	}

	public int CountEntries
	{
		get
		{
			return List.Count;
		}
	}

	public INamedRange Add(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9));
		}
		// The new name's index is the current list count, so it matches the position AddName
		// appends it to.
		XlsName xlsName = new XlsName(ReservedHandle, m_book, name, List.Count);
		AddName(xlsName);
		return xlsName;
	}

	protected override void OnClearComplete()
	{
		// Keeps the lookup in step with the emptied list so no stale text stays reachable through
		// the indexer or Contains.
		m_nameToRange.Clear();
	}

	public INamedRange Add(string name, IXLSRange range)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (range == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
		XlsName xlsName = new XlsName(ReservedHandle, this, name, range, List.Count, true);
		AddName(xlsName);
		return xlsName;
	}

	INamedRange INameRanges.Add(INamedRange name)
	{
		// The argument must be an XlsName, because the cast result is dereferenced at once.
		XlsName xlsName = name as XlsName;
		bool flag = xlsName.IsExternName;
		// A duplicate text is accepted while loading, or for external or local names; otherwise a
		// global name whose text is already in the dictionary throws.
		if (m_book.Loading || flag || xlsName.IsLocal || !m_nameToRange.ContainsKey(name.Name))
		{
			AddName(name);
			IsDirty = true;
			return name;
		}
		throw new ArgumentException(RecordTableEnumerator.b("", 14));
	}

	public void Remove(string name)
	{
		INamedRange iNamedRange = default(INamedRange);
		// Only dictionary entries are found, so unknown, local or built-in names are ignored
		// silently.
		if (m_nameToRange.TryGetValue(name, out iNamedRange))
		{
			RemoveNameAt(iNamedRange.Index);
		}
	}

	public void RemoveNameAt(int index)
	{
		if (index < 0 || index > CountEntries - 1)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		}
		INamedRange iNamedRange = GetByIndex(index);
		m_nameToRange.Remove(iNamedRange.Name);
		IList<INamedRange> list = List;
		list.RemoveAt(index);
		IsDirty = true;
		// Each entry after the removed slot moves down one. For example, removing index 2 of 5
		// moves the entries with old indexes 3 and 4 to 2 and 3, giving the map {3→2, 4→3}, which
		// the workbook uses to rewrite references.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		int num3 = index;
		int num4 = list.Count;
		while (num3 < num4)
		{
			XlsName xlsName2 = (XlsName)list[num3];
			dictionary.Add(xlsName2.Index, num3);
			xlsName2.SetIndex(num3);
			num3++;
		}
		m_book.UpdateNamedRangeIndexes(dictionary);
	}

	public void RemoveAtIndexes(int[] indexes)
	{
		List<int> list = new List<int>(indexes);
		// Sorted ascending and removed from the highest index down, so each removal leaves the
		// positions still to be removed unchanged; the bounds check uses the count taken before
		// any removal.
		list.Sort();
		int count = List.Count;
		for (int num = list.Count - 1; num >= 0; num--)
		{
			int num2 = list[num];
			if (num2 < 0 || num2 >= count)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
			}
			INamedRange iNamedRange = List[num2];
			m_nameToRange.Remove(iNamedRange.Name);
			RemoveAt(num2);
			IsDirty = true;
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// Renumbering starts at the smallest removed index; an empty array throws here. For
		// example, removing {1,3} from 5 entries maps old 2→1 and old 4→2, because each Index
		// still holds its old value when read.
		int num3 = list[0];
		int num4 = CountEntries;
		while (num3 < num4)
		{
			XlsName xlsName = (XlsName)List[num3];
			dictionary.Add(xlsName.Index, num3);
			xlsName.SetIndex(num3);
			num3++;
		}
		m_book.UpdateNamedRangeIndexes(dictionary);
	}

	public bool Contains(string name)
	{
		return m_nameToRange.ContainsKey(name);
	}

	/// <summary>
	/// Calls the row path with insert=false.
	/// </summary>
	public void AddLocalName(int index, int count, string sheetName)
	{
		ShiftNameReferences(sheetName, index, false, true, count);
	}

	public void InsertRows(int index, string sheetName)
	{
		ShiftNameReferences(sheetName, index, true, true, 1);
	}

	public void InsertRows(int index, string sheetName, int count)
	{
		ShiftNameReferences(sheetName, index, true, true, count);
	}

	/// <summary>
	/// Calls the column path with insert=false.
	/// </summary>
	public void RemoveColumns(int index, int count, string sheetName)
	{
		ShiftNameReferences(sheetName, index, false, false, count);
	}

	public void AddNameTemporary(int index, string sheetName)
	{
		AddNameTemporaryWithCount(index, sheetName, 1);
	}

	public void AddNameTemporaryWithCount(int index, string sheetName, int count)
	{
		// Calls the column path with insert=true.
		ShiftNameReferences(sheetName, index, true, false, count);
	}

	internal INamedRange AddRecord(NameRecord record)
	{
		return AddRecordWithOptions(record, true);
	}

	internal INamedRange AddRecordWithOptions(NameRecord record, bool raiseEvents)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		// The name is appended before Parse, so its index is already set while the record is
		// parsed.
		XlsName xlsName = new XlsName(ReservedHandle, this, record.Name, List.Count);
		// With raiseEvents false the entry goes straight into InnerList and skips base.Add;
		// AddCopy uses this for the sheet-level copy.
		AddName(xlsName, raiseEvents);
		xlsName.Parse(record);
		return xlsName;
	}

	internal void AddRecords(NameRecord[] records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		int num = 0;
		int num2 = records.Length;
		while (num < num2)
		{
			AddRecord(records[num]);
			num++;
		}
	}

	public void Serialize(RecordArrayList records)
	{
		// An empty collection writes nothing and returns before the null check on records.
		if (CountEntries != 0)
		{
			if (records == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
			}
			// Indexes must match positions before writing, because formulas store names by index.
			RefreshNameIndexes();
			int num = 0;
			int count = CountEntries;
			while (num < count)
			{
				XlsName xlsName = (XlsName)InnerList[num];
				xlsName.Serialize(records);
				num++;
			}
		}
	}

	public void AddName(INamedRange name)
	{
		AddName(name, true);
	}

	public void AddName(INamedRange name, bool raiseEvents)
	{
		((XlsName)name).SetIndex(CountEntries);
		if (raiseEvents)
		{
			base.Add(name);
		}
		else
		{
			InnerList.Add(name);
		}
		IsDirty = true;
	}

	internal void RefreshNameIndexes()
	{
		if (m_isDirty)
		{
			// Order matters: SortNamesBySheet reads each name's old Index to build the map, the
			// workbook is remapped with it, and only then does ResetIndexes overwrite the indexes.
			SortedList<string, object> sheetNames = GetSheetNames();
			int[] indexMap = SortNamesBySheet(sheetNames);
			UpdateIndexes(indexMap);
			ResetIndexes();
			IsDirty = false;
		}
	}

	private SortedList<string, object> GetSheetNames()
	{
		IWorksheets worksheets = m_book.Worksheets;
		int count = worksheets.Count;
		// SortedList keeps the sheet names ordered by the default string comparer, and a duplicate
		// sheet name would throw.
		SortedList<string, object> sortedList = new SortedList<string, object>(count);
		for (int i = 0; i < count; i++)
		{
			sortedList.Add(worksheets[i].Name, null);
		}
		return sortedList;
	}

	private int[] SortNamesBySheet(SortedList<string, object> sheetNames)
	{
		if (sheetNames == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		int num = CountEntries;
		// Snapshot of the current order, so the loop keeps reading old positions while InnerList
		// is overwritten from the front.
		List<INamedRange> list = new List<INamedRange>(InnerList);
		int[] array = new int[num];
		int num2 = 0;
		bool[] array2 = new bool[num];
		int count = sheetNames.Count;
		// Key for the global entry, built by appending to the greatest sheet name; a workbook with
		// no sheets throws here.
		string text = sheetNames.Keys[count - 1] + RecordTableEnumerator.b("", 15);
		for (int i = 0; i < num; i++)
		{
			if (array2[i])
			{
				continue;
			}
			XlsName xlsName = (XlsName)list[i];
			SortedList<string, XlsName> sortedList = CollectNames(xlsName, text);
			int count2 = sortedList.Count;
			IList<XlsName> values = sortedList.Values;
			// Same-text names are written in key order into consecutive slots; array maps each old
			// index to its new slot, and array2 stops a name from being placed twice.
			for (int j = 0; j < count2; j++)
			{
				XlsName xlsName2 = values[j];
				if (num2 >= InnerList.Count)
				{
					InnerList.Add(xlsName2);
				}
				else
				{
					InnerList[num2] = xlsName2;
				}
				int index = xlsName2.Index;
				if (!array2[index])
				{
					array[index] = num2;
					array2[index] = true;
					num2++;
				}
			}
		}
		return array;
	}

	private SortedList<string, XlsName> CollectNames(XlsName name, string globalKey)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		SortedList<string, XlsName> sortedList = new SortedList<string, XlsName>();
		string nameText = name.Name;
		IWorksheets worksheets = m_book.Worksheets;
		// DataLength is read as the name's sheet number; AddCopy writes sheet.Index + 1 there, and
		// zero marks a global name.
		int index = name.Record.DataLength;
		IWorksheet worksheet = name.Worksheet;
		int num = 0;
		int count = worksheets.Count;
		while (num < count)
		{
			IWorksheet iWorksheet = worksheets[num];
			if (iWorksheet != worksheet)
			{
				AddIfExists(sortedList, (iWorksheet as XlsWorksheet).Names, nameText, iWorksheet.Name);
			}
			num++;
		}
		if (index != 0)
		{
			AddIfExists(sortedList, m_book.Names, nameText, globalKey);
			globalKey = worksheet.Name;
		}
		// A global name goes under globalKey, a sheet name under its sheet's name; a key already
		// used by another sheet's entry makes SortedList.Add throw.
		sortedList.Add(globalKey, name);
		return sortedList;
	}

	private void AddIfExists(SortedList<string, XlsName> list, INameRanges names, string name, string key)
	{
		if (list == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 10));
		}
		// Goes through the target collection's indexer, which for this class finds only global
		// names in m_nameToRange.
		XlsName xlsName = (XlsName)names[name];
		if (xlsName != null)
		{
			list.Add(key, xlsName);
		}
	}

	private void UpdateIndexes(int[] indexMap)
	{
		if (indexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		m_book.UpdateNamedRangeIndexes(indexMap);
	}

	private void ResetIndexes()
	{
		int i = 0;
		int num = CountEntries;
		while (i < num)
		{
			XlsName xlsName = (XlsName)InnerList[i];
			// Makes each entry's index equal to its slot after the reordering.
			xlsName.SetIndex(i, false);
			i++;
		}
	}

	public void NotifyRecordsChanged()
	{
		int i = 0;
		int count = CountEntries;
		while (i < count)
		{
			// Each entry must implement IDisposeHandle, or the cast throws.
			IDisposeHandle handle = (IDisposeHandle)GetByIndex(i);
			handle.Dispose();
			i++;
		}
	}

	public int AddFunctionName(string name)
	{
		NameRecord record = (NameRecord)RecordFactory.CreateRecord(TBIFFRecord.Name);
		// The flags are set before AddRecord, which parses the record into the new name; the
		// returned index is its appended slot.
		record.Grouped = true;
		record.Locked = true;
		record.Selected = true;
		record.Name = name;
		INamedRange iNamedRange = AddRecord(record);
		return iNamedRange.Index;
	}

	internal NameRecord GetRecord(int index)
	{
		if (index < 0 || index >= CountEntries)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		}
		XlsName xlsName = (XlsName)GetByIndex(index);
		return xlsName.Record;
	}

	public INamedRange AddCopy(INamedRange name, IWorksheet sheet, Dictionary<int, int> sheetIndexes, IDictionary nameIndexes)
	{
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		string nameText = name.Name;
		INamedRange iNamedRange = null;
		m_book.AddSheetReference(sheet);
		XlsName xlsName = (XlsName)name;
		// The record is cloned so remapping its tokens does not change the source name.
		NameRecord record = xlsName.Record.Clone() as NameRecord;
		XlsWorkbook workbook = xlsName.Workbook as XlsWorkbook;
		RemapSheetReferences(record, workbook, nameIndexes, sheetIndexes, m_book);
		// A text not yet used globally becomes a global name; otherwise the copy is made local to
		// the target sheet. For example, sheet index 0 stores DataLength 1, and the copy is added
		// to that sheet's collection.
		if (!Contains(nameText))
		{
			iNamedRange = AddRecord(record);
		}
		else
		{
			record.DataLength = (ushort)(sheet.Index + 1);
			NameRangeCollection2 names = (NameRangeCollection2)((XlsWorksheet)sheet).Names;
			iNamedRange = names.AddRecordWithOptions(record, false);
		}
		return iNamedRange;
	}

	internal static void RemapSheetReferences(NameRecord record, XlsWorkbook sourceBook, IDictionary sheetNames, Dictionary<int, int> nameIndexes, XlsWorkbook destinationBook)
	{
		if (nameIndexes == null)
		{
			return;
		}
		Ptg[] tokens = record.Formula;
		if (tokens == null || tokens.Length == 0)
		{
			return;
		}
		if (sourceBook == null)
		{
			throw new ArgumentException("sourceBook");
		}
		if (destinationBook == null)
		{
			throw new ArgumentNullException("destinationBook");
		}
		// For each external-reference token, the sheet name is looked up in the source and
		// translated through sheetNames. An empty result remaps the identifier through
		// nameIndexes, leaving it unchanged when missing, and any other result is registered in
		// the destination book.
		for (int i = 0, len = tokens.Length; i < len; i++)
		{
			ExternalReferencePtg token = tokens[i] as ExternalReferencePtg;
			if (token == null)
			{
				continue;
			}
			int reference = token.Identifier;
			if (reference >= UInt16.MaxValue)
			{
				continue;
			}
			string sheetName = sourceBook.GetSheetNameByReference(reference);
			if (sheetName != null && sheetNames.Contains(sheetName))
			{
				sheetName = (string)sheetNames[sheetName];
			}
			if (sheetName == String.Empty)
			{
				if (!nameIndexes.ContainsKey(reference))
				{
					continue;
				}
				token.Identifier = (ushort)nameIndexes[reference];
			}
			else
			{
				token.Identifier = (ushort)destinationBook.AddSheetReference(sheetName);
			}
		}
	}

	/// <summary>
	/// Points every external-reference token in the record at the same index, and the ushort cast
	/// truncates values above 65535.
	/// </summary>
	private void UpdateExternalReferences(NameRecord record, int referenceIndex)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		Ptg[] array = record.Formula;
		int num = 0;
		int num2 = array.Length;
		while (num < num2)
		{
			Ptg ptg = array[num];
			ExternalReferencePtg externalPtg;
			if ((externalPtg = ptg as ExternalReferencePtg) != null)
			{
				externalPtg.Identifier = (ushort)referenceIndex;
			}
			num++;
		}
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		NameRangeCollection2 obj = (NameRangeCollection2)base.Clone(parent);
		// Assigned to the field rather than through IsDirty, so the copy keeps the flag even while
		// the workbook is loading.
		obj.m_isDirty = m_isDirty;
		return obj;
	}

	protected override void OnInsertComplete(int index, INamedRange value)
	{
		XlsName xlsName = (XlsName)value;
		base.OnInsertComplete(index, value);
		if (!xlsName.IsBuiltIn && !xlsName.IsLocal && !xlsName.IsExternName)
		{
			// Indexer assignment overwrites, so for a repeated text the last inserted name wins
			// the lookup.
			m_nameToRange[xlsName.Name] = xlsName;
		}
	}

	public void ConvertFullRowColumnNames(MellaRio.ExcelVersion version)
	{
		int i = 0;
		int count = CountEntries;
		while (i < count)
		{
			XlsName xlsName = (XlsName)GetByIndex(i);
			xlsName.ConvertFullRowColumnName(version);
			i++;
		}
	}

	public bool IsDirty
	{
		get
		{
			return m_isDirty;
		}
		set
		{
			// Writes are dropped while the workbook loads, so names read from a file leave the
			// flag unchanged.
			if (!m_book.Loading)
			{
				m_isDirty = value;
			}
		}
	}

	private void SetParents()
	{
		m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (m_book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
	}

	private void ShiftNameReferences(string sheetName, int index, bool insert, bool isRow, int count)
	{
		// The index is 1-based and must lie between 1 and the sheet's maximum row or column count.
		int maxIndex = isRow ? m_book.MaxRowCount : m_book.MaxColumnCount;
		if (index < 1 || index > maxIndex)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
		}
		if (sheetName == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (sheetName.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		List<INamedRange> list = InnerList;
		int num = list.Count;
		// A zero count returns after validation without marking the collection dirty.
		if (count == 0)
		{
			return;
		}
		IsDirty = true;
		// Converted to 0-based for the shift helpers; for example, inserting at row 5 shifts from
		// row 4.
		index--;
		int num2 = 0;
		while (num2 < num)
		{
			XlsName xlsName = (XlsName)list[num2];
			NameRecord record = xlsName.Record;
			Ptg[] array = record.Formula;
			if (array != null)
			{
				int num4 = 0;
				int num5 = array.Length;
				while (num4 < num5)
				{
					FormulaHolder expression = array[num4] as FormulaHolder;
					if (expression != null)
					{
						ExternalReferencePtg externalPtg = expression as ExternalReferencePtg;
						// Tokens that refer to another workbook are left alone, since their rows
						// and columns are not on this workbook's sheets.
						if (externalPtg == null || !m_book.IsExternalReference(externalPtg.Identifier))
						{
							Ptg shifted = ShiftReference(expression, sheetName, index, insert, isRow, count, xlsName.Worksheet);
							if (shifted == null)
							{
								// A null shift result means the area cannot be kept, so the token
								// is rebuilt by the parameterless CreatePtg.
								shifted = expression.CreatePtg();
							}
							array[num4] = shifted;
						}
					}
					num4++;
				}
				record.Formula = array;
			}
			num2++;
		}
	}

	private Ptg ShiftReference(FormulaHolder expression, string sheetName, int index, bool insert, bool isRow, int count, IWorksheet sheet)
	{
		if (expression == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		MergeCellsRecord.CellRange2 shifted = null;
		Ptg ptg = expression as Ptg;
		IXLSRange reference = expression.GetRange(m_book, sheet);
		// Tokens that do not resolve, or that lie on another sheet, come back unchanged as the
		// original token.
		if (reference == null || reference.Worksheet.Name != sheetName)
		{
			return ptg;
		}
		Rectangle rectangle = expression.GetBounds();
		MergeCellsRecord.CellRange2 range = new MergeCellsRecord.CellRange2(rectangle.Top, rectangle.Bottom, rectangle.Left, rectangle.Right);
		// Rows go through ShiftRange and columns through ShiftRangeEdge, both on a copy of the
		// token's bounds.
		shifted = (isRow ? MergedCellsCollection.ShiftRange(range, index, insert, count, m_book) : MergedCellsCollection.ShiftRangeEdge(range, index, insert, count, m_book));
		if (shifted == null)
		{
			return null;
		}
		return expression.CreatePtg(shifted.ToRectangle());
	}

	internal void MarkUsedNames(bool[] usedNames)
	{
		List<INamedRange> innerList = InnerList;
		int i = 0;
		for (int count = CountEntries; i < count; i++)
		{
			XlsName xlsName = (XlsName)innerList[i];
			NameRecord record = xlsName.Record;
			Ptg[] ptgs = record.Formula;
			// usedNames is owned by the caller, and this call only sets flags for names referenced
			// from these formulas.
			MellaRio.Core.Spreadsheet.FormulaUtil.MarkNameReferences(ptgs, usedNames);
		}
	}

	internal void UpdateFormulaIndexes(int[] indexMap)
	{
		List<INamedRange> innerList = InnerList;
		int i = 0;
		for (int count = CountEntries; i < count; i++)
		{
			XlsName xlsName = (XlsName)innerList[i];
			NameRecord record = xlsName.Record;
			Ptg[] ptgs = record.Formula;
			// Formula is reassigned only when the remap reports a change.
			if (MellaRio.Core.Spreadsheet.FormulaUtil.RemapNameIndexes(ptgs, indexMap))
			{
				record.Formula = ptgs;
			}
		}
	}

	private int CountReferringNames()
	{
		int num = 0;
		using (IEnumerator<INamedRange> enumerator = List.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				INamedRange current = enumerator.Current;
				if (current.RefersToRange != null)
				{
					num++;
				}
			}
		}
		return num;
	}
}
