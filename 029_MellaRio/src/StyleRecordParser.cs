/*
 * Reads a stream of binary style records and turns them into workbook fonts, fills, borders,
 * number formats, named styles, cell formats, differential formats and table styles.
 * ProcessRecords first runs ReadPaletteRecords, then rewinds the stream with lvs(0) and dispatches
 * every record by type. Fonts, fills, borders, format entries and name entries are only buffered
 * into the private lists while records are read. When type 279 arrives, WriteStyleRecords converts
 * the buffered lists into workbook objects and then rescales sheet widths. The shared _data buffer
 * holds only the payload of the most recent record, so each reader must finish with it before the
 * next read.
 */
using System;
using System.Collections;
using System.Drawing;

internal class StyleRecordParser
{
	private EvaluationContext _context;
	private Workbook2 _workbook;
	private ByteStream2 _stream;
	private RecordSource _source;
	private ArrayList _fonts;
	private ArrayList _fills;
	private ArrayList _borders;
	private ArrayList _styleFormats;
	private ArrayList _cellFormats;
	private ArrayList _styleEntries;
	private int _recordType;
	private int _recordLength;
	/// <summary>
	/// Overwritten by every agmq call, so a reader's offsets stay valid only until it reads the
	/// next record.
	/// </summary>
	private byte[] _data;
	private LookupRegistry _registry;

	internal StyleRecordParser(RecordSource source)
	{
		_source = source;
		_context = source.agmm;
		_workbook = _context.ahgx();
		_fonts = new ArrayList();
		_fills = new ArrayList();
		_styleEntries = new ArrayList();
		_styleFormats = new ArrayList();
		_cellFormats = new ArrayList();
		_borders = new ArrayList();
		_registry = source.agmn;
	}

	/// <summary>
	/// Reads the record length with lvr and passes it to lvq to step over the payload unread.
	/// </summary>
	private void SkipRecord()
	{
		_recordLength = _stream.lvr();
		_stream.lvq((long)_recordLength);
	}

	/// <summary>
	/// Runs the palette scan first, then rewinds to position 0, so palette records are met a second
	/// time here and fall into the skip branches. The loop exits only on type 279.
	/// </summary>
	internal void ProcessRecords(ByteStream2 stream)
	{
		_stream = stream;
		ReadPaletteRecords();
		_stream.lvs(0);
		// Stays null until a 617 or 626 record appears, so one of those markers must come before
		// any type 47 record; ReadCellFormats adds to this list without a check. A 617 sends later
		// 47 records to _cellFormats and a 626 sends them to _styleFormats.
		ArrayList target = null;
		bool isCellFormat = false;
		while (true)
		{
			_recordType = _stream.lvq();
			int type = _recordType;
			if (type > 279)
			{
				switch (type)
				{
					case 507:
						ParseRecordProperties();
						break;
					case 508:
						ReadDefaultTableStyles();
						break;
					case 509:
						SkipRecord();
						break;
					case 510:
						ReadTableStyle();
						break;
					default:
						if (type == 617)
						{
							SkipRecord();
							target = _cellFormats;
							isCellFormat = true;
						}
						else if (type == 626)
						{
							SkipRecord();
							target = _styleFormats;
							isCellFormat = false;
						}
						else
						{
							SkipRecord();
						}
						break;
				}
			}
			else
			{
				switch (type)
				{
					case 43:
						ReadCellRecords();
						break;
					case 44:
						ReadSharedStrings();
						break;
					case 45:
						ReadStyleRecord();
						break;
					case 46:
						ReadBorderRecords();
						break;
					case 47:
						ReadCellFormats(target, isCellFormat);
						break;
					case 48:
						ReadFontNames();
						break;
					default:
						if (type == 279)
						{
							// The buffered lists are complete only at this point, so conversion
							// runs once, here, and parsing stops.
							_stream.lvq(1L);
							WriteStyleRecords();
							return;
						}
						SkipRecord();
						break;
				}
			}
		}
	}

