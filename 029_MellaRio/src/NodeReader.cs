/*
 * Rebuilds a worksheet's sheet regions from a stream of records, each starting with a var-int type
 * code. ReadRecord dispatches on that code: the header record creates a region, and nested readers
 * then fill in its items, flags and per-column filter entries. Each nested reader loops until its
 * own end code, skips one byte after it and returns. Codes a reader does not handle are passed
 * over by reading a var-uint length and skipping that many bytes. The readers share the buffer,
 * recordType and region fields, so a payload must be used before the next record replaces it.
 * Item, flag and range records act on the region that was read or set last.
 */
using System;

internal class NodeReader
{
	private Workbook2 workbook;

	private WorkbookPackageReader packageReader;

	private BinaryBufferReader reader;

	private Worksheet2 worksheet;

	private ItemIndex itemIndex;

	private RecordIndex recordIndex;

	private int recordType;

	/// <summary>
	/// Holds the payload of the latest length-prefixed record; every read overwrites it, so its
	/// offsets always refer to the record just read.
	/// </summary>
	private byte[] buffer;

	private int skipLength;

	private Allocator allocator;

	/// <summary>
	/// The region that the nested readers write into; ReadRegionHeader or SetNode sets it.
	/// </summary>
	private SheetRegion region;

	public SheetRegion Node()
	{
		return this.region;
	}

	public void SetNode(SheetRegion value)
	{
		this.region = value;
	}

	internal NodeReader(WorkbookPackageReader packageReader)
	{
		this.packageReader = packageReader;
		this.workbook = packageReader.Workbook;
		this.recordIndex = packageReader.Model;
	}

	/// <summary>
	/// Binds the reader to the item's worksheet and input, then consumes records until code 344
	/// closes this block.
	/// </summary>
	internal void ReadRecord(ItemIndex index, BinaryBufferReader input)
	{
		this.itemIndex = index;
		this.worksheet = index.Schema;
		this.allocator = this.worksheet.Context();
		this.reader = input;
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 161:
				this.ReadRangeState();
				break;
			case 343:
				this.ReadRegionHeader();
				break;
			case 344:
				this.reader.Skip(1L);
				return;
			case 345:
				this.ReadItems();
				break;
			case 513:
				this.ReadRegionFlags();
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// A var-uint gives the payload size, and the whole payload is skipped so that the next read
	/// lands on a type code.
	/// </summary>
	private void SkipRecord()
	{
		this.skipLength = this.reader.ReadVarUInt();
		this.reader.Skip(this.skipLength);
	}

	/// <summary>
	/// The header holds the bounds from offset 0, then int32 fields at 16 (sort order), 20 (base
	/// index), 24 (scale) and 28 (revision). A flag byte follows at 32, then six row heights at 36
	/// to 56, the order at 60 and three strings from offset 64.
	/// </summary>
	private void ReadRegionHeader()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		RangeBounds bounds = BinaryCodec.ReadRegion(this.buffer, 0);
		this.region = new SheetRegion(this.worksheet.Regions());
		this.region.SetFirstRow(bounds.FirstX);
		this.region.SetFirstColumn(bounds.FirstY);
		this.region.SetLastRow(bounds.LastX);
		this.region.SetLastColumn(bounds.LastY);
		// The region is listed on the worksheet before its remaining fields are set.
		this.worksheet.Regions().Add(this.region);
		int sortOrder = BitConverter.ToInt32(this.buffer, 16);
		this.region.SetHost(ContentTypeCatalog.SortOrderFromCode(sortOrder));
		int baseIndex = BitConverter.ToInt32(this.buffer, 20);
		this.region.SetBaseIndex(baseIndex);
		int scale = BitConverter.ToInt32(this.buffer, 24);
		// A zero scale leaves the region's existing scale untouched.
		if (scale != 0)
		{
			this.region.SetScale(scale);
		}
		// Bits 1, 2, 8 and 16 map to folded, grouped, locked and dirty; bit 4 is not read.
		byte flags = this.buffer[32];
		this.region.SetFolded((flags & 1) != 0);
		this.region.SetGrouped((flags & 2) != 0);
		this.region.SetLocked((flags & 8) != 0);
		this.region.SetDirty((flags & 16) != 0);
		int revision = BitConverter.ToInt32(this.buffer, 28);
		// A zero revision also clears folded, overriding bit 1 of the flags: flags 0x01 with
		// revision 0 leave the region unfolded.
		if (revision != 0)
		{
			this.region.SetRevision(revision);
		}
		else
		{
			this.region.SetFolded(false);
		}
		this.region.rowHeights[0] = BitConverter.ToInt32(this.buffer, 36);
		this.region.rowHeights[1] = BitConverter.ToInt32(this.buffer, 40);
		this.region.rowHeights[2] = BitConverter.ToInt32(this.buffer, 44);
		this.region.rowHeights[3] = BitConverter.ToInt32(this.buffer, 48);
		this.region.rowHeights[4] = BitConverter.ToInt32(this.buffer, 52);
		this.region.rowHeights[5] = BitConverter.ToInt32(this.buffer, 56);
		this.region.SetOrder(BitConverter.ToInt32(this.buffer, 60));
		// The strings are read in sequence, and each call moves offset past the string it read.
		int offset = 64;
		string baseName = BinaryCodec.ReadString(this.buffer, ref offset);
		// A null or empty base name or display name is not applied, but the note is set whatever
		// it holds.
		if (baseName != null && baseName.Length > 0)
		{
			this.region.SetBaseName(baseName);
		}
		string displayName = BinaryCodec.ReadString(this.buffer, ref offset);
		if (displayName != null && displayName.Length > 0)
		{
			this.region.SetDisplayName(displayName);
		}
		this.region.SetNote(BinaryCodec.ReadString(this.buffer, ref offset));
	}

