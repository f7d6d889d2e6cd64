/*
 * Caches lookup state taken from one workbook. Attach pulls the sheet context, settings, timestamp
 * bounds and each sheet's first and last bounds, and does nothing when the same workbook is
 * attached again. InitializeRootKey runs inside Attach, after Pages is set. It looks for the last
 * self-reference name and records its address in RootKey and PageMap.
 */
using System;
using System.Collections;

internal class PageTable
{
	public Workbook2 CurrentSource;

	public WorkbookContext Pages;

	public CellAddress RootKey;

	public int PageCount;

	public bool IsWritable;

	public bool IsReserved;

	public FormatContext Schema;

	public FormatOptions Journal;

	public bool UseUtc;

	public double MaxTimestamp;

	public DateTime MinTimestamp;

	public BuiltinFormat Flags = (BuiltinFormat)255;

	public Hashtable TypeMap;

	public Hashtable ColumnMap;

	public Hashtable RowMap;

	public int[] StartOffsets;

	public int[] EndOffsets;

	public Hashtable ValueMap;

	public Hashtable IndexMap;

	public Hashtable LinkMap;

	public Hashtable ScanMap;

	public Hashtable PageMap;

	public ArrayList Entries = new ArrayList();

	public int RowTotal;

	public int SavedTotal;

	public CircularBuffer Pool = new CircularBuffer(200);

	public void Attach(Workbook2 workbook)
	{
		// A reference check, not equality, so only the very same workbook object skips the reload.
		if (object.ReferenceEquals(workbook, CurrentSource))
		{
			return;
		}
		CurrentSource = workbook;
		Pages = workbook.Sheets();
		WorkbookOptions2 options = workbook.Document();
		PageCount = Pages.GetPageCount();
		InitializeRootKey();
		IsWritable = !workbook.IsPendingState();
		Schema = options.Settings();
		UseUtc = options.IsReadOnly();
		// Both timestamp bounds depend on UseUtc, so they must be computed after it is assigned.
		MinTimestamp = FormatDetector.ToDateTimeValue(0d, UseUtc);
		MaxTimestamp = FormatDetector.ToSerialDate(DateTime.MaxValue, UseUtc);
		EndOffsets = new int[Pages.Count];
		StartOffsets = new int[Pages.Count];
		// StartOffsets and EndOffsets are indexed by sheet position and sized to Pages.Count.
		for (int i = 0; i < Pages.Count; i++)
		{
			StartOffsets[i] = Pages.GetSheet(i).Bounds().First();
			EndOffsets[i] = Pages.GetSheet(i).Bounds().Last();
		}
		RowTotal = options.BufferSize();
		SavedTotal = RowTotal;
	}

	private void InitializeRootKey()
	{
		NameCollection names = Pages.Names();
		// Scans from the last name down, so when several names are self-references the highest
		// index wins; with none, RootKey and PageMap are cleared.
		int index = names.Count - 1;
		while (true)
		{
			if (index <= -1)
			{
				RootKey = default(CellAddress);
				PageMap = null;
				return;
			}
			if (names.GetEntry(index).Kind() == RecordKind2.SelfReference)
			{
				break;
			}
			index--;
		}
		PointList references = Pages.References();
		// A negative position makes the key be built directly from the index and the 65534 pair.
		int position = references.FindOrAddAt(index, 65534, 65534);
		if (position <= -1)
		{
			RootKey = new CellAddress((ushort)index, 65534, 65534);
		}
		else
		{
			RootKey = references.GetAddress(position);
		}
		PageMap = new Hashtable();
		// The high 32 bits hold the name index and the low 32 bits hold 0xFFFE twice, the 65534
		// pair; for index 3 the key is 0x3FFFEFFFE.
		PageMap.Add(((long)index << 32) | 0xFFFEFFFEL, RootKey);
	}
}
