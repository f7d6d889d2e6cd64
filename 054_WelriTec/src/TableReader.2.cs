/*
 * Converts table row properties between their binary sprm form and the document's row, cell and
 * style formats. On the read side, LoadRowFromBytes or LoadRowFromSource first points Format at a
 * row or style format and then parses the bytes. Each table sprm reaches ReadSprm, which converts
 * its operand (twips to points, fiftieths of a percent to percent) and stores it on Format, on
 * Row.Positioning, or on single cells through _cellSprms. On the write side, BuildRowRecord and
 * BuildRowAttrBlock set the _isRecord, _banding and _prevRow fields, and WriteAttributes uses
 * _isRecord to choose between the record layout and the style layout. The inherited Format and
 * Writer, together with these fields, are shared state, so one row must finish before the next one
 * starts.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Tables;
using WelriTec.Formatting;
using WelriTec.Interface;
using FtsWidth = WelriTec.FtsWidth;
using TableStyleOptions = WelriTec.Documents.Converters.TableStyleOptions;

internal class TableReader : PropertyCodecBase, ISprmVisitor, ISprmSink
{
	/// <summary>
	/// Row format set by SetRowFormat. RefreshRowState restores Format to it after parsing, because
	/// some sprms repoint Format while they are read.
	/// </summary>
	RowFormat _rowFormat;
	/// <summary>
	/// Set to the TDxaLeft operand during parsing and reset to 0 by SetRowFormat. AdjustGridBefore
	/// changes the grid-before width only when this value is positive.
	/// </summary>
	int _indentFromLeft;
	readonly NFibEnum _nfib;
	readonly ByteSprmStream m_byte2007;
	/// <summary>
	/// Chooses the layout in WriteAttributes: true writes the full row record through
	/// WriteRowRecord, false writes the style/attribute block through WriteRowStyle.
	/// </summary>
	bool _isRecord;
	/// <summary>
	/// Row format last passed to BuildRowAttrBlock. WriteRowRecord reads its cell list (key 5100)
	/// to write per-cell shading.
	/// </summary>
	RowFormat _prevRow;
	TableBandingState _banding;
	readonly SprmCollection _cellSprms;
	/// <summary>
	/// Empty cell format used in CollectRevisionCellFormats for cells without a revision, so the
	/// revision cell list keeps one entry per cell.
	/// </summary>
	readonly CellFormat _cellFormat = new CellFormat();
	/// <summary>
	/// Holds the row format as it was before the revision was applied, while BuildRowRecord writes
	/// the revised format. Both writers emit a TPropRMark from it, and BuildRowRecord clears it
	/// before returning.
	/// </summary>
	WordAttrCollection _prevRow_formatRevision;
	private static readonly IComparer _borderComparer;
	private static readonly IComparer _shdComparer;
	/// <summary>
	/// Lowest file-format number treated as the newer format by IsNewFormat. In that format,
	/// TFCantSplit90 and the older cell-shading sprms are ignored on read.
	/// </summary>
	private const int MinNewFib = 257;

	static TableReader()
	{
		// _borderComparer is used when writing cell borders in WriteRowRecord. _shdComparer is
		// used when writing default paddings in BuildCellFormatResult.
		_borderComparer = new BorderComparer();
		_shdComparer = new FallbackComparer();
	}

	internal TableReader(BinaryReader reader, DocumentContext doc, NFibEnum nFib)
		: base(doc)
	{
		// The sprm stream is built around this object, which implements both the visitor and the
		// sink interfaces, and reads from the supplied reader.
		m_byte2007 = new ByteSprmStream(this, reader);
		_nfib = nFib;
		_cellSprms = new SprmCollection();
	}

	/// <summary>
	/// Maps one padding side to its row attribute key. These are the same keys ReadDefaultPadding
	/// sets for Left, Top, Bottom and Right outside a cell context. Any other alignment value maps
	/// to 0.
	/// </summary>
	int ISprmSink.GetPaddingKey(SprmCode sprm, CellAlign tableRowAlignment)
	{
		switch (tableRowAlignment)
		{
			case CellAlign.Top:
				return 4300;
			case CellAlign.Left:
				return 4020;
			case CellAlign.Bottom:
				return 4310;
			case CellAlign.Right:
				return 4320;
			default:
				return 0;
		}
	}

	void ISprmSink.WritePadding(SprmCode sprm, int value, int width, CellAlign tableRowAlignment, object attrs)
	{
		CellBorderWriter.WritePadding(Writer, SprmCode.TCellPaddingDefault, 0, 1, tableRowAlignment, attrs);
	}

	/// <summary>
	/// Read order matters here: bind the row format, parse every sprm, then restore Format and
	/// adjust the grid-before width from the cells that were read.
	/// </summary>
	internal void LoadRowFromBytes(byte[] data, RowFormat rowFormat, int indentFormLeft)
	{
		SetRowFormat(rowFormat, indentFormLeft);
		m_byte2007.Parse(data);
		RefreshRowState();
	}

	/// <summary>
	/// Parses a table style's row properties straight into the style's row format. Afterwards it
	/// removes key 4005 from the style's table format.
	/// </summary>
	internal void LoadRowFromSource(byte[] data, ConditionalStyle style)
	{
		ConditionalSource = style;
		Format = style.GetRowFormat();
		m_byte2007.Parse(data);
		style.GetTableFormat().Remove(4005);
	}

	internal void SetRowFormat(RowFormat rowFormat, int indentFormLeft)
	{
		Format = rowFormat;
		_rowFormat = rowFormat;
		_indentFromLeft = 0;
		// Starts each row with the 2003 default table-look options. A TTlp sprm later in the same
		// data overwrites them.
		Row.SetAttr(4140, TableStyleOptions.Default2003);
	}

	/// <summary>
	/// Parsing may point Format at another collection, so the row format is restored first.
	/// </summary>
	internal void RefreshRowState()
	{
		Format = _rowFormat;
		// If there is no cell list, nothing can be adjusted. If the list is empty,
		// AdjustGridBefore is skipped because the cell widths sum to nothing.
		if (Cells == null)
			return;
		if (Cells.Count != 0)
			AdjustGridBefore();
	}

	/// <summary>
	/// Builds the row's property record. It writes to bwriter a ushort size, the paragraph bytes
	/// and the row record bytes, and records the stream position before the size. It then returns a
	/// block that starts with a PTableProps sprm pointing at that position, followed by the
	/// paragraph properties and the row style attributes. Key 5100 (the collected cell list) is
	/// only a temporary: it is removed from the row format and its revision before the method
	/// returns.
	/// </summary>
	internal ParagraphPropertyBlock BuildRowRecord(TableRow row, ParagraphPropertyBlock paraProps, BinaryWriter bwriter, TableBandingState banding)
	{
		CellCollection cs = row.Cells;
		RowFormat rowFormat = row.RowFormat.CloneFormat();
		((OwnerHolder)rowFormat).SetOwner(row);
		int rowIndex = row.GetRowIndex();

		// Only the first row of a table takes the table format as its base, so table-level
		// attributes are written once per table.
		if (rowIndex == 0)
			rowFormat.ApplyBase(row.OwnerTable.TableFormat);

		CollectCellFormats(cs, rowFormat, false);
		CollectRevisionCellFormats(cs, rowFormat);

		// For a revised row, the revised format is cloned and attributes it lacks are filled from
		// the current format. The original is kept in _prevRow_formatRevision so that TPropRMark
		// can record it, and the writers then work on the revised clone.
		if (rowFormat.IsChangedFormat)
		{
			RowFormat rf = rowFormat.FormatRevision.GetFormat().Clone() as RowFormat;
			if (rowFormat.OwnerRow.OwnerTable.TableFormat.IsChangedFormat && rowIndex == 0)
				rf.ApplyBase(rowFormat.OwnerRow.OwnerTable.TableFormat.FormatRevision.GetFormat());
			((OwnerHolder)rf).SetOwner(row);
			((FormatBase)rowFormat).CopyMissingTo(rf);
			_prevRow_formatRevision = rowFormat;
			rowFormat = rf;
		}

		// Without banding, the writers use only the directly set system attributes of the row and
		// its cells. The cell lists are rebuilt from those attributes.
		if (!banding.HasBanding())
		{
			rowFormat = (RowFormat)row.RowFormat.SysDirectAttrs;
			CollectCellFormats(cs, rowFormat, true);
			CollectRevisionCellFormats(cs, rowFormat);
		}

		PropertyBlock rowAttrs = BuildRowAttrBlock(rowFormat, true, banding);
		// Position is taken before the size prefix is written, so the PTableProps value points at
		// the ushort length. Example: with 10 paragraph bytes and 30 row bytes, a 40 is written at
		// this position, followed by the 40 bytes.
		int position = (int)bwriter.BaseStream.Position;
		int size = rowAttrs.GetBytes().Length + paraProps.GetBytes().Length;
		bwriter.Write((ushort)size);
		bwriter.Write(paraProps.GetBytes());
		bwriter.Write(rowAttrs.GetBytes());
		// BuildTablePropsBlock rewinds the shared Writer. It must therefore run after rowAttrs has
		// been copied out, and the style block below is serialized afterwards.
		PropertyBlock tableProps = BuildTablePropsBlock(position);
		ParagraphPropertyBlock result = new ParagraphPropertyBlock(0, tableProps.GetBytes());
		result.Append((PropertyBlock)paraProps);
		PropertyBlock styleAttrs = BuildRowAttrBlock(rowFormat, false, banding);
		result.Append(styleAttrs);
		row.RowFormat.Remove(5100);
		FormatRevision2 revision = row.RowFormat.FormatRevision;
		if (revision != null)
			revision.GetFormat().Remove(5100);
		if (_prevRow_formatRevision != null)
			_prevRow_formatRevision = null;
		return result;
	}

	/// <summary>
	/// The flag, banding state and props set here are read later by WriteAttributes and the writers
	/// it calls. When changed is true and there is no banding, only the directly set system
	/// attributes are serialized.
	/// </summary>
	internal PropertyBlock BuildRowAttrBlock(RowFormat props, bool changed, TableBandingState banding)
	{
		_isRecord = changed;
		_banding = banding;
		_cellSprms.AttachWriter(Writer);
		_prevRow = props;
		RowFormat rowFormat = changed && !banding.HasBanding() ?
			                  (RowFormat)props.SysDirectAttrs : props;
		return new PropertyBlock(Serialize(rowFormat));
	}

	/// <summary>
	/// Serializes a table style's row and conditional formatting. The writer is rewound first, so
	/// the result contains only this style's sprms.
	/// </summary>
	internal CellFormatResult BuildCellFormatResult(ConditionalStyle paraStyle)
	{
		Writer.BaseStream.Position = 0L;
		Format = paraStyle.GetRowFormat();
		// TIstd is written only for style indices of 15 or more.
		if (paraStyle.Istd >= 15)
			Writer.WriteSprmShort(SprmCode.TIstd, paraStyle.Istd);

		WriteTableBorders(true);
		WriteWidthFromKey(SprmCode.TWidthBefore, 4250);
		CellSprmWriter.WriteDefaultPaddings(Row, SprmCode.TCellPaddingDefault, this, _shdComparer);
		WriteWidthFromKey(SprmCode.TLeftIndent, 4340);

		// Each conditional format that has a cell format gets its own TCnf group, opened by
		// BeginGroup and closed by EndGroup, holding vertical alignment, the eight cell borders
		// and the shading. Conditional formats with no cell format are skipped.
		foreach (ConditionalFormattingCode code in paraStyle.GetConditionalFormats().Keys)
		{
			CellFormat cellFormat = paraStyle.GetConditionalFormats()[code].GetCellFormat();
			if (cellFormat == null)
				continue;
			long block = BeginGroup(SprmCode.TCnf, code);
			if (cellFormat.HasAttrValue(3060))
				Writer.WriteSprmByte(SprmCode.TCellVertAlignStyle, (byte)cellFormat.VerticalAlignment);
			WriteBorder(SprmCode.TCellBrcTopStyle, cellFormat.Borders.Top);
			WriteBorder(SprmCode.TCellBrcBottomStyle, cellFormat.Borders.Bottom);
			WriteBorder(SprmCode.TCellBrcLeftStyle, cellFormat.Borders.Left);
			WriteBorder(SprmCode.TCellBrcRightStyle, cellFormat.Borders.Right);
			WriteBorder(SprmCode.TCellBrcInsideHStyle, cellFormat.Borders.Horizontal);
			WriteBorder(SprmCode.TCellBrcInsideVStyle, cellFormat.Borders.Vertical);
			WriteBorder(SprmCode.TCellBrcTL2BRStyle, cellFormat.Borders.DiagonalUp);
			WriteBorder(SprmCode.TCellBrcTR2BLStyle, cellFormat.Borders.DiagonalDown);
			WriteShading(SprmCode.TCellShdStyle, cellFormat.GetAttrValue(3170));
			EndGroup(block);
		}

		// Band counts are stored as long by the TCHorzBands/TCVertBands readers, so they are
		// unboxed as long before being narrowed to a byte operand.
		if (Format.HasAttrValue(4500))
			Writer.WriteSprmByte(SprmCode.TCHorzBands, (int)(long)Format.GetAttrValue(4500));
		if (Format.HasAttrValue(4510))
			Writer.WriteSprmByte(SprmCode.TCVertBands, (int)(long)Format.GetAttrValue(4510));

		WriteShading(SprmCode.TCellShdStyle, paraStyle.GetCellFormat().GetAttrValue(3170));
		return new CellFormatResult(ToArray());
	}

	/// <summary>
	/// Handles one sprm. Non-table sprms return true without reading anything. Table sprms that are
	/// not listed return false, and every listed one returns true. Each case reads exactly its own
	/// operand from the reader. Values in twips are divided by 20 to give points; for example, a
	/// TFromTextLeft of 180 becomes 9 pt.
	/// </summary>
	public bool ReadSprm(SprmCode code, SprmType sprmType, int grpLen, BinaryReader reader)
	{
		if (sprmType != SprmType.Tap)
			return true;

		Reader = reader;
		_cellSprms.AttachReader(reader);
		// In a cell context, the per-cell helper gets no cell list. Otherwise it works on the
		// row's cells.
		_cellSprms.SetCells(IsCellContext() ? null : Cells);

		switch (code)
		{
			case SprmCode.TCellShdExRaw:
			case SprmCode.TCellShdExRaw2:
			case SprmCode.TCellShdExRaw3:
				{
					_cellSprms.ReadShading(code, grpLen);
					break;
				}
			case SprmCode.TJc:
				{
					Format.SetAttr(5101, (RowAlignment)reader.ReadInt16());
					break;
				}
			case SprmCode.TJcEx:
				{
					// Applied only when Format is a row format.
					if (Format is RowFormat)
						Row.HorizontalAlignment = (RowAlignment)reader.ReadInt16();
					break;
				}
			case SprmCode.TPositionCode:
				{
					ReadPositionCode(63, 64);
					break;
				}
			case SprmCode.TFrameLeft:
				{
					ReadHorizontalPosition(61, 59);
					break;
				}
			case SprmCode.TFrameTop:
				{
					ReadVerticalPosition(62, 60);
					break;
				}
			case SprmCode.TFromTextLeft:
				{
					Row.Positioning.SetAttr(67, reader.ReadInt16() / 20f);
					break;
				}
			case SprmCode.TFromTextTop:
				{
					Row.Positioning.SetAttr(65, reader.ReadInt16() / 20f);
					break;
				}
			case SprmCode.TFromTextRight:
				{
					Row.Positioning.SetAttr(68, reader.ReadInt16() / 20f);
					break;
				}
			case SprmCode.TFromTextBottom:
				{
					Row.Positioning.SetAttr(66, reader.ReadInt16() / 20f);
					break;
				}
			// The stored attribute is the negation of the byte: a 0 operand stores true.
			// WriteRowRecord negates it back when writing.
			case SprmCode.TFCantOverlap:
				{
					bool val = reader.ReadByte() == 0;
					Row.Positioning.SetAttr(69, val);
					break;
				}
			// The operand is a cell index followed by a flag. The flag is inverted before it is
			// stored, unlike TFitText and TCellHideMark.
			case SprmCode.TFCellNoWrap:
				{
					int itcFirst = reader.ReadUInt16();
					bool fTrue = !reader.ReadBoolean();
					_cellSprms.SetCellAttr(itcFirst, 3180, fTrue);
					break;
				}
			case SprmCode.TFitText:
				{
					int itcFirst = reader.ReadUInt16();
					bool fTrue = reader.ReadBoolean();
					_cellSprms.SetCellAttr(itcFirst, 3190, fTrue);
					break;
				}
			case SprmCode.TCellHideMark:
				{
					int itcFirst = reader.ReadUInt16();
					bool fTrue = reader.ReadBoolean();
					_cellSprms.SetCellAttr(itcFirst, 3220, fTrue);
					break;
				}
			case SprmCode.TTextFlow:
				{
					int itcFirst = reader.ReadUInt16();
					TextDirection direction = BinaryConverter.ToTextDirection(reader.ReadUInt16());
					_cellSprms.SetCellAttr(itcFirst, 3050, direction);
					break;
				}
			case SprmCode.TVertAlign:
				{
					int itcFirst = reader.ReadUInt16();
					VerticalAlignment alignment = (VerticalAlignment)reader.ReadByte();
					_cellSprms.SetCellAttr(itcFirst, 3060, alignment);
					break;
				}
			case SprmCode.TDxaLeft:
				{
					_indentFromLeft = reader.ReadInt16();
					break;
				}
			// Gap-half is honoured only for Word97 files. In that case both left and right row
			// padding get the same value; for example, 108 twips gives 5.4 pt on each side.
			case SprmCode.TDxaGapHalf:
				{
					int gapHalf = reader.ReadInt16();
					if (_nfib == NFibEnum.Word97)
					{
						Row.Paddings.Left = gapHalf / 20f;
						Row.Paddings.Right = gapHalf / 20f;
					}
					break;
				}
			case SprmCode.TLeftIndent:
				{
					ReadWidthAsPoints(4340);
					break;
				}
			case SprmCode.TCellBrcType:
				{
					_cellSprms.ReadBorderType(grpLen);
					break;
				}
			case SprmCode.TWall:
				{
					ReadRowRevision();
					break;
				}
			case SprmCode.TFAllowAutoFit:
				{
					Format.SetAttr(4240, reader.ReadByte() == 1 ? LayoutType.AutoFit : LayoutType.Fixed);
					break;
				}
			// Width types map as follows: None and Auto store width 0, Percentage divides by 50,
			// and Point divides by 20. Example: Percentage 2500 gives 50, and Point 2880 gives
			// 144. Other types set nothing.
			case SprmCode.TCellWidth:
				{
					int itcFirst = reader.ReadInt16();
					PreferredWidth tableWidth = ReadWidth();
					switch (tableWidth.GetWidthType())
					{
						case FtsWidth.None:
							_cellSprms.SetCellAttr(itcFirst, 3014, FtsWidth.None);
							_cellSprms.SetCellAttr(itcFirst, 3012, 0f);
							break;
						case FtsWidth.Auto:
							_cellSprms.SetCellAttr(itcFirst, 3014, FtsWidth.Auto);
							_cellSprms.SetCellAttr(itcFirst, 3012, 0f);
							break;
						case FtsWidth.Percentage:
							_cellSprms.SetCellAttr(itcFirst, 3014, FtsWidth.Percentage);
							_cellSprms.SetCellAttr(itcFirst, 3012, tableWidth.GetValue() / 50f);
							break;
						case FtsWidth.Point:
							_cellSprms.SetCellAttr(itcFirst, 3014, FtsWidth.Point);
							_cellSprms.SetCellAttr(itcFirst, 3012, tableWidth.GetValue() / 20f);
							break;
					}
					break;
				}
			// In a cell context the shading goes to the cell format. Otherwise it goes to the
			// conditional style's cell format, or is dropped if there is no conditional source.
			case SprmCode.TCellShdStyle:
				{
					AttributeValue shading = BorderParser.ReadShading(reader, null);
					if (IsCellContext())
						Format.SetAttr(3170, shading);
					else if (ConditionalSource != null)
						ConditionalSource.GetCellFormat().SetAttr(3170, shading);
					break;
				}
			case SprmCode.TIstd:
				{
					Row.Istd = reader.ReadUInt16();
					break;
				}
			case SprmCode.TFCantSplit:
				{
					// The stored attribute holds the inverted flag. WriteNegatedBoolAttr inverts
					// it again on write.
					bool val = !reader.ReadBoolean();
					Format.SetAttr(4360, val);
					break;
				}
			case SprmCode.TFCantSplit90:
				{
					bool val = !reader.ReadBoolean();
					// In newer-format files, only TFCantSplit sets this attribute.
					if (!IsNewFormat)
						Format.SetAttr(4360, val);
					break;
				}
			case SprmCode.TCHorzBands:
				{
					Format.SetAttr(4500, (long)reader.ReadByte());
					break;
				}
			case SprmCode.TCVertBands:
				{
					Format.SetAttr(4510, (long)reader.ReadByte());
					break;
				}
			case SprmCode.TTlp:
				{
					// The first short of the operand is read and discarded. WriteTableLook writes
					// it as 0.
					reader.ReadInt16();
					Format.SetAttr(4140, TableStyleFlags.FromRawFlags(reader.ReadInt16()));
					break;
				}
			case SprmCode.TCellVertAlignStyle:
				{
					Format.SetAttr(3060, (VerticalAlignment)reader.ReadByte());
					break;
				}
			// The sign of the operand chooses the height rule: 0 means Auto, positive means
			// AtLeast, negative means Exactly. The magnitude in twips becomes points; for example,
			// -360 gives Exactly at 18 pt. WriteRowHeight reverses this.
			case SprmCode.TDyaRowHeight:
				{
					int r = reader.ReadInt16();
					TableRowHeightType heightType;
					if (r == 0)
						heightType = TableRowHeightType.Auto;
					else if (r > 0)
						heightType = TableRowHeightType.AtLeast;
					else
						heightType = TableRowHeightType.Exactly;
					Format.SetAttr(4110, heightType);
					Format.SetAttr(4120, Math.Abs(r) / 20f);
					break;
				}
			case SprmCode.TBrcTopCv:
			case SprmCode.TBrcBottomCv:
			case SprmCode.TBrcLeftCv:
			case SprmCode.TBrcRightCv:
				{
					_cellSprms.ReadBorderColors(code, grpLen);
					break;
				}
			case SprmCode.TDefTable:
				{
					_cellSprms.ReadDefTable(Row, grpLen, _nfib);
					// If the definition table leaves both left and right row paddings unset, both
					// are set to 0.
					if (!Row.HasAttrValue(4020) && !Row.HasAttrValue(4320))
					{
						Row.Paddings.Left = 0f;
						Row.Paddings.Right = 0f;
					}
					break;
				}
			case SprmCode.TCellShd:
			case SprmCode.TCellShdEx:
			case SprmCode.TCellShdEx2:
			case SprmCode.TCellShdEx3:
				{
					// Only older-format files read these shading variants. The Raw variants above
					// are read in every format.
					if (!IsNewFormat)
						_cellSprms.ReadShading(code, grpLen);
					break;
				}
			case SprmCode.TCellSpacingDefault:
				{
					ReadCellSpacing();
					break;
				}
			case SprmCode.TTableWidth:
				{
					// Updates the inherited PreferredWidth object in place rather than storing a
					// new value.
					ReadWidthInto(Format.GetInheritedValue(4230) as PreferredWidth);
					break;
				}
			case SprmCode.TWidthBefore:
				{
					ReadWidthRaw(4250);
					break;
				}
			case SprmCode.TWidthAfter:
				{
					ReadWidthRaw(4260);
					break;
				}
			case SprmCode.TInsert:
				{
					_cellSprms.InsertCells(Row);
					break;
				}
			case SprmCode.TDxaCol:
				{
					int first = reader.ReadInt16();
					_cellSprms.SetColumnPosition(first, reader.ReadInt16() / 20f);
					break;
				}
			case SprmCode.TMerge:
				{
					_cellSprms.MergeCells();
					break;
				}
			case SprmCode.TCellPaddingDefault:
				{
					ReadDefaultPadding();
					break;
				}
			case SprmCode.TCellPadding:
				{
					_cellSprms.ReadCellPadding();
					break;
				}
			case SprmCode.TRsidTr:
				{
					Format.SetAttr(4400, reader.ReadInt32());
					break;
				}
			case SprmCode.TTableShd:
				{
					ReadShading(4330);
					break;
				}
			case SprmCode.TCellBrcTopStyle:
			case SprmCode.TCellBrcBottomStyle:
			case SprmCode.TCellBrcLeftStyle:
			case SprmCode.TCellBrcRightStyle:
			case SprmCode.TCellBrcInsideHStyle:
			case SprmCode.TCellBrcInsideVStyle:
			case SprmCode.TCellBrcTL2BRStyle:
			case SprmCode.TCellBrcTR2BLStyle:
				{
					ReadBorder(GetBorderKey(code));
					break;
				}
			case SprmCode.TTableBorders80:
			case SprmCode.TTableBorders:
				{
					ReadTableBorders(code);
					break;
				}
			case SprmCode.TTableHeader:
				{
					Format.SetAttr(4040, reader.ReadByte() == 1);
					break;
				}
			case SprmCode.TVertMerge:
				{
					_cellSprms.ReadVerticalMerge();
					break;
				}
			case SprmCode.TCnf:
				{
					ReadGroup(this, reader, grpLen, TableStylePrType.Cell);
					break;
				}
			case SprmCode.TPropRMark:
				{
					ReadFormatRevision(new RowFormat((IDocument)DocContext), false);
					break;
				}
			case SprmCode.TSetBrc80:
			case SprmCode.TSetBrc:
				{
					_cellSprms.ReadBorders(code);
					break;
				}
			case SprmCode.TFBiDi:
				{
					Format.SetAttr(4380, reader.ReadInt16() != 0);
					break;
				}
			// Recognised so that it returns true, but its operand is not read.
			case SprmCode.TIpgp:
				break;
			default:
				return false;
		}

		return true;
	}

	private void ReadTableBorder(int key, bool isNewBorder)
	{
		if (isNewBorder)
			ReadBorder(key);
		else
			ReadBorder80(key);
	}

	/// <summary>
	/// Reads six borders in order into keys 4050 to 4100. TTableBorders uses the new border layout,
	/// and the other code uses the 80 layout. The order matches the order WriteTableBorders writes.
	/// </summary>
	private void ReadTableBorders(SprmCode code)
	{
		bool isNewBorder = code == SprmCode.TTableBorders;
		ReadTableBorder(4050, isNewBorder);
		ReadTableBorder(4060, isNewBorder);
		ReadTableBorder(4070, isNewBorder);
		ReadTableBorder(4080, isNewBorder);
		ReadTableBorder(4090, isNewBorder);
		ReadTableBorder(4100, isNewBorder);
	}

	/// <summary>
	/// A true flag marks the row as revised, copies the current properties into the revision format
	/// and removes keys 10011 and 10010 from it. If the row has no cell list yet, it gets one with
	/// as many empty cell formats as the revision's list. A false flag on an already revised row
	/// removes those keys from the row itself.
	/// </summary>
	private void ReadRowRevision()
	{
		if (Reader.ReadBoolean())
		{
			Format.IsChangedFormat = true;
			Format.CopyPropertiesTo(Row.FormatRevision.GetFormat());
			RowFormat revision = (RowFormat)Row.FormatRevision.GetFormat();
			revision.Remove(10011);
			revision.Remove(10010);
			if (Format.HasAttrValue(5100))
				return;
			CellList cells = new CellList();
			Format.SetAttr(5100, cells);
			CellList revisionCells = (CellList)revision.GetAttrValue(5100);
			for (int index = 0; index < revisionCells.Count; ++index)
				cells.Add(new CellFormat());
		}
		else if (Row.IsChangedFormat)
		{
			Row.Remove(10011);
			Row.Remove(10010);
		}
	}

	/// <summary>
	/// Skips two bytes and reads a side mask and a width. Spacing is stored only when the mask is
	/// exactly Box and the width has a value.
	/// </summary>
	private void ReadCellSpacing()
	{
		Reader.ReadByte();
		Reader.ReadByte();
		CellAlign sides = (CellAlign)Reader.ReadByte();
		PreferredWidth tableWidth = ReadWidth();
		if (sides == CellAlign.Box && tableWidth.HasValue())
			Format.SetAttr(4290, tableWidth.GetValue() / 20f);
	}

	private void ReadDefaultPadding()
	{
		Reader.ReadByte();
		Reader.ReadByte();
		CellAlign sides = (CellAlign)Reader.ReadByte();
		PreferredWidth tableWidth = ReadWidth();
		int intVal;
		// If no width is given, the value is 0 and the side mask is reduced to left and right, so
		// top and bottom keep their current values.
		if (tableWidth.HasValue())
		{
			intVal = (int)tableWidth.GetValue();
		}
		else
		{
			sides &= CellAlign.Left | CellAlign.Right;
			intVal = 0;
		}

		// Any padding sprm, including one with zero width, marks the paddings as no longer
		// default.
		if (IsCellContext())
			((CellFormat)Format).Paddings.IsDefault = false;
		else
			((RowFormat)Format).Paddings.IsDefault = false;

		// Cell-context keys are used for a cell format and row keys otherwise. The twips value is
		// divided by 20; for example, 115 twips gives 5.75 pt.
		if ((sides & CellAlign.Left) != 0)
			Format.SetAttr(IsCellContext() ? 3090 : 4020, intVal / 20f);
		if ((sides & CellAlign.Top) != 0)
			Format.SetAttr(IsCellContext() ? 3070 : 4300, intVal / 20f);
		if ((sides & CellAlign.Bottom) != 0)
			Format.SetAttr(IsCellContext() ? 3080 : 4310, intVal / 20f);
		if ((sides & CellAlign.Right) != 0)
			Format.SetAttr(IsCellContext() ? 3100 : 4320, intVal / 20f);
	}

	/// <summary>
	/// Maps each cell-border sprm to its attribute key. Any code not listed returns 0.
	/// </summary>
	private static int GetBorderKey(SprmCode code)
	{
		switch (code)
		{
			case SprmCode.TCellBrcTopStyle:
				return 3110;
			case SprmCode.TCellBrcBottomStyle:
				return 3130;
			case SprmCode.TCellBrcLeftStyle:
				return 3120;
			case SprmCode.TCellBrcRightStyle:
				return 3140;
			case SprmCode.TCellBrcInsideHStyle:
				return 3200;
			case SprmCode.TCellBrcInsideVStyle:
				return 3210;
			case SprmCode.TCellBrcTL2BRStyle:
				return 3150;
			case SprmCode.TCellBrcTR2BLStyle:
				return 3160;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Operand layout is a type byte followed by a 16-bit value. The value is not scaled here.
	/// </summary>
	private PreferredWidth ReadWidth()
	{
		FtsWidth type = (FtsWidth)Reader.ReadByte();
		int value = Reader.ReadInt16();
		return new PreferredWidth(type, value);
	}

	/// <summary>
	/// Only percentage values are scaled, by dividing by 50 (5000 gives 100). Other types keep the
	/// raw number. WriteWidthSprm performs the inverse.
	/// </summary>
	private void ReadWidthInto(PreferredWidth tableWidth)
	{
		FtsWidth type = (FtsWidth)Reader.ReadByte();
		tableWidth.SetWidthType(type);
		float value;
		if (type == FtsWidth.Percentage)
			value = Reader.ReadInt16() / 50f;
		else
			value = Reader.ReadInt16();
		tableWidth.SetValue(value);
	}

	private void ReadWidthAsPoints(int key)
	{
		PreferredWidth tableWidth = ReadWidth();
		if (tableWidth.HasValue())
			Format.SetAttr(key, tableWidth.GetValue() / 20f);
	}

	/// <summary>
	/// Overwrites the inherited PreferredWidth object in place with the raw, unscaled value.
	/// </summary>
	private void ReadWidthRaw(int key)
	{
		PreferredWidth tableWidth = Format.GetInheritedValue(key) as PreferredWidth;
		tableWidth.SetWidthType((FtsWidth)Reader.ReadByte());
		tableWidth.SetValue((float)Reader.ReadInt16());
	}

	protected override void WriteAttributes()
	{
		if (_isRecord)
			WriteRowRecord();
		else
			WriteRowStyle();
	}

	/// <summary>
	/// Writes the row's attribute block in a fixed sprm order. Readers consume sprms one by one,
	/// but the per-cell helper buffers data between calls and is flushed partway through. The write
	/// steps therefore should not be reordered around _cellSprms.Flush.
	/// </summary>
	private void WriteRowStyle()
	{
		_cellSprms.SetCells(Cells);
		WriteJustification(false);
		// Gap-half is half the sum of the left and right paddings in twips; for example, 5.4 pt on
		// each side gives 108.
		if (Row.HasAttrValue(4020) && !SkipFormatRevision())
			Writer.WriteSprmShort(SprmCode.TDxaGapHalf, (int)((Row.Paddings.Left + Row.Paddings.Right) * 20f / 2f));

		WriteCantSplit();
		WriteBoolAttr(SprmCode.TTableHeader, 4040);
		WriteTableBorders(false);
		WriteRowHeight();
		_cellSprms.WriteDefTable(SkipFormatRevision(), _banding.RowBandCount(), _banding.ColumnBandCount(), (int)Row.GridBeforeWidth.GetValue());
		_cellSprms.WriteShading(SprmCode.TCellShd);
		WriteTableLook();
		WriteShortAttr(SprmCode.TFBiDi, 4380);
		WritePositionCode(SprmCode.TPositionCode, 63, 64);
		WriteHorizontalPosition(SprmCode.TFrameLeft, 61, 59);
		WriteVerticalPosition(SprmCode.TFrameTop, 62, 60);
		// Distances are stored in points and written in twips; for example, 9 pt becomes 180.
		if (Row.Positioning.HasKey(67))
			WriteInt16(SprmCode.TFromTextLeft, (short)Math.Round(Row.Positioning.DistanceFromLeft * 20f, 2));
		if (Row.Positioning.HasKey(65))
			WriteInt16(SprmCode.TFromTextTop, (short)Math.Round(Row.Positioning.DistanceFromTop * 20f, 2));

		_cellSprms.WriteShading(SprmCode.TCellShdEx3);
		_cellSprms.WriteShading(SprmCode.TCellShdEx);
		WriteTableBorders(true);
		WriteWidthSprm(SprmCode.TTableWidth, 4230);
		WriteByte(SprmCode.TFAllowAutoFit, Format.GetAttrValue(4240));
		_cellSprms.WriteShading(SprmCode.TCellShdEx2);
		WriteWidthFromKey(SprmCode.TWidthBefore, 4250);
		WriteWidthFromKey(SprmCode.TWidthAfter, 4260);
		_cellSprms.WriteStyleCells();
		if (Row.Positioning.HasKey(68))
			WriteInt16(SprmCode.TFromTextRight, (short)Math.Round(Row.Positioning.DistanceFromRight * 20f, 2));
		if (Row.Positioning.HasKey(66))
			WriteInt16(SprmCode.TFromTextBottom, (short)Math.Round(Row.Positioning.DistanceFromBottom * 20f, 2));

		CellSprmWriter.WriteCellPaddings(Cells, SprmCode.TCellPadding, _cellSprms);
		CellBorderWriter.WriteSpacing(Writer, SprmCode.TCellSpacingDefault, CellAlign.Box, Row.GetAttrValue(4290));
		if (!SkipFormatRevision())
			CellSprmWriter.WriteTablePaddings(Row, SprmCode.TCellPaddingDefault, this);

		_cellSprms.Flush();
		WriteShading(SprmCode.TTableShd, 4330);
		WriteWidthFromKey(SprmCode.TLeftIndent, 4340);
		WriteNegatedBoolAttr(SprmCode.TFCantOverlap, 4350);
		WriteNegatedBoolAttr(SprmCode.TFCantSplit, 4360);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw2);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw3);
		WriteIntAttr(SprmCode.TRsidTr, 4400);
		WriteShortAttr(SprmCode.TJcEx, 4010);

		// Format is pointed at the saved pre-revision format so that WriteFormatRevision encodes
		// it. It is then restored so the caller's Format is unchanged.
		if (_prevRow_formatRevision != null && !SkipFormatRevision())
		{
			WordAttrCollection current = Format;
			Format = _prevRow_formatRevision;
			WriteFormatRevision(SprmCode.TPropRMark, SprmCode.TWall);
			Format = current;
		}
	}

	/// <summary>
	/// Writes the full row record. The cell list comes from key 5100 as collected by
	/// BuildRowRecord, so that method must run first.
	/// </summary>
	private void WriteRowRecord()
	{
		_cellSprms.SetCells((CellList)Row.GetAttrValue(5100));
		int gapHalf = (int)((Row.Paddings.Left + Row.Paddings.Right) * 20f / 2f);
		Writer.WriteSprmShort(SprmCode.TDxaLeft, _banding.RowBandCount() + gapHalf + (int)Row.GridBeforeWidth.GetValue());
		_cellSprms.SetStyleMode(SkipFormatRevision());
		_cellSprms.SetExtendedMode(false);
		CellSprmWriter.WriteCellAttr((CellList)Row.GetAttrValue(5100), 3010, SprmCode.TDxaCol, _cellSprms);

		Table table = null;
		if (Row.OwnerRow != null && Row.OwnerRow.OwnerTable != null)
			table = Row.OwnerRow.OwnerTable;

		if (table != null)
		{
			// Style id resolution: first the row's own key 4006. If that is empty, the table
			// format revision's 4006 is used when a row revision is pending and the table is
			// revised; otherwise the table style's id is used.
			string styleId = Row.HasKey(4006) ? (string)Row.GetStoredValue(4006) : string.Empty;
			if (string.IsNullOrEmpty(styleId))
			{
				if (_prevRow_formatRevision != null && table.TableFormat.IsChangedFormat)
				{
					RowFormat revision = table.TableFormat.FormatRevision.GetFormat() as RowFormat;
					styleId = revision.HasKey(4006) ? (string)revision.GetStoredValue(4006) : string.Empty;
				}
				else
				{
					styleId = table.TableStyle != null ? table.TableStyle.StyleId : string.Empty;
				}
			}

			// Istd falls back to 11 when no id is found, the style is missing or not a conditional
			// style, or its index is 4095.
			int istd;
			if (string.IsNullOrEmpty(styleId))
			{
				istd = 11;
			}
			else
			{
				ConditionalStyle style = Row.Document.Styles.FindByStyleId(styleId) as ConditionalStyle;
				if (style == null)
				{
					istd = 11;
				}
				else
				{
					int index = Row.Document.Styles.DocStyleCollection.GetStyleIndex((Style)style);
					istd = index != 4095 ? index : 11;
				}
			}
			Writer.WriteSprmShort(SprmCode.TIstd, istd);
		}

		if (!SkipFormatRevision() && gapHalf != 0)
			Writer.WriteSprmShort(SprmCode.TDxaGapHalf, gapHalf);

		WriteCantSplit();
		WriteBoolAttr(SprmCode.TTableHeader, 4040);
		WriteRowHeight();
		// Shading for this record comes from the cell list of the props that were passed to
		// BuildRowAttrBlock.
		CellList cells = (CellList)_prevRow.GetAttrValue(5100);
		_cellSprms.WriteShading(cells, SprmCode.TCellShd);
		WriteShortAttr(SprmCode.TFBiDi, 4380);
		WriteTableLook();
		WritePositionCode(SprmCode.TPositionCode, 63, 64);
		WriteHorizontalPosition(SprmCode.TFrameLeft, 61, 59);
		WriteVerticalPosition(SprmCode.TFrameTop, 62, 60);
		if (Row.Positioning.HasKey(67))
			WriteInt16(SprmCode.TFromTextLeft, (short)Math.Round(Row.Positioning.DistanceFromLeft * 20f, 2));
		if (Row.Positioning.HasKey(65))
			WriteInt16(SprmCode.TFromTextTop, (short)Math.Round(Row.Positioning.DistanceFromTop * 20f, 2));

		_cellSprms.WriteShading(cells, SprmCode.TCellShdEx3);
		_cellSprms.WriteShading(cells, SprmCode.TCellShdEx);
		_cellSprms.WriteCellWidths();
		WriteTableBorders(true);
		WriteWidthSprm(SprmCode.TTableWidth, 4230);
		WriteByte(SprmCode.TFAllowAutoFit, Format.GetInheritedValue(4240));
		_cellSprms.WriteShading(cells, SprmCode.TCellShdEx2);
		WriteWidthFromKey(SprmCode.TWidthBefore, 4250);
		WriteWidthFromKey(SprmCode.TWidthAfter, 4260);
		CellSprmWriter.WriteCellAttr(cells, 3050, SprmCode.TTextFlow, _cellSprms);
		CellSprmWriter.WriteCellAttr(cells, 3060, SprmCode.TVertAlign, _cellSprms);
		if (Row.Positioning.HasKey(68))
			WriteInt16(SprmCode.TFromTextRight, (short)Math.Round(Row.Positioning.DistanceFromRight * 20f, 2));
		if (Row.Positioning.HasKey(66))
			WriteInt16(SprmCode.TFromTextBottom, (short)Math.Round(Row.Positioning.DistanceFromBottom * 20f, 2));

		// Extended mode is switched on only after the widths, text flow and vertical alignment
		// have been written, so the attributes below are encoded in extended mode.
		_cellSprms.WriteCellExtras();
		_cellSprms.SetExtendedMode(true);
		CellSprmWriter.WriteCellAttr(cells, 3190, SprmCode.TFitText, _cellSprms);
		CellSprmWriter.WriteCellAttr(cells, 3180, SprmCode.TFCellNoWrap, _cellSprms);
		CellSprmWriter.WriteCellBorders(cells, SprmCode.TSetBrc, _cellSprms, _borderComparer);
		CellSprmWriter.WriteCellAttr(cells, 3220, SprmCode.TCellHideMark, _cellSprms);
		_cellSprms.Flush();

		// The positioning flag is negated on write, matching the negation TFCantOverlap applies on
		// read. If the flag is not set, null is passed.
		object cantOverlap = null;
		if (Row.Positioning.HasAttrValue(69))
			cantOverlap = !(bool)Row.Positioning.GetInheritedValue(69);

		WriteBoolean(SprmCode.TFCantOverlap, cantOverlap);
		CellSprmWriter.WriteCellPaddings(cells, SprmCode.TCellPadding, _cellSprms);
		CellBorderWriter.WriteSpacing(Writer, SprmCode.TCellSpacingDefault, CellAlign.Box, Row.GetAttrValue(4290));
		WriteShading(SprmCode.TTableShd, 4330);
		CellSprmWriter.WriteTablePaddings(Row, SprmCode.TCellPaddingDefault, this);
		WriteNegatedBoolAttr(SprmCode.TFCantSplit, 4360);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw2);
		_cellSprms.WriteShading(SprmCode.TCellShdExRaw3);
		WriteWidthFromKey(SprmCode.TLeftIndent, 4340);
		WriteIntAttr(SprmCode.TRsidTr, 4400);
		WriteJustification(true);

		if (_prevRow_formatRevision != null && !SkipFormatRevision())
		{
			WordAttrCollection current = Format;
			Format = _prevRow_formatRevision;
			WriteFormatRevision(SprmCode.TPropRMark, SprmCode.TWall);
			Format = current;
		}
	}

	/// <summary>
	/// True as soon as any cell has a horizontal or vertical merge. An empty cell list gives false.
	/// </summary>
	private bool HasMergedCells()
	{
		for (int index = 0; index < Cells.Count; ++index)
		{
			if (Cells.GetCell(index).HorizontalMerge != CellMerge.None)
				return true;
			if (Cells.GetCell(index).VerticalMerge != CellMerge.None)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Merged cells always force the can't-split flag to true, whatever attribute 4360 holds.
	/// Otherwise the flag is written only when the key is present.
	/// </summary>
	private void WriteCantSplit()
	{
		if (HasMergedCells())
		{
			Writer.WriteSprmFlag(SprmCode.TFCantSplit90, true);
			return;
		}
		if (Format.HasKey(4360))
			WriteNegatedBoolAttr(SprmCode.TFCantSplit90, 4360);
	}

	/// <summary>
	/// Replaces key 5100 with a new list holding one format per cell in row order: either the
	/// cell's full format or its directly set system attributes.
	/// </summary>
	private static void CollectCellFormats(CellCollection list, RowFormat rowFormat, bool isSysDirect)
	{
		CellList sprCollection = new CellList();
		rowFormat.SetAttr(5100, sprCollection);
		foreach (TableCell tableCell in list)
			sprCollection.Add(isSysDirect ? (object)tableCell.CellFormat.SysDirectAttrs : tableCell.CellFormat);
	}

	/// <summary>
	/// Builds the matching list on the revision format. A cell without a revision gets the shared
	/// empty _cellFormat, so index i refers to the same cell in both lists.
	/// </summary>
	private void CollectRevisionCellFormats(CellCollection list, RowFormat rowFormat)
	{
		if (!rowFormat.HasFormatRevision)
			return;
		FormatRevision2 revision = rowFormat.FormatRevision;
		RowFormat revisionFormat = (RowFormat)revision.GetFormat();
		CellList sprCollection = new CellList();
		revisionFormat.SetAttr(5100, sprCollection);
		foreach (TableCell tableCell in list)
		{
			FormatRevision2 cellRevision = tableCell.CellFormat.FormatRevision;
			sprCollection.Add(cellRevision != null ? (object)cellRevision.GetFormat() : _cellFormat);
		}
	}

	/// <summary>
	/// Rewinds the shared writer and emits only the PTableProps sprm that carries the record's
	/// stream position.
	/// </summary>
	private PropertyBlock BuildTablePropsBlock(int position)
	{
		Writer.BaseStream.Position = 0L;
		Writer.WriteSprmInt(SprmCode.PTableProps, position);
		return new PropertyBlock(ToArray());
	}

	/// <summary>
	/// Writes nothing when the key is missing or its value is null. TJcEx is used for the record
	/// layout and TJc for the style layout.
	/// </summary>
	private void WriteJustification(bool isExtended)
	{
		if (!Row.HasKey(4010))
			return;
		object value = Row.GetAttrValue(4010);
		if (value == null)
			return;
		Writer.WriteSprmShort(isExtended ? SprmCode.TJcEx : SprmCode.TJc, (int)value);
	}

	/// <summary>
	/// Uses the row's borders if they are set, otherwise the owner table's borders, and writes
	/// nothing if the chosen borders are default. The length byte covers six BRCs, written as top,
	/// left, bottom, right, horizontal and vertical.
	/// </summary>
	private void WriteTableBorders(bool isNewBorder)
	{
		RowFormat source;
		if (!Row.Borders.IsDefault)
			source = Row;
		else if (Row.OwnerRow != null)
			source = Row.OwnerRow.OwnerTable.TableFormat;
		else
			source = Row;

		if (source.Borders.IsDefault)
			return;

		Writer.WriteSprmCode(isNewBorder ? SprmCode.TTableBorders : SprmCode.TTableBorders80);
		Writer.Write((byte)(BorderCodec.GetBrcSize(isNewBorder) * 6));
		BorderCodec.WriteBrc(source.Borders.Top, Writer, false, isNewBorder);
		BorderCodec.WriteBrc(source.Borders.Left, Writer, false, isNewBorder);
		BorderCodec.WriteBrc(source.Borders.Bottom, Writer, false, isNewBorder);
		BorderCodec.WriteBrc(source.Borders.Right, Writer, false, isNewBorder);
		BorderCodec.WriteBrc(source.Borders.Horizontal, Writer, false, isNewBorder);
		BorderCodec.WriteBrc(source.Borders.Vertical, Writer, false, isNewBorder);
	}

	/// <summary>
	/// Height in points is converted to twips, and the value is negated for Exactly; for example,
	/// 18 pt Exactly gives -360. This mirrors the TDyaRowHeight reader.
	/// </summary>
	private void WriteRowHeight()
	{
		if (!Row.HasAttrValue(4110) && !Row.HasAttrValue(4120))
			return;
		int r = FloatComparer.RoundToInt(Row.Height * 20f, 0);
		if (Row.HeightType == TableRowHeightType.Exactly && r > 0)
			r = -r;
		Writer.WriteSprmShort(SprmCode.TDyaRowHeight, r);
	}

	/// <summary>
	/// The default 2003 options are not written. Otherwise a zero short is written before the
	/// flags, matching the short the reader skips.
	/// </summary>
	private void WriteTableLook()
	{
		if (Row.TableOption == TableStyleOptions.Default2003)
			return;
		Writer.WriteSprmCode(SprmCode.TTlp);
		Writer.Write((short)0);
		Writer.Write((short)TableStyleFlags.ToRawFlags(Row.TableOption));
	}

	/// <summary>
	/// A default width falls back to the owner table's preferred width. Percentages are multiplied
	/// by 50 (100 gives 5000), and other types are written as raw values.
	/// </summary>
	private void WriteWidthSprm(SprmCode code, int key)
	{
		PreferredWidth tableWidth = (PreferredWidth)Row.GetInheritedValue(key);
		if (tableWidth.IsDefault)
		{
			Table ownerTable = Row.OwnerRow.OwnerTable;
			if (ownerTable != null)
				tableWidth = ownerTable.PreferredTableWidth;
		}
		if (tableWidth == null)
			return;
		Writer.WriteSprmCode(code);
		Writer.Write((byte)tableWidth.GetWidthType());
		short value;
		if (tableWidth.GetWidthType() != FtsWidth.Percentage)
			value = (short)tableWidth.GetValue();
		else
			value = (short)(tableWidth.GetValue() * 50f);
		Writer.Write(value);
	}

	/// <summary>
	/// Writes nothing when the value is null or the key is not stored. The type byte is always 3. A
	/// PreferredWidth value is written raw, and a float is taken as points and converted to twips
	/// (7.2 gives 144).
	/// </summary>
	private void WriteWidthFromKey(SprmCode code, int key)
	{
		object obj = Row.GetAttrValue(key);
		if (obj == null)
			return;
		if (!Row.HasKey(key))
			return;
		Writer.WriteSprmCode(code);
		Writer.Write((byte)3);
		int num;
		if (obj is PreferredWidth)
			num = (int)(obj as PreferredWidth).GetValue();
		else
			num = (int)Math.Round((float)obj * 20f);
		Writer.Write((short)num);
	}

	/// <summary>
	/// Applies only to point-typed preferred widths. Grid-before is set to the space the row does
	/// not account for. Example: preferred width 9000, grid before and after 0, and cells 3000 and
	/// 4000 leave 2000. This happens only when that space is positive and _indentFromLeft is above
	/// 0.
	/// </summary>
	private void AdjustGridBefore()
	{
		if (Row.PreferredWidth.GetWidthType() != FtsWidth.Point)
			return;
		int num = (int)(Row.GridBeforeWidth.GetValue() + Row.GridAfterWidth.GetValue());
		CellList sprCollection = (CellList)Row.GetAttrValue(5100);
		for (int index = 0; index < sprCollection.Count; ++index)
			num += sprCollection.GetCell(index).TwipCellWidth;
		if (!(Row.PreferredWidth.GetValue() > num))
			return;
		if (_indentFromLeft <= 0)
			return;
		Row.GridBeforeWidth.SetValue(Row.PreferredWidth.GetValue() - num);
	}

	/// <summary>
	/// Casts Format to RowFormat. It is valid only while Format holds a row format, and not in a
	/// cell context.
	/// </summary>
	private RowFormat Row
	{
		get { return (RowFormat)Format; }
	}

	private CellList Cells
	{
		get { return Row.CellsPr; }
	}

	internal void SetSavedFlag(bool value)
	{
		m_byte2007.SetSaved(value);
	}

	/// <summary>
	/// Compares the file-format number with MinNewFib.
	/// </summary>
	private bool IsNewFormat
	{
		get { return (int)_nfib >= MinNewFib; }
	}
}
