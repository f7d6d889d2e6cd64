using System;
using System.Collections;

internal partial class SheetRecordReader
{
	private Workbook3 workbook;

	private PackageWriter3 packageWriter;

	private RecordStream stream;

	private SheetContext sheet;

	private ReaderContext readerContext;

	private SheetRegistry registry;

	private int recordType;

	private byte[] data;

	private int recordLength;

	private bool fitToPage;

	private bool sheetFlag;

	private SheetDataWriter worksheet;

	internal SheetRecordReader(PackageWriter3 writer)
	{
		packageWriter = writer;
		workbook = writer.Context;
		registry = writer.State;
	}

	internal void ParseRecords(ReaderContext context, RecordStream recordStream)
	{
		string path;
		readerContext = context;
		sheet = context.gjt;
		worksheet = sheet.jsq();
		stream = recordStream;
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 60:
				ReadColumnInfo();
				break;
			case 130:
				stream.sqs(1L);
				return;
			case 133:
				ReadSheetViews();
				break;
			case 145:
				ReadCells();
				break;
			case 147:
				ReadSheetProperties();
				break;
			case 161:
				geb();
				break;
			case 177:
				ReadDefinedNames();
				break;
			case 392:
				ReadColumnGroups();
				break;
			case 394:
				ReadRowGroups();
				break;
			case 461:
				ReadConditionalFormatRules();
				break;
			case 476:
				ReadPageMargins();
				break;
			case 477:
				ReadProtectionFlags();
				break;
			case 478:
				ReadCellStyle();
				break;
			case 479:
				ReadHeaderFooter();
				break;
			case 485:
				ReadSheetFormat();
				break;
			case 494:
				ReadHyperlink();
				break;
			case 535:
				ReadSheetOptions();
				break;
			case 550:
				data = packageWriter.ReadPrefixedBytes(stream);
				context.gjx = BinarySerializer.ReadLengthPrefixedString(data, 0);
				if (context.gjx == null)
				{
					throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
				}
				path = context.gkf(context.gjx);
				sheet.jrn.avpr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + path.Substring(2);
				break;
			case 551:
				data = packageWriter.ReadPrefixedBytes(stream);
				context.gjv = BinarySerializer.ReadLengthPrefixedString(data, 0);
				if (context.gjv == null)
				{
					throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
				}
				path = context.gkf(context.gjv);
				if (path[0] != '/')
				{
					sheet.jrn.avps = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + path.Substring(2);
				}
				else
				{
					sheet.jrn.avps = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + path.Substring(3);
				}
				break;
			case 552:
				data = packageWriter.ReadPrefixedBytes(stream);
				context.gjw = BinarySerializer.ReadLengthPrefixedString(data, 0);
				break;
			case 562:
				data = packageWriter.ReadPrefixedBytes(stream);
				context.gjy = BinarySerializer.ReadLengthPrefixedString(data, 0);
				break;
			case 573:
				ReadRangeValues();
				break;
			case 639:
				ReadExportOptions();
				break;
			case 644:
				ReadColumnSpan();
				break;
			case 1054:
				ReadExtendedRangeValues();
				break;
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadExportOptions()
	{
		FileLocation location = null;
		data = packageWriter.ReadPrefixedBytes(stream);
		ExportOptions3 options = new ExportOptions3();
		int offset = 14;
		options.SeventhText = CellTokenMapper.ToInvariantString(BitConverter.ToInt32(data, 0));
		options.IsSecondFlagSet = (data[4] & 1) == 1;
		options.SecondText = CellTokenMapper.ToInvariantString(BitConverter.ToInt32(data, 8));
		options.IsFirstFlagSet = (data[12] & 1) == 1;
		options.FirstText = BinarySerializer.ReadString(data, ref offset);
		if (options.IsFirstFlagSet)
		{
			int length = BitConverter.ToInt32(data, offset);
			EnsureAvailable(offset, (long)length + 8);
			options.Payload = new byte[length + 8];
			Array.Copy(data, offset, options.Payload, 0, options.Payload.Length);
		}
		else
		{
			string name = BinarySerializer.ReadString(data, ref offset);
			location = readerContext.gkg(name);
			if (location != null)
			{
				options.ThirdText = location.path;
				options.FourthText = location.suffix;
			}
		}
		readerContext.gkc.Add(options);
	}

	private void ReadColumnSpan()
	{
		ColumnSpan2 span = new ColumnSpan2();
		data = packageWriter.ReadPrefixedBytes(stream);
		int offset = 4;
		span.avqn = CellTokenMapper.ToInvariantString(BitConverter.ToInt32(data, 0));
		span.avqr = BinarySerializer.ReadString(data, ref offset);
		span.avqp = readerContext.gkf(span.avqr);
		span.avqo = BinarySerializer.ReadString(data, ref offset);
		sheet.jrn.avpz.Add(span);
	}

	private void ReadColumnGroups()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		while (true)
		{
			recordType = stream.sqs();
			if (recordType == 393)
			{
				stream.sqs(1L);
				return;
			}
			if (recordType == 396)
			{
				ReadOutlineRange(false);
			}
			else
			{
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
			}
		}
	}

