/*
 * Holds the context for evaluating one formula cell: the current sheet, row, column and mode
 * flags, plus a PageTable that carries caches and a stack of cells still being evaluated. The
 * constructors attach that table to a workbook, and optionally to a worksheet, before any lookup
 * runs. After that, name factories, quoted names, regex patterns, cell addresses and region
 * entries are cached in hashtables inside the table, each created the first time it is needed.
 * Formula text is encoded for the current cell and parsed into a token, and any failure becomes
 * the error token. A bounded frame stack and a pool of range results (FindCell, Register, Promote)
 * support evaluation across cells.
 */
using System;
using System.Text;
using System.Collections;

internal class FormulaEvaluationCell
{
	#region Fields

	public ChartAxisKind Mode;

	public ToggleState Context;

	public bool IsActive = true;

	public Worksheet2 Range;

	public object Tag;

	public int Row;

	public short Column;

	public int Depth;

	public short SpanIndex;

	public int Index = -1;

	public CellAddress Address;

	public bool IsDirty;

	public bool IsEnabled = true;

	/// <summary>
	/// Every cache, the frame stack and the frame limit live here, so all helpers below read and
	/// write this one table.
	/// </summary>
	private PageTable state = new PageTable();

	/// <summary>
	/// One shared exception instance, thrown by PushFrame when the stack grows past SavedTotal and
	/// caught by UnwindFrames.
	/// </summary>
	private static readonly RecordParseException frameLimitError;

	#endregion

	#region Constructors

	static FormulaEvaluationCell()
	{
		frameLimitError = new RecordParseException();
	}

	public FormulaEvaluationCell(Workbook2 workbook)
	{
		Initialize(workbook);
	}

	public FormulaEvaluationCell(Worksheet2 worksheet)
	{
		Initialize(worksheet);
	}

	/// <summary>
	/// Flags are set after Initialize, so the attach step cannot overwrite them; the index map is
	/// built only for the four special formats.
	/// </summary>
	public FormulaEvaluationCell(Workbook2 workbook, BuiltinFormat format)
	{
		Initialize(workbook);
		state.Flags = format;
		if (IsSpecialFormat)
		{
			BuildIndexMap();
		}
	}

	/// <summary>
	/// Copies each field of other, including its state table.
	/// </summary>
	public FormulaEvaluationCell(FormulaEvaluationCell other)
	{
		Mode = other.Mode;
		Context = other.Context;
		IsActive = other.IsActive;
		Range = other.Range;
		Tag = other.Tag;
		Row = other.Row;
		Column = other.Column;
		Depth = other.Depth;
		SpanIndex = other.SpanIndex;
		Index = other.Index;
		Address = other.Address;
		IsDirty = other.IsDirty;
		IsEnabled = other.IsEnabled;
		state = other.state;
	}

	#endregion

	#region Methods

	public void Initialize(Workbook2 workbook)
	{
		state.Attach(workbook);
		Address = state.RootKey;
	}

	/// <summary>
	/// Index is set from worksheet.RowCount(), and that value is used for both row and column of
	/// Address, with PageCount as the sheet.
	/// </summary>
	public void Initialize(Worksheet2 worksheet)
	{
		Initialize(worksheet.Document());
		Range = worksheet;
		Index = worksheet.RowCount();
		Address = GetOrCreateAddress(state.PageCount, Index, Index);
	}

	public Workbook2 Source
	{
		get { return state.CurrentSource; }
	}

	public WorkbookContext Table
	{
		get { return state.Pages; }
	}

	public bool IsExtendedFormat
	{
		get { return state.IsWritable; }
	}

	public bool IsCompressed
	{
		get { return state.IsReserved; }
	}

	public int FormatVersion
	{
		get { return state.PageCount; }
	}

	public FormatContext ValueStore
	{
		get { return state.Schema; }
	}

	public FormatOptions Options
	{
		get { return state.Journal; }
		set { state.Journal = value; }
	}

	public bool HasItems
	{
		get { return Depth > 0; }
	}

