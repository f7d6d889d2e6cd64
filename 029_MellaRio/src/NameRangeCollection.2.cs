/*
 * Keeps the workbook-level collection of XlsName objects as an ordered list plus a dictionary that
 * finds global names by string. Names come in through the Add overloads, parsed Name records or
 * CopyName, and OnInsertComplete decides which of them the dictionary indexes. Edits raise a
 * pending-recalc flag, which is frozen while the workbook loads. Serialize calls RebuildNames
 * first, which regroups same-named variants across sheets, hands the workbook an old-to-new index
 * map and renumbers every name. Row and column shifts rewrite the formula tokens of each name's
 * record in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class NameRangeCollection : CollectionExtended<INamedRange>, INameRanges, ICloneParent
{
	/// <summary>
	/// Found among the ancestors in the constructor, and every method uses it without a null check,
	/// so construction throws when no XlsWorkbook parent exists.
	/// </summary>
	private XlsWorkbook _workbook;

	/// <summary>
	/// RebuildNames does work only while this is true; SetPendingRecalc never changes it during
	/// workbook loading.
	/// </summary>
	private bool _pendingRecalc;

	/// <summary>
	/// Holds global names only, because OnInsertComplete skips local, built-in and extern names;
	/// such names are invisible to the string indexer, Contains and Remove, yet GetByName still
	/// finds them by scanning the list.
	/// </summary>
	private Dictionary<string, INamedRange> _namesByName = new Dictionary<string, INamedRange>();

	public new INamedRange this[int index]
	{
		get
		{
			if (index < 0 || index >= List.Count)
			{
				throw new ArgumentOutOfRangeException(string.Format("index = {0}, totalCount = {1}", index, List.Count));
			}
			return List[index];
		}
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	INamedRange INameRanges.this[string name]
	{
		get
		{
			_namesByName.TryGetValue(name, out var value);
			return value;
		}
	}

	IWorksheet INameRanges.ParentWorksheet => null;

	/// <summary>
	/// Counts only names whose RefersToRange is non-null, so this can be smaller than ListCount.
	/// </summary>
	int INameRanges.Count => CountReferencedRanges();

	internal NameRangeCollection(AppHost application, object parent)
		: base(application, parent)
	{
		FindParents();
	}

	public int ListCount()
	{
		return List.Count;
	}

	/// <summary>
	/// Linear scan over every entry, including names the dictionary leaves out, returning the first
	/// exact, case-sensitive match.
	/// </summary>
	public INamedRange GetByName(string name)
	{
		int i = 0;
		int count = List.Count;
		for (; i < count; i++)
		{
			if (List[i].Name == name)
			{
				return List[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps the dictionary in step after the base list is cleared.
	/// </summary>
	protected override void OnClearComplete()
	{
		_namesByName.Clear();
	}

	public INamedRange Add(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(Errors.INVALIDARGUMENTEXCEPTION);
		}
		// The current count is the position the new name takes once appended.
		XlsName xlsName = new XlsName(ReservedHandle, _workbook, name, List.Count);
		AddNamedRange(xlsName);
		return xlsName;
	}

	public INamedRange Add(string name, IXLSRange range)
	{
		if (name == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (range == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(Errors.INVALIDARGUMENTEXCEPTION);
		}
		XlsName xlsName = new XlsName(ReservedHandle, this, name, range, List.Count, true);
		AddNamedRange(xlsName);
		return xlsName;
	}

	INamedRange INameRanges.Add(INamedRange namedRange)
	{
		XlsName xlsName = namedRange as XlsName;
		bool isExternName = xlsName.IsExternName;
		// The duplicate check is skipped while loading, so repeated names read from a file are
		// accepted; afterwards it applies only to global, non-extern names.
		if (!_workbook.Loading)
		{
			if (!isExternName && !xlsName.IsLocal && _namesByName.ContainsKey(namedRange.Name))
			{
				throw new ArgumentException(string.Format(Errors.ITEM_WITH_SUCH_NAME_ALREADY_EXIST, "NameRange"));
			}
		}
		AddName(namedRange);
		SetPendingRecalc(true);
		return namedRange;
	}

	public void Remove(string name)
	{
		INamedRange value = null;
		// Unknown names, and names the dictionary does not index, are silently ignored.
		if (_namesByName.TryGetValue(name, out value))
		{
			RemoveNameAt(value.Index);
		}
	}

	public void ReindexRanges(int[] indexes)
	{
		List<int> list = new List<int>(indexes);
		// Positions are removed from highest to lowest so each removal leaves the lower positions
		// still pointing at the same names.
		list.Sort();
		int count = List.Count;
		int num = list.Count - 1;
		if (num >= 0)
		{
			int num2 = list[num];
			while (true)
			{
				// A negative position throws, as does one at or past the count taken before any
				// removal.
				if (num2 >= 0)
				{
					if (num2 >= count)
					{
						throw new ArgumentOutOfRangeException(Errors.WRONG_INDEX);
					}
					INamedRange namedRange = List[num2];
					_namesByName.Remove(namedRange.Name);
					RemoveAt(num2);
					SetPendingRecalc(true);
					num--;
					if (num < 0)
					{
						break;
					}
					num2 = list[num];
					continue;
				}
				throw new ArgumentOutOfRangeException(Errors.WRONG_INDEX);
			}
		}
		// Names before the smallest removed position keep their index. For example, removing {1,3}
		// from five names leaves old indexes 2 and 4 at positions 1 and 2, giving the map {2:1,
		// 4:2}.
		int num3 = list[0];
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		int num4 = ListCount();
		while (num3 < num4)
		{
			XlsName xlsName = (XlsName)List[num3];
			dictionary.Add(xlsName.Index, num3);
			xlsName.SetIndex(num3);
			num3++;
		}
		_workbook.UpdateNamedRangeIndexes(dictionary);
	}

	public bool Contains(string name)
	{
		return _namesByName.ContainsKey(name);
	}

	public void DefineHiddenName(int index, int count, string sheetName)
	{
		// Performs a row-deletion shift of count rows on the named sheet.
		ShiftNames(sheetName, index, isInsert: false, isRow: true, count);
	}

	public void InsertRow(int index, string sheetName)
	{
		ShiftNames(sheetName, index, isInsert: true, isRow: true, 1);
	}

	public void InsertRows(int index, string sheetName, int count)
	{
		ShiftNames(sheetName, index, isInsert: true, isRow: true, count);
	}

	public void RemoveColumns(int index, int count, string sheetName)
	{
		ShiftNames(sheetName, index, isInsert: false, isRow: false, count);
	}

	public void DefineSheetName(int index, string sheetName)
	{
		DefineSheetNameAt(index, sheetName, 1);
	}

	/// <summary>
	/// Performs a column-insertion shift of count columns.
	/// </summary>
	public void DefineSheetNameAt(int index, string sheetName, int count)
	{
		ShiftNames(sheetName, index, isInsert: true, isRow: false, count);
	}

	internal INamedRange AddFromRecord(DefinedNameRecord2 record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		// The name is appended before Parse so its Index already matches its list position while
		// the record is read.
		XlsName xlsName = new XlsName(ReservedHandle, this, record.GetDefinedName(), List.Count);
		AddNamedRange(xlsName);
		xlsName.Parse(record);
		return xlsName;
	}

	internal void AddFromRecords(DefinedNameRecord2[] records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		int i = 0;
		int num = records.Length;
		while (i < num)
		{
			AddFromRecord(records[i]);
			i++;
		}
	}

	public void Serialize(RecordArrayList records)
	{
		// An empty collection returns before records is checked for null.
		if (ListCount() == 0)
		{
			return;
		}
		if (records == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		// Rebuilding first makes names go out in their sorted order with current indexes.
		RebuildNames();
		int i = 0;
		int num = ListCount();
		while (i < num)
		{
			((XlsName)InnerList[i]).Serialize(records);
			i++;
		}
	}

	public void AddName(INamedRange namedRange)
	{
		AddName(namedRange, addThroughBase: true);
	}

	public void AddName(INamedRange namedRange, bool addThroughBase)
	{
		((XlsName)namedRange).SetIndex(ListCount());
		if (addThroughBase)
		{
			base.Add(namedRange);
		}
		else
		{
			// Appends straight to InnerList instead of going through base.Add.
			InnerList.Add(namedRange);
		}
		SetPendingRecalc(true);
	}

	internal void RebuildNames()
	{
		if (!_pendingRecalc)
		{
			return;
		}
		// The order is fixed: sort the list, pass the old-to-new map to the workbook, renumber to
		// list positions, then clear the flag.
		SortedList<string, object> sheetNames = GetSheetNames();
		int[] array = SortNames(sheetNames);
		UpdateWorkbookIndexes(array);
		ResetIndexes();
		SetPendingRecalc(false);
	}

	private SortedList<string, object> GetSheetNames()
	{
		IWorksheets worksheets = _workbook.Worksheets;
		int count = worksheets.Count;
		// A SortedList keeps sheet names in key order; its Add throws on a duplicate key.
		SortedList<string, object> sortedList = new SortedList<string, object>(count);
		for (int i = 0; i < count; i++)
		{
			sortedList.Add(worksheets[i].Name, null);
		}
		return sortedList;
	}

	/// <summary>
	/// Walks the names in their old order; for each name not yet placed it gathers that name's
	/// same-named variants, ordered by key, and writes them one after another into InnerList. The
	/// returned array maps each old Index to its new position.
	/// </summary>
	private int[] SortNames(SortedList<string, object> sheetNames)
	{
		if (sheetNames == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		int count = ListCount();
		List<INamedRange> list = new List<INamedRange>(InnerList);
		int[] array = new int[count];
		int num = 0;
		bool[] array2 = new bool[count];
		int count2 = sheetNames.Count;
		string text = sheetNames.Keys[count2 - 1];
		// Appending "zz" to the last sheet name in key order makes a key that sorts after every
		// sheet name, so the global variant of a name lands after the sheet-scoped ones.
		string globalKey = text + "zz";
		for (int i = 0; i < count; i++)
		{
			if (array2[i])
			{
				continue;
			}
			XlsName xlsName = (XlsName)list[i];
			SortedList<string, XlsName> sortedList = GetNameVariants(xlsName, globalKey);
			int count3 = sortedList.Count;
			IList<XlsName> values = sortedList.Values;
			for (int j = 0; j < count3; j++)
			{
				XlsName xlsName2 = values[j];
				// Variants can come from other collections, so the write position may pass the
				// current length, and the list then grows.
				if (num >= InnerList.Count)
				{
					InnerList.Add(xlsName2);
				}
				else
				{
					InnerList[num] = xlsName2;
				}
				int index = xlsName2.Index;
				// An index that is already mapped is written, but num does not advance, so the
				// next variant overwrites that slot.
				if (array2[index])
				{
					continue;
				}
				array[index] = num;
				array2[index] = true;
				num++;
			}
		}
		return array;
	}

	private SortedList<string, XlsName> GetNameVariants(XlsName namedRange, string key)
	{
		if (namedRange == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		SortedList<string, XlsName> sortedList = new SortedList<string, XlsName>();
		string name = namedRange.Name;
		IWorksheets worksheets = _workbook.Worksheets;
		// A non-zero value marks a sheet-scoped name; CopyName stores the sheet index plus one
		// here.
		int sheetIndex = namedRange.Record.GetChecksum();
		IWorksheet worksheet = namedRange.Worksheet;
		int i = 0;
		int count = worksheets.Count;
		for (; i < count; i++)
		{
			IWorksheet worksheet2 = worksheets[i];
			// The name's own sheet is skipped because the name itself is added last.
			if (worksheet2 == worksheet)
			{
				continue;
			}
			AddNameVariant(sortedList, (worksheet2 as XlsWorksheet).Names, name, worksheet2.Name);
		}
		// For a sheet-scoped name, the workbook's global variant takes the global key and the name
		// itself is keyed by its sheet's name; a global name keeps the global key.
		if (sheetIndex != 0)
		{
			AddNameVariant(sortedList, _workbook.Names, name, key);
			key = worksheet.Name;
		}
		sortedList.Add(key, namedRange);
		return sortedList;
	}

	private void AddNameVariant(SortedList<string, XlsName> variants, INameRanges names, string name, string key)
	{
		if (variants == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (names == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (name == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (name.Length == 0)
		{
			throw new ArgumentException(Errors.INVALIDARGUMENTEXCEPTION);
		}
		// Lookup goes through the string indexer, so only names that collection's dictionary holds
		// can become variants; a miss adds nothing.
		XlsName xlsName = (XlsName)names[name];
		if (xlsName == null)
		{
			return;
		}
		variants.Add(key, xlsName);
	}

	private void UpdateWorkbookIndexes(int[] indexes)
	{
		if (indexes == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		_workbook.UpdateNamedRangeIndexes(indexes);
	}

	private void ResetIndexes()
	{
		int i = 0;
		// After rebuilding, every name's Index equals its position in InnerList.
		for (int count = ListCount(); i < count; i++)
		{
			((XlsName)InnerList[i]).SetIndex(i, false);
		}
	}

	public int AddNameRecord(string name)
	{
		// Builds a fresh Name record from the factory, sets three flags and the name, and returns
		// the index assigned when it is appended.
		DefinedNameRecord2 record = (DefinedNameRecord2)RecordFactory2.ltt(TBIFFRecord.Name);
		record.SetFlagFour(true);
		record.SetFlagTwo(true);
		record.SetFlagThree(true);
		record.SetDefinedName(name);
		return AddFromRecord(record).Index;
	}

	public INamedRange CopyName(INamedRange namedRange, IWorksheet worksheet, Dictionary<int, int> sheetIndexes, IDictionary nameIndexes)
	{
		if (namedRange == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		string name = namedRange.Name;
		INamedRange result = null;
		// Reference remapping runs on a clone, so the source name's record is left unchanged.
		_workbook.AddSheetReference(worksheet);
		XlsName xlsName = (XlsName)namedRange;
		DefinedNameRecord2 record = xlsName.Record.Clone() as DefinedNameRecord2;
		XlsWorkbook sourceWorkbook = xlsName.Workbook;
		NamedRangeCollection.RemapNameReferences(record, sourceWorkbook, nameIndexes, sheetIndexes, _workbook);
		// If a global name with this name already exists here, the copy becomes local to the
		// target sheet, with 0 left for global scope; a sheet at Index 2 stores 3.
		if (Contains(name))
		{
			record.SetChecksum((ushort)(worksheet.Index + 1));
			NamedRangeCollection sheetNames = (NamedRangeCollection)((XlsWorksheet)worksheet).Names;
			result = sheetNames.AddFromRecord(record, false);
		}
		else
		{
			result = AddFromRecord(record);
		}
		return result;
	}

	/// <summary>
	/// Sets the Identifier of every ExternalReferencePtg in the record's formula tokens to index; a
	/// null record throws.
	/// </summary>
	private void SetReferenceIndex(DefinedNameRecord2 record, int index)
	{
		if (record != null)
		{
			Ptg[] array = record.GetFormulaTokens();
			int i = 0;
			for (int num = array.Length; i < num; i++)
			{
				Ptg ptg = array[i];
				ExternalReferencePtg expressionRef = ptg as ExternalReferencePtg;
				if (expressionRef != null)
				{
					expressionRef.Identifier = (ushort)index;
				}
			}
			return;
		}
		throw new ArgumentNullException(Errors.ARGUMENTNULL);
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		NameRangeCollection clone = (NameRangeCollection)base.Clone(parent);
		// Copying the flag means the clone rebuilds on serialization whenever the original would
		// have.
		clone._pendingRecalc = _pendingRecalc;
		return clone;
	}

	protected override void OnInsertComplete(int index, INamedRange value)
	{
		XlsName xlsName = (XlsName)value;
		base.OnInsertComplete(index, value);
		if (!xlsName.IsLocal && !xlsName.IsBuiltIn && !xlsName.IsExternName)
		{
			// The indexer assignment lets a later global name with the same text replace the
			// earlier entry instead of throwing.
			_namesByName[xlsName.Name] = xlsName;
		}
	}

	public bool PendingRecalc()
	{
		return _pendingRecalc;
	}

	public void SetPendingRecalc(bool value)
	{
		if (!_workbook.Loading)
		{
			_pendingRecalc = value;
		}
	}

	private void FindParents()
	{
		_workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (_workbook == null)
		{
			throw new ArgumentNullException(Errors.PARENT_NOT_FOUND);
		}
	}

	/// <summary>
	/// The index is 1-based and checked against the sheet's row or column limit before being made
	/// 0-based; for example, InsertRow(5, "Sheet1") shifts from row index 4 by 1. A zero count
	/// returns after validation without setting the flag.
	/// </summary>
	private void ShiftNames(string sheetName, int index, bool isInsert, bool isRow, int count)
	{
		int max = isRow ? _workbook.MaxRowCount : _workbook.MaxColumnCount;
		if (index < 1)
		{
			throw new ArgumentOutOfRangeException(Errors.WRONG_COLUMN_INDEX);
		}
		if (index > max)
		{
			throw new ArgumentOutOfRangeException(Errors.WRONG_COLUMN_INDEX);
		}
		if (sheetName == null)
		{
			throw new ArgumentNullException(Errors.ARGUMENTNULL);
		}
		if (sheetName.Length == 0)
		{
			throw new ArgumentException(Errors.INVALIDARGUMENTEXCEPTION);
		}
		List<INamedRange> innerList = InnerList;
		int listCount = innerList.Count;
		if (count == 0)
		{
			return;
		}
		SetPendingRecalc(true);
		index--;
		for (int j = 0; j < listCount; j++)
		{
			XlsName xlsName = (XlsName)innerList[j];
			NameRecord record = xlsName.Record;
			Ptg[] array = record.Formula;
			if (array == null)
			{
				continue;
			}
			for (int i = 0; i < array.Length; i++)
			{
				FormulaHolder holder = array[i] as FormulaHolder;
				if (holder == null)
				{
					continue;
				}
				ExternalReferencePtg expressionRef = holder as ExternalReferencePtg;
				// Tokens that point into an external workbook are left untouched.
				if (expressionRef != null && _workbook.IsExternalReference(expressionRef.Identifier))
				{
					continue;
				}
				Ptg ptg = ShiftToken(holder, sheetName, index, isInsert, isRow, count, xlsName.Worksheet);
				// A null result means the shifted range no longer exists, so the token is replaced
				// by the one the holder creates without bounds.
				if (ptg == null)
				{
					ptg = holder.CreatePtg();
				}
				array[i] = ptg;
			}
			// The modified array is assigned back so the record takes the rewritten tokens.
			record.Formula = array;
		}
	}

	private Ptg ShiftToken(FormulaHolder token, string sheetName, int index, bool isInsert, bool isRow, int count, IWorksheet worksheet)
	{
		if (token != null)
		{
			MergeCellsRecord.CellRange2 shifted = null;
			Ptg ptg = (Ptg)token;
			IXLSRange range = ((IRangeProvider)token).GetRange(_workbook, worksheet);
			// Tokens whose range cannot be resolved, or that refer to a different sheet, are
			// returned unchanged.
			if (range == null || range.Worksheet.Name != sheetName)
			{
				return ptg;
			}
			Rectangle rectangle = token.GetBounds();
			// The bounds are converted to a top, bottom, left, right cell range, which is shifted
			// by rows or by columns according to isRow.
			MergeCellsRecord.CellRange2 source = new MergeCellsRecord.CellRange2(rectangle.Top, rectangle.Bottom, rectangle.Left, rectangle.Right);
			shifted = (isRow ? RangeShifter.lni(source, index, isInsert, count, _workbook) : RangeShifter.lne(source, index, isInsert, count, _workbook));
			if (shifted != null)
			{
				return token.CreatePtg(shifted.ToRectangle());
			}
			return null;
		}
		throw new ArgumentNullException(Errors.ARGUMENTNULL);
	}

	internal void ProcessFormulas(bool[] flags)
	{
		List<INamedRange> innerList = InnerList;
		int i = 0;
		int num = ListCount();
		while (i < num)
		{
			NameRecord record = ((XlsName)innerList[i]).Record;
			Ptg[] array = record.Formula;
			// Every name's formula array is passed with the same flags; nothing is assigned back
			// to the record here.
			FormulaUtil.baxs(array, flags);
			i++;
		}
	}

	internal void UpdateFormulas(int[] indexes)
	{
		List<INamedRange> innerList = InnerList;
		int i = 0;
		for (int count = ListCount(); i < count; i++)
		{
			NameRecord record = ((XlsName)innerList[i]).Record;
			Ptg[] array = record.Formula;
			// The array is written back to the record only when the helper reports a change.
			if (FormulaUtil.baxs(array, indexes))
			{
				record.Formula = array;
			}
		}
	}

	private int CountReferencedRanges()
	{
		int num = 0;
		foreach (INamedRange item in List)
		{
			if (item.RefersToRange != null)
			{
				num++;
			}
		}
		return num;
	}
}