	private void ReadRowGroups()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 395:
				stream.sqs(1L);
				return;
			case 396:
				ReadOutlineRange(true);
				break;
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadOutlineRange(bool isRowGroup)
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int level = BitConverter.ToInt32(data, 0);
		int first = BitConverter.ToInt32(data, 4);
		int last = BitConverter.ToInt32(data, 8);
		if (last < first)
		{
			int swap = first;
			first = last;
			last = swap;
		}
		if (!isRowGroup)
		{
			RangeCollection ranges = worksheet.GetFontTable();
			ranges.AddItem(level, first, last);
		}
		else
		{
			FilterCollection groups = worksheet.GetStyleTable();
			groups.ajly(first, last, level);
		}
	}

#if AUTOFILTER_B
	// Out: B twin of RecordParser2.ReadFilterColumn over CellRangeStyle; its column class is A's StyleEntry2; no caller.
	private void ReadFilterColumn(CellRangeStyle style)
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int column = BitConverter.ToInt32(data, 0);
		bool isFirstFlag = (data[4] & 1) == 1;
		bool isSecondFlag = (data[4] & 2) == 0;
		SheetCellState state = null;
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 164:
				stream.sqs(1L);
				if (state != null)
				{
					style.FormatList().aolm(state);
				}
				return;
			case 165:
			{
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Values;
				ElementCollection3 values = new ElementCollection3();
				state.Content(values);
				ReadFilterValues(values);
				break;
			}
			case 168:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Top10;
				CellBorderMatcher matcher = new CellBorderMatcher(state);
				state.Content(matcher);
				matcher.SetUseDefault(data[4] == 1);
				matcher.SetRowIndex(BitConverter.ToInt32(data, 0));
				break;
			}
			case 169:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				int colorKind = BitConverter.ToInt32(data, 0);
				int colorIndex = BitConverter.ToInt32(data, 4);
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Color;
				ChartInfo info = new ChartInfo(state);
				state.Content(info);
				info.yuh(ByteCodec.aylu(colorKind));
				info.yuh(colorIndex);
				break;
			}
			case 170:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Icon;
				bool first = (data[0] & 1) != 0;
				bool second = (data[0] & 2) != 0;
				bool useCount = (data[0] & 4) != 0;
				double count = BitConverter.ToDouble(data, 1);
				double value = BitConverter.ToDouble(data, 9);
				int itemCount = 10;
				if (useCount)
				{
					itemCount = (int)count;
				}
				CellSpanInfo span = new CellSpanInfo(first, second, itemCount);
				state.Content(span);
				try
				{
					span.frw((object)value);
				}
				catch
				{
				}
				break;
			}
			case 171:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Dynamic;
				DateRangeFilter filter = new DateRangeFilter();
				state.Content(filter);
				int filterKind = BitConverter.ToInt32(data, 0);
				filter.Kind = ByteCodec.aylw(filterKind);
				bool hasEnd = data[4] == 1;
				double start = BitConverter.ToDouble(data, 5);
				double end = BitConverter.ToDouble(data, 13);
				if (hasEnd)
				{
					filter.End = end;
				}
				filter.Start = start;
				break;
			}
			case 172:
			{
				state = new SheetCellState(style.FormatList(), column, isFirstFlag, isSecondFlag);
				state.Kind = CellChangeKind.Custom;
				FilterCollection2 filters = new FilterCollection2();
				state.Content(filters);
				ReadCustomFilters(filters);
				break;
			}
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}
#endif

	private void ReadCustomFilters(FilterCollection2 filters)
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		filters.SetReadOnly(data[0] == 1);
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 173:
				stream.sqs(1L);
				return;
			case 174:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				byte valueType = data[0];
				byte operatorType = data[1];
				ArrayItem item = new ArrayItem();
				filters.Add(item);
				item.imf(ByteCodec.aylx(operatorType));
				if (valueType != 6)
				{
					item.imf((object)BitConverter.ToDouble(data, 2));
				}
				else
				{
					string text = BinarySerializer.ReadLengthPrefixedString(data, 10);
					item.imf((object)text);
				}
				break;
			}
			}
		}
	}

	private void ReadFilterValues(ElementCollection3 values)
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		if (data[0] == 1)
		{
			values.avby(true);
		}
		values.label = ByteCodec.aylv(BitConverter.ToInt32(data, 4));
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 166:
				stream.sqs(1L);
				return;
			case 167:
				data = packageWriter.ReadPrefixedBytes(stream);
				values.AddName(BinarySerializer.ReadLengthPrefixedString(data, 0));
				break;
			case 175:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				Element2 element = new Element2();
				values.AddElement(element);
				element.vnu((int)BitConverter.ToInt16(data, 0));
				element.vnv((int)BitConverter.ToInt16(data, 2));
				element.vnw((int)BitConverter.ToInt16(data, 4));
				element.vnq((int)BitConverter.ToInt16(data, 6));
				element.vns((int)BitConverter.ToInt16(data, 8));
				element.vnx((int)BitConverter.ToInt16(data, 10));
				element.vnq(ByteCodec.ayly(BitConverter.ToInt32(data, 20)));
				break;
			}
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadConditionalFormatRules()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int index = sheet.jvs().amln();
		RecordList records = sheet.jvs()[index];
		records.aydr = data[4] == 1;
		FormulaRecord2 formula = null;
		records.aydp = BinarySerializer.ReadBoundsList(data, 8);
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 462:
				stream.sqs(1L);
				return;
			case 463:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				formula = new FormulaRecord2(records);
				records.aydu(formula);
				int kind = data[0];
				int first = BitConverter.ToInt32(data, 4);
				int second = BitConverter.ToInt32(data, 16);
				ByteCodec.ayln(data, kind, first, second, formula);
				formula.Kind(ByteCodec.aylm(BitConverter.ToInt32(data, 16)));
				int layoutIndex = BitConverter.ToInt32(data, 8);
				if (layoutIndex != -1 && layoutIndex < workbook.acym().DifferentialFormats().Count)
				{
					formula.EnsureLayout().amgc(workbook.acym().DifferentialFormats()[layoutIndex]);
				}
				formula.IsMarked((data[28] & 2) != 0);
				formula.Depth(BitConverter.ToInt16(data, 12));
				int length = BitConverter.ToInt32(data, 30);
				int altLength = BitConverter.ToInt32(data, 34);
				formula.AltFormulaTextAlias(BinarySerializer.ReadLengthPrefixedString(data, 42));
				if (formula.UnwrapFormula() == null)
				{
					int offset = 46;
					if (length != 0)
					{
						EnsureAvailable(offset, (long)length + 8);
						formula.ParsedFormula(new byte[length + 8]);
						Array.Copy(data, offset, formula.ParsedFormula(), 0, formula.ParsedFormula().Length);
						offset += formula.ParsedFormula().Length;
					}
					if (altLength != 0)
					{
						EnsureAvailable(offset, (long)altLength + 8);
						formula.AltParsedFormula(new byte[altLength + 8]);
						Array.Copy(data, offset, formula.AltParsedFormula(), 0, formula.AltParsedFormula().Length);
					}
				}
				break;
			}
			case 465:
				ReadColorLegend(formula);
				break;
			case 467:
				ReadArrayToken(formula);
				break;
			case 469:
				ReadChartElement(formula);
				break;
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadColorLegend(FormulaRecord2 formula)
	{
		ColorLegend legend = new ColorLegend(formula);
		data = packageWriter.ReadPrefixedBytes(stream);
		int kind = BitConverter.ToInt32(data, 0);
		legend.ApplyKind(ByteCodec.aylu(kind));
		legend.IsReversed = (data[4] & 2) == 0;
		if ((data[4] & 4) != 0)
		{
			legend.IsDirty = true;
		}
		formula.Nodes(legend);
		while (true)
		{
			recordType = stream.sqs();
			if (recordType == 466)
			{
				stream.sqs(1L);
				return;
			}
			if (recordType == 471)
			{
				CellData3 cellData = ReadCellData(formula);
				legend.Items.arhs(cellData);
			}
			else
			{
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
			}
		}
	}

	private CellData3 ReadCellData(FormulaRecord2 formula)
	{
		CellData3 cellData = new CellData3(formula);
		data = packageWriter.ReadPrefixedBytes(stream);
		int kind = BitConverter.ToInt32(data, 0);
		cellData.Kind(ByteCodec.aylz(kind));
		double value = BitConverter.ToDouble(data, 4);
		cellData.SetNumber(value);
		if (data[12] == 1)
		{
			cellData.IsEnabled = data[16] == 1;
		}
		int length = BitConverter.ToInt32(data, 20);
		if (length > 0)
		{
			cellData.Data(new byte[data.Length - 24]);
			Array.Copy(data, 24, cellData.Data(), 0, cellData.Data().Length);
		}
		return cellData;
	}

	private void ReadArrayToken(FormulaRecord2 formula)
	{
		ArrayToken token = new ArrayToken(workbook, formula);
		data = packageWriter.ReadPrefixedBytes(stream);
		token.pie((int)data[0]);
		token.pif((int)data[1]);
		token.pif(data[2] == 1);
		bool isAutomatic = false;
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 468:
				stream.sqs(1L);
				formula.ReferenceNode(token);
				return;
			case 471:
			{
				CellData3 cellData = ReadCellData(formula);
				if (token.phq != null)
				{
					token.phr = cellData;
				}
				else
				{
					token.phq = cellData;
				}
				break;
			}
			case 564:
				isAutomatic = false;
				data = packageWriter.ReadPrefixedBytes(stream);
				token.pie(FloatReader.zgl(data, 0, out isAutomatic));
				break;
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadChartElement(FormulaRecord2 formula)
	{
		ChartElement element = new ChartElement(workbook, formula);
		BorderInfo borders = new BorderInfo(formula);
		ArrayList colors = new ArrayList(3);
		bool isAutomatic = false;
		data = packageWriter.ReadPrefixedBytes(stream);
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 470:
				stream.sqs(1L);
				if (borders.Count == 2)
				{
					element.avba = borders[0];
					element.avbc = borders[1];
					element.avbd = (ColorSpec)colors[0];
					element.avbp((ColorSpec)colors[1]);
				}
				else if (borders.Count == 3)
				{
					element.avba = borders[0];
					element.avbb = borders[1];
					element.avbc = borders[2];
					element.avbi((ColorSpec)colors[0]);
					element.avbj((ColorSpec)colors[1]);
					element.avbp((ColorSpec)colors[2]);
				}
				formula.FunctionNode(element);
				return;
			case 471:
			{
				CellData3 cellData = ReadCellData(formula);
				borders.arhs(cellData);
				break;
			}
			case 564:
			{
				isAutomatic = false;
				data = packageWriter.ReadPrefixedBytes(stream);
				ColorSpec color = FloatReader.zgl(data, 0, out isAutomatic);
				colors.Add(color);
				break;
			}
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadRangeValues()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		NodeCollection nodes = sheet.jva();
		while (true)
		{
			recordType = stream.sqs();
			if (recordType == 64)
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				RangeValue value = new RangeValue(nodes);
				nodes.AddFlattened(value);
				switch (data[0] & 15)
				{
				case 0:
					value.Format = DataValidationType.AnyValue;
					break;
				case 1:
					value.Format = DataValidationType.WholeNumber;
					break;
				case 2:
					value.Format = DataValidationType.Decimal;
					break;
				case 3:
					value.Format = DataValidationType.List;
					break;
				case 4:
					value.Format = DataValidationType.Date;
					break;
				case 5:
					value.Format = DataValidationType.Time;
					break;
				case 6:
					value.Format = DataValidationType.TextLength;
					break;
				case 7:
					value.Format = DataValidationType.Custom;
					break;
				}
				switch (data[0] & 112)
				{
				case 0:
					value.Scope = CellScope.Stop;
					break;
				case 16:
					value.Scope = CellScope.Warning;
					break;
				case 32:
					value.Scope = CellScope.Info;
					break;
				}
				value.IsReadOnly = (data[1] & 1) != 0;
				value.IsCalculated = (data[1] & 2) == 0;
				switch (((data[2] & 3) << 6) + ((data[1] & 252) >> 2))
				{
				case 0:
				case 3:
					value.Style = LevelKind.None;
					break;
				case 1:
					value.Style = LevelKind.Low;
					break;
				case 2:
					value.Style = LevelKind.High;
					break;
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					break;
				default:
					value.Style = LevelKind.None;
					break;
				}
				value.IsVisible = (data[2] & 4) != 0;
				value.IsHidden = (data[2] & 8) != 0;
				switch (data[2] & 240)
				{
				case 0:
					value.Kind = MellaRio.ValidationComparisonOperator.Between;
					break;
				case 16:
					value.Kind = MellaRio.ValidationComparisonOperator.NotBetween;
					break;
				case 32:
					value.Kind = MellaRio.ValidationComparisonOperator.Equal;
					break;
				case 48:
					value.Kind = MellaRio.ValidationComparisonOperator.NotEqual;
					break;
				case 64:
					value.Kind = MellaRio.ValidationComparisonOperator.Greater;
					break;
				case 80:
					value.Kind = MellaRio.ValidationComparisonOperator.Less;
					break;
				case 96:
					value.Kind = MellaRio.ValidationComparisonOperator.GreaterOrEqual;
					break;
				case 112:
					value.Kind = MellaRio.ValidationComparisonOperator.LessOrEqual;
					break;
				}
				int offset = 4;
				int count = BitConverter.ToInt32(data, offset);
				offset += 4;
				for (int i = 0; i < count; i++)
				{
					CellRange7 range = default(CellRange7);
					range.StartRow = BitConverter.ToInt32(data, offset);
					range.StartColumn = BitConverter.ToInt32(data, offset + 4);
					range.EndRow = BitConverter.ToInt32(data, offset + 8);
					range.EndColumn = BitConverter.ToInt32(data, offset + 12);
					value.Rectangles.Add(range);
					offset += 16;
				}
				value.Tag = BinarySerializer.ReadString(data, ref offset);
				value.Label = BinarySerializer.ReadString(data, ref offset);
				value.Comment = BinarySerializer.ReadString(data, ref offset);
				value.Formula = BinarySerializer.ReadString(data, ref offset);
				int length = BitConverter.ToInt32(data, offset);
				EnsureAvailable(offset + 4, length);
				value.Data = new byte[length];
				offset += 4;
				Array.Copy(data, offset, value.Data, 0, length);
				offset += length + 4;
				length = BitConverter.ToInt32(data, offset);
				EnsureAvailable(offset + 4, length);
				value.AltData = new byte[length];
				offset += 4;
				Array.Copy(data, offset, value.AltData, 0, length);
				int firstRow = 1048575;
				int lastRow = 0;
				for (int i = value.Rectangles.Count - 1; i >= 0; i--)
				{
					CellRange7 range = (CellRange7)value.Rectangles[i];
					if (range.StartRow < firstRow)
					{
						firstRow = range.StartRow;
						lastRow = range.EndRow;
					}
				}
				string text = RangeValue.DecodeText(workbook.acym(), value.Data, 0, value.Format, firstRow, lastRow);
				string displayText = RangeValue.DecodeText(workbook.acym(), value.AltData, 0, value.Format, firstRow, lastRow);
				value.SetText(text);
				value.SetDisplayText(displayText);
			}
			else if (recordType == 574)
			{
				stream.sqs(1L);
				return;
			}
			else
			{
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
			}
		}
	}

	private void ReadExtendedRangeValues()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		NodeCollection nodes = sheet.jva();
		while (true)
		{
			recordType = stream.sqs();
			if (recordType == 1053)
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				RangeValue value = new RangeValue(nodes);
				nodes.AddFlattened(value);
				bool hasText = (data[0] & 4) != 0;
				int offset = 4;
				offset += 4;
				offset += 4;
				int count = BitConverter.ToInt32(data, offset);
				offset += 4;
				for (int i = 0; i < count; i++)
				{
					CellRange7 range = default(CellRange7);
					range.StartRow = BitConverter.ToInt32(data, offset);
					range.StartColumn = BitConverter.ToInt32(data, offset + 4);
					range.EndRow = BitConverter.ToInt32(data, offset + 8);
					range.EndColumn = BitConverter.ToInt32(data, offset + 12);
					value.Rectangles.Add(range);
					offset += 16;
				}
				if (hasText)
				{
					offset += 4;
					offset += 4;
					int length = BitConverter.ToInt32(data, offset);
					EnsureAvailable(offset + 8, length);
					value.Data = new byte[length];
					offset += 4;
					int altLength = BitConverter.ToInt32(data, offset);
					EnsureAvailable(offset + 4 + length, altLength);
					value.AltData = new byte[altLength];
					offset += 4;
					Array.Copy(data, offset, value.Data, 0, length);
					offset += length;
					Array.Copy(data, offset, value.AltData, 0, altLength);
					offset += altLength;
					int firstRow = 1048575;
					int lastRow = 0;
					for (int i = value.Rectangles.Count - 1; i >= 0; i--)
					{
						CellRange7 range = (CellRange7)value.Rectangles[i];
						if (range.StartRow < firstRow)
						{
							firstRow = range.StartRow;
							lastRow = range.EndRow;
						}
					}
					string text = RangeValue.DecodeText(workbook.acym(), value.Data, 0, value.Format, firstRow, lastRow);
					string displayText = RangeValue.DecodeText(workbook.acym(), value.AltData, 0, value.Format, firstRow, lastRow);
					value.SetText(text);
					value.SetDisplayText(displayText);
				}
				ApplyRangeFlags(offset, value);
			}
			else if (recordType == 1154)
			{
				stream.sqs(1L);
				return;
			}
			else
			{
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
			}
		}
	}

	private void EnsureAvailable(int offset, long count)
	{
		if (offset < 0 || count < 0 || offset + count > data.Length)
		{
			throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
	}

	private void ApplyRangeFlags(int offset, RangeValue value)
	{
		switch (data[offset] & 15)
		{
		case 0:
			value.Format = DataValidationType.AnyValue;
			break;
		case 1:
			value.Format = DataValidationType.WholeNumber;
			break;
		case 2:
			value.Format = DataValidationType.Decimal;
			break;
		case 3:
			value.Format = DataValidationType.List;
			break;
		case 4:
			value.Format = DataValidationType.Date;
			break;
		case 5:
			value.Format = DataValidationType.Time;
			break;
		case 6:
			value.Format = DataValidationType.TextLength;
			break;
		case 7:
			value.Format = DataValidationType.Custom;
			break;
		}
		switch (data[offset] & 112)
		{
		case 0:
			value.Scope = CellScope.Stop;
			break;
		case 16:
			value.Scope = CellScope.Warning;
			break;
		case 32:
			value.Scope = CellScope.Info;
			break;
		}
		value.IsReadOnly = (data[offset + 1] & 1) != 0;
		value.IsCalculated = (data[offset + 1] & 2) == 0;
		switch (((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 252) >> 2))
		{
		case 0:
		case 3:
			value.Style = LevelKind.None;
			break;
		case 1:
			value.Style = LevelKind.Low;
			break;
		case 2:
			value.Style = LevelKind.High;
			break;
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			break;
		default:
			value.Style = LevelKind.None;
			break;
		}
		value.IsVisible = (data[offset + 2] & 4) != 0;
		value.IsHidden = (data[offset + 2] & 8) != 0;
		switch (data[offset + 2] & 240)
		{
		case 0:
			value.Kind = MellaRio.ValidationComparisonOperator.Between;
			break;
		case 16:
			value.Kind = MellaRio.ValidationComparisonOperator.NotBetween;
			break;
		case 32:
			value.Kind = MellaRio.ValidationComparisonOperator.Equal;
			break;
		case 48:
			value.Kind = MellaRio.ValidationComparisonOperator.NotEqual;
			break;
		case 64:
			value.Kind = MellaRio.ValidationComparisonOperator.Greater;
			break;
		case 80:
			value.Kind = MellaRio.ValidationComparisonOperator.Less;
			break;
		case 96:
			value.Kind = MellaRio.ValidationComparisonOperator.GreaterOrEqual;
			break;
		case 112:
			value.Kind = MellaRio.ValidationComparisonOperator.LessOrEqual;
			break;
		}
	}

	private void ReadHeaderFooter()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		PageMargins2 margins = sheet.juh();
		margins.tww(data[0]);
		int offset = 2;
		string text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.txp(i, parts[i]);
				}
			}
		}
		text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.tww(i, parts[i]);
				}
			}
		}
		text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.txb(i, parts[i]);
				}
			}
		}
		text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.txw(i, parts[i]);
				}
			}
		}
		text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.twz(i, parts[i]);
				}
			}
		}
		text = BinarySerializer.ReadString(data, ref offset);
		if (!string.IsNullOrEmpty(text))
		{
			string[] parts = CellReferenceHelper.SplitAmpersandParts(text);
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] != null)
				{
					margins.txd(i, parts[i]);
				}
			}
		}
	}

	private void ReadHyperlink()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		CellRange7 range = BinarySerializer.ReadBounds(data, 0);
		int offset = 16;
		string key = BinarySerializer.ReadString(data, ref offset);
		string address = BinarySerializer.ReadString(data, ref offset);
		string text = BinarySerializer.ReadString(data, ref offset);
		if (key != null)
		{
			Hashtable locations = readerContext.gju;
			if (locations != null && locations.ContainsKey(key))
			{
				FileLocation location = (FileLocation)locations[key];
				if (address == null || address == "")
				{
					address = location.path;
				}
			}
		}
		int index = sheet.jub().aqwg(range.StartRow, range.EndRow, range.StartColumn - range.StartRow + 1, range.EndColumn - range.EndRow + 1, address);
		CellData2 link = sheet.jub()[index];
		if (text != null && text.Length != 0)
		{
			link.SetLabel(text);
		}
	}

	internal void ReadCellStyle()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		PageMargins2 setup = sheet.juh();
		if ((data[32] & 4) == 0)
		{
			setup.tww((BorderStyle3)BitConverter.ToInt32(data, 0));
			if (!fitToPage)
			{
				setup.txk(BitConverter.ToInt32(data, 4));
			}
			else
			{
				setup.txi(BitConverter.ToInt32(data, 24));
				setup.twy(BitConverter.ToInt32(data, 28));
			}
			setup.txq(BitConverter.ToInt32(data, 8));
			setup.txn(BitConverter.ToInt32(data, 12));
			if ((data[32] & 64) == 0)
			{
				setup.tww((data[32] & 2) != 0 ? PageOrientation.Portrait : PageOrientation.Landscape);
			}
		}
		if ((data[32] & 128) != 0)
		{
			setup.txz(BitConverter.ToInt32(data, 20));
			setup.txq(false);
		}
		setup.tww((data[32] & 1) == 0 ? BorderMode.DownThenOver : BorderMode.OverThenDown);
		setup.txg((data[32] & 8) != 0);
		setup.txn((data[32] & 16) != 0);
		if ((data[32] & 32) != 0)
		{
			setup.tww(AlignmentKind.BlackAndWhite);
		}
		if ((data[33] & 1) != 0)
		{
			setup.tww(AlignmentKind.Draft);
		}
		switch ((data[33] & 6) >> 1)
		{
		case 0:
			setup.tww(Alignment6.None);
			break;
		case 1:
			setup.tww(Alignment6.InPlace);
			break;
		case 2:
			setup.tww(Alignment6.AtEnd);
			break;
		case 3:
			setup.tww(Alignment6.AsDisplayed);
			break;
		}
	}

	internal void ReadProtectionFlags()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		PageMargins2 margins = sheet.juh();
		margins.twz((data[0] & 1) != 0);
		margins.txj((data[0] & 2) != 0);
		margins.txx((data[0] & 4) != 0);
		margins.txw((data[0] & 24) == 24);
	}

	internal void ReadPageMargins()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		PageMargins2 margins = sheet.juh();
		margins.txl(BitConverter.ToDouble(data, 0));
		margins.twx(BitConverter.ToDouble(data, 8));
		margins.twz(BitConverter.ToDouble(data, 16));
		margins.txb(BitConverter.ToDouble(data, 24));
		margins.txf(BitConverter.ToDouble(data, 32));
		margins.tww(BitConverter.ToDouble(data, 40));
	}

	internal void ReadDefinedNames()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int count = BitConverter.ToInt32(data, 0);
		CellBoundsList grid = sheet.jsq().get_Grid();
		for (int i = 0; i < count; i++)
		{
			recordType = stream.sqs();
			if (recordType != 176)
			{
				return;
			}
			data = packageWriter.ReadPrefixedBytes(stream);
			grid.kbf(BinarySerializer.ReadBounds(data, 0));
		}
	}

	private void ReadSheetOptions()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		ElementBuilder options = sheet.jsi();
		options.omb(BitConverter.ToUInt16(data, 0));
		options.omt(data[2] == 0);
		options.ond(data[6] == 1);
		options.ome(data[10] == 1);
		options.omn(data[14] == 1);
		options.omq(data[18] == 1);
		options.omh(data[22] == 1);
		options.omw(data[26] == 1);
		options.omb(data[30] == 1);
		options.omv(data[34] == 1);
		options.omd(data[38] == 1);
		options.oma(data[42] == 1);
		options.oms(data[46] == 1);
		options.onf(data[50] == 1);
		options.omk(data[54] == 1);
		options.omz(data[58] == 1);
		options.omo(data[62] == 1);
	}

	private void ReadCells()
	{
		stream.sqs(1L);
		int row = 0;
		int offset;
		int index;
		string text;
		byte[] bytes;
		CellRange7 bounds;
		Cell3 cell = null;
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 0:
				row = ReadRow();
				break;
			case 1:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				break;
			case 2:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				cell.AssignValue(DecodeRkNumber(data, 8));
				break;
			case 3:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				cell.AssignValue(ErrorConverter.vyk(data[8]));
				break;
			case 4:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				cell.AssignValue(data[8] != 0 ? SpreadsheetConstants.TrueValue : SpreadsheetConstants.FalseValue);
				break;
			case 5:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				cell.AssignValue(BitConverter.ToDouble(data, 8));
				break;
			case 6:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				cell.SetStringValue(BinarySerializer.ReadLengthPrefixedString(data, 8));
				break;
			case 7:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				index = BitConverter.ToInt32(data, 8);
				if (index < worksheet.GetOwner().aqbc())
				{
					worksheet.GetOwner().aqbb(cell, index);
				}
				break;
			case 8:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				offset = 8;
				text = BinarySerializer.ReadString(data, ref offset);
				offset += 2;
				bytes = new byte[data.Length - 10 - 4 - text.Length * 2];
				Array.Copy(data, offset, bytes, 0, bytes.Length);
				cell.SetBinaryData(bytes);
				cell.AssignValue(text);
				break;
			case 9:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				offset = 18;
				bytes = new byte[data.Length - 18];
				Array.Copy(data, offset, bytes, 0, data.Length - 18);
				cell.SetBinaryData(bytes);
				cell.AssignValue(BitConverter.ToDouble(data, 8));
				break;
			case 10:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				offset = 11;
				bytes = new byte[data.Length - 11];
				Array.Copy(data, offset, bytes, 0, data.Length - 11);
				cell.SetBinaryData(bytes);
				cell.AssignValue(data[8] == 1 ? SpreadsheetConstants.TrueValue : SpreadsheetConstants.FalseValue);
				break;
			case 11:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateCell(data, 0, row);
				offset = 11;
				bytes = new byte[data.Length - 11];
				Array.Copy(data, offset, bytes, 0, data.Length - 11);
				cell.SetBinaryData(bytes);
				cell.AssignValue(ErrorConverter.vyk(data[8]));
				break;
			case 12:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				break;
			case 13:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				cell.AssignValue(DecodeRkNumber(data, 4));
				break;
			case 14:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				cell.AssignValue(ErrorConverter.vyk(data[4]));
				break;
			case 15:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				cell.AssignValue(data[4] != 0 ? SpreadsheetConstants.TrueValue : SpreadsheetConstants.FalseValue);
				break;
			case 16:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				cell.AssignValue(BitConverter.ToDouble(data, 4));
				break;
			case 17:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				cell.SetStringValue(BinarySerializer.ReadLengthPrefixedString(data, 4));
				break;
			case 18:
				data = packageWriter.ReadPrefixedBytes(stream);
				cell = CreateNextCell(data, 0, cell);
				index = BitConverter.ToInt32(data, 4);
				if (index < worksheet.GetOwner().aqbc())
				{
					worksheet.GetOwner().aqbb(cell, index);
				}
				break;
			case 146:
				stream.sqs(1L);
				return;
			case 426:
				data = packageWriter.ReadPrefixedBytes(stream);
				bounds = BinarySerializer.ReadBounds(data, 0);
				bytes = new byte[data.Length - 17];
				Array.Copy(data, 17, bytes, 0, bytes.Length);
				cell.Data(new PictureData(bounds, true, bytes));
				cell.Formula.adld(true);
				break;
			case 427:
				data = packageWriter.ReadPrefixedBytes(stream);
				bounds = BinarySerializer.ReadBounds(data, 0);
				bytes = new byte[data.Length - 16];
				Array.Copy(data, 16, bytes, 0, bytes.Length);
				cell.Data(new PictureData(bounds, false, bytes));
				break;
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private double DecodeRkNumber(byte[] buffer, int offset)
	{
		int raw = BitConverter.ToInt32(buffer, offset);
		double number = 0d;
		if ((raw & 2) == 0)
		{
			int bits = raw - (raw & 3);
			byte[] bytes = new byte[8];
			Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
			number = BitConverter.ToDouble(bytes, 0);
		}
		else
		{
			number = raw >> 2;
		}
		if ((raw & 1) != 0)
		{
			number /= 100d;
		}
		return number;
	}

	private Cell3 CreateNextCell(byte[] buffer, int offset, Cell3 previous)
	{
		int styleIndex = (int)registry.Offsets[BitConverter.ToInt32(buffer, offset) & 16777215];
		Cell3 cell = worksheet.GetCellStore().ttd(previous.GetRow(), previous.GetColumn() + 1, false, false, false);
		cell.SetXfIndex(styleIndex);
		return cell;
	}

	private Cell3 CreateCell(byte[] buffer, int offset, int row)
	{
		int column = BitConverter.ToInt32(buffer, offset);
		int styleIndex = (int)registry.Offsets[BitConverter.ToInt32(buffer, offset + 4) & 16777215];
		Cell3 cell = worksheet.GetCellStore().ttd(row, column, false, false, false);
		cell.SetXfIndex(styleIndex);
		return cell;
	}

	private int ReadRow()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int row = BitConverter.ToInt32(data, 0);
		Track track = worksheet.GetCellStore().ttd(row, false, false);
		track.Duration(BitConverter.ToUInt16(data, 8));
		track.SetPitch((byte)(data[11] & 7));
		track.IsLocked((data[11] & 8) != 0);
		track.IsSelected((data[11] & 16) != 0);
		track.IsEnabled((data[11] & 32) == 0);
		track.HasIndex((data[11] & 64) != 0);
		if (track.HasIndex())
		{
			track.ItemIndex((int)registry.Offsets[BitConverter.ToInt32(data, 4)]);
		}
		return row;
	}

	private void ReadColumnInfo()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		int firstColumn = BitConverter.ToInt32(data, 0);
		int lastColumn = BitConverter.ToInt32(data, 4);
		if (firstColumn < 0)
		{
			throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		int width = BitConverter.ToInt32(data, 8);
		int styleIndex = BitConverter.ToInt32(data, 12);
		styleIndex = (int)registry.Offsets[styleIndex];
		bool isHidden = (data[16] & 1) != 0;
		bool isCollapsed = (data[17] & 16) != 0;
		int outlineLevel = data[17] & 7;
		RecordTable3 columns = sheet.jsq().get_Cells();
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			Cell info;
			if (lastColumn < 16383)
			{
				info = columns[column];
			}
			else
			{
				info = columns.aoge();
				info.vlq(column);
			}
			info.vlr(styleIndex);
			int padding = workbook.acym().rfo();
			workbook.acym().rfq();
			info.vlr((width - padding) / 256d);
			if (isHidden)
			{
				info.vls(true);
			}
			info.vlr((byte)outlineLevel);
			info.vlr(isCollapsed);
			if (lastColumn >= 16383)
			{
				return;
			}
		}
	}

	private void ReadSheetProperties()
	{
		bool isAutomatic = false;
		data = packageWriter.ReadPrefixedBytes(stream);
		fitToPage = (data[1] & 1) != 0;
		sheet.jsy((data[1] & 4) != 0);
		sheetFlag = (data[2] & 1) != 0;
		ColorSpec tabColor = ReadTokenValue(data, 3, out isAutomatic);
		if (!isAutomatic && !tabColor.IsRelative())
		{
			sheet.jsl(tabColor.ToColor(workbook));
		}
		int index = BitConverter.ToInt32(data, 11);
		if (index != -1)
		{
			sheet.jsl(index);
		}
		index = BitConverter.ToInt32(data, 15);
		if (index != -1)
		{
			sheet.jsj(index);
		}
		sheet.jtn(BinarySerializer.ReadLengthPrefixedString(data, 19));
	}

	private void ReadSheetViews()
	{
		stream.sqs(1L);
		CellRecordList2 selections = new CellRecordList2(sheet);
		sheet.jsk(selections);
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 134:
				stream.sqs(1L);
				return;
			case 137:
				data = packageWriter.ReadPrefixedBytes(stream);
				sheet.jtb((data[0] & 2) != 0);
				sheet.jtd((data[0] & 4) != 0);
				sheet.jtc((data[0] & 8) != 0);
				sheet.jsz((data[0] & 16) != 0);
				sheet.jtf((data[0] & 32) != 0);
				sheet.jtl((data[0] & 64) != 0);
				sheet.jsy((data[1] & 1) != 0);
				sheet.jsl(BitConverter.ToInt32(data, 6));
				sheet.jsj(BitConverter.ToInt32(data, 10));
				sheet.jta(BitConverter.ToInt32(data, 14));
				sheet.jtm((int)BitConverter.ToInt16(data, 18));
				break;
			case 151:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				PageSetup2 pageSetup = sheet.jsl();
				pageSetup.kaz((int)BitConverter.ToDouble(data, 0));
				pageSetup.kay((int)BitConverter.ToDouble(data, 8));
				pageSetup.kaw(BitConverter.ToInt32(data, 16));
				pageSetup.kax(BitConverter.ToInt32(data, 20));
				pageSetup.kas((byte)BitConverter.ToInt32(data, 24));
				sheet.jsl((data[28] & 1) != 0);
				break;
			}
			case 152:
			{
				data = packageWriter.ReadPrefixedBytes(stream);
				SelectionRegions selection = new SelectionRegions(BitConverter.ToInt32(data, 0));
				selection.FirstRow(BitConverter.ToInt32(data, 4));
				selection.FirstColumn(BitConverter.ToInt32(data, 8));
				selection.CurrentIndex(BitConverter.ToInt32(data, 12));
				selection.Ranges(BinarySerializer.ReadBoundsList(data, 16));
				selections.Add(selection);
				break;
			}
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadSheetFormat()
	{
		data = packageWriter.ReadPrefixedBytes(stream);
		ushort baseWidth = BitConverter.ToUInt16(data, 4);
		if (baseWidth != 8)
		{
			int pixels = baseWidth * 8;
			double width;
			if (pixels < 12)
			{
				width = pixels / 12d;
			}
			else
			{
				width = (pixels - 5) / 7d;
			}
			sheet.jsq().ApplyZoom(width);
		}
		int size = ((workbook.acym().rfp() * 8 + workbook.acym().rfq()) / 8 + 1) * 8;
		double defaultWidth = ((double)size - (double)workbook.acym().rfq()) / workbook.acym().rfp();
		sheet.jsq().get_Cells().aoge(defaultWidth);
		int rowHeight = BitConverter.ToUInt16(data, 6);
		if ((data[8] & 2) != 0)
		{
			rowHeight = 0;
		}
		sheet.jsq().adze = rowHeight;
		sheet.jsq().set_StyleIndex(data[10]);
		sheet.jsq().set_OutlineLevel(data[11]);
	}

	internal ColorSpec ReadTokenValue(byte[] buffer, int offset, out bool isAutomatic)
	{
		ColorMode mode = ColorMode.Default;
		isAutomatic = false;
		ColorSpec color = new ColorSpec(false);
		switch (buffer[offset])
		{
		case 0:
			color.IsRelative(true);
			break;
		case 1:
			if (buffer[offset + 1] < 64)
			{
				color.SetMode(mode, workbook.acym().rdp().peo(buffer[offset + 1]));
			}
			else
			{
				color.IsRelative(true);
			}
			break;
		case 2:
			offset += 4;
			color.SetMode(mode, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
			break;
		case 3:
			color.IsRelative(true);
			break;
		default:
			isAutomatic = true;
			color.IsRelative(true);
			break;
		}
		return color;
	}
}
