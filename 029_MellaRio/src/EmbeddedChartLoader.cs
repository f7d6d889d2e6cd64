/*
 * Builds one pivot cache from a stream of binary records and registers it in the workbook's pivot
 * cache collection. ReadRecord creates the cache and then loops: it reads a record type and hands
 * header, field, source and formula records to readers that each consume their payload and their
 * nested records until their own end marker. Unknown records are skipped by their length prefix.
 * Every reader shares the reader, buffer, recordType, sheet and cache fields, so each nested loop
 * must leave the stream just past its end marker for the caller's loop to continue. Sources that
 * cannot be resolved go through MarkUnsupported. ExportExternalLink needs the link id that the
 * header record stores.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmbeddedChartLoader
{
	private WorkbookPackageReader packageReader;

	private Workbook2 workbook;

	private RecordTable6 recordTable;

	private RecordIndex recordIndex;

	private BinaryBufferReader reader;

	private PivotCache2 cache;

	private ReferenceCollection references;

	/// <summary>
	/// Worksheet resolved by the latest source or range record. ReadWorksheetSource's sheet-scoped
	/// lookup and its empty-name branch use whatever an earlier record left here.
	/// </summary>
	private Worksheet2 sheet;

	/// <summary>
	/// Type of the most recent record read. Every nested loop overwrites it, and ExportExternalLink
	/// puts its last value into its error message.
	/// </summary>
	private int recordType;

	/// <summary>
	/// Payload of the latest length-prefixed record. Each reader replaces it, so values must be
	/// taken out before the next ReadPrefixedBytes call.
	/// </summary>
	private byte[] buffer;

	private int recordLength;

	private string partName;

	private string cacheId;

	private string tag;

	/// <summary>
	/// Second string of the header record. It stays null until ReadCacheHeader runs, and while it
	/// is null ExportExternalLink does nothing.
	/// </summary>
	private string externalLinkId;

	internal EmbeddedChartLoader(WorkbookPackageReader packageReader, RecordIndex recordIndex, string partName, string cacheId, RecordTable6 recordTable, string tag)
	{
		this.packageReader = packageReader;
		this.recordIndex = recordIndex;
		this.partName = partName;
		// The workbook's pivot cache collection; ReadRecord inserts the new cache here.
		this.references = recordIndex.Context.Sheets().PivotCaches();
		this.workbook = recordIndex.Context;
		this.cacheId = cacheId;
		this.recordTable = recordTable;
		this.tag = tag;
	}

	internal PivotCache2 CurrentRecord
	{
		get
		{
			return this.cache;
		}
		set
		{
			this.cache = value;
		}
	}

	internal void ReadRecord(BinaryBufferReader source)
	{
		this.reader = source;
		// A fresh cache is created on each call, so CurrentRecord then refers to the cache built
		// by the latest read.
		this.cache = new PivotCache2(this.references);
		this.cache.SourceId = EnumTextConverter2.ParseInt(this.cacheId);
		// Offset is the collection count taken before the insert below, e.g. 3 when three caches
		// are already present.
		this.cache.Offset = this.references.Count;
		this.cache.Tag = this.tag;
		this.references.InsertEntry(this.cache);
		// Keeps IdCounter at least as large as any source id seen: a counter of 2 and an id of 5
		// give 5, while an id of 1 leaves 2.
		if (this.cache.SourceId > this.references.IdCounter)
		{
			this.references.IdCounter = this.cache.SourceId;
		}
		// The only exit is the 180 end record. After it one byte is skipped instead of a length
		// being read.
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 179:
				this.ReadCacheHeader();
				break;
			case 180:
				this.reader.Skip(1L);
				return;
			case 183:
				this.ReadField();
				break;
			case 185:
				this.ReadSource();
				break;
			case 245:
				this.ReadFormula();
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Reads an unsigned variable-length size and skips that many bytes, so an unrecognised record
	/// is passed over whole, including any payload it carries.
	/// </summary>
	private void SkipRecord()
	{
		this.recordLength = this.reader.ReadVarUInt();
		this.reader.Skip(this.recordLength);
	}

	/// <summary>
	/// Records the part name and cache id in a workbook list and sets Copied on the cache. Callers
	/// return right after calling it, leaving the rest of that source unread.
	/// </summary>
	private void MarkUnsupported()
	{
		LookupEntry entry = new LookupEntry();
		entry.Value = this.partName;
		entry.Name = this.cacheId;
		this.workbook.adae.glu.CellLinks.Add(entry);
		this.cache.Copied = true;
	}

	/// <summary>
	/// Tests membership in a fixed set of seven byte codes. When it returns false, callers leave
	/// the item's Payload unset.
	/// </summary>
	private static bool IsErrorCode(byte code)
	{
		return code == 0 || code == 7 || code == 15 || code == 23 || code == 29 || code == 36 || code == 42;
	}

	private void ReadCacheHeader()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// Byte 3 holds the flags. Bit 0 drives flag 1 and bit 2 drives OptionFlag; for example,
		// 0x05 sets both to true.
		byte flags = this.buffer[3];
		if ((flags & 1) != 1)
		{
			this.cache.SetFlag(false, 1);
		}
		else
		{
			this.cache.SetFlag(true, 1);
		}
		if ((flags & 4) == 0)
		{
			this.cache.OptionFlag = false;
		}
		else
		{
			this.cache.OptionFlag = true;
		}
		// StreamIndex comes from bytes 4-7 and RecordCount from bytes 17-20. Bytes 8-16 are not
		// read here.
		this.cache.StreamIndex = BitConverter.ToInt32(this.buffer, 4);
		this.cache.RecordCount = BitConverter.ToInt32(this.buffer, 17);
		int offset = 21;
		// Strings start at byte 21. The first is read only to move the offset past it, and the
		// second is kept as the external link id.
		BinaryCodec.ReadString(this.buffer, ref offset);
		this.externalLinkId = BinaryCodec.ReadString(this.buffer, ref offset);
	}

	private void ReadSource()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// The first four payload bytes give a code that is mapped to a SourceKind.
		int code = BitConverter.ToInt32(this.buffer, 0);
		this.cache.SourceKind = ContentTypeCatalog.SheetVisibilityFromCode(code);
		// Any kind other than Worksheet or Consolidation returns without reading nested records.
		// Those records are then met by ReadRecord's loop, whose default branch skips them.
		if (this.cache.SourceKind != SourceKind.Worksheet && this.cache.SourceKind != SourceKind.Consolidation)
		{
			this.MarkUnsupported();
			return;
		}
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 186:
				this.reader.Skip(1L);
				return;
			case 187:
				this.ReadWorksheetSource();
				break;
			case 207:
				this.ReadConsolidationSource();
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadConsolidationSource()
	{
		// This payload is read to move the stream on; none of its bytes are used.
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 208:
				this.reader.Skip(1L);
				return;
			case 209:
				this.ReadPages();
				break;
			case 215:
				this.ReadRanges();
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadRanges()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		ArrayList areas = new ArrayList();
		// Counts the 217 records, so each range fills its own row of ItemIndexes.
		int index = 0;
		// ItemIndexes is reset to empty, so rows from an earlier read do not carry over.
		this.cache.ItemIndexes = new int[0][];
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 216:
				// Areas is replaced only when at least one range produced a token. Ranges that hit
				// MarkUnsupported add nothing, and if none succeed Areas keeps its previous value.
				if (areas.Count != 0)
				{
					this.cache.Areas = new ReferenceToken2[areas.Count];
					for (int i = 0; i < areas.Count; i++)
					{
						this.cache.Areas[i] = (ReferenceToken2)areas[i];
					}
				}
				this.reader.Skip(1L);
				return;
			case 217:
				this.ReadRange(areas, index);
				index++;
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadRange(ArrayList areas, int index)
	{
		int key = 10;
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		int[][] itemIndexes = this.cache.ItemIndexes;
		// Array.Resize keeps existing rows and adds null ones. For example, a length of 2 with
		// index 2 grows to 3, and the new row is filled below.
		if (index >= itemIndexes.Length)
		{
			Array.Resize(ref itemIndexes, index + 1);
			this.cache.ItemIndexes = itemIndexes;
		}
		this.cache.ItemIndexes[index] = new int[4];
		// Four 32-bit integers from payload bytes 0-15 become this range's ItemIndexes row.
		this.cache.ItemIndexes[index][0] = BitConverter.ToInt32(this.buffer, 0);
		this.cache.ItemIndexes[index][1] = BitConverter.ToInt32(this.buffer, 4);
		this.cache.ItemIndexes[index][2] = BitConverter.ToInt32(this.buffer, 8);
		this.cache.ItemIndexes[index][3] = BitConverter.ToInt32(this.buffer, 12);
		// Bit 0 of byte 16 says a range name is present. In byte 18, bit 0 means a book name and
		// bit 1 means a sheet name.
		bool hasRangeName = (this.buffer[16] & 1) == 1;
		byte options = this.buffer[18];
		bool hasBookName = (options & 1) == 1;
		bool hasSheetName = (options & 2) != 0;
		string rangeName = null;
		string sheetName = null;
		RangeBounds bounds = default(RangeBounds);
		// Strings follow from byte 19 in this order: sheet name, book name (read and discarded),
		// then range name. Without a range name, the region bounds are read at the offset reached.
		int offset = 19;
		if (hasSheetName)
		{
			sheetName = BinaryCodec.ReadString(this.buffer, ref offset);
		}
		if (hasBookName)
		{
			BinaryCodec.ReadString(this.buffer, ref offset);
		}
		if (hasRangeName)
		{
			rangeName = BinaryCodec.ReadString(this.buffer, ref offset);
		}
		else
		{
			bounds = BinaryCodec.ReadRegion(this.buffer, offset);
		}
		// A sheet name with explicit bounds builds the range directly. Any other case goes through
		// the name lookup below.
		if (rangeName == null && sheetName != null)
		{
			this.sheet = this.workbook.Sheets().FindByName(sheetName);
			if (this.sheet == null)
			{
				this.MarkUnsupported();
				return;
			}
			// Width and height are inclusive spans, e.g. FirstX 2 and LastX 5 give a width of 4.
			CellRange6 range = new CellRange6(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, this.sheet.Context());
			string reference;
			// When IsValidNamedRange accepts the sheet name, the same key-10 string is placed on
			// both sides of it. Otherwise that string only separates the name from the range
			// reference.
			if (!SpreadsheetUtilities.IsValidNamedRange(this.sheet.SheetName()))
			{
				reference = this.sheet.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
			}
			else
			{
				reference = RecordTableEnumerator.b("", key) + this.sheet.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
			}
			ReferenceToken2 token = new ReferenceToken2(this.cache, this.sheet, reference);
			token.Area = range;
			token.SecondArea = range;
			areas.Add(token);
			token.Name.SetSheetName(sheetName);
			int height = range.Height();
			// FieldCount and RecordCount both take the row count, and MaxItemIndex is the last
			// column index; for example, 3 columns give 2.
			this.cache.FieldCount = height;
			this.cache.RecordCount = height;
			this.cache.MaxItemIndex = range.Width() - 1;
			this.cache.Source = this.sheet;
			this.cache.ajng = new ArrayList(this.cache.FieldCount);
			// The cell block is sized by whichever is larger, the last column index or the row
			// count.
			this.cache.ItemStoreData = new CellBlock(this.cache, Math.Max(this.cache.MaxItemIndex, this.cache.RecordCount), this.cache.FieldCount);
			return;
		}
		bool noSheet = sheetName == null;
		if (!noSheet)
		{
			this.sheet = this.workbook.Sheets().FindByName(sheetName);
			if (this.sheet == null)
			{
				this.MarkUnsupported();
				return;
			}
		}
		bool resolvedGlobally = false;
		// The first lookup passes the sheet's RowCount, or -1 when there is no sheet name. If that
		// finds nothing, the overload taking only the name is tried.
		CellRecord record = this.workbook.Sheets().rft().ouo(rangeName, noSheet ? -1 : this.sheet.RowCount());
		if (record == null)
		{
			resolvedGlobally = true;
			record = this.workbook.Sheets().rft().ouo(rangeName);
		}
		if (record == null)
		{
			this.MarkUnsupported();
			return;
		}
		// A record found by the name-only lookup brings its own sheet, which replaces any sheet
		// resolved above.
		if (resolvedGlobally)
		{
			this.sheet = record.ResolveRange.SheetData();
		}
		CellRange6 namedRange = record.GetRange();
		if (namedRange == null)
		{
			this.MarkUnsupported();
			return;
		}
		ReferenceToken2 namedToken = new ReferenceToken2(this.cache, this.sheet, rangeName);
		namedToken.Area = namedRange;
		namedToken.SecondArea = namedRange;
		areas.Add(namedToken);
		int namedHeight = namedRange.Height();
		this.cache.FieldCount = namedHeight;
		this.cache.RecordCount = namedHeight;
		this.cache.MaxItemIndex = namedRange.Width() - 1;
		this.cache.Source = this.sheet;
		this.cache.ajng = new ArrayList(this.cache.FieldCount);
		this.cache.ItemStoreData = new CellBlock(this.cache, this.cache.MaxItemIndex, this.cache.FieldCount);
	}

	private void ReadPages()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// When RetainItems is set, ItemNames starts with one slot, otherwise with none. Pages are
		// then numbered from 0 in record order.
		if (this.cache.RetainItems)
		{
			this.cache.ItemNames = new string[1][];
		}
		else
		{
			this.cache.ItemNames = new string[0][];
		}
		int page = 0;
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 210:
				this.reader.Skip(1L);
				return;
			case 211:
				this.ReadPageItems(page);
				page++;
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadPageItems(int page)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		ArrayList names = new ArrayList();
		string[][] itemNames = this.cache.ItemNames;
		// Grows ItemNames to hold this page; earlier pages are kept.
		if (page >= itemNames.Length)
		{
			Array.Resize(ref itemNames, page + 1);
			this.cache.ItemNames = itemNames;
		}
		// The slot holds an empty array until the 212 end record replaces it with the collected
		// names.
		this.cache.ItemNames[page] = new string[0];
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 212:
				this.cache.ItemNames[page] = (string[])names.ToArray(typeof(string));
				this.reader.Skip(1L);
				return;
			// Each 213 record carries one string at payload offset 0.
			case 213:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				int offset = 0;
				names.Add(BinaryCodec.ReadString(this.buffer, ref offset));
				break;
			}
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadWorksheetSource()
	{
		int key = 10;
		ArrayList areas = new ArrayList();
		string sheetName = null;
		// Strings start at byte 3. Bit 0 of byte 0 chooses between a named-range source and a
		// sheet name followed by explicit bounds.
		int offset = 3;
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		bool hasSheetName = (this.buffer[2] & 2) == 1;
		if ((this.buffer[0] & 1) != 0)
		{
			if (hasSheetName)
			{
				sheetName = BinaryCodec.ReadString(this.buffer, ref offset);
			}
			string rangeName = BinaryCodec.ReadString(this.buffer, ref offset);
			// If the name starts with the key-10 string, its first character is dropped before the
			// lookup.
			if (rangeName.StartsWith(RecordTableEnumerator.b("", key)))
			{
				rangeName = rangeName.Substring(1);
			}
			// An empty sheet name is treated like a missing one. The lookup then passes -1 instead
			// of a row count, and the reference stays the bare range name.
			bool anySheet = sheetName == null || sheetName == "";
			bool resolvedGlobally = false;
			CellRecord record = this.workbook.Sheets().rft().ouo(rangeName, anySheet ? -1 : this.sheet.RowCount());
			if (record == null)
			{
				resolvedGlobally = true;
				record = this.workbook.Sheets().rft().ouo(rangeName);
			}
			// An unresolved name or a name without a range is kept as the cache Alias. The method
			// then returns without MarkUnsupported and without assigning Areas.
			if (record == null)
			{
				this.cache.Alias = rangeName;
				return;
			}
			if (resolvedGlobally && record.ResolveRange != null)
			{
				this.sheet = record.ResolveRange.SheetData();
			}
			CellRange6 range = record.GetRange();
			if (range == null)
			{
				this.cache.Alias = rangeName;
				return;
			}
			string reference = rangeName;
			if (!anySheet)
			{
				if (!SpreadsheetUtilities.IsValidNamedRange(this.sheet.SheetName()))
				{
					reference = this.sheet.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
				}
				else
				{
					reference = RecordTableEnumerator.b("", key) + this.sheet.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
				}
			}
			ReferenceToken2 token = new ReferenceToken2(this.cache, this.sheet, reference);
			token.Area = range;
			token.SecondArea = range;
			areas.Add(token);
			int height = range.Height();
			this.cache.FieldCount = height;
			this.cache.RecordCount = height;
			this.cache.MaxItemIndex = range.Width() - 1;
			this.cache.Source = this.sheet;
			this.cache.ajng = new ArrayList(this.cache.FieldCount);
		}
		else
		{
			sheetName = BinaryCodec.ReadString(this.buffer, ref offset);
			// An empty sheet name falls back to the sheet left by an earlier record. If no sheet
			// is found, the method returns silently with Areas unchanged.
			Worksheet2 source = (sheetName == null || sheetName == "") ? this.sheet : this.workbook.Sheets().FindByName(sheetName);
			if (source == null)
			{
				return;
			}
			RangeBounds bounds = BinaryCodec.ReadRegion(this.buffer, offset);
			CellRange6 range = new CellRange6(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, source.Context());
			string reference;
			if (!SpreadsheetUtilities.IsValidNamedRange(source.SheetName()))
			{
				reference = source.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
			}
			else
			{
				reference = RecordTableEnumerator.b("", key) + source.SheetName() + RecordTableEnumerator.b("", key) + range.Reference;
			}
			ReferenceToken2 token = new ReferenceToken2(this.cache, source, reference);
			token.Area = range;
			token.SecondArea = range;
			areas.Add(token);
			token.Name.SetSheetName(sheetName);
			int height = range.Height();
			this.cache.FieldCount = height;
			this.cache.RecordCount = height;
			this.cache.MaxItemIndex = range.Width() - 1;
			this.cache.Source = this.sheet;
			this.cache.ajng = new ArrayList(this.cache.FieldCount);
			this.cache.ItemStoreData = new CellBlock(this.cache, Math.Max(this.cache.MaxItemIndex, this.cache.RecordCount), this.cache.FieldCount);
		}
		// ExtraRecords is cleared only on paths that reach this point; the early returns above
		// leave it as it was.
		this.cache.ExtraRecords = null;
		if (areas.Count == 0)
		{
			return;
		}
		this.cache.Areas = new ReferenceToken2[areas.Count];
		for (int i = 0; i < areas.Count; i++)
		{
			this.cache.Areas[i] = (ReferenceToken2)areas[i];
		}
	}

	private void ReadField()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// Byte 0 holds the flags and byte 1 the options; bit 0 of the options says a data block
		// follows the name.
		byte flags = this.buffer[0];
		byte options = this.buffer[1];
		bool hasSecondName = (flags & 8) == 1;
		bool hasData = (options & 1) == 1;
		SheetRecord field = new SheetRecord(this.cache);
		field.SetSelected(false);
		// Each field record appends a new SheetRecord to the cache's ajng list, creating the list
		// if no source has set it up.
		if (this.cache.ajng == null)
		{
			this.cache.ajng = new ArrayList();
		}
		this.cache.ajng.Add(field);
		// The field name starts at byte 20.
		int offset = 20;
		field.antd = BinaryCodec.ReadString(this.buffer, ref offset);
		if (hasSecondName)
		{
			BinaryCodec.ReadString(this.buffer, ref offset);
		}
		if (hasData)
		{
			field.SetReadOnly(true);
			// The data block is a 32-bit length followed by its bytes. The length must fit in what
			// remains after the length field: with a 40-byte buffer and an offset of 30, at most 6
			// bytes are accepted.
			int length = BitConverter.ToInt32(this.buffer, offset);
			if (length > 0)
			{
				if (length > this.buffer.Length - offset - 4)
				{
					throw new ArgumentOutOfRangeException("length");
				}
				field.anth = new byte[length];
				Array.Copy(this.buffer, offset + 4, field.anth, 0, length);
				field.anti = new ArrayList();
			}
		}
		field.antf = new ArrayList();
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			if (this.recordType == 184)
			{
				this.reader.Skip(1L);
				return;
			}
			// A 189 record fills the field's shared items and a 219 record its grouping, while 184
			// ends the field.
			if (this.recordType == 189)
			{
				this.ReadSharedItems(field);
			}
			else if (this.recordType == 219)
			{
				this.ReadFieldGroup(field);
			}
			else
			{
				this.SkipRecord();
			}
		}
	}

	private void ReadFieldGroup(SheetRecord field)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// The grouping object is attached to the field and the field is marked collapsed before
		// any nested group records are read.
		PivotRange range = new PivotRange(field);
		field.antm = range;
		field.SetCollapsed(true);
		// Bytes 0-3 give the base index and bytes 4-7 the parent index.
		range.baseIndex = BitConverter.ToInt32(this.buffer, 0);
		range.parentIndex = BitConverter.ToInt32(this.buffer, 4);
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 220:
				this.reader.Skip(1L);
				return;
			case 221:
				this.ReadGroupItems(range);
				break;
			case 223:
				this.ReadGroupRange(range);
				break;
			case 225:
				this.ReadGroupTypeItems(range);
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadGroupRange(PivotRange range)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		// Byte 0 gives the group level. In byte 1, bit 0 is auto-start, bit 1 is auto-end and bit
		// 2 means the bounds are dates.
		range.groupLevel = ContentTypeCatalog.DataValidationTypeFromCode(this.buffer[0]);
		range.autoStart = (this.buffer[1] & 1) != 0;
		range.autoEnd = (this.buffer[1] & 2) != 0;
		bool isDate = (this.buffer[1] & 4) != 0;
		if (isDate)
		{
			// Start and end are doubles at bytes 2 and 10. In the date case they are converted,
			// and in the other case they are stored as numbers.
			double start = BitConverter.ToDouble(this.buffer, 2);
			double end = BitConverter.ToDouble(this.buffer, 10);
			range.startDate = FormatDetector.ToDateTimeValue(start, false);
			range.endDate = FormatDetector.ToDateTimeValue(end, false);
		}
		else
		{
			range.startNumber = BitConverter.ToDouble(this.buffer, 2);
			range.endNumber = BitConverter.ToDouble(this.buffer, 10);
		}
		// The interval at byte 18 is read in both cases.
		range.groupInterval = BitConverter.ToDouble(this.buffer, 18);
	}

	private void ReadGroupTypeItems(PivotRange range)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		range.groupTypeItems = new ArrayList();
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			// Each 26 record adds one 32-bit integer, and 226 ends the list.
			if (this.recordType == 26)
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				range.groupTypeItems.Add(BitConverter.ToInt32(this.buffer, 0));
			}
			else if (this.recordType != 226)
			{
				this.SkipRecord();
			}
			else
			{
				this.reader.Skip(1L);
				return;
			}
		}
	}

	private void ReadGroupItems(PivotRange range)
	{
		int key = 13;
		SharedState item;
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		range.groupItems = new ArrayList();
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			// Single-item records: 20 adds a null item, 21 a double, 22 a boolean, 23 an error
			// code, 24 a string and 25 a date.
			case 20:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = null;
				range.groupItems.Add(item);
				break;
			case 21:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = BitConverter.ToDouble(this.buffer, 0);
				range.groupItems.Add(item);
				break;
			case 22:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = this.buffer[0] != 0;
				range.groupItems.Add(item);
				break;
			case 23:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				if (IsErrorCode(this.buffer[0]))
				{
					item.Payload = RecordTableEnumerator.b("", key);
				}
				range.groupItems.Add(item);
				break;
			case 24:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				int offset = 0;
				item.Payload = BinaryCodec.ReadString(this.buffer, ref offset);
				range.groupItems.Add(item);
				break;
			}
			case 25:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = this.ReadDate(this.buffer, 0);
				range.groupItems.Add(item);
				break;
			case 191:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				// A 191 record packs several items: a 16-bit type at byte 0, a 32-bit count at
				// byte 2, and items from byte 6. Three doubles, for example, are read at offsets
				// 6, 14 and 22.
				int type = BitConverter.ToInt16(this.buffer, 0);
				int count = BitConverter.ToInt32(this.buffer, 2);
				int offset = 6;
				switch (type)
				{
				case 1:
					for (int i = 0; i < count; i++)
					{
						item = new SharedState();
						item.Payload = BitConverter.ToDouble(this.buffer, offset);
						range.groupItems.Add(item);
						offset += 8;
					}
					break;
				case 2:
					for (int i = 0; i < count; i++)
					{
						item = new SharedState();
						item.Payload = BinaryCodec.ReadString(this.buffer, ref offset);
						range.groupItems.Add(item);
					}
					break;
				// Type 3 and any type not listed add no items.
				case 3:
					break;
				case 4:
					for (int i = 0; i < count; i++)
					{
						item = new SharedState();
						item.Payload = this.buffer[offset] != 0;
						range.groupItems.Add(item);
						offset++;
					}
					break;
				case 32:
					for (int i = 0; i < count; i++)
					{
						item = new SharedState();
						item.Payload = this.ReadDate(this.buffer, offset);
						range.groupItems.Add(item);
						offset += 8;
					}
					break;
				}
				break;
			}
			case 222:
				this.reader.Skip(1L);
				return;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadSharedItems(SheetRecord field)
	{
		int key = 11;
		SharedState item;
		int offset;
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		short flags = BitConverter.ToInt16(this.buffer, 0);
		// Bits of the 16-bit flags: 4 protected, 8 deleted, 16 open, 64 active, 128 pinned; bit
		// 512 goes to antp.
		field.SetProtected((flags & 4) != 0);
		field.SetDeleted((flags & 8) != 0);
		field.SetOpen((flags & 16) != 0);
		field.SetActive((flags & 64) != 0);
		field.SetPinned((flags & 128) != 0);
		field.antp = (flags & 512) != 0;
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 20:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = null;
				field.antf.Add(item);
				// Every item record also marks the field selected.
				field.SetSelected(true);
				break;
			case 21:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = BitConverter.ToDouble(this.buffer, 0);
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			case 22:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = this.buffer[0] != 0;
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			case 23:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				if (IsErrorCode(this.buffer[0]))
				{
					item.Payload = RecordTableEnumerator.b("", key);
				}
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			case 24:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				offset = 0;
				item.Payload = BinaryCodec.ReadString(this.buffer, ref offset);
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			case 25:
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				item.Payload = this.ReadDate(this.buffer, 0);
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			case 31:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				item = new SharedState();
				offset = 0;
				item.Payload = BinaryCodec.ReadString(this.buffer, ref offset);
				// IsActive comes from bit 1 of the 16-bit value at the payload start.
				int state = BitConverter.ToInt16(this.buffer, 0);
				item.IsActive = (state & 2) != 0;
				field.antf.Add(item);
				field.SetSelected(true);
				break;
			}
			case 190:
				this.reader.Skip(1L);
				return;
			case 191:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				short type = BitConverter.ToInt16(this.buffer, 0);
				int count = BitConverter.ToInt32(this.buffer, 2);
				offset = 6;
				// Unlike the group reader, this loop adds one item per count even for an unlisted
				// type, leaving its Payload unset. Type 16 reads one error byte per item, and type
				// 256 adds a null item without using any bytes.
				for (int i = 0; i < count; i++)
				{
					item = new SharedState();
					switch (type)
					{
					case 1:
						item.Payload = BitConverter.ToDouble(this.buffer, offset);
						offset += 8;
						break;
					case 2:
						item.Payload = BinaryCodec.ReadString(this.buffer, ref offset);
						break;
					case 4:
						item.Payload = this.buffer[offset] != 0;
						offset++;
						break;
					case 16:
						if (IsErrorCode(this.buffer[offset]))
						{
							item.Payload = RecordTableEnumerator.b("", key);
						}
						offset++;
						break;
					case 32:
						item.Payload = this.ReadDate(this.buffer, offset);
						offset += 8;
						break;
					case 256:
						item.Payload = null;
						break;
					}
					field.antf.Add(item);
				}
				// The field is marked selected even when the count is 0.
				field.SetSelected(true);
				break;
			}
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	private void ReadFormula()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		FormulaCell4 formula = new FormulaCell4(this.cache);
		// The cache's formula list is created on first use.
		if (this.cache.Items == null)
		{
			this.cache.Items = new EntryList2();
		}
		this.cache.Items.Add(formula);
		// Bytes 0-3 give SheetIndex and bytes 4-7 the compiled length. The compiled bytes start at
		// byte 8 and must fit in the buffer, as in ReadField.
		formula.SheetIndex = BitConverter.ToInt32(this.buffer, 0);
		int offset = 4;
		int length = BitConverter.ToInt32(this.buffer, offset);
		if (length > 0)
		{
			if (length > this.buffer.Length - offset - 4)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			formula.CompiledFormula = new byte[length];
			Array.Copy(this.buffer, offset + 4, formula.CompiledFormula, 0, length);
			formula.SetText(formula.Formula);
		}
		// Formula options are read into a fresh token set straight from the nested records that
		// follow.
		formula.Tokens = new RecordFlags2();
		this.ReadFormulaOptions(formula.Tokens);
	}

	private void ReadFormulaOptions(RecordFlags2 flags)
	{
		CellFormat6 format = null;
		for (;;)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 247:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				// Byte 0 gives the index. The 32-bit state at byte 4 supplies bits 256 to 16384,
				// and its low byte also feeds SetGroup.
				flags.index = this.buffer[0];
				int state = BitConverter.ToInt32(this.buffer, 4);
				flags.SetGroup(this.buffer[4]);
				flags.SetSealed((state & 256) != 0);
				flags.SetHidden((state & 512) != 0);
				flags.SetReadOnly((state & 1024) != 0);
				flags.SetLocked((state & 2048) != 0);
				flags.SetDeleted((state & 4096) != 0);
				flags.SetActive((state & 8192) != 0);
				flags.SetExpanded((state & 16384) != 0);
				// The low four bits of byte 6 are merged into the existing flags.
				flags.OrFlags((byte)(this.buffer[6] & 15));
				flags.aluv = (byte)((this.buffer[6] & 240) >> 4 + this.buffer[7] & 15);
				break;
			}
			case 248:
				this.reader.Skip(1L);
				return;
			case 251:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				format = new CellFormat6();
				flags.aluz.Add(format);
				// The cast to ushort keeps only the low 16 bits of the integer, e.g. 0x12345
				// becomes 0x2345.
				format.Span((ushort)BitConverter.ToInt32(this.buffer, 0));
				// The 16-bit style at byte 8 supplies twelve flags, and bit 0 of byte 10 marks the
				// format as custom.
				short style = BitConverter.ToInt16(this.buffer, 8);
				format.Italic = (style & 1) != 0;
				format.Strikeout = (style & 2) != 0;
				format.Shadow = (style & 4) != 0;
				format.WrapText = (style & 8) != 0;
				format.Underlined = (style & 16) != 0;
				format.Indented = (style & 32) != 0;
				format.Rotated = (style & 64) != 0;
				format.Shrink = (style & 128) != 0;
				format.Hidden = (style & 256) != 0;
				format.Outlined = (style & 512) != 0;
				format.Merged = (style & 1024) != 0;
				format.Protected = (style & 2048) != 0;
				format.IsCustom((this.buffer[10] & 1) != 0);
				break;
			}
			case 382:
				// Each 382 record appends an integer to the most recent 251 format. It therefore
				// expects a 251 record earlier in the same loop, since format starts as null.
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				if (format.Items == null)
				{
					format.Items = new ArrayList();
				}
				format.Items.Add(BitConverter.ToInt32(this.buffer, 0));
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	internal void ExportExternalLink()
	{
		int key = 19;
		Hashtable aliases = this.recordIndex.Aliases;
		// Returns quietly when there is no alias table or the header supplied no link id.
		if (aliases == null || this.externalLinkId == null)
		{
			return;
		}
		if (!aliases.ContainsKey(this.externalLinkId))
		{
			// An id missing from the alias table throws ReferenceNotFound, and the last record
			// type read becomes part of the message.
			throw new CriteriaException(StatusCode.ReferenceNotFound, string.Concat((object)RecordTableEnumerator.b("", key), (object)this.recordType, (object)RecordTableEnumerator.b("", key)));
		}
		FilePathInfo info = (FilePathInfo)aliases[this.externalLinkId];
		TableLoader loader = new TableLoader(this.packageReader, this.recordIndex, this.cache, info.Path, this.recordTable);
		// The part path is the key-10 prefix plus only the file name of the alias path. The bytes
		// of that part are loaded from recordTable and read into this same cache.
		string partPath = RecordTableEnumerator.b("", key) + Path.GetFileName(info.Path);
		loader.ReadRecords(WorkbookPackageReader.ReadPartBytes(this.recordTable, partPath));
	}

	private DateTime ReadDate(byte[] data, int offset)
	{
		// The year is the 16-bit value at the offset, the month the one two bytes later, and the
		// day the byte at offset 4.
		int year = BitConverter.ToUInt16(this.buffer, offset);
		int month = BitConverter.ToUInt16(this.buffer, 2 + offset);
		byte day = this.buffer[4 + offset];
		DateTime result = new DateTime(1900, 1, 1);
		// A day of 0 gives the first of the month at midnight. Otherwise bytes 5-7 supply the
		// hour, minute and second.
		if (day == 0)
		{
			result = new DateTime(year, month, 1);
		}
		else
		{
			result = new DateTime(year, month, (int)this.buffer[4 + offset], (int)this.buffer[5 + offset], (int)this.buffer[6 + offset], (int)this.buffer[7 + offset]);
		}
		return result;
	}
}
