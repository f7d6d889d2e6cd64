/*
 * Keeps a worksheet's named ranges in a list plus a name-keyed dictionary, and passes additions on
 * to the parent workbook's name collection. The constructor finds the owning worksheet and
 * workbook first, and other members rely on both. Inserted items reach OnInsertComplete, which
 * registers them in the dictionary. Stored name records become XlsName objects that are parsed,
 * refreshed and appended. MergeFrom clones another collection's records and remaps their external
 * references before adding them.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Collections;
using MellaRio.Core.Spreadsheet.Formulas;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;

internal partial class NameRangeCollection : CollectionExtended<INamedRange>, INameRanges
{
	private XlsWorkbook m_book;
	private XlsWorksheet m_worksheet;
	/// <summary>
	/// Lookup by name for the indexer, Contains and Remove; while the workbook is loading, the
	/// first item with a given name keeps the slot.
	/// </summary>
	private Dictionary<string, INamedRange> m_names = new Dictionary<string, INamedRange>();

	internal NameRangeCollection(IApplicationContext application, object parent) : base(application, parent)
	{
		SetParents();
	}

	INamedRange INameRanges.this[string name]
	{
		get
		{
			INamedRange namedRange;
			// TryGetValue leaves the value null on a miss, so the indexer returns null instead of
			// throwing.
			m_names.TryGetValue(name, out namedRange);
			return namedRange;
		}
	}

	IWorksheet INameRanges.ParentWorksheet
	{
		get
		{
			return m_worksheet;
		}
	}

	public void RebindName(INamedRange namedRange, string oldName)
	{
		// Acts only if the old key is registered; namedRange.Name must already hold the new name,
		// and Dictionary.Add throws if that name is taken.
		if (Contains(oldName))
		{
			m_names.Remove(oldName);
			m_names.Add(namedRange.Name, namedRange);
		}
	}

	public INamedRange Add(string name)
	{
		// Count is passed as the new name's index, which is the list position the item gets when
		// it is appended.
		INamedRange namedRange = new XlsName(ReservedHandle, this, name, Count, true);
		AddNamedRange(namedRange);
		return namedRange;
	}

	public INamedRange Add(string name, IXLSRange range)
	{
		XlsName namedRange = new XlsName(ReservedHandle, this, name, range, Count, true);
		AddNamedRange(namedRange);
		return namedRange;
	}

	INamedRange INameRanges.Add(INamedRange namedRange)
	{
		return AppendNamedRange(namedRange, true);
	}

	public INamedRange AppendNamedRange(INamedRange namedRange, bool option)
	{
		if (namedRange == null)
			throw new ArgumentNullException(Resources.MustXlsNameType);
		
		// The item goes into this list before the workbook collection, and the cast requires the
		// workbook's Names to be a NameRangeCollection2.
		base.Add(namedRange);
		
		NameRangeCollection2 workbookNames = (NameRangeCollection2)m_book.Names;
		workbookNames.AppendName(namedRange, option);

		return namedRange;
	}

	/// <summary>
	/// Remove name from collection.
	/// </summary>
	/// <param name="name">Name.</param>
	public void Remove(string name)
	{
		INamedRange range;
		if (m_names.TryGetValue(name, out range))
		{
			m_names.Remove(name);
			// The workbook entry is removed by the range's own Index.
			m_book.Names.RemoveAt(range.Index);

			base.Remove(range);
		}
	}

	/// <summary>
	/// Remove all names.
	/// </summary>
	public void RemoveAllNames()
	{
		// Walks backwards because each Remove shrinks the list; going through Remove keeps the
		// dictionary and the workbook in step.
		for (int i = Count - 1; i >= 0; i--)
		{
			Remove(this[i].Name);
		}
	}

	/// <summary>
	/// Test whether name exists.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <returns>True if name already exists in collection.</returns>
	public bool Contains(string name)
	{
		return m_names.ContainsKey(name);
	}

	public INamedRange GetByName(string name)
	{
		return FindName(name);
	}

	public INamedRange InsertName(INamedRange namedRange)
	{
		if (namedRange == null)
			throw new ArgumentNullException(Resources.MustXlsNameType);
		// Unlike AppendNamedRange, this adds only to the local list and not to the workbook's
		// names.
		base.Add(namedRange);
		return namedRange;
	}

	[CLSCompliant(false)]
	public INamedRange AddRecord(NameRecord record)
	{
		return AddRecordWithOptions(record, true);
	}
	[CLSCompliant(false)]
	public INamedRange AddRecordWithOptions(NameRecord record, bool option)
	{
		if (record == null)
			throw new ArgumentNullException(Resources.MustXlsNameType);
		// The current Count becomes the index; the record is parsed and the name refreshed before
		// it is appended, so the appended name already holds the record's data.
		XlsName namedRange = new XlsName(ReservedHandle, this, record.Name, Count);
		namedRange.Parse(record);
		((IDisposeHandle)namedRange).Refresh();
		AppendNamedRange(namedRange, option);
		return namedRange;
	}

	internal void AddRecords(NameRecord[] records)
	{
		if (records == null)
			throw new ArgumentNullException("entry");
		// Only records whose formula text starts with this sheet's name in double quotes are
		// added; for a sheet called Sheet1 the prefix is "Sheet1" including the quotes.
		string sheetPrefix = "\"" + m_worksheet.Name + "\"";
		FormulaUtil formulaUtil = m_book.FormulaUtil;
		for (int i = 0, len = records.Length; i < len; i++)
		{
			NameRecord record = records[i];
			string formula = formulaUtil.ToFormulaString(record.Formula, 0, 0, false, false);
			if (!formula.StartsWith(sheetPrefix))
				continue;
			AddRecord(record);
		}
	}

	internal void MergeFrom(NameRangeCollection source, IDictionary sheetNames, IDictionary nameIndexMap, NamesMergeOptionsType options, Dictionary<int, int> nameIndexes)
	{
		if (source == null)
			throw new ArgumentNullException("source");
		if (nameIndexes == null)
			throw new ArgumentNullException("nameIndexes");
		XlsWorkbook sourceBook = source.m_book;
		for (int i = 0, len = source.Count; i < len; i++)
		{
			XlsName sourceName = (XlsName)source[i];
			NameRecord entry = (NameRecord)sourceName.Record.Clone();
			// The cloned record gets the destination sheet's RealIndex plus one, so RealIndex 2
			// stores 3.
			entry.DataLength = (ushort)(m_worksheet.RealIndex + 1);
			RemapSheetReferences(entry, sourceBook, sheetNames, nameIndexes, m_book);
			XlsName newName = (XlsName)this.AddRecord(entry);

			// Maps each source name index to the index of the copy created here.
			nameIndexMap.Add(sourceName.Index, newName.Index);
		}
	}

	internal static void RemapSheetReferences(NameRecord record, XlsWorkbook sourceBook, IDictionary sheetNames, Dictionary<int, int> nameIndexes, XlsWorkbook destinationBook)
	{
		// With no index map, the formula is left unchanged.
		if (nameIndexes == null)
			return;

		Ptg[] tokens = record.Formula;
		if (tokens == null || tokens.Length == 0)
			return;

		if (sourceBook == null)
			throw new ArgumentException("sourceBook");
		if (destinationBook == null)
			throw new ArgumentNullException("destinationBook");

		for (int i = 0, len = tokens.Length; i < len; i++)
		{
			ExternalReferencePtg token = tokens[i] as ExternalReferencePtg;
			if (token == null)
				continue;

			int reference = token.Identifier();
			// Identifiers of 65535 or above are skipped.
			if (reference >= UInt16.MaxValue)
				continue;

			string sheetName = sourceBook.GetSheetNameByReference(reference);

			// Renames the sheet if the caller's map has an entry for it.
			if (sheetName != null && sheetNames.Contains(sheetName))
			{
				sheetName = (string)sheetNames[sheetName];
			}

			// An empty sheet name is remapped through nameIndexes, and left as is when no mapping
			// exists; other names get a sheet reference in the destination workbook.
			if (sheetName == String.Empty)
			{
				if (!nameIndexes.ContainsKey(reference))
					continue;

				int newIndex = nameIndexes[reference];
				token.SetIdentifier((ushort)newIndex);
			}
			else
			{
				int sheetReference = destinationBook.AddSheetReference(sheetName);
				token.SetIdentifier((ushort)sheetReference);
			}
		}
	}

	public void SetAllSheetIndexes(int sheetIndex)
	{
		// Applies the same sheet index to every name in the collection.
		for (int i = Count - 1; i >= 0; i--)
		{
			XlsName n = (XlsName)InnerList[i];
			n.SetSheetIndex(sheetIndex);
		}
	}


	internal XlsName GetOrAddName(string name)
	{
		XlsName namedRange;

		if (name == null)
			throw new ArgumentNullException("name");

		if (name.Length == 0)
			throw new ArgumentException("name");

		// Returns an existing name if found, otherwise creates one through Add.
		namedRange = GetByName(name) as XlsName;
		
		if (null == namedRange)
			namedRange = (XlsName)Add(name);

		return namedRange;
	}

	internal void ConvertRowColumnNames(ExcelVersion version)
	{
		for (int i = 0, count = Count; i < count; i++)
		{
			XlsName n = (XlsName)this[i];
			n.ConvertFullRowColumnName(version);
		}
	}

	private void SetParents()
	{
		// Throws unless an XlsWorksheet is among the parents; the workbook is then taken from that
		// worksheet.
		m_worksheet = FindParent(typeof(XlsWorksheet)) as XlsWorksheet;
		if (m_worksheet == null)
			throw new ArgumentNullException(Resources.InvalidParentWorkbook);
		m_book = m_worksheet.ParentWorkbook;
	}

	protected override void OnInsertComplete(int index, INamedRange value)
	{
		XlsName namedRange = (XlsName)value;
		string name = namedRange.Name;

		// Outside loading, a later item with the same name replaces the earlier dictionary entry.
		if (!m_book.Loading || !m_names.ContainsKey(name))
		{
			m_names[name] = value;
		}
		base.OnInsertComplete(index, value);
	}
}
