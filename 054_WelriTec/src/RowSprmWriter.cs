/*
 * Converts table-row and table-style formatting between attribute collections and binary sprm
 * (property modifier) streams in both directions. For reading, ReadRowFormat and ReadTableStyle
 * point the shared dkv target at a row format or at style properties and run the attribute loader,
 * which was handed this instance as its IAttributeReader. The public opcode handler then decodes
 * each table sprm into attribute keys, with per-cell operands routed through sprmBuilder. For
 * writing, WriteRow fills per-cell format lists under key 5100 and builds a main and an extended
 * block through BuildRowSprms; the overridden hook chooses WriteMainRowSprms or
 * WriteExtendedRowSprms from writeMainBlock. Fields such as dkv, writeMainBlock, layoutContext and
 * revisedRowFormat hold per-call state, so an instance works on one row at a time and
 * BuildRowSprms must set them before output starts.
 */
using System;
using System.IO;

internal class RowSprmWriter : DocumentWriterBase, IAttributeReader, ISprmAttributeSink
{
	/// <summary>
	/// Selects version-specific handling: TFCantSplit90 is applied only before Word2002,
	/// TDxaGapHalf becomes padding only for Word97, and the TDefTableShd family is buffered only
	/// before Word2002.
	/// </summary>
	private readonly WordVersion version;

	/// <summary>
	/// Bound to this instance and to the constructor's reader; ReadRowFormat, ReadTableStyle and
	/// WriteRowFlag all go through it.
	/// </summary>
	private AttributeLoader attributeLoader;

	/// <summary>
	/// Raw TDxaLeft operand in twips from the current read. BeginRowFormat resets it to 0, and
	/// AdjustGridBefore widens the grid-before only when it is positive.
	/// </summary>
	private int leftIndent;

	/// <summary>
	/// Set by BuildRowSprms and read by the output hook to choose between the main and the extended
	/// sprm sequence.
	/// </summary>
	private bool writeMainBlock;

	/// <summary>
	/// Collects per-cell operands while reading and emits the cell-array sprms while writing;
	/// BuildRowSprms resets it onto dkx before each block.
	/// </summary>
	private SprmBuilder sprmBuilder;

	private static TableOperandProvider tableOperandProvider;

	/// <summary>
	/// Set by WriteRow only when the row carries a tracked format change, and cleared at the end of
	/// WriteRow; while it is set, both writers append TPropRMark from it.
	/// </summary>
	private WelriTec.Formatting.RowFormat revisedRowFormat;

	/// <summary>
	/// Set by BuildRowSprms; WriteMainRowSprms reads the cell list under key 5100 from this field
	/// rather than from dkv.
	/// </summary>
	private WelriTec.Formatting.RowFormat currentRowFormat;

	private TableLayoutContext layoutContext;

	private static DefaultOperandProvider defaultOperandProvider;

	/// <summary>
	/// Shared placeholder for cells without a format revision, so the revision cell list lines up
	/// index for index with the row's cells.
	/// </summary>
	private readonly WelriTec.Formatting.CellFormat emptyCellFormat;

	/// <summary>
	/// Row format given to BeginRowFormat; RestoreRowFormat puts it back into dkv so the grid
	/// adjustment runs against this row whatever the load left in dkv.
	/// </summary>
	private WelriTec.Formatting.RowFormat savedRowFormat;

	static RowSprmWriter()
	{
		tableOperandProvider = new TableOperandProvider();
		defaultOperandProvider = new DefaultOperandProvider();
	}

	internal RowSprmWriter(BinaryReader reader, CodecContext context, WordVersion version)
		: base(context)
	{
		emptyCellFormat = new WelriTec.Formatting.CellFormat();
		attributeLoader = new AttributeLoader(this, reader);
		this.version = version;
		sprmBuilder = new SprmBuilder();
	}