	/// <summary>
	/// Works in three phases whose order matters: fonts are registered first, then style formats
	/// fill styleIndexes, then cell formats look up their parent in styleIndexes. Raw list
	/// positions are the indexes that format records use to refer to fonts, fills and borders.
	/// </summary>
	internal void WriteStyleRecords()
	{
		int textKey = 15;
		_registry.Lookup(new Hashtable());
		// For each font, fea registers it and the table maps its raw position to the Index() it
		// then reports.
		for (int fontIndex = 0; fontIndex < _fonts.Count; fontIndex++)
		{
			ExcelFont font = (ExcelFont)_fonts[fontIndex];
			_workbook.fea(font);
			_registry.Lookup.Add(fontIndex, font.Index());
		}

		CellList styles = _workbook.fgg();
		Hashtable styleIndexes = new Hashtable(_styleFormats.Count);
		for (int styleIndex = 0; styleIndex < _styleFormats.Count; styleIndex++)
		{
			CellFormat9 source = (CellFormat9)_styleFormats[styleIndex];
			CellFormat7 style = new CellFormat7(_workbook);
			style.apam((byte)0);
			WriteXfProperties(source, style, false);
			style.apao(false);
			style.apay(-1);
			// Looks up the name entry whose agnn equals this style's raw position; the first match
			// wins.
			FontEntry entry = FindFontById(styleIndex);
			string name = null;
			// Style 0 always gets the textKey 15 name, whether or not it has an entry.
			if (styleIndex == 0)
			{
				name = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey);
			}
			else if (entry != null)
			{
				name = entry.agnm;
				if (name.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey)))
				{
					name = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey);
				}
			}

			// An unnamed style goes through fdx. A style with the textKey 15 name gets apam(252)
			// and is placed in slot 0 of the style list. Any other named style is appended with
			// atsk, and the position it returns is stored.
			if (name == null)
			{
				styleIndexes[styleIndex] = _workbook.fdx(style);
			}
			else
			{
				style.apaj(name);
				if (name.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey)))
				{
					style.apam((byte)252);
					styles.atsg(0, style);
					styleIndexes[styleIndex] = 0;
				}
				else
				{
					styleIndexes[styleIndex] = _workbook.fgg().atsk(style);
				}
			}
		}

		_source.agmn.codes = new Hashtable(_cellFormats.Count);
		for (int formatIndex = 0; formatIndex < _cellFormats.Count; formatIndex++)
		{
			CellFormat9 source = (CellFormat9)_cellFormats[formatIndex];
			int parentIndex = 0;
			// aaud is a raw style position. For example, aaud 3 maps through styleIndexes[3], say
			// 5, to apay(5). That key must have been stored in the loop above, because a missing
			// key makes the unboxing cast throw.
			if (source.aaud > 0)
			{
				parentIndex = (int)styleIndexes[(int)source.aaud];
			}
			CellFormat7 format = new CellFormat7(_workbook);
			format.apam((byte)0);
			format.apao(true);
			format.apay(parentIndex);
			WriteXfProperties(source, format, true);
			// The first cell format goes into slot 15 and is passed to fel, with its parent reset
			// to 0, so codes maps raw 0 to 15. Every other format is appended with atsh, and codes
			// records the position that call returns.
			if (formatIndex == 0)
			{
				styles.atsg(15, format);
				_workbook.fel(format);
				format.apay(0);
				_source.agmn.codes.Add(0, 15);
			}
			else
			{
				int code = styles.atsh(format);
				_source.agmn.codes.Add(formatIndex, code);
			}
		}
		AdjustColumnWidths();
	}

	/// <summary>
	/// Calls fgs first and then derives a ratio from fgq and fgr. With fgq 7 and fgr 5 in integer
	/// arithmetic, (56 + 5) / 8 = 7, then (7 + 1) * 8 = 64, and the ratio is (64 - 5) / 7 ≈ 8.43.
	/// That ratio goes to every sheet. An fgq of 0 gives an infinite or NaN ratio rather than an
	/// exception.
	/// </summary>
	private void AdjustColumnWidths()
	{
		Workbook2 workbook = _context.ahgx();
		workbook.fgs();
		int width = ((workbook.fgq() * 8 + workbook.fgr()) / 8 + 1) * 8;
		double ratio = (double)(width - workbook.fgr()) / (double)workbook.fgq();
		for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++)
		{
			Worksheet2 sheet = workbook.few(sheetIndex).ardu();
			sheet.xma().atvm(ratio);
		}
	}

	/// <summary>
	/// Handles six property groups, each gated by a flag: aauk, aauj, aaui, aauh, aaug and aaul. A
	/// group's values are copied when applyAll is true or its flag is set, and the flag itself is
	/// always copied onto the target. Cell formats pass applyAll true, so they copy every group.
	/// Style formats pass false, so they copy only the flagged groups.
	/// </summary>
	internal void WriteXfProperties(CellFormat9 format, CellFormat7 cellFormat, bool applyAll)
	{
		if (applyAll || format.aauk)
		{
			// A zero aatt leaves the target's existing value as it is.
			if (format.aatt > 0)
			{
				cellFormat.apao(format.aatt);
			}
			cellFormat.apaj(format.aatp);
			cellFormat.apam(format.aatq);
			cellFormat.apav(format.aatr);
			cellFormat.apbd(format.aats);
			cellFormat.apay(format.aatu);
			cellFormat.apam(format.aauf);
		}
		cellFormat.apbf(format.aauk);

		if (applyAll || format.aauj)
		{
			// aauc must be a valid position in _borders, or the cast lookup throws an out-of-range
			// exception.
			BorderSet borders = (BorderSet)_borders[(int)format.aauc];
			if (borders.ayvx != null)
			{
				ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.Left), borders.ayvx);
			}
			if (borders.ayvz != null)
			{
				ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.Right), borders.ayvz);
			}
			if (borders.ayvw != null)
			{
				ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.Top), borders.ayvw);
			}
			if (borders.ayvy != null)
			{
				ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.Bottom), borders.ayvy);
			}
			// One diagonal color serves both diagonals. It is applied to DiagonalDown when aywb is
			// set and to DiagonalUp when aywc is set, and both can apply.
			if (borders.aywa != null)
			{
				if (borders.aywb)
				{
					ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.DiagonalDown), borders.aywa);
				}
				if (borders.aywc)
				{
					ApplyColorRecord(cellFormat.apar().arvp(BorderEdge.DiagonalUp), borders.aywa);
				}
			}
		}
		cellFormat.apav(format.aauj);

		if (applyAll || format.aaui)
		{
			// aaub indexes the raw fill list built by ReadStyleRecord, in record order.
			PatternRecord fill = (PatternRecord)_fills[(int)format.aaub];
			cellFormat.apam(fill.Source);
			cellFormat.aozs.CopyFrom(fill.Primary);
			cellFormat.aozr.CopyFrom(fill.Secondary);
		}
		cellFormat.apat(format.aaui);

		if (applyAll || format.aauh)
		{
			// aaua is a raw font position, not the remapped Index() stored in the registry.
			cellFormat.apbm().CopyFrom((ExcelFont)_fonts[(int)format.aaua]);
		}
		cellFormat.apaj(format.aauh);

		if (applyAll || format.aaug)
		{
			// aatz is passed to the workbook's fea overload, and that result together with the raw
			// id is applied to the format.
			cellFormat.apav(_context.ahgx().fea((int)format.aatz));
			cellFormat.apam((int)format.aatz);
		}
		cellFormat.apax(format.aaug);

		if (applyAll || format.aaul)
		{
			cellFormat.apbe(format.aatw);
			cellFormat.apbo(format.aatv);
		}
		cellFormat.apbi(format.aaul);
	}

	/// <summary>
	/// Copies the record's color into akpx and hands its parsed style byte to akqa.
	/// </summary>
	private void ApplyColorRecord(BorderFormat band, ColorRecord record)
	{
		band.akpx.CopyFrom(record.ango);
		band.akqa(record.angp);
	}

	/// <summary>
	/// Reads the first string at offset 4; the second starts 4 bytes after the end of the first. A
	/// null first string moves the offset to 8. A two-character string moves it to 4 + 4 + 2 * 2 =
	/// 12.
	/// </summary>
	private void ReadDefaultTableStyles()
	{
		NamedItemCollection3 tableStyles = _workbook.fhi();
		_data = _source.agmq(_stream);
		int offset = 4;
		tableStyles.Content = BinaryCodec.ReadUtf16String(_data, offset);
		if (tableStyles.Content == null)
		{
			offset += 4;
		}
		else
		{
			offset += 4 + tableStyles.Content.Length * 2;
		}
		tableStyles.DisplayName = BinaryCodec.ReadUtf16String(_data, offset);
	}

	/// <summary>
	/// The name starts at offset 6, and bits 2 and 4 of byte 0 set the two flags. The nested loop
	/// reads from the same stream until type 511, so ProcessRecords resumes after the whole table
	/// style. Element records of type 512 are read and all others are skipped.
	/// </summary>
	private void ReadTableStyle()
	{
		_data = _source.agmq(_stream);
		TableStyle style = null;
		string name = BinaryCodec.ReadUtf16String(_data, 6);
		int position = _workbook.fhi().AddEntryRaw(name);
		style = _workbook.fhi().avpg(position);
		style.ldl((_data[0] & 2) != 0);
		style.ldk((_data[0] & 4) != 0);
		while (true)
		{
			_recordType = _stream.lvq();
			int type = _recordType;
			switch (type)
			{
				case 511:
					_stream.lvq(1L);
					return;
				case 512:
					ReadTableStyleElement(style);
					break;
				default:
					SkipRecord();
					break;
			}
		}
	}

	/// <summary>
	/// Reads three 32-bit fields, at offsets 0, 4 and 8.
	/// </summary>
	private void ReadTableStyleElement(TableStyle style)
	{
		_data = _source.agmq(_stream);
		style.ldl(new StyleCollection2(style));
		int elementType = BitConverter.ToInt32(_data, 0);
		int size = BitConverter.ToInt32(_data, 4);
		int formatIndex = BitConverter.ToInt32(_data, 8);
		try
		{
			CellStyle5 element = new CellStyle5(style.ldn(), ValueConverter2.ParseFormulaError(elementType));
			element.nhr(size);
			element.nhq = formatIndex;
			style.ldn().AddItem(element);
		}
		catch
		{
		}
	}

	/// <summary>
	/// The payload starts with a flag in bit 7 of byte 1 and a 16-bit property count at offset 4.
	/// Properties follow from offset 6, each with a 16-bit type, a 16-bit size and a value at +4.
	/// The size includes that 4-byte header. For example, type 17 with size 5 at offset 6 reads the
	/// byte at 10 and moves on to 11. A size of 0 would make every later property read the same
	/// bytes.
	/// </summary>
	internal void ParseRecordProperties()
	{
		int textKey = 11;
		RecordProperties properties = new RecordProperties(_workbook);
		bool diagonalUp = false;
		bool diagonalDown = false;
		_data = _source.agmq(_stream);
		properties.aiyb = (_data[1] & 128) != 0;
		int offset = 4;
		int count = BitConverter.ToInt16(_data, offset);
		offset += 2;
		bool isExtended = false;
		FillWriter fill = new FillWriter();
		ArrayList stopPositions = new ArrayList(4);
		ArrayList stopColors = new ArrayList(4);
		for (int index = 0; index < count; index++)
		{
			int type = BitConverter.ToInt16(_data, offset);
			int size = BitConverter.ToInt16(_data, offset + 2);
			switch (type)
			{
				case 0:
					properties.aiyc.apam(ValueConverter2.ParseProtection(_data[offset + 4]));
					break;
				case 1:
					properties.aiyc.aozs = ReadValue(_data, offset + 4, out isExtended);
					properties.aiyc.apaj(RecordKind4.ForegroundColor);
					break;
				case 2:
					properties.aiyc.aozr = ReadValue(_data, offset + 4, out isExtended);
					properties.aiyc.apaj(RecordKind4.BackgroundColor);
					break;
				case 3:
				{
					// Both recognized gradient types select a textKey 11 string; any other value
					// leaves lyp unchanged.
					int gradientType = BitConverter.ToInt32(_data, offset + 4);
					if (gradientType == 0)
					{
						fill.lyp = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey);
					}
					else if (gradientType == 1)
					{
						fill.lyp = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", textKey);
					}
					// This double is truncated to an int.
					fill.lyq = (int)BitConverter.ToDouble(_data, offset + 8);
					fill.lyl = BitConverter.ToDouble(_data, offset + 16);
					fill.lym = BitConverter.ToDouble(_data, offset + 24);
					fill.lyn = BitConverter.ToDouble(_data, offset + 32);
					fill.lyo = BitConverter.ToDouble(_data, offset + 40);
					properties.aiyc.apaj(RecordKind4.BackgroundColor);
					break;
				}
				case 4:
				{
					// Stop positions and colors are only collected here and turned into arrays
					// after the loop, because the number of stops is unknown until every property
					// has been read.
					double position = BitConverter.ToDouble(_data, offset + 6);
					ColorFormat stopColor = ReadValue(_data, offset + 14, out isExtended);
					stopPositions.Add(position);
					stopColors.Add(stopColor);
					break;
				}
				case 5:
					properties.aiyd().ColorInfo = ReadValue(_data, offset + 4, out isExtended);
					properties.aiyc.apaj(RecordKind4.Color);
					break;
				case 6:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.Top), _data, offset + 4);
					break;
				case 7:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.Bottom), _data, offset + 4);
					break;
				case 8:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.Left), _data, offset + 4);
					break;
				case 9:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.Right), _data, offset + 4);
					break;
				case 10:
					// Uses the flags set by types 13 and 14 earlier in the same list. If type 10
					// comes before them, or neither flag is set, it is ignored. Up takes
					// precedence over down.
					if (diagonalUp)
					{
						BorderFormat band = properties.aiyc.apar().arvp(BorderEdge.DiagonalUp);
						ReadFormattedValue(band, _data, offset + 4);
					}
					else if (diagonalDown)
					{
						ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.DiagonalDown), _data, offset + 4);
					}
					break;
				case 11:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.InsideVertical), _data, offset + 4);
					break;
				case 12:
					ReadFormattedValue(properties.aiyc.apar().arvp(BorderEdge.InsideHorizontal), _data, offset + 4);
					break;
				case 13:
					diagonalUp = _data[offset + 4] == 1;
					break;
				case 14:
					diagonalDown = _data[offset + 4] == 1;
					break;
				case 15:
					properties.aiyc.apaj(ValueConverter2.ParseBorderEdge(_data[offset + 4]));
					break;
				case 16:
					properties.aiyc.apam(ValueConverter2.ParseStyle(_data[offset + 4]));
					break;
				case 17:
					properties.aiyc.apav((int)_data[offset + 4]);
					break;
				case 18:
					properties.aiyc.apao((int)BitConverter.ToInt16(_data, offset + 4));
					break;
				case 19:
					switch (_data[offset + 4])
					{
						case 1:
							properties.aiyc.apam(AlignmentKind5.LeftToRight);
							break;
						case 2:
							properties.aiyc.apam(AlignmentKind5.RightToLeft);
							break;
						default:
							properties.aiyc.apam(AlignmentKind5.Context);
							break;
					}
					break;
				case 20:
					properties.aiyc.apbd(_data[offset + 4] != 0);
					break;
				case 22:
					properties.aiyc.apay(_data[offset + 4] != 0);
					break;
				case 24:
					properties.aiyd().SetFontNameWithScheme(BinaryCodec.ReadShortString(_data, offset + 4), FontSchemeType.None);
					break;
				case 25:
					properties.aiyd().SetWeight((int)BitConverter.ToInt16(_data, offset + 4));
					break;
				case 26:
					properties.aiyd().SetUnderline(ValueConverter2.ParseVerticalOrientation(BitConverter.ToInt16(_data, offset + 4)));
					break;
				case 27:
					switch (_data[offset + 4])
					{
						case 1:
							properties.aiyd().SetSuperscript(true);
							break;
						case 2:
							properties.aiyd().SetSubscript(true);
							break;
					}
					break;
				case 28:
					properties.aiyd().SetStrikeout(_data[offset + 4] != 0);
					break;
				case 29:
					properties.aiyd().SetScriptNone(_data[offset + 4] != 0);
					break;
				case 34:
					properties.aiyd().SetCharset(_data[offset + 4]);
					break;
				case 35:
					properties.aiyd().SetFamily(_data[offset + 4]);
					break;
				case 36:
					properties.aiyd().SetSizeTwips((int)BitConverter.ToInt16(_data, offset + 4));
					break;
				case 37:
					properties.aiyd().SetSchemeName(ValueConverter2.FormatByteText(_data[offset + 4]));
					break;
				case 38:
				{
					int textOffset = offset + 4;
					properties.aiyc.apav(BinaryCodec.ReadShortString(_data, textOffset));
					break;
				}
				case 41:
					properties.aiyc.apam((int)BitConverter.ToInt16(_data, offset + 4));
					break;
				case 43:
					properties.aiyc.apbe(_data[offset + 4] != 0);
					break;
				case 44:
					properties.aiyc.apbo(_data[offset + 4] != 0);
					break;
			}
			offset += size;
		}

		// The fill is applied through lyt only when at least one stop was read. Gradient fields
		// from type 3 alone are never applied.
		int stopCount = stopPositions.Count;
		if (stopCount != 0)
		{
			fill.lyr = new double[stopCount];
			fill.lys = new ColorFormat[stopCount];
			for (int stopIndex = 0; stopIndex < stopCount; stopIndex++)
			{
				fill.lyr[stopIndex] = (double)stopPositions[stopIndex];
				fill.lys[stopIndex] = (ColorFormat)stopColors[stopIndex];
			}
			FillWriter.lyt(fill, properties.aiyc);
		}
		_workbook.ffj().qix(properties.aiyc);
	}

	/// <summary>
	/// The new format is added to the list before parsing, so it stays there even if a read throws.
	/// The layout has five 16-bit fields at 0 to 8, bytes at 10 and 11, bit fields in bytes 12 and
	/// 13, and six flag bits in byte 14.
	/// </summary>
	internal void ReadCellFormats(ArrayList target, bool isCellFormat)
	{
		CellFormat9 format = new CellFormat9();
		target.Add(format);
		_data = _source.agmq(_stream);
		format.aaud = BitConverter.ToInt16(_data, 0);
		int offset = 2;
		format.aatz = BitConverter.ToInt16(_data, offset);
		offset += 2;
		format.aaua = BitConverter.ToInt16(_data, offset);
		offset += 2;
		format.aaub = BitConverter.ToInt16(_data, offset);
		offset += 2;
		format.aauc = BitConverter.ToInt16(_data, offset);
		offset += 2;
		format.aatr = _data[offset++];
		// Values above 90 are mapped below zero; for example, 135 becomes 90 - 135 = -45.
		if (format.aatr > 90)
		{
			format.aatr = 90 - format.aatr;
		}
		format.aatt = _data[offset++];
		byte value = (byte)(_data[offset] & 7);
		format.aatp = ValueConverter2.ParseBorderEdge(value);
		value = (byte)((_data[offset] & 56) >> 3);
		format.aatq = ValueConverter2.ParseStyle(value);
		format.aats = (_data[offset] & 64) != 0;
		offset++;
		format.aatu = (_data[offset] & 1) != 0;
		value = (byte)((_data[offset] & 12) >> 2);
		switch (value)
		{
			case 1:
				format.aauf = AlignmentKind5.LeftToRight;
				break;
			case 2:
				format.aauf = AlignmentKind5.RightToLeft;
				break;
			default:
				format.aauf = AlignmentKind5.Context;
				break;
		}
		format.aatv = (_data[offset] & 16) != 0;
		format.aatw = (_data[offset] & 32) != 0;
		format.aatx = (_data[offset] & 64) != 0;
		format.aaty = (_data[offset] & 128) != 0;
		offset++;
		// A set bit turns a flag on for cell formats. For style formats the sense is inverted, so
		// a clear bit turns the flag on, and a style with a zero byte applies every group.
		if (isCellFormat)
		{
			format.aaug = (_data[offset] & 1) != 0;
			format.aauh = (_data[offset] & 2) != 0;
			format.aauk = (_data[offset] & 4) != 0;
			format.aauj = (_data[offset] & 8) != 0;
			format.aaui = (_data[offset] & 16) != 0;
			format.aaul = (_data[offset] & 32) != 0;
		}
		else
		{
			format.aaug = (_data[offset] & 1) == 0;
			format.aauh = (_data[offset] & 2) == 0;
			format.aauk = (_data[offset] & 4) == 0;
			format.aauj = (_data[offset] & 8) == 0;
			format.aaui = (_data[offset] & 16) == 0;
			format.aaul = (_data[offset] & 32) == 0;
		}
	}

	/// <summary>
	/// Linear search that returns the first entry with a matching agnn, or null when there is none.
	/// </summary>
	internal FontEntry FindFontById(int id)
	{
		for (int index = 0; index < _styleEntries.Count; index++)
		{
			FontEntry entry = (FontEntry)_styleEntries[index];
			if (entry.agnn == id)
			{
				return entry;
			}
		}
		return null;
	}

	internal void ReadFontNames()
	{
		FontEntry entry = new FontEntry();
		_styleEntries.Add(entry);
		_data = _source.agmq(_stream);
		entry.agnn = BitConverter.ToInt32(_data, 0);
		// When bit 0 of byte 4 is set, the text is built from bytes 6 and 7. If that gives
		// nothing, the UTF-16 text at offset 8 is used instead.
		if ((_data[4] & 1) != 0)
		{
			entry.agnm = ValueConverter2.BuildText((int)_data[6], (int)_data[7]);
		}
		if (entry.agnm == null || entry.agnm == "")
		{
			entry.agnm = BinaryCodec.ReadUtf16String(_data, 8);
		}
	}

	/// <summary>
	/// Four 10-byte color records sit at offsets 1, 11, 21 and 31. WriteXfProperties uses them as
	/// top, bottom, left and right. A fifth record at 41 is read only when a diagonal bit in byte 0
	/// is set.
	/// </summary>
	internal void ReadBorderRecords()
	{
		_data = _source.agmq(_stream);
		BorderSet borders = new BorderSet();
		borders.aywb = (_data[0] & 1) != 0;
		borders.aywc = (_data[0] & 2) != 0;
		int offset = 1;
		borders.ayvw = ReadColorRecord(_data, offset);
		offset += 10;
		borders.ayvy = ReadColorRecord(_data, offset);
		offset += 10;
		borders.ayvx = ReadColorRecord(_data, offset);
		offset += 10;
		borders.ayvz = ReadColorRecord(_data, offset);
		offset += 10;
		if (borders.aywc || borders.aywb)
		{
			borders.aywa = ReadColorRecord(_data, offset);
			offset += 10;
		}
		_borders.Add(borders);
	}

	/// <summary>
	/// The style byte sits at offset and the color starts two bytes later.
	/// </summary>
	internal ColorRecord ReadColorRecord(byte[] data, int offset)
	{
		ColorRecord record = new ColorRecord();
		record.angp = ValueConverter2.ParseNumberFormat(_data[offset]);
		offset += 2;
		bool isExtended = false;
		record.ango = ReadTypedValue(data, offset, out isExtended);
		return record;
	}

	/// <summary>
	/// Byte 0 is parsed into Source, and the two 8-byte colors start at offsets 4 and 12.
	/// </summary>
	internal void ReadStyleRecord()
	{
		_data = _source.agmq(_stream);
		PatternRecord fill = new PatternRecord();
		_fills.Add(fill);
		fill.Source = ValueConverter2.ParseProtection(_data[0]);
		bool isExtended = false;
		fill.Primary = ReadTypedValue(_data, 4, out isExtended);
		fill.Secondary = ReadTypedValue(_data, 12, out isExtended);
	}

	/// <summary>
	/// Height is at offset 0, italic and strikeout are bits 1 and 3 of byte 2, and weight is at 4.
	/// Byte 6 selects superscript (1) or subscript (2). Underline, family and charset are bytes 8,
	/// 9 and 10, and byte 11 is skipped. The color is at 12, the scheme byte at 20, and the name at
	/// 21.
	/// </summary>
	internal void ReadCellRecords()
	{
		_data = _source.agmq(_stream);
		ExcelFont font = new ExcelFont(_workbook.Sheets(), (object)null, false);
		_fonts.Add(font);
		int offset = 0;
		font.HeightTwips = (int)BitConverter.ToInt16(_data, offset);
		offset += 2;
		font.SetItalic((_data[offset] & 2) != 0);
		font.SetStrikeout((_data[offset] & 8) != 0);
		offset += 2;
		font.SetWeight((int)BitConverter.ToInt16(_data, offset));
		offset += 2;
		switch (_data[offset])
		{
			case 1:
				font.SetSuperscript(true);
				break;
			case 2:
				font.SetSubscript(true);
				break;
		}
		offset += 2;
		font.SetUnderline(ValueConverter2.ParseVerticalOrientation(_data[offset]));
		offset++;
		font.SetFamily(_data[offset++]);
		font.CharSet = _data[offset++];
		offset++;
		bool isExtended = false;
		font.ColorInfo = ReadTypedValue(_data, offset, out isExtended);
		offset += 8;
		FontSchemeType scheme = ValueConverter2.ParseBoolean(_data[offset]);
		offset++;
		font.SetNameMode(BinaryCodec.ReadString(_data, ref offset), scheme);
	}

	/// <summary>
	/// The 16-bit id comes first and the format text follows at offset 2. fea(formatId) is called
	/// only when the id is larger than ffx().
	/// </summary>
	internal void ReadSharedStrings()
	{
		_data = _source.agmq(_stream);
		ushort formatId = BitConverter.ToUInt16(_data, 0);
		int offset = 2;
		string formatCode = BinaryCodec.ReadString(_data, ref offset);
		StringRecord3 record = new StringRecord3();
		record.Assign(formatCode, formatId);
		if (_workbook.ffx() < formatId)
		{
			_workbook.fea(formatId);
		}
		_workbook.fgf().Add(record);
	}

	/// <summary>
	/// Stops at type 279 or 474. Each 475 record counts toward colorIndex, but the first eight are
	/// not applied. From the ninth on, bytes 0 to 2 supply the color and byte 3 the alpha, stored
	/// at colorIndex - 8, so the ninth record lands in slot 0.
	/// </summary>
	internal void ReadPaletteRecords()
	{
		int colorIndex = 0;
		while (true)
		{
			_recordType = _stream.lvq();
			int type = _recordType;
			if (type == 279)
			{
				_stream.lvq(1L);
				return;
			}
			switch (type)
			{
				case 474:
					_stream.lvq(1L);
					return;
				case 475:
					_data = _source.agmq(_stream);
					BitConverter.ToInt32(_data, 0);
					if (colorIndex >= 8)
					{
						_context.ahgp(Color.FromArgb((int)_data[3], (int)_data[0], (int)_data[1], (int)_data[2]), colorIndex - 8);
					}
					colorIndex++;
					break;
				default:
					SkipRecord();
					break;
			}
		}
	}

	/// <summary>
	/// Tint is the signed 16-bit value at +2 divided by 32767, so 16384 gives about 0.5. The color
	/// kind comes from bits 1 to 7 of byte 0. Indexed and theme values of 64 or more only set
	/// IsSpecified. RGB reads bytes +4 to +6, so 0x12, 0x34 and 0x56 give 0x123456. Unknown kinds
	/// set both IsSpecified and isExtended.
	/// </summary>
	internal static ColorFormat ReadTypedValue(byte[] data, int offset, out bool isExtended)
	{
		isExtended = false;
		ColorFormat color = new ColorFormat(false);
		color.Tint = BitConverter.ToInt16(data, offset + 2) / 32767d;
		int colorType = (data[offset] & 254) >> 1;
		switch (colorType)
		{
			case 0:
				color.IsSpecified = true;
				break;
			case 1:
				if (data[offset + 1] < 64)
				{
					color.SetColor(ColorKind.Indexed, (int)data[offset + 1]);
				}
				else
				{
					color.IsSpecified = true;
				}
				break;
			case 2:
				offset += 4;
				color.SetColor(ColorKind.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
				{
					color.SetColor(ColorKind.Theme, (int)data[offset + 1]);
				}
				else
				{
					color.IsSpecified = true;
				}
				break;
			default:
				color.IsSpecified = true;
				isExtended = true;
				break;
		}
		return color;
	}

	/// <summary>
	/// The 8-byte color comes first, and the byte right after it is parsed into the border style.
	/// </summary>
	internal void ReadFormattedValue(BorderFormat band, byte[] data, int offset)
	{
		bool isExtended = false;
		band.akpx = ReadValue(data, offset, out isExtended);
		offset += 8;
		band.akqa(ValueConverter2.ParseNumberFormat(_data[offset]));
	}

	/// <summary>
	/// Decodes like ReadTypedValue, except that kind 4 sets isExtended without IsSpecified, and
	/// every other unknown kind sets only IsSpecified.
	/// </summary>
	internal ColorFormat ReadValue(byte[] data, int offset, out bool isExtended)
	{
		isExtended = false;
		ColorFormat color = new ColorFormat(false);
		color.Tint = BitConverter.ToInt16(data, offset + 2) / 32767d;
		int colorType = (data[offset] & 254) >> 1;
		switch (colorType)
		{
			case 0:
				color.IsSpecified = true;
				break;
			case 1:
				if (data[offset + 1] < 64)
				{
					color.SetColor(ColorKind.Indexed, (int)data[offset + 1]);
				}
				else
				{
					color.IsSpecified = true;
				}
				break;
			case 2:
				offset += 4;
				color.SetColor(ColorKind.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
				{
					color.SetColor(ColorKind.Theme, (int)data[offset + 1]);
				}
				else
				{
					color.IsSpecified = true;
				}
				break;
			case 4:
				isExtended = true;
				break;
			default:
				color.IsSpecified = true;
				break;
		}
		return color;
	}
}
