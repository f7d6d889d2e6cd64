/*
 * Holds a worksheet's named ranges in an indexed list and keeps a name-to-range dictionary beside
 * it. OnInsertComplete fills that dictionary for every insertion. Remove and ReplaceName update it
 * directly. RegisterName and AddFromRecord also pass each name to the parent workbook's name list,
 * while AppendName adds only locally. Names can be rebuilt from DefinedNameRecord2 records, either
 * filtered by their sheet prefix or copied from another collection. When copying, sheet references
 * are remapped into the destination workbook. The constructor needs an XlsWorksheet ancestor and
 * takes the workbook from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio;
using MellaRio.Core.Spreadsheet;

[System.Reflection.DefaultMember("Item")]
internal class NamedRangeCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<INamedRange>, INameRanges
{
	/// <summary>
	/// Lookup by name. It is kept in step with the list by OnInsertComplete, Remove and
	/// ReplaceName.
	/// </summary>
	Dictionary<string, INamedRange> m_hashNames = new Dictionary<string, INamedRange>();

	private XlsWorkbook parentWorkbook;

	private XlsWorksheet parentWorksheet;



	internal NamedRangeCollection(AppHost holderParent, object parent)
		: base(holderParent, parent)
	{
		this.FindParents();
	}

	INamedRange INameRanges.this[string key]
	{
		get
		{
			// Returns null rather than throwing when the key is absent.
			m_hashNames.TryGetValue(key, out INamedRange range);
			return range;
		}
	}

	IWorksheet INameRanges.ParentWorksheet
	{
		get
		{
			return this.parentWorksheet;
		}
	}

	public void ReplaceName(INamedRange name, string oldName)
	{
		// Does nothing unless the old name is present. Dictionary.Add throws if the new name is
		// already used as a key.
		if (Contains(oldName))
		{
			m_hashNames.Remove(oldName);
			m_hashNames.Add(name.Name, name);
		}
	}

	public INamedRange Add(string name)
	{
		// The new name takes the current Count as its index, so it becomes the next position in
		// the list.
		INamedRange range = new XlsName(this.ReservedHandle, this, name, Count, true);
		this.Add(range);
		return range;
	}

	/// <inheritdoc/>
	public INamedRange Add(string name, IXLSRange range)
	{
		XlsName range2 = new XlsName(ReservedHandle, this, name, range, Count, true);
		this.Add(range2);
		return range2;
	}

	INamedRange INameRanges.Add(INamedRange namedRange)
	{
		return this.RegisterName(namedRange, true);
	}

	public INamedRange RegisterName(INamedRange namedRange, bool addNameRecord)
	{
		if (namedRange == null)
		{
			throw new ArgumentNullException("namedRange");
		}
		// Adds locally first. Then, depending on addNameRecord, the workbook's NameRangeCollection
		// may also record the name.
		base.Add(namedRange);
		NameRangeCollection names = (NameRangeCollection)this.parentWorkbook.Names;
		names.AddNameRecord(namedRange, addNameRecord);
		return namedRange;
	}

	public void Remove(string key)
	{
		INamedRange range = null;
		// The key is removed inside the loop, so the loop ends once no entry is left. Each pass
		// also removes the workbook entry at range.Index.
		while (m_hashNames.TryGetValue(key, out range))
		{
			m_hashNames.Remove(key);
			this.parentWorkbook.Names.RemoveAt(range.Index);
			base.Remove(range);
		}
	}

	public void RemoveAllNames()
	{
		// Runs backward so that removals do not shift entries not yet visited.
		for (int i = this.Count - 1; i >= 0; i--)
		{
			this.Remove(this[i].Name);
		}
	}

	public bool Contains(string name)
	{
		return m_hashNames.ContainsKey(name);
	}

	public INamedRange GetByName(string name)
	{
		return this[name];
	}

	/// <summary>
	/// Adds the specified name.
	/// </summary>
	/// <param name="name">The name.</param>
	public INamedRange AppendName(INamedRange name)
	{
		// Unlike RegisterName, this adds the name only to this collection and not to the
		// workbook's name list.
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}

		base.Add(name);
		return name;
	}

	/// <summary>
	/// Adds the specified name.
	/// </summary>
	/// <param name="name">The name.</param>
	[CLSCompliant(false)]
	public INamedRange AddFromRecord(DefinedNameRecord2 name)
	{
		return this.AddFromRecord(name, true);
	}

	/// <summary>
	/// Adds the specified name.
	/// </summary>
	/// <param name="name">The name.</param>
	[CLSCompliant(false)]
	public INamedRange AddFromRecord(DefinedNameRecord2 name, bool addRecordToNames)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}

		// The record is attached and parsed before RegisterName, so the name is ready when it is
		// registered.
		var xlsname= new XlsName((AppHost)(SpreadsheetFactory)ReservedHandle, this, name.GetDefinedName(), Count);
		xlsname.SetNameRecord(name);
		((INameParser)xlsname).ParseName();
		this.RegisterName((INamedRange)xlsname, addRecordToNames);
		return xlsname;
	}

	internal void UpdateNameFormulas(DefinedNameRecord2[] names)
	{
		string sheetName;
		FormulaUtil formulaUtil;
		int i;
		int count;
		DefinedNameRecord2 recordName;
		string formula;

		if (names == null)
		{
			throw new ArgumentNullException("name");
		}

		// Builds a quoted prefix. For a sheet named Data it is 'Data'!, so a formula 'Data'!$A$1
		// matches but Data!$A$1 does not.
		sheetName = string.Concat("'", this.parentWorksheet.Name, "'!");
		formulaUtil = this.parentWorkbook.FormulaUtil;
		for (i = 0, count = names.Length; i < count; i++)
		{
			recordName = names[i];
			formula = formulaUtil.ArrayToFormula(recordName.GetFormulaTokens(), 0, 0, false, false);
			if (formula.StartsWith(sheetName))
			{
				this.AddFromRecord(recordName);
			}
		}
	}

	internal void MergeNames(NamedRangeCollection sourceNames, IDictionary namesMatch, IDictionary ptgMatchs, NamesMergeOptionsType options, Dictionary<int, int> dicRef)
	{
		if (sourceNames == null)
		{
			throw new ArgumentNullException("sourceNames");
		}
		if (dicRef == null)
		{
			throw new ArgumentNullException("dicRef");
		}

		XlsWorkbook sourceBook = sourceNames.parentWorkbook;
		for(int i = 0, count = sourceNames.Count; i < count; i++)
		{
			XlsName name = (XlsName)sourceNames[i];
			// Works on a clone so that the source workbook's record stays unchanged.
			DefinedNameRecord2 record = (DefinedNameRecord2)name.Record.Clone();

			// Stamps the copy with the destination sheet's one-based position, RealIndex + 1.
			record.SetChecksum((ushort)(parentWorksheet.RealIndex + 1));
			RemapNameReferences(record, sourceBook, namesMatch, dicRef, parentWorkbook);
			INamedRange newName = this.AddFromRecord(record);
			// Maps each source name index to its new index for later token remapping.
			ptgMatchs.Add(name.Index, newName.Index);
		}
	}

	internal static void RemapNameReferences(DefinedNameRecord2 record, XlsWorkbook sourceBook, IDictionary namesMatch, Dictionary<int, int> dicRef, XlsWorkbook destBook)
	{
		if (dicRef == null)
		{
			// With no reference map, or no tokens, the record is left as it is.
			return;
		}
		Ptg[] ptgs = record.GetFormulaTokens();
		if (ptgs == null)
		{
			return;
		}
		int count;
		if (ptgs.Length == 0)
		{
			return;
		}
		if (sourceBook == null)
		{
			throw new ArgumentException("sourceBook");
		}
		if (destBook == null)
		{
			throw new ArgumentNullException("destBook");
		}
		for (int i = 0; i < ptgs.Length; i++)
		{
			ExpressionRef refr = ptgs[i] as ExpressionRef;
			if (refr == null)
			{
				continue;
			}
			int index = refr.GetReferenceIndex();
			// References at or above 65535 are not remapped.
			if (index >= 65535)
			{
				continue;
			}
			string sheetName = sourceBook.GetSheetNameByReference(index);
			// Sheet names are first translated through namesMatch, which allows renaming during
			// the merge.
			if (sheetName != null && namesMatch.Contains(sheetName))
			{
				sheetName = (string)namesMatch[sheetName];
			}
			if (sheetName == "")
			{
				if (dicRef.ContainsKey(index))
				{
					count = dicRef[index];
					refr.SetReferenceIndex((ushort)count);
				}
			}
			else
			{
				// Other sheets get a reference index from the destination workbook. It is stored
				// as a ushort.
				count = destBook.AddSheetReference(sheetName);
				refr.SetReferenceIndex((ushort)count);
			}
		}
	}

	/// <summary>
	/// Sets the sheets index.
	/// </summary>
	/// <param name="sheetIndex">Index of the sheet.</param>
	public void SetAllSheetIndexes(int sheetIndex)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			XlsName name = (XlsName)this.InnerList[i];
			name.SetSheetIndex(sheetIndex);
		}
	}

	/// <summary>
	/// Adds the specified name.
	/// </summary>
	/// <param name="name">The name.</param>
	internal XlsName GetOrAddName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}

		if (name.Length == 0)
		{
			throw new ArgumentException();
		}

		// Returns the existing name if there is one. Otherwise it creates the name through
		// Add(string).
		XlsName xlsName = this[name] as XlsName;
		if (xlsName == null)
		{
			xlsName = (XlsName)this.Add(name);
		}

		return xlsName;
	}

	/// <summary>
	/// Converts full row and column name.
	/// </summary>
	/// <param name="version">The version.</param>
	internal void ConvertNameReferences(ExcelVersion version)
	{
		for (int i = 0, count = this.Count; i < count; i++)
		{
			XlsName name = (XlsName)this[i];
			name.ConvertFullRowColumnName(version);
		}
	}

	/// <summary>
	/// Finds the parents.
	/// </summary>
	private void FindParents()
	{
		// Throws if the collection does not sit under a worksheet, so the constructor fails too.
		this.parentWorksheet = this.FindParent(typeof(XlsWorksheet)) as XlsWorksheet;
		if (this.parentWorksheet == null)
		{
			throw new ArgumentNullException("XlsWorksheet can't be null");
		}

		this.parentWorkbook = parentWorksheet.ParentWorkbook;
	}

	protected override void OnInsertComplete(int index, INamedRange range)
	{
		var name = (XlsName)range;
		var key = name.Name;
		// While the workbook is loading, the first range with a given name keeps the dictionary
		// slot. Otherwise a later insert replaces it.
		if (!this.parentWorkbook.Loading || !this.m_hashNames.ContainsKey(key))
		{
			this.m_hashNames[key] = range;
		}
		base.OnInsertComplete(index, range);
	}
}