	/// <summary>
	/// Maps a padding side to the row-level attribute key that ReadCellPadding writes: Right 4320,
	/// Top 4300, Left 4020, Bottom 4310. Any other flag value gives 0.
	/// </summary>
	int ISprmAttributeSink.__n5feceb66ffc86f38d952786c(SprmOpcode opcode, PaddingFlags side)
	{
		switch (side)
		{
		case PaddingFlags.Right:
			return 4320;
		case PaddingFlags.Top:
			return 4300;
		case PaddingFlags.Left:
			return 4020;
		case PaddingFlags.Bottom:
			return 4310;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Ignores the given opcode, index and count and writes each value as a TCellPaddingDefault
	/// sprm, passing 0 and 1 in their place.
	/// </summary>
	void ISprmAttributeSink.__n5feceb66ffc86f38d952786c(SprmOpcode opcode, int index, int count, PaddingFlags side, object value)
	{
		SprmEmitter.ibr(dkx, SprmOpcode.TCellPaddingDefault, 0, 1, side, value);
	}

	/// <summary>
	/// The three steps must run in this order: Begin sets the target and the default table option,
	/// the loader decodes the bytes, and Restore reselects the row and adjusts its grid-before
	/// width.
	/// </summary>
	internal void ReadRowFormat(byte[] data, WelriTec.Formatting.RowFormat rowFormat, int rowIndex)
	{
		BeginRowFormat(rowFormat, rowIndex);
		attributeLoader.kwe(data);
		RestoreRowFormat();
	}

	/// <summary>
	/// Setting dkz lets TCellShdStyle store shading in the style's cell properties. After loading,
	/// key 4005 is removed from the style's row properties.
	/// </summary>
	internal void ReadTableStyle(byte[] data, DocTableStyle style)
	{
		dkz = style;
		dkv = style.__n4e07408562bedb8b60ce05c1();
		attributeLoader.kwe(data);
		style.TableRowProperties().Remove(4005);
	}

	internal void BeginRowFormat(WelriTec.Formatting.RowFormat rowFormat, int rowIndex)
	{
		dkv = rowFormat;
		savedRowFormat = rowFormat;
		leftIndent = 0;
		// Resets the table option to Default before loading, so a row without TTlp ends with
		// Default; WriteTableOptions writes nothing for that value.
		CurrentRowFormat().SetAttr(4140, TableOptionFlag.Default);
	}

	internal void RestoreRowFormat()
	{
		dkv = savedRowFormat;
		// The grid adjustment needs at least one cell format; a null or empty cell list skips it.
		if (CurrentCells() != null && CurrentCells().Count != 0)
		{
			AdjustGridBefore();
		}
	}

	/// <summary>
	/// Produces the row's property bytes and the block that refers to them. A ushort length, then
	/// the tableBlock bytes, then the main block bytes go to writer. The stream position taken
	/// before that write becomes the PTableProps operand, and the extended block is appended to the
	/// returned block after tableBlock.
	/// </summary>
	internal RowPropertyBlock WriteRow(WelriTec.TableRow row, RowPropertyBlock tableBlock, BinaryWriter writer, TableLayoutContext context)
	{
		WelriTec.Collections.CellCollection cells = row.Cells;
		WelriTec.Formatting.RowFormat rowFormat = row.RowFormat.eqs();
		rowFormat.apa(row);
		int rowIndex = row.aps();
		// Only the first row (index 0) passes the owner table's TableFormat to jgf.
		if (rowIndex == 0)
		{
			rowFormat.jgf(row.OwnerTable.TableFormat);
		}
		// Builds the key 5100 list from each cell's full CellFormat, plus a parallel list on the
		// revision format when one exists.
		FillCellFormats(cells, rowFormat, false);
		FillRevisionCellFormats(cells, rowFormat);
		// For a tracked change, the revision copy becomes the format that gets written, and the
		// live format is kept in revisedRowFormat so the writers can append TPropRMark from it.
		if (rowFormat.IsChangedFormat)
		{
			WelriTec.Formatting.RowFormat revisionFormat = rowFormat.FormatRevision.abyg().Clone() as WelriTec.Formatting.RowFormat;
			if (rowFormat.OwnerRow.OwnerTable.TableFormat.IsChangedFormat && rowIndex == 0)
			{
				revisionFormat.jgf(rowFormat.OwnerRow.OwnerTable.TableFormat.FormatRevision.abyg());
			}
			revisionFormat.apa(row);
			rowFormat.dcb(revisionFormat);
			revisedRowFormat = rowFormat;
			rowFormat = revisionFormat;
		}
		// When context.adsd() is false, the row's SysDirectAttrs replace whatever was chosen
		// above, and the cell lists are rebuilt from each cell's SysDirectAttrs.
		if (!context.adsd())
		{
			rowFormat = (WelriTec.Formatting.RowFormat)row.RowFormat.SysDirectAttrs;
			FillCellFormats(cells, rowFormat, true);
			FillRevisionCellFormats(cells, rowFormat);
		}
		SprmBlock mainBlock = BuildRowSprms(rowFormat, true, context);
		int position = (int)writer.BaseStream.Position;
		// The length prefix covers both blocks because both are written straight after it.
		int length = mainBlock.jvn().Length + tableBlock.jvn().Length;
		writer.Write((ushort)length);
		writer.Write(tableBlock.jvn());
		writer.Write(mainBlock.jvn());
		// Must follow the raw write, since the PTableProps operand is the position recorded before
		// the length prefix.
		SprmBlock tablePropertiesBlock = WriteTablePropertiesSprm(position);
		RowPropertyBlock rowBlock = new RowPropertyBlock(0, tablePropertiesBlock.jvn());
		rowBlock.__n5feceb66ffc86f38d952786c((SprmBlock)tableBlock);
		// Same format, but with mainBlock false, so the hook emits the extended sequence.
		SprmBlock extraBlock = BuildRowSprms(rowFormat, false, context);
		rowBlock.__n5feceb66ffc86f38d952786c(extraBlock);
		// Key 5100 was set only to feed the writers, so it is cleared from the row format and from
		// its revision afterwards.
		row.RowFormat.Remove(5100);
		FormatRevision2 formatRevision = row.RowFormat.FormatRevision;
		if (formatRevision != null)
		{
			formatRevision.abyg().Remove(5100);
		}
		// Clearing the field stops the next row from emitting this row's TPropRMark.
		if (revisedRowFormat != null)
		{
			revisedRowFormat = null;
		}
		return rowBlock;
	}

	/// <summary>
	/// Sets the shared state read by the output hook, points sprmBuilder at dkx, and returns the
	/// bytes from dlg. SysDirectAttrs is used only when mainBlock is true and context.adsd() is
	/// false; every other case uses rowFormat itself.
	/// </summary>
	internal SprmBlock BuildRowSprms(WelriTec.Formatting.RowFormat rowFormat, bool mainBlock, TableLayoutContext context)
	{
		writeMainBlock = mainBlock;
		layoutContext = context;
		sprmBuilder.__n5feceb66ffc86f38d952786c(dkx);
		currentRowFormat = rowFormat;
		WelriTec.Formatting.RowFormat attrs = ((!mainBlock || context.adsd()) ? rowFormat : ((WelriTec.Formatting.RowFormat)rowFormat.SysDirectAttrs));
		return new SprmBlock(dlg(attrs));
	}

	/// <summary>
	/// Rewinds dkx and writes the style's sprms: TIstd only when Istd is 15 or higher, borders,
	/// widths, default padding, then each conditional-format entry and the band sizes.
	/// </summary>
	internal SprmResult WriteTableStyle(DocTableStyle style)
	{
		dkx.BaseStream.Position = 0L;
		dkv = style.__n4e07408562bedb8b60ce05c1();
		if (style.Istd >= 15)
		{
			dkx.hxm(SprmOpcode.TIstd, style.Istd);
		}
		WriteTableBorders(true);
		WriteWidthSprm(SprmOpcode.TWidthBefore, 4250);
		SprmTraverser.oen(CurrentRowFormat(), SprmOpcode.TCellPaddingDefault, (ISprmAttributeSink)this, defaultOperandProvider);
		WriteWidthSprm(SprmOpcode.TWidthIndent, 4340);
		foreach (CellKey key in style.FormatEntries().Keys)
		{
			// Entries whose ivu() returns null are skipped.
			WelriTec.Formatting.CellFormat cellFormat = style.FormatEntries()[key].ivu();
			if (cellFormat != null)
			{
				// Each entry's cell sprms are written between dlg(SprmOpcode.TCnf, key) and
				// dlg(value); the latter receives the value the former returned.
				long value = this.dlg(SprmOpcode.TCnf, key);
				if (cellFormat.jfs(3060))
				{
					dkx.hxl(SprmOpcode.TCellVertAlignStyle, (byte)cellFormat.VerticalAlignment);
				}
				dlv(SprmOpcode.TCellBrcTopStyle, cellFormat.Borders.Top);
				dlv(SprmOpcode.TCellBrcBottomStyle, cellFormat.Borders.Bottom);
				dlv(SprmOpcode.TCellBrcLeftStyle, cellFormat.Borders.Left);
				dlv(SprmOpcode.TCellBrcRightStyle, cellFormat.Borders.Right);
				dlv(SprmOpcode.TCellBrcInsideHStyle, cellFormat.Borders.Horizontal);
				dlv(SprmOpcode.TCellBrcInsideVStyle, cellFormat.Borders.Vertical);
				dlv(SprmOpcode.TCellBrcTL2BRStyle, cellFormat.Borders.DiagonalUp);
				dlv(SprmOpcode.TCellBrcTR2BLStyle, cellFormat.Borders.DiagonalDown);
				dll(SprmOpcode.TCellShdStyle, cellFormat.dby(3170));
				this.dlg(value);
			}
		}
		// Band sizes are stored as boxed long (see the TCHorzBands read), so they are unboxed as
		// long before narrowing to int.
		if (dkv.jfs(4500))
		{
			dkx.hxl(SprmOpcode.TCHorzBands, (int)(long)dkv.dby(4500));
		}
		if (dkv.jfs(4510))
		{
			dkx.hxl(SprmOpcode.TCVertBands, (int)(long)dkv.dby(4510));
		}
		// Table-level cell shading is written after all entries.
		dll(SprmOpcode.TCellShdStyle, style.TableCellProperties().dby(3170));
		return new SprmResult(dlh());
	}

	/// <summary>
	/// Decodes one sprm. It returns true when the opcode is consumed, and also when the context is
	/// not Table, so the sprm is skipped as handled. It returns false for opcodes it does not know.
	/// dkw keeps the reader for the helper methods. sprmBuilder gets the reader and the current
	/// cell list, or null when dlw() is true; ReadCellPadding treats that case as dkv being a
	/// CellFormat.
	/// </summary>
	public bool __n5feceb66ffc86f38d952786c(SprmOpcode opcode, AttributeContext context, int length, BinaryReader reader)
	{
		if (context != AttributeContext.Table)
		{
			return true;
		}
		dkw = reader;
		sprmBuilder.ssx(reader);
		sprmBuilder.__n5feceb66ffc86f38d952786c(dlw() ? null : CurrentCells());
		switch (opcode)
		{
		case SprmOpcode.TFNoAllowOverlap:
		{
			// Stored inverted: an operand of 0 sets key 69 to true. WriteMainRowSprms inverts it
			// again on output.
			bool noOverlap = reader.ReadByte() == 0;
			(dkv as WelriTec.Formatting.RowFormat).Positioning.SetAttr(69, noOverlap);
			return true;
		}
		case SprmOpcode.TFCantSplit:
		{
			// The operand is inverted into key 4360; TFCantSplit always applies, while
			// TFCantSplit90 below writes the same key only for versions before Word2002.
			bool flag = !reader.ReadBoolean();
			dkv.SetAttr(4360, flag);
			return true;
		}
		case SprmOpcode.TFCantSplit90:
		{
			bool canSplit = !reader.ReadBoolean();
			if (version < WordVersion.Word2002)
			{
				dkv.SetAttr(4360, canSplit);
			}
			return true;
		}
		case SprmOpcode.TTableHeader:
			dkv.SetAttr(4040, reader.ReadByte() == 1);
			return true;
		case SprmOpcode.TCHorzBands:
			// Stored as long; WriteTableStyle unboxes with the same type.
			dkv.SetAttr(4500, (long)reader.ReadByte());
			return true;
		case SprmOpcode.TCVertBands:
			dkv.SetAttr(4510, (long)reader.ReadByte());
			return true;
		case SprmOpcode.TCellVertAlignStyle:
			dkv.SetAttr(3060, (WelriTec.Documents.VerticalAlignment)reader.ReadByte());
			return true;
		case SprmOpcode.TFAutofit:
			// Only an operand of 1 means AutoFit; any other byte gives Fixed.
			dkv.SetAttr(4240, ((reader.ReadByte() == 1) ? WelriTec.LayoutType.AutoFit : WelriTec.LayoutType.Fixed));
			return true;
		case SprmOpcode.TPc:
			dln(63, 64);
			return true;
		case SprmOpcode.TJc90:
			dkv.SetAttr(5101, (WelriTec.Documents.RowAlignment)reader.ReadInt16());
			return true;
		case SprmOpcode.TFRevisionMark:
			ReadRevisionMark();
			return true;
		case SprmOpcode.TFBiDi:
			dkv.SetAttr(4380, !(reader.ReadInt16() == 0));
			return true;
		case SprmOpcode.TJc:
			if (dkv is WelriTec.Formatting.RowFormat)
			{
				CurrentRowFormat().HorizontalAlignment = (WelriTec.Documents.RowAlignment)reader.ReadInt16();
			}
			return true;
		case SprmOpcode.TIstd:
			CurrentRowFormat().Istd = reader.ReadUInt16();
			return true;
		case SprmOpcode.TMerge:
			sprmBuilder.ssu();
			return true;
		case SprmOpcode.TIpgp:
			// TIpgp is accepted without reading its operand.
			return true;
		case SprmOpcode.TTlp:
			// The first short is skipped and the second is mapped; WriteTableOptions writes 0 and
			// then the mapped value in the same layout.
			reader.ReadInt16();
			dkv.SetAttr(4140, TableOptionMapper.mja(reader.ReadInt16()));
			return true;
		case SprmOpcode.TTextFlow:
		{
			int cellIndex = reader.ReadUInt16();
			WelriTec.Documents.TextDirection textDirection = SprmValueMapper.jsv(reader.ReadUInt16());
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellIndex, 3050, textDirection);
			return true;
		}
		case SprmOpcode.TInsert:
			sprmBuilder.__n5feceb66ffc86f38d952786c(CurrentRowFormat());
			return true;
		case SprmOpcode.TDxaCol:
		{
			int cellRange = reader.ReadInt16();
			// Twips to points through float division, for example 1440 becomes 72.
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, (float)(reader.ReadInt16() / 20f));
			return true;
		}
		case SprmOpcode.TRsid:
			dkv.SetAttr(4400, reader.ReadInt32());
			return true;
		case SprmOpcode.TDxaAbs:
			dlj(61, 59);
			return true;
		case SprmOpcode.TDyaAbs:
			dli(62, 60);
			return true;
		case SprmOpcode.TDxaFromText:
			(dkv as WelriTec.Formatting.RowFormat).Positioning.SetAttr(67, reader.ReadInt16() / 20f);
			return true;
		case SprmOpcode.TDyaFromText:
			(dkv as WelriTec.Formatting.RowFormat).Positioning.SetAttr(65, reader.ReadInt16() / 20f);
			return true;
		case SprmOpcode.TDxaFromTextRight:
			(dkv as WelriTec.Formatting.RowFormat).Positioning.SetAttr(68, reader.ReadInt16() / 20f);
			return true;
		case SprmOpcode.TDyaFromTextBottom:
			(dkv as WelriTec.Formatting.RowFormat).Positioning.SetAttr(66, reader.ReadInt16() / 20f);
			return true;
		case SprmOpcode.TDyaRowHeight:
		{
			// The sign chooses the height rule: 0 means Auto, a positive value AtLeast, and a
			// negative value Exactly with its magnitude kept. For example, -360 gives Exactly at
			// 18 pt. WriteRowHeight reverses this.
			int height = reader.ReadInt16();
			WelriTec.Documents.TableRowHeightType value;
			if (height == 0)
			{
				value = WelriTec.Documents.TableRowHeightType.Auto;
			}
			else if (height > 0)
			{
				value = WelriTec.Documents.TableRowHeightType.AtLeast;
			}
			else
			{
				value = WelriTec.Documents.TableRowHeightType.Exactly;
				height = -height;
			}
			dkv.SetAttr(4110, value);
			dkv.SetAttr(4120, (float)(height / 20f));
			return true;
		}
		case SprmOpcode.TDxaLeft:
			// Only stored here; AdjustGridBefore consults it after the load.
			leftIndent = reader.ReadInt16();
			return true;
		case SprmOpcode.TDxaGapHalf:
		{
			int gapHalf = reader.ReadInt16();
			// For Word97 the gap half becomes both left and right padding, for example 108 gives
			// 5.4 pt each; other versions ignore it.
			if (version == WordVersion.Word97)
			{
				CurrentRowFormat().Paddings.Left = (float)gapHalf / 20f;
				CurrentRowFormat().Paddings.Right = (float)gapHalf / 20f;
			}
			return true;
		}
		case SprmOpcode.TCellBrcTopStyle:
		case SprmOpcode.TCellBrcBottomStyle:
		case SprmOpcode.TCellBrcLeftStyle:
		case SprmOpcode.TCellBrcRightStyle:
		case SprmOpcode.TCellBrcInsideHStyle:
		case SprmOpcode.TCellBrcInsideVStyle:
		case SprmOpcode.TCellBrcTL2BRStyle:
		case SprmOpcode.TCellBrcTR2BLStyle:
			// Each cell border opcode maps to its own cell attribute key through GetCellBorderKey.
			dlr(GetCellBorderKey(opcode));
			return true;
		case SprmOpcode.TTableBorders:
		case SprmOpcode.TTableBorders80:
			ReadTableBorders(opcode);
			return true;
		case SprmOpcode.TDefTableShd80:
		case SprmOpcode.TDefTableShd3rd:
		case SprmOpcode.TDefTableShd:
		case SprmOpcode.TDefTableShd2nd:
			// Before Word2002 these shading sprms are buffered; the Raw variants below are
			// buffered for every version.
			if (!IsWord2002OrLater())
			{
				sprmBuilder.ssx(opcode, length);
			}
			return true;
		case SprmOpcode.TDefTable:
			sprmBuilder.__n5feceb66ffc86f38d952786c(CurrentRowFormat(), length, version);
			// When neither left (4020) nor right (4320) padding is set explicitly after TDefTable,
			// both are zeroed.
			if (!(CurrentRowFormat().jfs(4020) || CurrentRowFormat().jfs(4320)))
			{
				CurrentRowFormat().Paddings.Left = 0f;
				CurrentRowFormat().Paddings.Right = 0f;
			}
			return true;
		case SprmOpcode.TVertMerge:
			sprmBuilder.ssv();
			return true;
		case SprmOpcode.TVertAlign:
		{
			int cellIndex = reader.ReadUInt16();
			WelriTec.Documents.VerticalAlignment alignment = (WelriTec.Documents.VerticalAlignment)reader.ReadByte();
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellIndex, 3060, alignment);
			return true;
		}
		case SprmOpcode.TCellPadding:
			sprmBuilder.ssw();
			return true;
		case SprmOpcode.TCellSpacingDefault:
			ReadCellSpacing();
			return true;
		case SprmOpcode.TCellPaddingDefault:
			ReadCellPadding();
			return true;
		case SprmOpcode.TCellWidth:
		{
			int cellRange = reader.ReadInt16();
			TableWidth width = ReadTableWidth();
			switch (width.vse())
			{
			case PreferredWidthType.None:
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3014, PreferredWidthType.None);
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3012, (float)0f);
				break;
			case PreferredWidthType.Auto:
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3014, PreferredWidthType.Auto);
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3012, (float)0f);
				break;
			case PreferredWidthType.Percentage:
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3014, PreferredWidthType.Percentage);
				// Percentages are in fiftieths, so 5000 gives 100; twips are divided by 20, so
				// 1440 gives 72 pt.
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3012, (float)((float)width.vsd() / 50f));
				break;
			case PreferredWidthType.Twips:
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3014, PreferredWidthType.Twips);
				sprmBuilder.__n5feceb66ffc86f38d952786c(cellRange, 3012, (float)((float)width.vsd() / 20f));
				break;
			}
			return true;
		}
		case SprmOpcode.TFCellNoWrap:
		{
			int cellIndex = reader.ReadUInt16();
			// Inverted: a no-wrap operand of true stores false under key 3180.
			bool wrap = !reader.ReadBoolean();
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellIndex, 3180, wrap);
			return true;
		}
		case SprmOpcode.TBrcTopCv:
		case SprmOpcode.TBrcLeftCv:
		case SprmOpcode.TBrcBottomCv:
		case SprmOpcode.TBrcRightCv:
			sprmBuilder.ssw(opcode, length);
			return true;
		case SprmOpcode.TSetBrc80:
		case SprmOpcode.TSetBrc:
			sprmBuilder.ssw(opcode);
			return true;
		case SprmOpcode.TSetShdTable:
			dlv(4330);
			return true;
		case SprmOpcode.TCellBrcType:
			sprmBuilder.__n5feceb66ffc86f38d952786c(length);
			return true;
		case SprmOpcode.TCellFHideMark:
		{
			int cellIndex = reader.ReadUInt16();
			bool hideMark = reader.ReadBoolean();
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellIndex, 3220, hideMark);
			return true;
		}
		case SprmOpcode.TCnf:
			this.dlg((IAttributeReader)this, reader, length, PropertyType.Table);
			return true;
		case SprmOpcode.TPropRMark:
			this.dlg(new WelriTec.Formatting.RowFormat(dla), false);
			return true;
		case SprmOpcode.TCellShdStyle:
		{
			BorderValue shading = BorderReader.affc(reader, (BorderValue)null);
			// Shading goes to the cell format when dlw() is true, otherwise to the style's cell
			// properties while reading a style; outside those cases it is read and dropped.
			if (dlw())
			{
				dkv.SetAttr(3170, shading);
			}
			else if (dkz != null)
			{
				dkz.TableCellProperties().SetAttr(3170, shading);
			}
			return true;
		}
		case SprmOpcode.TDefTableShdRaw:
		case SprmOpcode.TDefTableShdRaw2nd:
		case SprmOpcode.TDefTableShdRaw3rd:
			sprmBuilder.ssx(opcode, length);
			return true;
		case SprmOpcode.TWidthIndent:
			ReadWidthAsPoints(4340);
			return true;
		case SprmOpcode.TFitText:
		{
			int cellIndex = reader.ReadUInt16();
			bool fitText = reader.ReadBoolean();
			sprmBuilder.__n5feceb66ffc86f38d952786c(cellIndex, 3190, fitText);
			return true;
		}
		case SprmOpcode.TTableWidth:
			// Updates the TableWidth object already stored under 4230 in place.
			ReadWidthInto(dkv.dbz(4230) as TableWidth);
			return true;
		case SprmOpcode.TWidthBefore:
			// Width before and after are stored as read, without the twips-to-points conversion
			// that ReadWidthAsPoints applies.
			ReadWidthAttribute(4250);
			return true;
		case SprmOpcode.TWidthAfter:
			ReadWidthAttribute(4260);
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// True routes the key to dlr and false to dls.
	/// </summary>
	private void SetBorderFlag(int key, bool set)
	{
		if (set)
		{
			dlr(key);
		}
		else
		{
			dls(key);
		}
	}

	/// <summary>
	/// The six table border keys 4050 to 4100 go through dlr for TTableBorders and through dls for
	/// TTableBorders80.
	/// </summary>
	private void ReadTableBorders(SprmOpcode opcode)
	{
		bool flag = opcode == SprmOpcode.TTableBorders;
		SetBorderFlag(4050, flag);
		SetBorderFlag(4060, flag);
		SetBorderFlag(4070, flag);
		SetBorderFlag(4080, flag);
		SetBorderFlag(4090, flag);
		SetBorderFlag(4100, flag);
	}

	/// <summary>
	/// Reads a boolean operand. True marks dkv as changed and copies it into the revision format,
	/// dropping keys 10011 and 10010 from the copy. If dkv lacks key 5100, it gets a list of new
	/// empty cell formats as long as the revision's list. False drops those two keys from a row
	/// that is already marked changed.
	/// </summary>
	private void ReadRevisionMark()
	{
		if (dkw.ReadBoolean())
		{
			dkv.IsChangedFormat = true;
			dkv.CopyPropertiesTo(CurrentRowFormat().FormatRevision.abyg());
			WelriTec.Formatting.RowFormat rowFormat = (WelriTec.Formatting.RowFormat)CurrentRowFormat().FormatRevision.abyg();
			rowFormat.Remove(10011);
			rowFormat.Remove(10010);
			if (!dkv.jfs(5100))
			{
				CellFormatList cellFormats = new CellFormatList();
				dkv.SetAttr(5100, cellFormats);
				CellFormatList revisionCellFormats = (CellFormatList)rowFormat.dby(5100);
				for (int i = 0; i < revisionCellFormats.Count; i++)
				{
					WelriTec.Formatting.CellFormat value = new WelriTec.Formatting.CellFormat();
					cellFormats.Add(value);
				}
			}
		}
		else if (CurrentRowFormat().IsChangedFormat)
		{
			CurrentRowFormat().Remove(10011);
			CurrentRowFormat().Remove(10010);
		}
	}

	/// <summary>
	/// Skips two bytes and then reads the side flags and width. Spacing is stored only when the
	/// flags equal All and vsi() is true, for example 30 twips gives 1.5 pt.
	/// </summary>
	private void ReadCellSpacing()
	{
		dkw.ReadByte();
		dkw.ReadByte();
		PaddingFlags flags = (PaddingFlags)dkw.ReadByte();
		TableWidth width = ReadTableWidth();
		if (flags == PaddingFlags.All && width.vsi())
		{
			dkv.SetAttr(4290, (float)((float)width.vsd() / 20f));
		}
	}

	/// <summary>
	/// Skips two bytes and reads the side flags and width. When vsi() is false, the flags are cut
	/// down to Left and Right and the value set to 0, so those sides reset to zero and top and
	/// bottom are left untouched. Cell keys (3070–3100) are used when dlw() is true, row keys
	/// otherwise. For example, Left|Right with 108 sets both to 5.4 pt.
	/// </summary>
	private void ReadCellPadding()
	{
		dkw.ReadByte();
		dkw.ReadByte();
		PaddingFlags flags = (PaddingFlags)dkw.ReadByte();
		TableWidth width = ReadTableWidth();
		int padding;
		if (width.vsi())
		{
			padding = (int)width.vsd();
		}
		else
		{
			flags &= PaddingFlags.Left | PaddingFlags.Right;
			padding = 0;
		}
		if (dlw())
		{
			(dkv as WelriTec.Formatting.CellFormat).Paddings.IsDefault = false;
		}
		else
		{
			(dkv as WelriTec.Formatting.RowFormat).Paddings.IsDefault = false;
		}
		if ((flags & PaddingFlags.Left) != 0)
		{
			dkv.SetAttr(dlw() ? 3090 : 4020, (float)((float)padding / 20f));
		}
		if ((flags & PaddingFlags.Top) != 0)
		{
			dkv.SetAttr(dlw() ? 3070 : 4300, (float)((float)padding / 20f));
		}
		if ((flags & PaddingFlags.Bottom) != 0)
		{
			dkv.SetAttr(dlw() ? 3080 : 4310, (float)((float)padding / 20f));
		}
		if ((flags & PaddingFlags.Right) != 0)
		{
			dkv.SetAttr(dlw() ? 3100 : 4320, (float)((float)padding / 20f));
		}
	}

	/// <summary>
	/// Opcodes outside the eight cell-border styles give 0.
	/// </summary>
	private static int GetCellBorderKey(SprmOpcode opcode)
	{
		switch (opcode)
		{
		case SprmOpcode.TCellBrcBottomStyle:
			return 3130;
		case SprmOpcode.TCellBrcLeftStyle:
			return 3120;
		case SprmOpcode.TCellBrcRightStyle:
			return 3140;
		case SprmOpcode.TCellBrcInsideHStyle:
			return 3200;
		case SprmOpcode.TCellBrcInsideVStyle:
			return 3210;
		case SprmOpcode.TCellBrcTL2BRStyle:
			return 3150;
		case SprmOpcode.TCellBrcTR2BLStyle:
			return 3160;
		case SprmOpcode.TCellBrcTopStyle:
			return 3110;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Consumes three bytes: a type byte, then a signed 16-bit value.
	/// </summary>
	private TableWidth ReadTableWidth()
	{
		PreferredWidthType widthType = (PreferredWidthType)dkw.ReadByte();
		int value = dkw.ReadInt16();
		return new TableWidth(widthType, (short)value);
	}

	/// <summary>
	/// Percentages are divided by 50, so 2500 gives 50; other types keep the raw short.
	/// </summary>
	private void ReadWidthInto(TableWidth width)
	{
		TableWidth target = width;
		PreferredWidthType widthType = (PreferredWidthType)dkw.ReadByte();
		target.vsf(widthType);
		target.vsd((widthType != PreferredWidthType.Percentage) ? dkw.ReadInt16() : ((float)dkw.ReadInt16() / 50f));
	}

	/// <summary>
	/// Returns the type byte and discards the 16-bit value that follows it.
	/// </summary>
	private byte ReadWidthTypeByte()
	{
		byte result = dkw.ReadByte();
		dkw.ReadInt16();
		return result;
	}

	/// <summary>
	/// Stores points only when vsi() is true; otherwise the value is read and dropped.
	/// </summary>
	private void ReadWidthAsPoints(int key)
	{
		TableWidth width = ReadTableWidth();
		if (width.vsi())
		{
			dkv.SetAttr(key, (float)((float)width.vsd() / 20f));
		}
	}

	private void ReadWidthAttribute(int key)
	{
		TableWidth width = dkv.dbz(key) as TableWidth;
		width.vsf((PreferredWidthType)dkw.ReadByte());
		width.vsd(dkw.ReadInt16());
	}

	protected override void __n5feceb66ffc86f38d952786c()
	{
		if (writeMainBlock)
		{
			WriteMainRowSprms();
		}
		else
		{
			WriteExtendedRowSprms();
		}
	}

	/// <summary>
	/// Emits the extended row sequence, which includes the older TJc90 and TTableBorders80 forms as
	/// well as the TTableBorders form.
	/// </summary>
	private void WriteExtendedRowSprms()
	{
		sprmBuilder.__n5feceb66ffc86f38d952786c(CurrentCells());
		WriteRowAlignment(false);
		if (CurrentRowFormat().jfs(4020) && !dly())
		{
			// The gap half is the mean of left and right padding in twips, for example 5.4 and 5.4
			// pt give (10.8 × 20) / 2 = 108.
			dkx.hxm(SprmOpcode.TDxaGapHalf, (int)((CurrentRowFormat().Paddings.Left + CurrentRowFormat().Paddings.Right) * 20f / 2f));
		}
		WriteCantSplit();
		dli(SprmOpcode.TTableHeader, 4040);
		WriteTableBorders(false);
		WriteRowHeight();
		sprmBuilder.__n5feceb66ffc86f38d952786c(dly(), layoutContext.adsb(), layoutContext.adsc(), (int)CurrentRowFormat().GridBeforeWidth.vsd());
		sprmBuilder.ssv(SprmOpcode.TDefTableShd80);
		WriteTableOptions();
		dln(SprmOpcode.TFBiDi, 4380);
		dlj(SprmOpcode.TPc, 63, 64);
		dli(SprmOpcode.TDxaAbs, 61, 59);
		this.dlg(SprmOpcode.TDyaAbs, 62, 60);
		if (CurrentRowFormat().Positioning.HasKey(67))
		{
			// Points to twips, rounded to two decimals and then truncated to short, for example 9
			// pt gives 180.
			dlq(SprmOpcode.TDxaFromText, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromLeft * 20f, 2));
		}
		if (CurrentRowFormat().Positioning.HasKey(65))
		{
			dlq(SprmOpcode.TDyaFromText, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromTop * 20f, 2));
		}
		sprmBuilder.ssv(SprmOpcode.TDefTableShd3rd);
		sprmBuilder.ssv(SprmOpcode.TDefTableShd);
		WriteTableBorders(true);
		WritePreferredWidth(SprmOpcode.TTableWidth, 4230);
		dlk(SprmOpcode.TFAutofit, dkv.dby(4240));
		sprmBuilder.ssv(SprmOpcode.TDefTableShd2nd);
		WriteWidthSprm(SprmOpcode.TWidthBefore, 4250);
		WriteWidthSprm(SprmOpcode.TWidthAfter, 4260);
		sprmBuilder.ssz();
		if (CurrentRowFormat().Positioning.HasKey(68))
		{
			dlq(SprmOpcode.TDxaFromTextRight, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromRight * 20f, 2));
		}
		if (CurrentRowFormat().Positioning.HasKey(66))
		{
			dlq(SprmOpcode.TDyaFromTextBottom, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromBottom * 20f, 2));
		}
		SprmTraverser.oen(CurrentCells(), SprmOpcode.TCellPadding, (ISprmAttributeSink)sprmBuilder);
		SprmEmitter.ibr(dkx, SprmOpcode.TCellSpacingDefault, PaddingFlags.All, CurrentRowFormat().dby(4290));
		// Row default padding is left out of this block whenever dly() is true.
		if (!dly())
		{
			SprmTraverser.oeo(CurrentRowFormat(), SprmOpcode.TCellPaddingDefault, this);
		}
		sprmBuilder.ssx();
		dlq(SprmOpcode.TSetShdTable, 4330);
		WriteWidthSprm(SprmOpcode.TWidthIndent, 4340);
		dll(SprmOpcode.TFNoAllowOverlap, 4350);
		dll(SprmOpcode.TFCantSplit, 4360);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw2nd);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw3rd);
		dlr(SprmOpcode.TRsid, 4400);
		dln(SprmOpcode.TJc, 4010);
		// TPropRMark is written while dkv temporarily points at the live row format, and the saved
		// target is restored afterwards.
		if (revisedRowFormat != null && !dly())
		{
			WelriTec.Formatting.WordAttrCollection wordAttrCollection = dkv;
			dkv = revisedRowFormat;
			this.dlg(SprmOpcode.TPropRMark, SprmOpcode.TFRevisionMark);
			dkv = wordAttrCollection;
		}
	}

	/// <summary>
	/// Emits the main row sequence from the cell list under key 5100.
	/// </summary>
	private void WriteMainRowSprms()
	{
		sprmBuilder.__n5feceb66ffc86f38d952786c((CellFormatList)CurrentRowFormat().dby(5100));
		int gapHalf = (int)((CurrentRowFormat().Paddings.Left + CurrentRowFormat().Paddings.Right) * 20f / 2f);
		// TDxaLeft is the layout offset plus the gap half plus the grid-before width. For example,
		// an offset of 0, paddings of 5.4 pt each and no grid-before give 108.
		dkx.hxm(SprmOpcode.TDxaLeft, layoutContext.adsb() + gapHalf + (int)CurrentRowFormat().GridBeforeWidth.vsd());
		sprmBuilder.ssx(dly());
		sprmBuilder.__n5feceb66ffc86f38d952786c(false);
		SprmTraverser.oen((CellFormatList)CurrentRowFormat().dby(5100), 3010, SprmOpcode.TDxaCol, (ISprmAttributeSink)sprmBuilder);
		WelriTec.Table table = ((CurrentRowFormat().OwnerRow == null || CurrentRowFormat().OwnerRow.OwnerTable == null) ? null : CurrentRowFormat().OwnerRow.OwnerTable);
		if (table != null)
		{
			// The style comes from the row's key 4006. Failing that, it comes from the revised
			// table format's 4006 when the row is revised and the table is changed, or else from
			// the table's style. Index 11 is used when no id is found, when the id does not
			// resolve to a DocTableStyle, or when its index is 4095.
			string styleId = (CurrentRowFormat().HasKey(4006) ? ((string)CurrentRowFormat().eou(4006)) : string.Empty);
			if (string.IsNullOrEmpty(styleId))
			{
				styleId = ((revisedRowFormat != null && table.TableFormat.IsChangedFormat) ? ((table.TableFormat.FormatRevision.abyg() as WelriTec.Formatting.RowFormat).HasKey(4006) ? ((string)(table.TableFormat.FormatRevision.abyg() as WelriTec.Formatting.RowFormat).eou(4006)) : string.Empty) : ((table.TableStyle != null) ? table.TableStyle.StyleId : string.Empty));
			}
			int styleIndex;
			if (!string.IsNullOrEmpty(styleId))
			{
				if (CurrentRowFormat().Document.Styles.ckf(styleId) is DocTableStyle tableStyle)
				{
					int index = CurrentRowFormat().Document.Styles.DocStyleCollection.ckb(tableStyle);
					styleIndex = ((index != 4095) ? index : 11);
				}
				else
				{
					styleIndex = 11;
				}
			}
			else
			{
				styleIndex = 11;
			}
			dkx.hxm(SprmOpcode.TIstd, styleIndex);
		}
		// The gap half is written only when it is nonzero and dly() is false.
		if (!dly() && gapHalf != 0)
		{
			dkx.hxm(SprmOpcode.TDxaGapHalf, gapHalf);
		}
		WriteCantSplit();
		dli(SprmOpcode.TTableHeader, 4040);
		WriteRowHeight();
		CellFormatList cellFormats = (CellFormatList)currentRowFormat.dby(5100);
		sprmBuilder.__n5feceb66ffc86f38d952786c(cellFormats, SprmOpcode.TDefTableShd80);
		dln(SprmOpcode.TFBiDi, 4380);
		WriteTableOptions();
		dlj(SprmOpcode.TPc, 63, 64);
		dli(SprmOpcode.TDxaAbs, 61, 59);
		this.dlg(SprmOpcode.TDyaAbs, 62, 60);
		if (CurrentRowFormat().Positioning.HasKey(67))
		{
			dlq(SprmOpcode.TDxaFromText, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromLeft * 20f, 2));
		}
		if (CurrentRowFormat().Positioning.HasKey(65))
		{
			dlq(SprmOpcode.TDyaFromText, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromTop * 20f, 2));
		}
		sprmBuilder.__n5feceb66ffc86f38d952786c(cellFormats, SprmOpcode.TDefTableShd3rd);
		sprmBuilder.__n5feceb66ffc86f38d952786c(cellFormats, SprmOpcode.TDefTableShd);
		sprmBuilder.__n5feceb66ffc86f38d952786c();
		WriteTableBorders(true);
		WritePreferredWidth(SprmOpcode.TTableWidth, 4230);
		dlk(SprmOpcode.TFAutofit, dkv.dbz(4240));
		sprmBuilder.__n5feceb66ffc86f38d952786c(cellFormats, SprmOpcode.TDefTableShd2nd);
		WriteWidthSprm(SprmOpcode.TWidthBefore, 4250);
		WriteWidthSprm(SprmOpcode.TWidthAfter, 4260);
		SprmTraverser.oen(cellFormats, 3050, SprmOpcode.TTextFlow, (ISprmAttributeSink)sprmBuilder);
		SprmTraverser.oen(cellFormats, 3060, SprmOpcode.TVertAlign, (ISprmAttributeSink)sprmBuilder);
		if (CurrentRowFormat().Positioning.HasKey(68))
		{
			dlq(SprmOpcode.TDxaFromTextRight, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromRight * 20f, 2));
		}
		if (CurrentRowFormat().Positioning.HasKey(66))
		{
			dlq(SprmOpcode.TDyaFromTextBottom, (short)Math.Round((float)CurrentRowFormat().Positioning.DistanceFromBottom * 20f, 2));
		}
		sprmBuilder.ssy();
		sprmBuilder.__n5feceb66ffc86f38d952786c(true);
		SprmTraverser.oen(cellFormats, 3190, SprmOpcode.TFitText, (ISprmAttributeSink)sprmBuilder);
		SprmTraverser.oen(cellFormats, 3180, SprmOpcode.TFCellNoWrap, (ISprmAttributeSink)sprmBuilder);
		SprmTraverser.oen(cellFormats, SprmOpcode.TSetBrc, (ISprmAttributeSink)sprmBuilder, tableOperandProvider);
		SprmTraverser.oen(cellFormats, 3220, SprmOpcode.TCellFHideMark, (ISprmAttributeSink)sprmBuilder);
		sprmBuilder.ssx();
		// Key 69 is inverted again for output; when it is unset, null is passed.
		object noOverlap = null;
		if ((dkv as WelriTec.Formatting.RowFormat).Positioning.jfs(69))
		{
			noOverlap = !((bool)(dkv as WelriTec.Formatting.RowFormat).Positioning.dbz(69));
		}
		dlj(SprmOpcode.TFNoAllowOverlap, noOverlap);
		SprmTraverser.oen(cellFormats, SprmOpcode.TCellPadding, (ISprmAttributeSink)sprmBuilder);
		SprmEmitter.ibr(dkx, SprmOpcode.TCellSpacingDefault, PaddingFlags.All, CurrentRowFormat().dby(4290));
		dlq(SprmOpcode.TSetShdTable, 4330);
		// Passing this as the sink routes row default padding through the TCellPaddingDefault
		// writer above.
		SprmTraverser.oeo(CurrentRowFormat(), SprmOpcode.TCellPaddingDefault, this);
		dll(SprmOpcode.TFCantSplit, 4360);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw2nd);
		sprmBuilder.ssv(SprmOpcode.TDefTableShdRaw3rd);
		WriteWidthSprm(SprmOpcode.TWidthIndent, 4340);
		dlr(SprmOpcode.TRsid, 4400);
		WriteRowAlignment(true);
		if (revisedRowFormat != null && !dly())
		{
			WelriTec.Formatting.WordAttrCollection wordAttrCollection = dkv;
			dkv = revisedRowFormat;
			this.dlg(SprmOpcode.TPropRMark, SprmOpcode.TFRevisionMark);
			dkv = wordAttrCollection;
		}
	}

	/// <summary>
	/// True when any cell has a nonzero HorizontalMerge or VerticalMerge.
	/// </summary>
	private bool HasMergedCells()
	{
		for (int i = 0; i < CurrentCells().Count; i++)
		{
			if (CurrentCells().rzx(i).HorizontalMerge != 0 || CurrentCells().rzx(i).VerticalMerge != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Merged cells force TFCantSplit90 to true. Otherwise the stored flag is written only if key
	/// 4360 is present.
	/// </summary>
	private void WriteCantSplit()
	{
		if (HasMergedCells())
		{
			dkx.hxl(SprmOpcode.TFCantSplit90, true);
		}
		else if (dkv.HasKey(4360))
		{
			dll(SprmOpcode.TFCantSplit90, 4360);
		}
	}

	/// <summary>
	/// True exactly when dly() is false.
	/// </summary>
	private bool ShouldWriteDirect()
	{
		return (1 & (!dly() ? 1 : 0)) != 0;
	}

	/// <summary>
	/// Replaces key 5100 with a new list holding one entry per cell, in cell order: the cell's
	/// SysDirectAttrs when directOnly is set, otherwise its full CellFormat.
	/// </summary>
	private static void FillCellFormats(WelriTec.Collections.CellCollection cells, WelriTec.Formatting.RowFormat rowFormat, bool directOnly)
	{
		CellFormatList cellFormats = new CellFormatList();
		rowFormat.SetAttr(5100, cellFormats);
		foreach (WelriTec.TableCell item in cells)
		{
			cellFormats.Add(directOnly ? ((object)item.CellFormat.SysDirectAttrs) : ((object)item.CellFormat));
		}
	}

	/// <summary>
	/// Does nothing without a format revision. Otherwise each cell contributes its revision format,
	/// or the shared empty placeholder.
	/// </summary>
	private void FillRevisionCellFormats(WelriTec.Collections.CellCollection cells, WelriTec.Formatting.RowFormat rowFormat)
	{
		if (!rowFormat.HasFormatRevision)
		{
			return;
		}
		FormatRevision2 formatRevision = rowFormat.FormatRevision;
		WelriTec.Formatting.RowFormat revisionFormat = (WelriTec.Formatting.RowFormat)formatRevision.abyg();
		CellFormatList cellFormats = new CellFormatList();
		revisionFormat.SetAttr(5100, cellFormats);
		foreach (WelriTec.TableCell item in cells)
		{
			FormatRevision2 cellRevision = item.CellFormat.FormatRevision;
			cellFormats.Add((cellRevision != null) ? ((object)cellRevision.abyg()) : ((object)emptyCellFormat));
		}
	}

	/// <summary>
	/// Rewinds dkx and writes a single PTableProps sprm whose operand is the stream position of the
	/// raw row bytes.
	/// </summary>
	private SprmBlock WriteTablePropertiesSprm(int position)
	{
		dkx.BaseStream.Position = 0L;
		dkx.hxo(SprmOpcode.PTableProps, position);
		return new SprmBlock(dlh());
	}

	/// <summary>
	/// True writes TJc and false writes TJc90; the main writer passes true and the extended writer
	/// passes false. Nothing is written when the key is missing or its value is null.
	/// </summary>
	private void WriteRowAlignment(bool extended)
	{
		if (CurrentRowFormat().HasKey(4010))
		{
			object obj = CurrentRowFormat().dby(4010);
			if (obj != null)
			{
				dkx.hxm(extended ? SprmOpcode.TJc : SprmOpcode.TJc90, (int)obj);
			}
		}
	}

	private void WriteTableBorders(bool extended)
	{
		// Default row borders fall back to the owner table's format when the row has an owner; if
		// those are still default, nothing is written.
		WelriTec.Formatting.RowFormat rowFormat = (CurrentRowFormat().Borders.IsDefault && CurrentRowFormat().OwnerRow != null) ? CurrentRowFormat().OwnerRow.OwnerTable.TableFormat : CurrentRowFormat();
		if (rowFormat.Borders.IsDefault)
		{
			return;
		}
		dkx.hxl(extended ? SprmOpcode.TTableBorders : SprmOpcode.TTableBorders80);
		// The size byte is six times ibv(extended), followed by the borders in the order top,
		// left, bottom, right, horizontal, vertical.
		dkx.Write((byte)(BorderWriter.ibv(extended) * 6));
		BorderWriter.ibv(rowFormat.Borders.Top, dkx, false, extended);
		BorderWriter.ibv(rowFormat.Borders.Left, dkx, false, extended);
		BorderWriter.ibv(rowFormat.Borders.Bottom, dkx, false, extended);
		BorderWriter.ibv(rowFormat.Borders.Right, dkx, false, extended);
		BorderWriter.ibv(rowFormat.Borders.Horizontal, dkx, false, extended);
		BorderWriter.ibv(rowFormat.Borders.Vertical, dkx, false, extended);
	}

	/// <summary>
	/// Written when either the height type or the height is set. Points are converted to twips and
	/// negated for Exactly, for example 18 pt Exactly gives -360.
	/// </summary>
	private void WriteRowHeight()
	{
		if (CurrentRowFormat().jfs(4110) || CurrentRowFormat().jfs(4120))
		{
			int height = FloatComparer.cnl(CurrentRowFormat().Height * 20f, 0);
			if (CurrentRowFormat().HeightType == WelriTec.Documents.TableRowHeightType.Exactly && height > 0)
			{
				height = -height;
			}
			dkx.hxm(SprmOpcode.TDyaRowHeight, height);
		}
	}

	/// <summary>
	/// Default writes nothing. Otherwise a zero short precedes the mapped option, matching what the
	/// TTlp reader skips.
	/// </summary>
	private void WriteTableOptions()
	{
		if (CurrentRowFormat().TableOption != TableOptionFlag.Default)
		{
			dkx.hxl(SprmOpcode.TTlp);
			dkx.Write((short)0);
			dkx.Write((short)TableOptionMapper.mja(CurrentRowFormat().TableOption));
		}
	}

	/// <summary>
	/// A default width falls back to the owner table's preferred width. Percentages are multiplied
	/// by 50, so 100 gives 5000; other types are written as the raw value.
	/// </summary>
	private void WritePreferredWidth(SprmOpcode opcode, int key)
	{
		object obj = CurrentRowFormat().dbz(key);
		TableWidth width = (TableWidth)obj;
		if (width.IsDefault)
		{
			WelriTec.Table ownerTable = CurrentRowFormat().OwnerRow.OwnerTable;
			if (ownerTable != null)
			{
				width = ownerTable.PreferredTableWidth;
			}
		}
		if (width != null)
		{
			dkx.hxl(opcode);
			dkx.Write((byte)width.vse());
			dkx.Write((width.vse() != PreferredWidthType.Percentage) ? ((short)width.vsd()) : ((short)(width.vsd() * 50f)));
		}
	}

	/// <summary>
	/// Requires a non-null value and a present key, and always writes type byte 3. A TableWidth
	/// value goes out as stored, while a float in points is converted to twips, for example 1.5
	/// gives 30.
	/// </summary>
	private void WriteWidthSprm(SprmOpcode opcode, int key)
	{
		object obj = CurrentRowFormat().dby(key);
		if (obj != null && CurrentRowFormat().HasKey(key))
		{
			dkx.hxl(opcode);
			dkx.Write((byte)3);
			int value;
			if (obj is TableWidth)
			{
				value = (int)(obj as TableWidth).vsd();
			}
			else
			{
				float num = (float)obj;
				value = (int)Math.Round((double)(num * 20f));
			}
			dkx.Write((short)value);
		}
	}

	/// <summary>
	/// Applies only to twips preferred widths. The total is grid-before plus grid-after plus every
	/// cell's TwipCellWidth. When the preferred width exceeds the total and leftIndent is positive,
	/// grid-before is set to the difference. For example, 9000 preferred against 8000 of cells
	/// gives 1000.
	/// </summary>
	private void AdjustGridBefore()
	{
		if (CurrentRowFormat().PreferredWidth.vse() != PreferredWidthType.Twips)
		{
			return;
		}
		int total = (int)(CurrentRowFormat().GridBeforeWidth.vsd() + CurrentRowFormat().GridAfterWidth.vsd());
		CellFormatList cellFormats = (CellFormatList)CurrentRowFormat().dby(5100);
		for (int i = 0; i < cellFormats.Count; i++)
		{
			total += (int)cellFormats.rzx(i).TwipCellWidth;
		}
		if (CurrentRowFormat().PreferredWidth.vsd() > (float)total && leftIndent > 0)
		{
			CurrentRowFormat().GridBeforeWidth.vsd(CurrentRowFormat().PreferredWidth.vsd() - (float)total);
		}
	}

	private WelriTec.Formatting.RowFormat CurrentRowFormat()
	{
		return (WelriTec.Formatting.RowFormat)dkv;
	}

	/// <summary>
	/// The cell list comes from the current row format's CellsPr.
	/// </summary>
	private CellFormatList CurrentCells()
	{
		return CurrentRowFormat().CellsPr;
	}

	/// <summary>
	/// Forwards the flag to the attribute loader's kwe overload.
	/// </summary>
	internal void WriteRowFlag(bool value)
	{
		attributeLoader.kwe(value);
	}

	private bool IsWord2002OrLater()
	{
		return version >= WordVersion.Word2002;
	}
}