	/// <summary>
	/// Replaces the region's cells with a new collection, then reads item records until code 346.
	/// The first int32 of the opening payload is read and not used.
	/// </summary>
	private void ReadItems()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		BitConverter.ToInt32(this.buffer, 0);
		this.region.SetCells(new TextItemCollection(this.region));
		int index = 0;
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 346:
				this.reader.Skip(1L);
				return;
			case 347:
				this.ReadItem(index);
				// Only item records advance index, so the third 347 record gets index 2 however
				// many records were skipped in between.
				index++;
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// The fixed fields fill offsets 0 to 23 (group id, kind code, three item indices, group), so
	/// the strings start at 24 in the order name, caption, footer.
	/// </summary>
	private void ReadItem(int index)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		int offset = 24;
		string name = BinaryCodec.ReadString(this.buffer, ref offset);
		// The item joins the cells before its fields are filled in.
		ChartSeries5 item = new ChartSeries5(this.region.Cells(), name, index);
		this.region.Cells().AddItem(item);
		item.GroupId = BitConverter.ToInt32(this.buffer, 0);
		CellKind4 kind = ContentTypeCatalog.LineStyleFromCode(BitConverter.ToInt32(this.buffer, 4));
		item.AssignKind(kind);
		item.ItemIndices[0] = BitConverter.ToInt32(this.buffer, 8);
		item.ItemIndices[1] = BitConverter.ToInt32(this.buffer, 12);
		item.ItemIndices[2] = BitConverter.ToInt32(this.buffer, 16);
		item.Group(BitConverter.ToInt32(this.buffer, 20));
		string caption = BinaryCodec.ReadString(this.buffer, ref offset);
		// The caption becomes both the tag and the name, replacing the first string given to the
		// constructor.
		item.SetTag(caption);
		item.AssignName(caption);
		string footer = BinaryCodec.ReadString(this.buffer, ref offset);
		item.Footer(footer);
		// Child records 351 and 352 carry raw blocks until code 348 closes the item; a later block
		// with the same code replaces an earlier one.
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 348:
				this.reader.Skip(1L);
				return;
			// The block layout matches ExtraDataWriter: one leading byte, an int32 length at
			// offset 1, and the data from offset 5.
			case 351:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				int length = this.ReadBlockLength();
				item.RawHeader = new byte[length];
				Array.Copy(this.buffer, 5, item.RawHeader, 0, length);
				break;
			}
			case 352:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				int length = this.ReadBlockLength();
				item.RawData = new byte[length];
				Array.Copy(this.buffer, 5, item.RawData, 0, length);
				break;
			}
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// Returns the int32 at offset 1 after checking that it fits behind the 5-byte prefix. For a
	/// 13-byte buffer, lengths 0 to 8 pass; a negative or larger value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private int ReadBlockLength()
	{
		int length = BitConverter.ToInt32(this.buffer, 1);
		if (length < 0 || length > this.buffer.Length - 5)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		return length;
	}

	/// <summary>
	/// Bits 1, 2, 4 and 8 of byte 0 give pinned, protected, linked and temporary. Byte 1 is not
	/// read, and the value text is a sized string from offset 2.
	/// </summary>
	private void ReadRegionFlags()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		byte flags = this.buffer[0];
		this.region.SetPinned((flags & 1) != 0);
		this.region.SetProtected((flags & 2) != 0);
		this.region.SetLinked((flags & 4) != 0);
		this.region.SetTemporary((flags & 8) != 0);
		this.region.SetValueText(BinaryCodec.ReadSizedString(this.buffer, 2));
	}

	/// <summary>
	/// Stores the position at offset 0 and the first and last values at 8 and 12 in the region's
	/// formula state; the int32 at 4 is read and dropped. It then reads column entries until code
	/// 162.
	/// </summary>
	private void ReadRangeState()
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		CellRangeState state = this.region.EnsureFormulas();
		int position = BitConverter.ToInt32(this.buffer, 0);
		BitConverter.ToInt32(this.buffer, 4);
		int first = BitConverter.ToInt32(this.buffer, 8);
		int last = BitConverter.ToInt32(this.buffer, 12);
		state.SetRangeAt(position, first, last);
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 162:
				this.reader.Skip(1L);
				return;
			case 163:
				this.ReadStyleEntries(state);
				break;
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// The column index and button flags apply to every filter entry built here. Bit 1 of byte 4
	/// sets hiddenButton, while showButton is true when bit 2 is clear: byte 0x03 gives hidden true
	/// and show false.
	/// </summary>
	private void ReadStyleEntries(CellRangeState state)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		int column = BitConverter.ToInt32(this.buffer, 0);
		bool hiddenButton = (this.buffer[4] & 1) == 1;
		bool showButton = (this.buffer[4] & 2) == 0;
		StyleEntry2 entry = null;
		// Each filter record replaces entry, so only the last one built before code 164 is added
		// to the store; if none arrived, nothing is added.
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 164:
				this.reader.Skip(1L);
				if (entry != null)
				{
					state.CellStore().AddRecord(entry);
				}
				return;
			case 165:
			{
				// The 165 payload and its child records are read inside ReadConditions.
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.Filters);
				ConditionCollection conditions = new ConditionCollection();
				entry.SetValue(conditions);
				this.ReadConditions(conditions);
				break;
			}
			case 168:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.ColorFilter);
				CellStyle10 style = new CellStyle10(entry);
				entry.SetValue(style);
				style.Visible(this.buffer[4] == 1);
				style.ColumnIndex(BitConverter.ToInt32(this.buffer, 0));
				break;
			}
			case 169:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				int familyCode = BitConverter.ToInt32(this.buffer, 0);
				int slotIndex = BitConverter.ToInt32(this.buffer, 4);
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.IconFilter);
				ViewSlot slot = new ViewSlot(entry);
				entry.SetValue(slot);
				slot.Target(ContentTypeCatalog.FontFamilyFromCode(familyCode));
				slot.Index(slotIndex);
				break;
			}
			case 170:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.Top10);
				// Bits 1, 2 and 4 of byte 0 give top, percent and whether the double at offset 1
				// holds a rank; the filter value is the double at offset 9.
				bool top = (this.buffer[0] & 1) != 0;
				bool percent = (this.buffer[0] & 2) != 0;
				bool hasRank = (this.buffer[0] & 4) != 0;
				double rank = BitConverter.ToDouble(this.buffer, 1);
				double filterValue = BitConverter.ToDouble(this.buffer, 9);
				// Without the rank bit the count stays 10; with it the rank is truncated, so 5.9
				// becomes 5.
				int count = 10;
				if (hasRank)
				{
					count = (int)rank;
				}
				ItemState itemState = new ItemState(top, percent, count);
				entry.SetValue(itemState);
				// Any exception from setting Tag is swallowed, and the entry keeps its other
				// fields.
				try
				{
					itemState.Tag = filterValue;
				}
				catch
				{
				}
				break;
			}
			case 171:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.DynamicFilter);
				PeriodWindow period = new PeriodWindow();
				entry.SetValue(period);
				int functionCode = BitConverter.ToInt32(this.buffer, 0);
				period.FilterType = ContentTypeCatalog.FunctionIdFromCode(functionCode);
				// The maximum at offset 13 becomes End only when byte 4 equals 1, while the value
				// at offset 5 always becomes Start.
				bool hasMaximum = this.buffer[4] == 1;
				double value = BitConverter.ToDouble(this.buffer, 5);
				double maximum = BitConverter.ToDouble(this.buffer, 13);
				if (hasMaximum)
				{
					period.End = maximum;
				}
				period.Start = value;
				break;
			}
			case 172:
			{
				// The 172 payload and its criterion records are read inside ReadCriteria.
				entry = new StyleEntry2(state.CellStore(), column, hiddenButton, showButton);
				entry.SetKind(ChartType2.CustomFilters);
				CriteriaCollection criteria = new CriteriaCollection();
				entry.SetValue(criteria);
				this.ReadCriteria(criteria);
				break;
			}
			default:
				this.SkipRecord();
				break;
			}
		}
	}

	/// <summary>
	/// A byte 0 of 1 turns on match-any; criterion records 174 follow until code 173.
	/// </summary>
	private void ReadCriteria(CriteriaCollection criteria)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		criteria.MatchAny(this.buffer[0] == 1);
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 173:
				this.reader.Skip(1L);
				return;
			case 174:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				byte valueType = this.buffer[0];
				byte edgeCode = this.buffer[1];
				Binding binding = new Binding();
				criteria.AddCriteria(binding);
				binding.Mode = ContentTypeCatalog.BorderEdgeFromCode(edgeCode);
				// Value type 6 marks text, read as a sized string from offset 10; any other type
				// reads a double at offset 2.
				if (valueType != 6)
				{
					binding.Value = BitConverter.ToDouble(this.buffer, 2);
				}
				else
				{
					string text = BinaryCodec.ReadSizedString(this.buffer, 10);
					binding.Value = text;
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// A byte 0 of 1 marks the collection dirty, and other values leave it as it is; the lookup
	/// code at offset 4 sets the name. Names (167) and dates (175) follow until code 166.
	/// </summary>
	private void ReadConditions(ConditionCollection conditions)
	{
		this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
		if (this.buffer[0] == 1)
		{
			conditions.IsDirty = true;
		}
		int lookupCode = BitConverter.ToInt32(this.buffer, 4);
		conditions.name = ContentTypeCatalog.GetLookupName(lookupCode);
		while (true)
		{
			this.recordType = this.reader.ReadVarInt();
			switch (this.recordType)
			{
			case 166:
				this.reader.Skip(1L);
				return;
			case 167:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				int offset = 0;
				string name = BinaryCodec.ReadString(this.buffer, ref offset);
				conditions.AddName(name);
				break;
			}
			case 175:
			{
				this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
				DateSpec date = new DateSpec();
				conditions.AddItem(date);
				// Six int16 fields at offsets 0 to 10 give year through second. Bytes 12 to 19 are
				// not read, and the kind comes from the int32 at offset 20.
				date.Year(BitConverter.ToInt16(this.buffer, 0));
				date.Month(BitConverter.ToInt16(this.buffer, 2));
				date.Day(BitConverter.ToInt16(this.buffer, 4));
				date.Hour(BitConverter.ToInt16(this.buffer, 6));
				date.Minute(BitConverter.ToInt16(this.buffer, 8));
				date.Second(BitConverter.ToInt16(this.buffer, 10));
				date.Kind(ContentTypeCatalog.ErrorCodeFromCode(BitConverter.ToInt32(this.buffer, 20)));
				break;
			}
			default:
				this.SkipRecord();
				break;
			}
		}
	}
}
