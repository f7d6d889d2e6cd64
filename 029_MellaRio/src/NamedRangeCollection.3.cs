using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal class NamedRangeCollection : CollectionExtended<INamedRange>, INameRanges
{
	#region INameRanges Members
	private XlsWorkbook m_workbook;
	private XlsWorksheet m_sheet;
	Dictionary<string, INamedRange> m_dictNameIndex = new Dictionary<string, INamedRange>();

	internal NamedRangeCollection(ApplicationImplementation application, object parent)
		: base(application, parent)
	{
		FindParents();
	}

	INamedRange INameRanges.this[string name]
	{
		get {
			INamedRange namedRange;
			m_dictNameIndex.TryGetValue(name, out namedRange );
			return namedRange ;
		}
	}
	#endregion

	#region IParentSheet Members

	IWorksheet INameRanges.ParentWorksheet
	{
		get { return m_sheet; }
	}

	#endregion

	#region Methods

    public void RekeyEntry(INamedRange namedRange, string oldName)
    {
        if (Contains(oldName))
        {
            m_dictNameIndex.Remove(oldName);
            m_dictNameIndex.Add(namedRange.Name, namedRange); 
        }
    }

    /// <summary>
    /// Adds a new named range to the collection.
    /// </summary>
    /// <param name="name">Range name.</param>
    /// <returns>Added range.</returns>
    public INamedRange Add(string name)
    {
        INamedRange nameRange = new XlsName(ReservedHandle, this, name, Count, true);
        Add(nameRange);
        return nameRange;
    }
    /// <summary>
    /// Adds a new named range to the collection.
    /// </summary>
    /// <param name="name">Range name.</param>
    /// <param name="range">Range this named range refers to.</param>
    /// <returns>Added range.</returns>
    public INamedRange Add(string name, IXLSRange range)
    {
        XlsName nameRange = new XlsName(ReservedHandle, this, name, range, Count, true);

        Add(nameRange);
        return nameRange;
    }

    INamedRange INameRanges.Add(INamedRange nameRange)
    {
        return AddToWorkbook(nameRange, true);
    }

    /// <summary>
    /// Adds the specified <see cref="INamedRange"/> object to the collection and to the workbook names.
    /// </summary>
    /// <param name="nameRange">The specified named range object.</param>
    /// <param name="update"><seealso cref="IOptimizedUpdate"/></param>
    /// <returns>Added <see cref="INamedRange"/> object.</returns>
    public INamedRange AddToWorkbook( INamedRange nameRange, bool update) 
    {
        if( nameRange == null )
            throw new ArgumentNullException("nameRange");

        base.Add(nameRange);

        WorkbookNameCollection names = (WorkbookNameCollection)m_workbook.Names;
        names.Add(nameRange, update);

        return nameRange;
    }

    /// <summary>
    /// Removes name range with given name.
    /// </summary>
    /// <param name="name">Range name to remove.</param>
    public void Remove(string name)
    {
        while (m_dictNameIndex.ContainsKey(name))
        {
            INamedRange range;
            m_dictNameIndex.TryGetValue(name, out range);
            
            m_dictNameIndex.Remove(name);
            m_workbook.Names.RemoveAt(range.Index);

            Remove(range);
        }   
    }

    /// <summary>
    /// Removes all name ranges.
    /// </summary>
    public void RemoveAllNames()
    {
        for (int i = Count - 1; i >= 0; i--)
            Remove(this[i].Name);
    }

	/// <summary>
	/// Determines whether name range exists.
	/// </summary>
	/// <param name="name">Range name.</param>
	public bool Contains(string name)
	{
		return m_dictNameIndex.ContainsKey(name);
	}

    public INamedRange GetByName(string name)
    {
        return GetByNameInternal(name);
    }

	/// <summary>
	/// Adds the given <see cref="INamedRange"/> object to the collection.
	/// </summary>
	/// <param name="nameRange">The <see cref="INamedRange"/> object to be added</param>
	public INamedRange AppendNamed(INamedRange nameRange)
	{
		if( nameRange == null )
			throw new ArgumentNullException("nameRange");

		base.Add(nameRange);
		return nameRange;
	}

	/// <summary>
	/// Creates a new named range from the given <see cref="NameRecord3"/> object.
	/// </summary>
	/// <param name="record">The NameRecord3 to create the new NamedRange by</param>
	/// <returns>A new <see cref="XlsName"/> object</returns>
	[CLSCompliant(false)]
	public INamedRange ImportRecord(NameRecord3 record)
	{
		return ImportRecord(record, true);
	}

	/// <summary>
	/// Creates a new named range from the given <see cref="NameRecord3"/> object.
	/// </summary>
	/// <param name="record">The NameRecord3 to create the new NamedRange by</param>
	/// <param name="update">If the <see cref="XlsName"/> object will use optimized update procedures</param>
	/// <returns>A new <see cref="XlsName"/> object</returns>
	[CLSCompliant(false)]
	public INamedRange ImportRecord(NameRecord3 record, bool update)
	{
		if( record == null )
			throw new ArgumentNullException("record");

		XlsName nameRange = new XlsName(ReservedHandle, this, record.NameText, Count);
		nameRange.Assign( record );
		nameRange.ActivateUpdateMode();
		return AddToWorkbook(nameRange, update);
	}

	/// <summary>
	/// Imports the names whose formulae refer to the parent sheet.
	/// </summary>
	/// <param name="ptgs">Name records to import.</param>
	internal void ImportRecords(NameRecord3[] ptgs)
	{
		if( ptgs == null )
			throw new ArgumentNullException("ptgs");

		string initialPrefix = "#" + m_sheet.Name + '!';
		FormulaUtil util = this.m_workbook.FormulaUtil;
		for( int i = 0, len = ptgs.Length; i < len; i++)
		{
			NameRecord3 record = ptgs[i];
			string ptgStrings = util.ParsedExpressionToString(record.Formula, 0, 0, false, false);
			if (ptgStrings.StartsWith(initialPrefix))
				ImportRecord(record);
		}
	}

	/// <summary>
	/// Copy names from specified NamedRangeCollection.
	/// </summary>
	/// <param name="names">Source names.</param>
	/// <param name="oldControl">Sheets control list on Version97to2003.</param>
	/// <param name="newControl">Pairs of old and new name indexes.</param>
	/// <param name="optionsType">Defines how to inderect and copy names</param>
	/// <param name="realPairs">Pairs of old and new sheet references.</param>
	internal void MergeFrom(NamedRangeCollection names, IDictionary oldControl, IDictionary newControl, NamesMergeOptionsType optionsType, Dictionary<int, int> realPairs)
	{
		if (names == null)
			throw new ArgumentNullException("names");

		if (realPairs == null)
			throw new ArgumentNullException("realPairs");

		XlsWorkbook oldBook = names.m_workbook;
		for (int i = 0, len = names.Count; i < len; i++)
		{
			XlsName name = (XlsName)names[i];
			NameRecord3 record = (NameRecord3)name.Record.Clone();
			record.ExternWorkbook = (ushort)(m_sheet.RealIndex + 1);
			RemapSheetReferences(record, oldBook, oldControl, realPairs, m_workbook);
			INamedRange newName=ImportRecord(record);
			newControl.Add(name.Index, newName.Index);
		}
	}


	/// <summary>
	/// Changes the sheet references of the given name record to the new workbook.
	/// </summary>
	/// <param name="record">The given <see cref="NameRecord3"/> object</param>
	/// <param name="oldBook">Old <see cref="XlsWorkbook"/> object.</param>
	/// <param name="oldControl">A list of sheet names on version97to2003.</param>
	/// <param name="realPairs">Pairs of old and new sheet references.</param>
	/// <param name="newBook">The new <see cref="XlsWorkbook"/> object.</param>
	internal static void RemapSheetReferences(
		NameRecord3 record, XlsWorkbook oldBook,
		IDictionary oldControl, Dictionary<int, int> realPairs, XlsWorkbook newBook)
	{
		if (realPairs == null)
			return;

		Ptg[] ptgs = record.Formula;
		if (ptgs == null || ptgs.Length == 0)
			return;

		if (oldBook == null)
			throw new ArgumentException("oldBook");

		if (newBook == null)
			throw new ArgumentNullException("newBook");

		for (int i = 0, len = ptgs.Length; i < len; i++)
		{
            SheetIndexPtg ptg = ptgs[i] as SheetIndexPtg;
			if (ptg == null)
				continue;

			int extRef = ptg.ExternalSheetIndex;
			string sheetName = oldBook.GetSheetNameByReference(extRef);
			if (sheetName != null && oldControl.Contains(sheetName))
				sheetName = (string)oldControl[sheetName];

			if (sheetName != "#REF!")
			{
				extRef = newBook.AddSheetReference(sheetName);
				ptg.SetExternalSheetIndex((ushort)extRef);
			}
			else if (realPairs.ContainsKey(extRef))
			{
				int value = realPairs[extRef];
				ptg.SetExternalSheetIndex((ushort)value);
			}
		}
	}

    public void AssignSheetIndex(int shiftValue)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            XlsName xlsName = (XlsName)InnerList[i];
            xlsName.SetSheetIndex(shiftValue);
        }
    }

    internal XlsName GetOrAddByName(string name)
    {
        if (name == null)
            throw new ArgumentNullException("name");
        if (name.Length == 0)
            throw new ArgumentException("name cannot be empty.");

        XlsName rtgname = GetByNameInternal(name) as XlsName;
        if (rtgname == null)
            rtgname = (XlsName)Add(name);
        return rtgname;
    }

    internal void ConvertToVersion(ExcelVersion version)
    {
        for (int i = 0; i < Count; i++)
        {
            XlsName xlsName = (XlsName)this[i];
            xlsName.ConvertFullRowColumnName(version);
        }
    }

	/// <summary>
	/// Finds the parent <see cref="XlsWorksheet"/> for given <see cref="NamedRangeCollection"/>.
	/// </summary>
    private void FindParents()
    {
        m_sheet = FindParent(typeof(XlsWorksheet)) as XlsWorksheet;
            if (m_sheet == null)
                throw new ArgumentNullException("m_sheet");
            m_workbook = m_sheet.ParentWorkbook;
    }

	#endregion

	#region Overrides


    /// <summary>
    /// Registers the name of an inserted element.
    /// </summary>
    protected override void OnInsertComplete(int index, INamedRange value)
    {
        XlsName xlsName = (XlsName)value;
        string name = xlsName.Name;

        if (m_workbook.Loading)
        {
            if (m_dictNameIndex.ContainsKey(name))
            {
                base.OnInsertComplete(index, value);
                return;
            }
        }
        m_dictNameIndex[name] = value;
        base.OnInsertComplete(index, value);
    }
	#endregion
}
