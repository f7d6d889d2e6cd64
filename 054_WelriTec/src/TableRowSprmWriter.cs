/*
 * Converts table-row and table-style formatting to and from compact binary property records
 * (sprms). When reading, the chunk writer created in the constructor is handed raw bytes, and each
 * record reaches the IAttributeHandler method, which decodes it into the current row, cell or
 * style format held in dkc. When writing, the row-record method builds per-row cell-format lists
 * under key 5100. It then calls the record builder twice, once for direct attributes and once for
 * the full format. The builder's useDirectAttrs flag makes the overridden write hook choose
 * WriteDirectRowProperties or WriteRowProperties. Fields such as previousRowFormat,
 * sourceRowFormat and gridInfo carry state between these calls, so a new row must go through the
 * entry methods, not the private writers.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TableRowSprmWriter : PropertyCodecBase, IAttributeHandler, ISprmSink
{
	/// <summary>
	/// Lookup table passed to SharedAttributeWriter when the direct writer emits per-cell border
	/// sprm 54831.
	/// </summary>
	private static readonly spr9182 attributeTable;

	/// <summary>
	/// Lookup table passed to SharedAttributeWriter when a table style writes its 54836 margin
	/// records.
	/// </summary>
	private static readonly spr4355 attributeMap;

	/// <summary>
	/// Set by the record builder; the write hook reads it to choose the direct writer (true) or the
	/// full writer (false).
	/// </summary>
	private bool useDirectAttrs;

	/// <summary>
	/// Row format last given to the record builder; the direct writer takes its 5100 cell list from
	/// here rather than from dkc.
	/// </summary>
	private RowFormat sourceRowFormat;

	private CellFormat defaultCellFormat;

	/// <summary>
	/// Row passed to the row-start method; CommitRowFormat points dkc back at it after the data has
	/// been read.
	/// </summary>
	private RowFormat pendingRowFormat;

	/// <summary>
	/// Non-null only while the row-record method runs on a row with a format revision. It holds the
	/// pre-revision format, which the writers emit as the 54887/13928 pair.
	/// </summary>
	private RowFormat previousRowFormat;

	private TableBinaryWriter sprmCollector;

	/// <summary>
	/// Value of sprm 38401 for the row being read; reset to 0 at row start and checked in
	/// AdjustGridBefore.
	/// </summary>
	private int gridSpanCount;

	private spr13199 gridInfo;

	private ChunkWriter sprmStreamWriter;

	/// <summary>
	/// Compared numerically: 257 and above counts as extended in IsExtendedVersion, and the 38402
	/// padding is only applied when the value is exactly 193.
	/// </summary>
	private RowReaderContext wordVersion;

	static TableRowSprmWriter()
	{
		attributeTable = new spr9182();
		attributeMap = new spr4355();
	}

	internal TableRowSprmWriter(BinaryReader reader, StringTable stringTable, RowReaderContext version)
		: base(stringTable)
	{
		defaultCellFormat = new CellFormat();
		// The chunk writer gets this object as its handler, so records it reads reach the
		// IAttributeHandler method below.
		sprmStreamWriter = new ChunkWriter(this, reader);
		wordVersion = version;
		sprmCollector = new TableBinaryWriter();
	}

	private RowFormat CurrentRowFormat
	{
		get
		{
			return (RowFormat)dkc;
		}
	}

	private CellCollection2 CurrentCells
	{
		get
		{
			return CurrentRowFormat.CellsPr;
		}
	}

	private bool IsExtendedVersion
	{
		get
		{
			// For example, 256 gives false and 257 gives true; several read branches skip work
			// when this is true.
			return (int)wordVersion >= 257;
		}
	}

	internal void SetTableFlag(bool value)
	{
		sprmStreamWriter.ksu(value);
	}

	/// <summary>
	/// Maps a single side flag to the row padding key it stands for: 1 to 4300, 2 to 4020, 4 to
	/// 4310 and 8 to 4320. These are the same row keys ReadCellMargins sets. Combined or unknown
	/// flags give 0.
	/// </summary>
	int ISprmSink.__n5feceb66ffc86f38d952786c(PropertyId2 sprm, CellFlag side)
	{
		switch (side)
		{
		case (CellFlag)1:
			return 4300;
		case (CellFlag)2:
			return 4020;
		case (CellFlag)4:
			return 4310;
		case (CellFlag)8:
			return 4320;
		default:
			return 0;
		}
	}

	void ISprmSink.__n5feceb66ffc86f38d952786c(PropertyId2 sprm, int key, int index, CellFlag flags, object value)
	{
		// Every value is written as a 54836 record with fixed 0 and 1 arguments, whatever sprm,
		// key or index the caller passes.
		RowCellWriter.iai(dke, (PropertyId2)54836, 0, 1, flags, value);
	}

	/// <summary>
	/// Reads one row's property bytes: the row is made current, the bytes go to the chunk writer,
	/// and CommitRowFormat then finishes the row.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(byte[] data, RowFormat rowFormat, int position)
	{
		__n5feceb66ffc86f38d952786c(rowFormat, position);
		sprmStreamWriter.ksu(data);
		CommitRowFormat();
	}

	internal void __n5feceb66ffc86f38d952786c(byte[] data, TableStyle2 style)
	{
		// The style is kept in dkg so shading records (54919) read outside a cell context can be
		// stored on the style's borders.
		dkg = style;
		dkc = style.__n4e07408562bedb8b60ce05c1();
		sprmStreamWriter.ksu(data);
		// Key 4005 is dropped from the style's frame format once its bytes have been read.
		style.GetFrameFormat().Remove(4005);
	}

	internal void __n5feceb66ffc86f38d952786c(RowFormat rowFormat, int position)
	{
		dkc = rowFormat;
		pendingRowFormat = rowFormat;
		// Clears the grid value from the previous row so AdjustGridBefore only sees a 38401 read
		// for this row.
		gridSpanCount = 0;
		// Seeds the table options with 1536. WriteTableOptions skips exactly this value, so a row
		// without a 29706 record returns to the value that is not written.
		CurrentRowFormat.SetAttr(4140, (object)(TableOptionFlags)1536);
	}

	internal void CommitRowFormat()
	{
		// Reading may leave dkc pointing at another collection, so it is reset before the grid
		// adjustment works on the row.
		dkc = pendingRowFormat;
		// Rows with no cell formats are left unchanged.
		if (CurrentCells != null && CurrentCells.Count != 0)
		{
			AdjustGridBefore();
		}
	}

	internal CompressedRecord __n5feceb66ffc86f38d952786c(TableRow row, CompressedRecord header, BinaryWriter writer, spr13199 grid)
	{
		CellCollection cells = row.Cells;
		// All later steps work on the format returned by epx, and aok ties it to the row.
		RowFormat rowFormat = row.RowFormat.epx();
		rowFormat.aok(row);
		int rowIndex = row.apa();
		// Only the first row of a table takes in the table-level format through jcv.
		if (rowIndex == 0)
		{
			rowFormat.jcv(row.OwnerTable.TableFormat);
		}
		CopyCellFormats(cells, rowFormat, false);
		CopyRevisionCellFormats(cells, rowFormat);
		// When the row has a format revision, the revision attributes become the format to write,
		// and the pre-revision format is kept in previousRowFormat. The writers then emit it under
		// 54887/13928.
		if (rowFormat.IsChangedFormat)
		{
			RowFormat revisionFormat = rowFormat.FormatRevision.Attributes().Clone() as RowFormat;
			if (rowFormat.OwnerRow.OwnerTable.TableFormat.IsChangedFormat && rowIndex == 0)
			{
				revisionFormat.jcv(rowFormat.OwnerRow.OwnerTable.TableFormat.FormatRevision.Attributes());
			}
			revisionFormat.aok(row);
			rowFormat.dbi((FormatBase)revisionFormat);
			previousRowFormat = rowFormat;
			rowFormat = revisionFormat;
		}
		// When the grid check fails, only the row's and cells' direct attributes are written, and
		// the revision format chosen above is replaced.
		if (!grid.adog())
		{
			rowFormat = (RowFormat)row.RowFormat.SysDirectAttrs;
			CopyCellFormats(cells, rowFormat, true);
			CopyRevisionCellFormats(cells, rowFormat);
		}
		// The direct record is written inline. The length prefix covers header plus direct bytes;
		// for example, a 6-byte header and 20-byte record give 26.
		DataRecord directRecord = __n5feceb66ffc86f38d952786c(rowFormat, true, grid);
		// The stream offset is taken before the length and bytes are written, so the position
		// record points at the length prefix.
		int position = (int)writer.BaseStream.Position;
		int length = directRecord.jsd().Length + header.jsd().Length;
		writer.Write((ushort)length);
		writer.Write(header.jsd());
		writer.Write(directRecord.jsd());
		DataRecord positionRecord = WritePositionRecord(position);
		CompressedRecord result = new CompressedRecord(0, positionRecord.jsd());
		result.__n5feceb66ffc86f38d952786c((DataRecord)header);
		// The returned record holds the position sprm, the header and a second, non-direct
		// encoding of the same row format.
		DataRecord rowRecord = __n5feceb66ffc86f38d952786c(rowFormat, false, grid);
		result.__n5feceb66ffc86f38d952786c(rowRecord);
		// The 5100 cell lists made by CopyCellFormats and CopyRevisionCellFormats are removed from
		// the row and its revision, so they are not left on the document.
		row.RowFormat.Remove(5100);
		FormatRevision2 revision = row.RowFormat.FormatRevision;
		if (revision != null)
		{
			revision.Attributes().Remove(5100);
		}
		// Cleared so a later row without a revision does not emit this row's revision data.
		previousRowFormat = null;
		return result;
	}

	internal DataRecord __n5feceb66ffc86f38d952786c(RowFormat rowFormat, bool useDirect, spr13199 grid)
	{
		// These fields are read by the write hook and the writers, so they must be set before dkn
		// runs.
		useDirectAttrs = useDirect;
		gridInfo = grid;
		sprmCollector.__n5feceb66ffc86f38d952786c(dke);
		sourceRowFormat = rowFormat;
		// For direct output without a grid, the direct attributes are encoded instead of the given
		// format.
		RowFormat attrs = (useDirect && !grid.adog()) ? (RowFormat)rowFormat.SysDirectAttrs : rowFormat;
		return new DataRecord(dkn((WordAttrCollection)attrs));
	}

	internal StyleDataReader __n5feceb66ffc86f38d952786c(TableStyle2 style)
	{
		// Rewinds the shared output stream so the style's bytes start at offset 0.
		dke.BaseStream.Position = 0L;
		dkc = style.__n4e07408562bedb8b60ce05c1();
		// Only a style index of 15 or more is written as 22074.
		if (style.Istd >= 15)
		{
			dke.hwd((PropertyId2)22074, style.Istd);
		}
		WriteTableBorders(true);
		WriteWidth((PropertyId2)62999, 4250);
		SharedAttributeWriter.oap((WordAttrCollection)CurrentRowFormat, (PropertyId2)54836, (ISprmSink)this, attributeMap);
		WriteWidth((PropertyId2)63073, 4340);
		// Each style entry that has a cell format gets its own 54890 group. The marker from the
		// opening dkn call is passed back to dkn to close the group after the borders and shading.
		foreach (BorderStyle5 key in style.GetEntries().Keys)
		{
			CellFormat cellFormat = style.GetEntries()[key].iul();
			if (cellFormat == null)
			{
				continue;
			}
			long marker = dkn((PropertyId2)54890, key);
			// Vertical alignment is written only when the cell format holds key 3060.
			if (cellFormat.jci(3060))
			{
				dke.hwc((PropertyId2)13436, (int)(byte)cellFormat.VerticalAlignment);
			}
			dlc((PropertyId2)54399, (object)cellFormat.Borders.Top);
			dlc((PropertyId2)54912, (object)cellFormat.Borders.Bottom);
			dlc((PropertyId2)54913, (object)cellFormat.Borders.Left);
			dlc((PropertyId2)54914, (object)cellFormat.Borders.Right);
			dlc((PropertyId2)54915, (object)cellFormat.Borders.Horizontal);
			dlc((PropertyId2)54916, (object)cellFormat.Borders.Vertical);
			dlc((PropertyId2)54917, (object)cellFormat.Borders.DiagonalUp);
			dlc((PropertyId2)54918, (object)cellFormat.Borders.DiagonalDown);
			dks((PropertyId2)54919, cellFormat.dbf(3170));
			dkn(marker);
		}
		if (dkc.jci(4500))
		{
			dke.hwc((PropertyId2)13448, (int)(long)dkc.dbf(4500));
		}
		if (dkc.jci(4510))
		{
			dke.hwc((PropertyId2)13449, (int)(long)dkc.dbf(4510));
		}
		// After all entries, the shading of the style's own borders is written under the same sprm
		// as the per-entry shading.
		dks((PropertyId2)54919, style.GetBorders().dbf(3170));
		return new StyleDataReader(dko());
	}

	public bool __n5feceb66ffc86f38d952786c(PropertyId2 sprm, ReadPass pass, int length, BinaryReader reader)
	{
		// Only pass 5 decodes anything; other passes report the record as handled without reading
		// it.
		if (pass != (ReadPass)5)
		{
			return true;
		}
		dkd = reader;
		sprmCollector.SetReader(reader);
		// The collector gets no cell list while dld() is true.
		sprmCollector.__n5feceb66ffc86f38d952786c(dld() ? null : CurrentCells);
		switch (sprm)
		{
		case (PropertyId2)13315:
			{
				// The stored value is the inverse of the byte read, and it is ignored for extended
				// versions. In those versions 4360 comes only from 13414.
				bool canSplit = !reader.ReadBoolean();
				if (!IsExtendedVersion)
				{
					dkc.SetAttr(4360, (object)canSplit);
				}
				break;
			}
		case (PropertyId2)13316:
			dkc.SetAttr(4040, (object)(reader.ReadByte() == 1));
			break;
		case (PropertyId2)13413:
			(dkc as RowFormat).Positioning.SetAttr(69, (object)(reader.ReadByte() == 0));
			break;
		case (PropertyId2)13414:
			dkc.SetAttr(4360, (object)!reader.ReadBoolean());
			break;
		case (PropertyId2)13436:
			dkc.SetAttr(3060, (object)(VerticalAlignment)reader.ReadByte());
			break;
		case (PropertyId2)13448:
			dkc.SetAttr(4500, (object)(long)reader.ReadByte());
			break;
		case (PropertyId2)13449:
			dkc.SetAttr(4510, (object)(long)reader.ReadByte());
			break;
		case (PropertyId2)13837:
			dku(63, 64);
			break;
		case (PropertyId2)13845:
			dkc.SetAttr(4240, (object)(reader.ReadByte() == 1 ? LayoutType.AutoFit : LayoutType.Fixed));
			break;
		case (PropertyId2)13928:
			ReadFormatRevision();
			break;
		case (PropertyId2)21504:
			dkc.SetAttr(5101, (object)(RowAlignment)reader.ReadInt16());
			break;
		case (PropertyId2)21642:
			if (dkc is RowFormat)
			{
				CurrentRowFormat.HorizontalAlignment = (RowAlignment)reader.ReadInt16();
			}
			break;
		case (PropertyId2)22027:
			dkc.SetAttr(4380, (object)(reader.ReadInt16() != 0));
			break;
		case (PropertyId2)22052:
			sprmCollector.ReadCellMerges();
			break;
		case (PropertyId2)22074:
			CurrentRowFormat.Istd = reader.ReadUInt16();
			break;
		case (PropertyId2)29706:
			reader.ReadInt16();
			// The first short is a placeholder and is skipped; only the second short is converted
			// into option flags, matching the two shorts WriteTableOptions writes.
			dkc.SetAttr(4140, (object)StyleFlags.FromNativeValue(reader.ReadInt16()));
			break;
		case (PropertyId2)29801:
			break;
		case (PropertyId2)29817:
			dkc.SetAttr(4400, (object)reader.ReadInt32());
			break;
		case (PropertyId2)30241:
			sprmCollector.__n5feceb66ffc86f38d952786c(CurrentRowFormat);
			break;
		case (PropertyId2)30243:
			{
				int cellIndex = reader.ReadInt16();
				// Widths are read in twips and stored in points, so a value of 300 becomes 15.
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, (object)(float)(reader.ReadInt16() / 20f));
				break;
			}
		case (PropertyId2)30249:
			{
				int cellIndex = reader.ReadUInt16();
				TextDirection direction = ColorFormatter.jpl((int)reader.ReadUInt16());
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3050, (object)direction);
				break;
			}
		case (PropertyId2)37895:
			{
				int height = reader.ReadInt16();
				TableRowHeightType heightType;
				// The sign of the height carries its type: 0 is auto, negative is exact and
				// positive is at-least. For example, -300 gives Exactly with a height of 15
				// points.
				if (height == 0)
				{
					heightType = TableRowHeightType.Auto;
				}
				else if (height < 0)
				{
					heightType = TableRowHeightType.Exactly;
				}
				else
				{
					heightType = TableRowHeightType.AtLeast;
				}
				dkc.SetAttr(4110, (object)heightType);
				dkc.SetAttr(4120, (object)(float)(Math.Abs(height) / 20f));
				break;
			}
		case (PropertyId2)37902:
			dkq(61, 59);
			break;
		case (PropertyId2)37903:
			dkp(62, 60);
			break;
		case (PropertyId2)37904:
			(dkc as RowFormat).Positioning.SetAttr(67, (object)(reader.ReadInt16() / 20f));
			break;
		case (PropertyId2)37905:
			(dkc as RowFormat).Positioning.SetAttr(65, (object)(reader.ReadInt16() / 20f));
			break;
		case (PropertyId2)37918:
			(dkc as RowFormat).Positioning.SetAttr(68, (object)(reader.ReadInt16() / 20f));
			break;
		case (PropertyId2)37919:
			(dkc as RowFormat).Positioning.SetAttr(66, (object)(reader.ReadInt16() / 20f));
			break;
		case (PropertyId2)38401:
			gridSpanCount = reader.ReadInt16();
			break;
		case (PropertyId2)38402:
			{
				int padding = reader.ReadInt16();
				// Only the version value 193 applies this padding, as the same value on both left
				// and right.
				if (wordVersion == (RowReaderContext)193)
				{
					CurrentRowFormat.Paddings.Left = padding / 20f;
					CurrentRowFormat.Paddings.Right = padding / 20f;
				}
				break;
			}
		case (PropertyId2)54399:
		case (PropertyId2)54912:
		case (PropertyId2)54913:
		case (PropertyId2)54914:
		case (PropertyId2)54915:
		case (PropertyId2)54916:
		case (PropertyId2)54917:
		case (PropertyId2)54918:
			// Each of the eight border sprms maps to one cell border key through
			// GetBorderAttributeKey.
			dky(GetBorderAttributeKey(sprm));
			break;
		case (PropertyId2)54789:
		case (PropertyId2)54803:
			ApplyRowBorderPresence(sprm);
			break;
		case (PropertyId2)54792:
			sprmCollector.__n5feceb66ffc86f38d952786c(CurrentRowFormat, length, wordVersion);
			// If reading left neither side padding key set, left and right paddings are zeroed
			// rather than kept at their defaults.
			if (!CurrentRowFormat.jci(4020) && !CurrentRowFormat.jci(4320))
			{
				CurrentRowFormat.Paddings.Left = 0f;
				CurrentRowFormat.Paddings.Right = 0f;
			}
			break;
		case (PropertyId2)54793:
		case (PropertyId2)54796:
		case (PropertyId2)54802:
		case (PropertyId2)54806:
			// These cell records are only collected for versions below 257.
			if (!IsExtendedVersion)
			{
				sprmCollector.WriteRecord(sprm, length);
			}
			break;
		case (PropertyId2)54810:
		case (PropertyId2)54811:
		case (PropertyId2)54812:
		case (PropertyId2)54813:
			sprmCollector.ReadBorderSet(sprm, length);
			break;
		case (PropertyId2)54816:
		case (PropertyId2)54831:
			sprmCollector.ReadCellBorders(sprm);
			break;
		case (PropertyId2)54827:
			sprmCollector.ReadCellVerticalAlignment();
			break;
		case (PropertyId2)54828:
			{
				int cellIndex = reader.ReadUInt16();
				VerticalAlignment alignment = (VerticalAlignment)reader.ReadByte();
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3060, (object)alignment);
				break;
			}
		case (PropertyId2)54834:
			sprmCollector.ReadCellPadding();
			break;
		case (PropertyId2)54835:
			ReadCellSpacing();
			break;
		case (PropertyId2)54836:
			ReadCellMargins();
			break;
		case (PropertyId2)54837:
			{
				int cellIndex = reader.ReadInt16();
				PreferredWidth2 width = ReadWidth();
				// Unit 2 is stored divided by 50 (2500 becomes 50) and unit 3 divided by 20 (1440
				// becomes 72). Units 0 and 1 store a width of 0, and any other unit stores
				// nothing.
				switch (width.voh())
				{
				case (WidthUnit2)0:
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3014, (object)(WidthUnit2)0);
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3012, (object)0f);
					break;
				case (WidthUnit2)1:
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3014, (object)(WidthUnit2)1);
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3012, (object)0f);
					break;
				case (WidthUnit2)2:
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3014, (object)(WidthUnit2)2);
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3012, (object)(width.vog() / 50f));
					break;
				case (WidthUnit2)3:
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3014, (object)(WidthUnit2)3);
					sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3012, (object)((float)width.vog() / 20f));
					break;
				}
				break;
			}
		case (PropertyId2)54841:
			{
				int cellIndex = reader.ReadUInt16();
				bool value = !reader.ReadBoolean();
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3180, (object)value);
				break;
			}
		case (PropertyId2)54850:
			{
				int cellIndex = reader.ReadUInt16();
				bool value = reader.ReadBoolean();
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3220, (object)value);
				break;
			}
		case (PropertyId2)54880:
			dlc(4330);
			break;
		case (PropertyId2)54882:
			sprmCollector.__n5feceb66ffc86f38d952786c(length);
			break;
		case (PropertyId2)54887:
			// A fresh RowFormat is given to dkn to hold the data of this record, so it does not
			// change the current row.
			dkn((WordAttrCollection)new RowFormat((IDocument)dkh), false);
			break;
		case (PropertyId2)54890:
			dkn((IAttributeHandler)this, reader, length, (AttrKind)2);
			break;
		case (PropertyId2)54896:
		case (PropertyId2)54897:
		case (PropertyId2)54898:
			sprmCollector.WriteRecord(sprm, length);
			break;
		case (PropertyId2)54919:
			{
				ShadingInfo shading = TextureCodec.ReadColor(reader, null);
				// Shading goes to the current format when dld() is true, otherwise to the style's
				// borders; with no style it is read and dropped.
				if (dld())
				{
					dkc.SetAttr(3170, shading);
				}
				else if (dkg != null)
				{
					dkg.GetBorders().SetAttr(3170, shading);
				}
				break;
			}
		case (PropertyId2)62996:
			// Reads into the PreferredWidth2 already held under 4230, changing it in place.
			ReadWidthInto(dkc.dbg(4230) as PreferredWidth2);
			break;
		case (PropertyId2)62999:
			ReadWidthValue(4250);
			break;
		case (PropertyId2)63000:
			ReadWidthValue(4260);
			break;
		case (PropertyId2)63030:
			{
				int cellIndex = reader.ReadUInt16();
				bool value = reader.ReadBoolean();
				sprmCollector.__n5feceb66ffc86f38d952786c(cellIndex, 3190, (object)value);
				break;
			}
		case (PropertyId2)63073:
			ReadPointValue(4340);
			break;
		// An unknown sprm returns false; every handled case falls through to true.
		default:
			return false;
		}
		return true;
	}

	private void SetPresence(int key, bool present)
	{
		if (present)
		{
			dky(key);
		}
		else
		{
			dkz(key);
		}
	}

	private void ApplyRowBorderPresence(PropertyId2 sprm)
	{
		// Sprm 54803 marks the six row border keys present and 54789 marks them absent. These are
		// the sprms WriteTableBorders emits for extended and plain output.
		bool present = sprm == (PropertyId2)54803;
		SetPresence(4050, present);
		SetPresence(4060, present);
		SetPresence(4070, present);
		SetPresence(4080, present);
		SetPresence(4090, present);
		SetPresence(4100, present);
	}

	private void ReadFormatRevision()
	{
		bool hasRevision = dkd.ReadBoolean();
		if (hasRevision)
		{
			dkc.IsChangedFormat = true;
			// Marks the row as changed and copies the current properties into the revision, minus
			// keys 10011 and 10010.
			dkc.CopyPropertiesTo(CurrentRowFormat.FormatRevision.Attributes());
			RowFormat revisionFormat = (RowFormat)CurrentRowFormat.FormatRevision.Attributes();
			revisionFormat.Remove(10011);
			revisionFormat.Remove(10010);
			// When the row already has a 5100 cell list, it is kept. Otherwise a list of blank
			// cell formats is created, as long as the revision's list.
			if (dkc.jci(5100))
			{
				return;
			}
			CellCollection2 cellFormats = new CellCollection2();
			dkc.SetAttr(5100, cellFormats);
			CellCollection2 revisionCells = (CellCollection2)revisionFormat.dbf(5100);
			for (int i = 0; i < revisionCells.Count; i++)
			{
				cellFormats.Add(new CellFormat());
			}
		}
		else if (CurrentRowFormat.IsChangedFormat)
		{
			CurrentRowFormat.Remove(10011);
			CurrentRowFormat.Remove(10010);
		}
	}

	private void ReadCellSpacing()
	{
		// The first two bytes are skipped; only the side flags and the width are used.
		dkd.ReadByte();
		dkd.ReadByte();
		CellFlag sides = (CellFlag)dkd.ReadByte();
		PreferredWidth2 width = ReadWidth();
		// Spacing is stored only when all four side bits (15) are set and the width passes vol();
		// for example, 60 gives 3 points.
		if (sides == (CellFlag)15 && width.vol())
		{
			dkc.SetAttr(4290, (object)(float)(width.vog() / 20f));
		}
	}

	private void ReadCellMargins()
	{
		dkd.ReadByte();
		dkd.ReadByte();
		CellFlag sides = (CellFlag)dkd.ReadByte();
		PreferredWidth2 width = ReadWidth();
		int margin;
		if (width.vol())
		{
			margin = (int)width.vog();
		}
		else
		{
			// When the width fails vol(), only side bits 2 and 8 survive and those sides are set
			// to 0. For example, sides 15 become 10, so on a row keys 4020 and 4320 become 0.
			sides &= (CellFlag)10;
			margin = 0;
		}
		// The same record updates cell paddings when dld() is true and row paddings otherwise,
		// with a different key for each side in each case.
		if (dld())
		{
			(dkc as CellFormat).Paddings.IsDefault = false;
		}
		else
		{
			(dkc as RowFormat).Paddings.IsDefault = false;
		}
		if ((sides & (CellFlag)2) != 0)
		{
			dkc.SetAttr(dld() ? 3090 : 4020, (object)(margin / 20f));
		}
		if ((sides & (CellFlag)1) != 0)
		{
			dkc.SetAttr(dld() ? 3070 : 4300, (object)(margin / 20f));
		}
		if ((sides & (CellFlag)4) != 0)
		{
			dkc.SetAttr(dld() ? 3080 : 4310, (object)(margin / 20f));
		}
		if ((sides & (CellFlag)8) != 0)
		{
			dkc.SetAttr(dld() ? 3100 : 4320, (object)(margin / 20f));
		}
	}

	private static int GetBorderAttributeKey(PropertyId2 sprm)
	{
		switch (sprm)
		{
		case (PropertyId2)54399:
			return 3110;
		case (PropertyId2)54912:
			return 3130;
		case (PropertyId2)54913:
			return 3120;
		case (PropertyId2)54914:
			return 3140;
		case (PropertyId2)54915:
			return 3200;
		case (PropertyId2)54916:
			return 3210;
		case (PropertyId2)54917:
			return 3150;
		case (PropertyId2)54918:
			return 3160;
		// Any sprm outside the eight border records gives 0.
		default:
			return 0;
		}
	}

	private PreferredWidth2 ReadWidth()
	{
		// A width is one unit byte followed by a signed 16-bit value.
		WidthUnit2 unit = (WidthUnit2)dkd.ReadByte();
		int value = dkd.ReadInt16();
		return new PreferredWidth2(unit, value);
	}

	private void ReadWidthInto(PreferredWidth2 width)
	{
		WidthUnit2 unit = (WidthUnit2)dkd.ReadByte();
		width.voi(unit);
		// Only unit 2 is scaled (divided by 50); other units keep the raw value.
		float value = (unit == (WidthUnit2)2) ? (dkd.ReadInt16() / 50f) : dkd.ReadInt16();
		width.vog(value);
	}

	private void ReadPointValue(int key)
	{
		PreferredWidth2 width = ReadWidth();
		// Nothing is stored when the width fails vol(); otherwise twips become points.
		if (width.vol())
		{
			dkc.SetAttr(key, (object)(float)(width.vog() / 20f));
		}
	}

	private void ReadWidthValue(int key)
	{
		// Relies on a PreferredWidth2 already being stored under the key, and keeps the raw value
		// without scaling.
		PreferredWidth2 width = dkc.dbg(key) as PreferredWidth2;
		width.voi((WidthUnit2)dkd.ReadByte());
		width.vog((float)dkd.ReadInt16());
	}

	protected override void __n5feceb66ffc86f38d952786c()
	{
		if (useDirectAttrs)
		{
			WriteDirectRowProperties();
		}
		else
		{
			WriteRowProperties();
		}
	}

	private void WriteRowProperties()
	{
		// The full writer emits row-level sprms in a fixed order, with cell-level records added by
		// the collector in between.
		sprmCollector.__n5feceb66ffc86f38d952786c(CurrentCells);
		WriteRowIndent(false);
		// Row padding is written only when key 4020 is present and dlf() is false.
		if (CurrentRowFormat.jci(4020) && !dlf())
		{
			// The binary format has one padding value, so the average of left and right is
			// written in twips. With 5 and 7 points this is 120, truncated to an int.
			dke.hwd((PropertyId2)38402, (int)((CurrentRowFormat.Paddings.Left + CurrentRowFormat.Paddings.Right) * 20f / 2f));
		}
		WriteCantSplit();
		dkp((PropertyId2)13316, 4040);
		WriteTableBorders(false);
		WriteRowHeight();
		// The collector gets the grid values and the grid-before width (as an int) for the grid
		// records.
		sprmCollector.__n5feceb66ffc86f38d952786c(dlf(), gridInfo.adoe(), gridInfo.adof(), (int)CurrentRowFormat.GridBeforeWidth.vog());
		sprmCollector.WriteCellsRecord((PropertyId2)54793);
		WriteTableOptions();
		dku((PropertyId2)22027, 4380);
		dkq((PropertyId2)13837, 63, 64);
		dkp((PropertyId2)37902, 61, 59);
		dkn((PropertyId2)37903, 62, 60);
		if (CurrentRowFormat.Positioning.HasKey(67))
		{
			// Positions are stored in points and written as twips; for example, 12.5 gives 250.
			dkx((PropertyId2)37904, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromLeft * 20f), 2));
		}
		if (CurrentRowFormat.Positioning.HasKey(65))
		{
			dkx((PropertyId2)37905, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromTop * 20f), 2));
		}
		sprmCollector.WriteCellsRecord((PropertyId2)54796);
		sprmCollector.WriteCellsRecord((PropertyId2)54802);
		WriteTableBorders(true);
		WritePreferredWidth((PropertyId2)62996, 4230);
		dkr((PropertyId2)13845, dkc.dbf(4240));
		sprmCollector.WriteCellsRecord((PropertyId2)54806);
		WriteWidth((PropertyId2)62999, 4250);
		WriteWidth((PropertyId2)63000, 4260);
		sprmCollector.WriteBorderDefaults();
		if (CurrentRowFormat.Positioning.HasKey(68))
		{
			dkx((PropertyId2)37918, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromRight * 20f), 2));
		}
		if (CurrentRowFormat.Positioning.HasKey(66))
		{
			dkx((PropertyId2)37919, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromBottom * 20f), 2));
		}
		SharedAttributeWriter.oap(CurrentCells, (PropertyId2)54834, (ISprmSink)sprmCollector);
		RowCellWriter.iai(dke, (PropertyId2)54835, (CellFlag)15, CurrentRowFormat.dbf(4290));
		if (!dlf())
		{
			SharedAttributeWriter.oaq(CurrentRowFormat, (PropertyId2)54836, this);
		}
		sprmCollector.WriteAllBorders();
		dkx((PropertyId2)54880, 4330);
		WriteWidth((PropertyId2)63073, 4340);
		dks((PropertyId2)13413, 4350);
		dks((PropertyId2)13414, 4360);
		sprmCollector.WriteCellsRecord((PropertyId2)54896);
		sprmCollector.WriteCellsRecord((PropertyId2)54897);
		sprmCollector.WriteCellsRecord((PropertyId2)54898);
		dky((PropertyId2)29817, 4400);
		dku((PropertyId2)21642, 4010);
		// The pre-revision format is swapped into dkc only while the 54887/13928 pair is written,
		// and restored straight after.
		if (previousRowFormat != null && !dlf())
		{
			WordAttrCollection saved = dkc;
			dkc = previousRowFormat;
			dkn((PropertyId2)54887, (PropertyId2)13928);
			dkc = saved;
		}
	}

	private void WriteDirectRowProperties()
	{
		// The direct writer starts from the 5100 cell list of the format being encoded.
		sprmCollector.__n5feceb66ffc86f38d952786c((CellCollection2)CurrentRowFormat.dbf(5100));
		int padding = (int)((CurrentRowFormat.Paddings.Left + CurrentRowFormat.Paddings.Right) * 20f / 2f);
		// The 38401 value adds the grid value, the averaged padding in twips and the grid-before
		// width; for example, 100 + 108 + 0 gives 208.
		dke.hwd((PropertyId2)38401, gridInfo.adoe() + padding + (int)CurrentRowFormat.GridBeforeWidth.vog());
		sprmCollector.WriteTableHeader(dlf());
		sprmCollector.__n5feceb66ffc86f38d952786c(false);
		SharedAttributeWriter.oap((CellCollection2)CurrentRowFormat.dbf(5100), 3010, (PropertyId2)30243, (ISprmSink)sprmCollector);
		Table table = (CurrentRowFormat.OwnerRow != null) ? CurrentRowFormat.OwnerRow.OwnerTable : null;
		if (table != null)
		{
			// Style id lookup order: the row's own 4006 key, then the revised table format's 4006
			// when the row has a revision and the table format is changed, then the table's style.
			string styleId = CurrentRowFormat.HasKey(4006) ? (string)CurrentRowFormat.enz(4006) : string.Empty;
			if (string.IsNullOrEmpty(styleId))
			{
				if (previousRowFormat != null && table.TableFormat.IsChangedFormat)
				{
					RowFormat revisionFormat = table.TableFormat.FormatRevision.Attributes() as RowFormat;
					styleId = revisionFormat.HasKey(4006) ? (string)revisionFormat.enz(4006) : string.Empty;
				}
				else
				{
					styleId = (table.TableStyle != null) ? table.TableStyle.StyleId : string.Empty;
				}
			}
			// Index 11 is written when there is no style id, when the style is not a TableStyle2,
			// or when the collection returns 4095.
			int styleIndex = 11;
			if (!string.IsNullOrEmpty(styleId))
			{
				TableStyle2 tableStyle = CurrentRowFormat.Document.Styles.cjp(styleId) as TableStyle2;
				if (tableStyle != null)
				{
					int index = CurrentRowFormat.Document.Styles.DocStyleCollection.cjl((Style)tableStyle);
					styleIndex = (index != 4095) ? index : 11;
				}
			}
			dke.hwd((PropertyId2)22074, styleIndex);
		}
		// Padding is skipped when it is 0 or dlf() is true.
		if (!dlf() && padding != 0)
		{
			dke.hwd((PropertyId2)38402, padding);
		}
		WriteCantSplit();
		dkp((PropertyId2)13316, 4040);
		WriteRowHeight();
		// Cell records from here on come from the source format's cell list, so direct output
		// still covers every cell.
		CellCollection2 cellFormats = (CellCollection2)sourceRowFormat.dbf(5100);
		sprmCollector.__n5feceb66ffc86f38d952786c(cellFormats, (PropertyId2)54793);
		dku((PropertyId2)22027, 4380);
		WriteTableOptions();
		dkq((PropertyId2)13837, 63, 64);
		dkp((PropertyId2)37902, 61, 59);
		dkn((PropertyId2)37903, 62, 60);
		if (CurrentRowFormat.Positioning.HasKey(67))
		{
			dkx((PropertyId2)37904, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromLeft * 20f), 2));
		}
		if (CurrentRowFormat.Positioning.HasKey(65))
		{
			dkx((PropertyId2)37905, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromTop * 20f), 2));
		}
		sprmCollector.__n5feceb66ffc86f38d952786c(cellFormats, (PropertyId2)54796);
		sprmCollector.__n5feceb66ffc86f38d952786c(cellFormats, (PropertyId2)54802);
		sprmCollector.__n5feceb66ffc86f38d952786c();
		WriteTableBorders(true);
		WritePreferredWidth((PropertyId2)62996, 4230);
		dkr((PropertyId2)13845, dkc.dbg(4240));
		sprmCollector.__n5feceb66ffc86f38d952786c(cellFormats, (PropertyId2)54806);
		WriteWidth((PropertyId2)62999, 4250);
		WriteWidth((PropertyId2)63000, 4260);
		SharedAttributeWriter.oap(cellFormats, 3050, (PropertyId2)30249, (ISprmSink)sprmCollector);
		SharedAttributeWriter.oap(cellFormats, 3060, (PropertyId2)54828, (ISprmSink)sprmCollector);
		if (CurrentRowFormat.Positioning.HasKey(68))
		{
			dkx((PropertyId2)37918, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromRight * 20f), 2));
		}
		if (CurrentRowFormat.Positioning.HasKey(66))
		{
			dkx((PropertyId2)37919, (object)(short)Math.Round((double)((float)CurrentRowFormat.Positioning.DistanceFromBottom * 20f), 2));
		}
		sprmCollector.MarkVerticalMerges();
		sprmCollector.__n5feceb66ffc86f38d952786c(true);
		SharedAttributeWriter.oap(cellFormats, 3190, (PropertyId2)63030, (ISprmSink)sprmCollector);
		SharedAttributeWriter.oap(cellFormats, 3180, (PropertyId2)54841, (ISprmSink)sprmCollector);
		SharedAttributeWriter.oap(cellFormats, (PropertyId2)54831, (ISprmSink)sprmCollector, attributeTable);
		SharedAttributeWriter.oap(cellFormats, 3220, (PropertyId2)54850, (ISprmSink)sprmCollector);
		sprmCollector.WriteAllBorders();
		object noWrap = null;
		if ((dkc as RowFormat).Positioning.jci(69))
		{
			// The stored flag is inverted back to the form the reader expects for 13413; when key
			// 69 is absent, null is passed.
			noWrap = !(bool)(dkc as RowFormat).Positioning.dbg(69);
		}
		dkq((PropertyId2)13413, noWrap);
		SharedAttributeWriter.oap(cellFormats, (PropertyId2)54834, (ISprmSink)sprmCollector);
		RowCellWriter.iai(dke, (PropertyId2)54835, (CellFlag)15, CurrentRowFormat.dbf(4290));
		dkx((PropertyId2)54880, 4330);
		SharedAttributeWriter.oaq(CurrentRowFormat, (PropertyId2)54836, this);
		dks((PropertyId2)13414, 4360);
		sprmCollector.WriteCellsRecord((PropertyId2)54896);
		sprmCollector.WriteCellsRecord((PropertyId2)54897);
		sprmCollector.WriteCellsRecord((PropertyId2)54898);
		WriteWidth((PropertyId2)63073, 4340);
		dky((PropertyId2)29817, 4400);
		WriteRowIndent(true);
		// Same revision output as in WriteRowProperties, written last in the direct stream.
		if (previousRowFormat != null && !dlf())
		{
			WordAttrCollection saved = dkc;
			dkc = previousRowFormat;
			dkn((PropertyId2)54887, (PropertyId2)13928);
			dkc = saved;
		}
	}

	private bool HasMergedCells()
	{
		// True as soon as any cell has a horizontal or vertical merge; an empty cell list gives
		// false.
		for (int i = 0; i < CurrentCells.Count; i++)
		{
			if (CurrentCells.rwa(i).HorizontalMerge != CellMerge.None)
			{
				return true;
			}
			if (CurrentCells.rwa(i).VerticalMerge != CellMerge.None)
			{
				return true;
			}
		}
		return false;
	}

	private void WriteCantSplit()
	{
		// Rows with merged cells always get 13315 written as true, whatever key 4360 holds.
		if (HasMergedCells())
		{
			dke.hwc((PropertyId2)13315, true);
			return;
		}
		if (dkc.HasKey(4360))
		{
			dks((PropertyId2)13315, 4360);
		}
	}

	private static void CopyCellFormats(CellCollection cells, RowFormat rowFormat, bool directOnly)
	{
		CellCollection2 cellFormats = new CellCollection2();
		// Each call stores a new list under 5100, replacing any list from an earlier call.
		rowFormat.SetAttr(5100, cellFormats);
		foreach (TableCell cell in cells)
		{
			cellFormats.Add(directOnly ? (object)cell.CellFormat.SysDirectAttrs : cell.CellFormat);
		}
	}

	private void CopyRevisionCellFormats(CellCollection cells, RowFormat rowFormat)
	{
		if (!rowFormat.HasFormatRevision)
		{
			return;
		}
		FormatRevision2 revision = rowFormat.FormatRevision;
		RowFormat revisionFormat = (RowFormat)revision.Attributes();
		CellCollection2 cellFormats = new CellCollection2();
		revisionFormat.SetAttr(5100, cellFormats);
		foreach (TableCell cell in cells)
		{
			FormatRevision2 cellRevision = cell.CellFormat.FormatRevision;
			// Cells without their own revision share the single defaultCellFormat instance, so the
			// revision list stays the same length as the cell list.
			cellFormats.Add((cellRevision != null) ? (object)cellRevision.Attributes() : defaultCellFormat);
		}
	}

	private DataRecord WritePositionRecord(int position)
	{
		// Reuses the shared output stream from offset 0, overwriting its earlier contents.
		dke.BaseStream.Position = 0L;
		dke.hwf((PropertyId2)25707, position);
		return new DataRecord(dko());
	}

	private void WriteRowIndent(bool direct)
	{
		// Nothing is written when key 4010 is missing or holds null.
		if (!CurrentRowFormat.HasKey(4010))
		{
			return;
		}
		object indent = CurrentRowFormat.dbf(4010);
		if (indent == null)
		{
			return;
		}
		// The same value goes to 21642 in direct output and to 21504 otherwise.
		dke.hwd((PropertyId2)(direct ? 21642 : 21504), (int)indent);
	}

	private void WriteTableBorders(bool extended)
	{
		RowFormat source = CurrentRowFormat;
		// A row whose borders are default falls back to its table's borders; if those are also
		// default, nothing is written.
		if (CurrentRowFormat.Borders.IsDefault && CurrentRowFormat.OwnerRow != null)
		{
			source = CurrentRowFormat.OwnerRow.OwnerTable.TableFormat;
		}
		if (source.Borders.IsDefault)
		{
			return;
		}
		dke.hwc((PropertyId2)(extended ? 54803 : 54789));
		// The length byte is six times the size of one border as reported by BorderCodec.iam for
		// the chosen format.
		dke.Write((byte)(BorderCodec.iam(extended) * 6));
		BorderCodec.iam(source.Borders.Top, (BinaryWriter)dke, false, extended);
		BorderCodec.iam(source.Borders.Left, (BinaryWriter)dke, false, extended);
		BorderCodec.iam(source.Borders.Bottom, (BinaryWriter)dke, false, extended);
		BorderCodec.iam(source.Borders.Right, (BinaryWriter)dke, false, extended);
		BorderCodec.iam(source.Borders.Horizontal, (BinaryWriter)dke, false, extended);
		BorderCodec.iam(source.Borders.Vertical, (BinaryWriter)dke, false, extended);
	}

	private void WriteRowHeight()
	{
		// Written only when the height type or the height value is set on the row.
		if (!CurrentRowFormat.jci(4110) && !CurrentRowFormat.jci(4120))
		{
			return;
		}
		int height = FloatComparer.taldaren(CurrentRowFormat.Height * 20f, 0);
		// Exact heights are written negative so the reader can recover the type; for example, 15
		// points gives 300, written as -300.
		if (CurrentRowFormat.HeightType == TableRowHeightType.Exactly && height > 0)
		{
			height = -height;
		}
		dke.hwd((PropertyId2)37895, height);
	}

	private void WriteTableOptions()
	{
		// The 1536 value seeded at row start is treated as default and not written.
		if (CurrentRowFormat.TableOption == (TableOptionFlags)1536)
		{
			return;
		}
		dke.hwc((PropertyId2)29706);
		// A zero short comes before the flags; the reader skips it.
		dke.Write((short)0);
		dke.Write((short)StyleFlags.ToNativeValue(CurrentRowFormat.TableOption));
	}

	private void WritePreferredWidth(PropertyId2 sprm, int key)
	{
		PreferredWidth2 width = (PreferredWidth2)CurrentRowFormat.dbg(key);
		// A default width on the row is replaced by the owning table's preferred width.
		if (width.IsDefault)
		{
			Table table = CurrentRowFormat.OwnerRow.OwnerTable;
			if (table != null)
			{
				width = table.PreferredTableWidth;
			}
		}
		if (width == null)
		{
			return;
		}
		dke.hwc(sprm);
		dke.Write((byte)width.voh());
		// Percent widths (unit 2) are multiplied by 50, so 50 becomes 2500; other units are
		// written as the stored value cast to short.
		short value = (width.voh() != (WidthUnit2)2) ? (short)width.vog() : (short)(width.vog() * 50f);
		dke.Write(value);
	}

	private void WriteWidth(PropertyId2 sprm, int key)
	{
		object value = CurrentRowFormat.dbf(key);
		if (value == null || !CurrentRowFormat.HasKey(key))
		{
			return;
		}
		dke.hwc(sprm);
		// The unit byte is always 3. A PreferredWidth2 keeps its stored value, while a float in
		// points is scaled and rounded, so 7.5 becomes 150.
		dke.Write((byte)3);
		int twips;
		PreferredWidth2 width = value as PreferredWidth2;
		if (width != null)
		{
			twips = (int)width.vog();
		}
		else
		{
			twips = (int)Math.Round((double)((float)value * 20f));
		}
		dke.Write((short)twips);
	}

	private void AdjustGridBefore()
	{
		// Only applies when the row's preferred width unit is 3.
		if (CurrentRowFormat.PreferredWidth.voh() != (WidthUnit2)3)
		{
			return;
		}
		// Sums grid-before, grid-after and every cell width in twips.
		int totalWidth = (int)(CurrentRowFormat.GridBeforeWidth.vog() + CurrentRowFormat.GridAfterWidth.vog());
		CellCollection2 cellFormats = (CellCollection2)CurrentRowFormat.dbf(5100);
		for (int i = 0; i < cellFormats.Count; i++)
		{
			totalWidth += cellFormats.rwa(i).TwipCellWidth;
		}
		// When the preferred width is larger than the sum and 38401 was read, the gap moves into
		// grid-before. For example, preferred 9000 with cells 2000 and 3000 and no grid widths
		// sets grid-before to 4000.
		if (CurrentRowFormat.PreferredWidth.vog() > totalWidth && gridSpanCount > 0)
		{
			CurrentRowFormat.GridBeforeWidth.vog(CurrentRowFormat.PreferredWidth.vog() - totalWidth);
		}
	}
}