	/// <summary>
	/// A space is returned only when the flags are SpaceSeparated and Mode is Series; every other
	/// combination gives a comma.
	/// </summary>
	public char ListSeparator
	{
		get
		{
			if (state.Flags == BuiltinFormat.SpaceSeparated && Mode == ChartAxisKind.Series)
			{
				return ' ';
			}
			return ',';
		}
	}

	/// <summary>
	/// Chosen by the IsWritable flag: 65535 when it is set, otherwise 1048575; MaxColumns follows
	/// the same flag with 255 or 16383.
	/// </summary>
	public int MaxRows
	{
		get { return state.IsWritable ? 65535 : 1048575; }
	}

	public int MaxColumns
	{
		get { return state.IsWritable ? 255 : 16383; }
	}

	public BuiltinFormat Format
	{
		get { return state.Flags; }
	}

	public bool IsSpecialFormat
	{
		get
		{
			switch (state.Flags)
			{
				case BuiltinFormat.Special1:
				case BuiltinFormat.Special2:
				case BuiltinFormat.Special3:
				case BuiltinFormat.Special4:
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Reads the map filled by BuildIndexMap; an index with no entry yields null, and the unboxing
	/// cast to int then fails.
	/// </summary>
	public int GetStoredIndex(int index)
	{
		return (int)state.ColumnMap[index];
	}

	/// <summary>
	/// Results are cached per name in RowMap, so each distinct name is checked and quoted once;
	/// later calls return the cached string.
	/// </summary>
	public string QuoteString(string name)
	{
		if (state.RowMap == null)
		{
			state.RowMap = new Hashtable();
		}
		object cached = state.RowMap[name];
		if (cached != null)
		{
			return (string)cached;
		}
		bool needsQuotes;
		if (state.Flags == BuiltinFormat.SpaceSeparated)
		{
			needsQuotes = ReferenceFormatter.ContainsSpace(name);
		}
		else
		{
			needsQuotes = ReferenceFormatter.RequiresQuoting(name, this);
		}
		string quoted;
		if (needsQuotes)
		{
			// Quoted names are wrapped in single quotes after the Replace call has run on the
			// text.
			quoted = "'" + name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) + "'";
		}
		else
		{
			quoted = name;
		}
		state.RowMap.Add(name, quoted);
		return quoted;
	}

	/// <summary>
	/// Walks the names from the highest index down, counting entries that are file links or have a
	/// blank base address. Each kept index maps to index + 1 - skipped, where skipped counts the
	/// excluded entries above it. For example, if entry 5 is a file link and entry 4 is kept, entry
	/// 4 maps to 4 + 1 - 1 = 4.
	/// </summary>
	internal void BuildIndexMap()
	{
		state.ColumnMap = new Hashtable();
		int skipped = 0;
		NameCollection names = Table.GetNames();
		for (int index = names.Count; index > -1; index--)
		{
			Hyperlink3 link = names.GetEntry(index);
			if (link.IsFileLink() || link.BaseAddress() == null || link.BaseAddress().Trim() == "")
			{
				skipped++;
			}
			else
			{
				state.ColumnMap.Add(index, index + 1 - skipped);
			}
		}
	}

	/// <summary>
	/// Looks first in the local TypeMap, then in the schema cache, and finally asks the schema
	/// through LookupSpec. Only the LookupSpec result is stored in TypeMap.
	/// </summary>
	internal IPtgFactory ResolveName(string name)
	{
		IPtgFactory factory = null;
		if (state.TypeMap != null)
		{
			factory = (IPtgFactory)state.TypeMap[name];
		}
		if (factory != null)
		{
			return factory;
		}
		if (state.Schema.Cache() != null)
		{
			factory = (IPtgFactory)state.Schema.Cache()[name];
			if (factory != null)
			{
				return factory;
			}
		}
		factory = state.Schema.LookupSpec(name, false);
		if (state.TypeMap == null)
		{
			state.TypeMap = new Hashtable();
		}
		state.TypeMap.Add(name, factory);
		return factory;
	}

	internal StyledText ConvertValue(string name, TypeCode typeCode, object value)
	{
		return ResolveName(name).Create(state.Schema.CacheStore(), typeCode, value);
	}

	internal StyledText ConvertValue(string name, object value)
	{
		return ResolveName(name).Create(state.Schema.CacheStore(), value);
	}

	/// <summary>
	/// Encodes the formula against the cell at Row and Column of Range, then parses the bytes from
	/// offset 0. Any exception from either step produces ErrorToken.Instance instead of
	/// propagating.
	/// </summary>
	internal IRangeFormatter LoadRecord(string formula)
	{
		CellFormulaCodec codec = new CellFormulaCodec(Table);
		IRangeFormatter result;
		try
		{
			byte[] data = codec.EncodeFormulaForCell(Range.Context().GetCell(Row, Column), formula, 0);
			FormulaParser6 parser = new FormulaParser6(this);
			result = parser.ParseToken(data, 0, -1, false);
		}
		catch
		{
			result = ErrorToken.Instance;
		}
		return result;
	}

	internal NumberValue2 CreateDateValue(DateTime date)
	{
		return new NumberValue2(FormatDetector.ToSerialDate(date, state.UseUtc));
	}

	internal double ToSerialNumber(DateTime date)
	{
		return FormatDetector.ToSerialDate(date, state.UseUtc);
	}

	/// <summary>
	/// Accepts the half-open range from 0 up to, but not including, MaxTimestamp; negative values
	/// are rejected.
	/// </summary>
	internal bool IsWithinRange(double value)
	{
		if (value >= 0d)
		{
			return value < state.MaxTimestamp;
		}
		return false;
	}

	internal DateTime FromSerialNumber(double value)
	{
		// Zero maps straight to MinTimestamp without going through the serial conversion.
		if (value == 0d)
		{
			return state.MinTimestamp;
		}
		return FormatDetector.ToDateTimeValue(value, state.UseUtc);
	}

	internal string CellName
	{
		get { return FormatDetector.FormatCellAddress(Row, Column); }
	}

	internal bool MatchesAddress(CellAddress address)
	{
		if (address.RowIndex != Index)
		{
			return false;
		}
		if (address.SheetIndex != Index)
		{
			return false;
		}
		return address.ColumnIndex == state.PageCount;
	}

	internal bool ContainsCacheKey(object key)
	{
		if (state.LinkMap == null)
		{
			return false;
		}
		return state.LinkMap.ContainsKey(key);
	}

	internal void AddCacheKey(object key)
	{
		if (state.LinkMap == null)
		{
			state.LinkMap = new Hashtable();
		}
		state.LinkMap.Add(key, "");
	}

	internal IRangeFormatter GetCachedBlock(object key)
	{
		if (state.ValueMap == null)
		{
			return null;
		}
		return (IRangeFormatter)state.ValueMap[key];
	}

	internal void SetCachedBlock(object key, IRangeFormatter formatter)
	{
		if (state.ValueMap == null)
		{
			state.ValueMap = new Hashtable();
		}
		state.ValueMap[key] = formatter;
	}

	/// <summary>
	/// Row goes in the upper 32 bits, column is shifted by 16 and sheet sits in the low bits.
	/// Example: sheet 1, row 2, column 3 gives 8589934592 | 196608 | 1 = 8590131201, returned boxed
	/// as a long.
	/// </summary>
	internal object PackKey(int sheet, int row, int column)
	{
		return (long)row << 32 | column << 16 | sheet;
	}

	internal void PurgeEntries(int sheet)
	{
		if (state.IndexMap == null)
		{
			return;
		}
		if (state.IndexMap.Count < 1)
		{
			return;
		}
		// The keys are copied out first because a Hashtable cannot be changed while its key
		// collection is being enumerated.
		long[] keys = new long[state.IndexMap.Count];
		int i = 0;
		IEnumerator enumerator = state.IndexMap.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			keys[i++] = (long)enumerator.Current;
		}
		for (i = 0; i < keys.Length; i++)
		{
			long key = keys[i];
			// The sheet is read from the low 8 bits of the packed key.
			int keySheet = (int)(key & 255L);
			if (keySheet == sheet || HasNoReadableCells((CellRegion)state.IndexMap[key], keySheet))
			{
				state.IndexMap.Remove(key);
			}
		}
	}

	/// <summary>
	/// Width and height come from inclusive bounds, so rows 2 to 4 give a height of 3. The result
	/// is false as soon as one readable cell is found.
	/// </summary>
	private bool HasNoReadableCells(CellRegion region, int sheet)
	{
		IEnumerator cells = state.Pages.GetSheet(sheet).Context().GetRange(region.Range.FirstRow, region.Range.FirstColumn, region.Range.LastRow - region.Range.FirstRow + 1, region.Range.LastColumn - region.Range.FirstColumn + 1).GetEnumerator();
		while (cells.MoveNext())
		{
			if (((Cell)cells.Current).IsReadable(this))
			{
				return false;
			}
		}
		return true;
	}

	internal void AddEntry(object key, CellRegion region)
	{
		if (state.IndexMap == null)
		{
			state.IndexMap = new Hashtable();
		}
		state.IndexMap.Add(key, region);
	}

	internal void AddEntryAt(int sheet, int row, int column, CellRegion region)
	{
		if (state.IndexMap == null)
		{
			state.IndexMap = new Hashtable();
		}
		state.IndexMap.Add(PackKey(sheet, row, column), region);
	}

	internal CellRegion GetEntryAt(int sheet, int row, int column)
	{
		if (state.IndexMap == null)
		{
			return null;
		}
		return (CellRegion)state.IndexMap[PackKey(sheet, row, column)];
	}

	internal CellRegion FindEntry(object key)
	{
		if (state.IndexMap == null)
		{
			return null;
		}
		return (CellRegion)state.IndexMap[key];
	}

	internal void RemoveEntry(object key)
	{
		if (state.IndexMap == null)
		{
			return;
		}
		state.IndexMap.Remove(key);
	}

	internal object LookupOrCreate(string pattern)
	{
		object result = null;
		if (state.ScanMap != null)
		{
			result = state.ScanMap[pattern];
			if (result != null)
			{
				return result;
			}
		}
		result = TextHelpers.BuildRegex(pattern, true);
		if (result == null)
		{
			return null;
		}
		if (state.ScanMap == null)
		{
			state.ScanMap = new Hashtable();
		}
		state.ScanMap.Add(pattern, result);
		return result;
	}

	internal CellAddress MakeAddress(int row, int column)
	{
		return GetOrCreateAddress(state.PageCount, row, column);
	}

	/// <summary>
	/// Tries the shared address list in Table first. Only when that returns a negative index does
	/// it fall back to a local PageMap cache, creating and storing a new address on a miss.
	/// </summary>
	internal CellAddress GetOrCreateAddress(int sheet, int row, int column)
	{
		PointList list = Table.GetAddressList();
		int index = list.FindOrAddAt(sheet, row, column);
		if (index > -1)
		{
			return list[index];
		}
		// This key puts sheet in the high bits and row in the low bits, unlike PackKey.
		long key = (long)sheet << 32 | column << 16 | row;
		if (state.PageMap == null)
		{
			state.PageMap = new Hashtable();
		}
		else
		{
			object cached = state.PageMap[key];
			if (cached != null)
			{
				return (CellAddress)cached;
			}
		}
		CellAddress address = new CellAddress((ushort)sheet, (ushort)row, (ushort)column);
		state.PageMap.Add(key, address);
		return address;
	}

	/// <summary>
	/// The cell is added before the check, so when the limit is exceeded it stays on the stack as
	/// the exception is thrown.
	/// </summary>
	internal void PushFrame(Cell cell)
	{
		state.Entries.Add(cell);
		if (state.Entries.Count > state.SavedTotal)
		{
			throw frameLimitError;
		}
	}

	/// <summary>
	/// Expects a non-empty stack; the top entry is read at Count - 1.
	/// </summary>
	internal Cell PopFrame()
	{
		int last = state.Entries.Count - 1;
		Cell cell = (Cell)state.Entries[last];
		state.Entries.RemoveAt(last);
		return cell;
	}

	/// <summary>
	/// Removes the top entry only if it is the given cell; otherwise the stack is left unchanged
	/// and false is returned.
	/// </summary>
	internal bool TryPopFrame(Cell cell)
	{
		int last = state.Entries.Count - 1;
		Cell top = (Cell)state.Entries[last];
		if (cell == top)
		{
			state.Entries.RemoveAt(last);
			return true;
		}
		return false;
	}

	internal void ClearFrames()
	{
		state.Entries.Clear();
	}

	/// <summary>
	/// Raises SavedTotal by RowTotal so that pushes made while reapplying pending cells have room.
	/// On the first pass, and again after each overflow, entries with mode 2 are dropped. The top
	/// cell is then popped, reset to mode 0 and re-applied. A RecordParseException raises the limit
	/// again and the loop continues. SavedTotal is reset to RowTotal at the end.
	/// </summary>
	internal void UnwindFrames()
	{
		bool overflowed = true;
		state.SavedTotal += state.RowTotal;
		while (state.Entries.Count > 0)
		{
			if (overflowed)
			{
				for (int i = 0; i < state.Entries.Count; i++)
				{
					Cell pending = (Cell)state.Entries[i];
					if (pending.Mode() == 2)
					{
						// Stepping i back keeps the loop on the element that shifted into the
						// removed slot.
						state.Entries.RemoveAt(i--);
					}
				}
				overflowed = false;
			}
			try
			{
				Cell top = (Cell)state.Entries[state.Entries.Count - 1];
				state.Entries.RemoveAt(state.Entries.Count - 1);
				top.SetMode(0);
				FormulaHelpers.ApplyContext(top, this);
			}
			catch (RecordParseException)
			{
				overflowed = true;
				state.SavedTotal += state.RowTotal;
			}
		}
		state.SavedTotal = state.RowTotal;
	}

	/// <summary>
	/// Scans the pool for a node at the same location. Overlap code 3 builds a result, promoting
	/// the node first if its Revision is at most 1. Code 4 builds a result only when Revision is
	/// above 1. If nothing matches, the result is null.
	/// </summary>
	internal IRowCollection FindCell(CellRange3 range, CellAddress address)
	{
		IEnumerator nodes = state.Pool.GetEnumerator();
		while (nodes.MoveNext())
		{
			object item = nodes.Current;
			if (item == null)
			{
				continue;
			}
			SegmentNode node = (SegmentNode)item;
			if (!node.Source.IsSameLocation(address))
			{
				continue;
			}
			int overlap = node.ClassifyOverlap(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
			if (overlap == 3)
			{
				if (node.Revision <= 1)
				{
					Promote(node);
				}
				return node.BuildNode(range, this);
			}
			if (overlap == 4 && node.Revision > 1)
			{
				return node.BuildNode(range, this);
			}
		}
		return null;
	}

	/// <summary>
	/// Returns early when the node is the only element. Otherwise it clears the node's old slot and
	/// every node for which ClassifyOverlap returns 4, adding their Revision to this node. It then
	/// compacts the buffer and enqueues the node at the end.
	/// </summary>
	private void Promote(SegmentNode node)
	{
		CircularBuffer buffer = state.Pool;
		int count = buffer.Count();
		if (count == 1 && buffer.GetAt(count - 1) == node)
		{
			return;
		}
		for (int i = count - 1; i > -1; i--)
		{
			object item = buffer.GetAt(i);
			if (item == null)
			{
				continue;
			}
			if (item == node)
			{
				buffer.SetAt(i, null);
				continue;
			}
			SegmentNode other = (SegmentNode)item;
			if (node.ClassifyOverlap(other.MinX, other.MinY, other.MaxX, other.MaxY) == 4)
			{
				node.Revision += other.Revision;
				buffer.SetAt(i, null);
			}
		}
		buffer.RemoveNulls();
		buffer.Enqueue(node);
	}

	/// <summary>
	/// New results join the end of the pool, where FindCell and Promote later find them.
	/// </summary>
	internal void Register(CellRange3 range, CellAddress address, IRowCollection rows)
	{
		state.Pool.Enqueue(new SegmentNode(range, address, rows));
	}

	#endregion
}
