/*
 * Serializes one worksheet model into a sequence of binary records held in an in-memory stream,
 * then hands that stream to DocumentSource.SaveEntry under the given entry name. WriteProject
 * stores the model and runs WriteSheet, which writes properties, views, format, columns and cell
 * data, then optional sections, page setup, drawing references, OLE objects, controls and table
 * parts in a fixed order. Most sections are wrapped in their own opening and closing records. The
 * private writers share the stream, model, context and evaluation fields, so they only work after
 * WriteProject has set model and before it closes the stream.
 */
using System.Collections;
using System.IO;

internal class SheetBinaryWriter
{
	/// <summary>
	/// Supplies Styles.Indexes, the style lookup table passed to every row, cell and column record.
	/// </summary>
	private WorkbookContext4 context;
	/// <summary>
	/// Taken from context at construction; supplies the standard column width and is passed to each
	/// ColorRecord.
	/// </summary>
	private EvaluationContext evaluation;
	/// <summary>
	/// Shared output buffer for every private writer; WriteProject closes it and sets it to null,
	/// so an instance serves a single export.
	/// </summary>
	private MemoryStream stream;
	private DocumentSource source;
	/// <summary>
	/// Null until WriteProject assigns it; every private writer except WriteExpressionTree reads
	/// it.
	/// </summary>
	private WorkbookModel model;

	internal SheetBinaryWriter(DocumentSource source, WorkbookContext4 context)
	{
		this.context = context;
		this.source = source;
		evaluation = context.Evaluation;
		stream = new MemoryStream();
	}

	/// <summary>
	/// The model must be set before WriteSheet runs, and SaveEntry must consume the stream before
	/// it is closed and released.
	/// </summary>
	internal void WriteProject(WorkbookModel workbook, string entryName, ExportOptions options)
	{
		model = workbook;
		WriteSheet();
		DocumentSource.SaveEntry(entryName, stream, options);
		stream.Close();
		stream = null;
	}

	/// <summary>
	/// Records come out in the order of these calls. Properties, views, sheet format, columns,
	/// sheet data and page setup are always written; each other section is written only when its
	/// data is present.
	/// </summary>
	private void WriteSheet()
	{
		WorkbookContext sheetContext = model.SheetContext;
		RecordBase2 beginRecord = new RecordBase2(129);
		beginRecord.Write(stream);
		SheetPropertiesRecord properties = new SheetPropertiesRecord();
		properties.Load(sheetContext);
		properties.Write(stream);
		WriteViews();
		WriteSheetFormat(sheetContext, evaluation);
		WriteColumns();
		WriteSheetData();
		// Presence is tested through Protection(), but the record is built from ProtectionData().
		if (model.SheetContext.Protection() != null)
		{
			StatusPacket protection = new StatusPacket(sheetContext.ProtectionData());
			protection.Write(stream);
		}
		if (sheetContext.AutoFilterCount() > 0)
		{
			WriteExpressionTree(sheetContext.AutoFilter(), stream);
		}
		// A null range list and an empty one both skip the merged-cell section.
		if (sheetContext.Worksheet().MergedRanges() != null && sheetContext.Worksheet().MergedRanges().Count != 0)
		{
			WriteMergedCells(sheetContext);
		}
		// ConditionalFormatSource is tested before ConditionalFormats() is called;
		// DataValidations() below has no such null check and is expected to be non-null.
		if (sheetContext.ConditionalFormatSource != null && sheetContext.ConditionalFormats().Count != 0)
		{
			WriteConditionalFormats(sheetContext);
		}
		if (sheetContext.DataValidations().Count != 0)
		{
			WriteDataValidations(sheetContext);
		}
		if (model.CustomEntries != null && model.CustomEntries.Count > 0)
		{
			WriteCustomEntries();
		}
		WritePageSetup(sheetContext);
		// Each drawing reference is written only when it has a relation id; the background is
		// tested on the model value itself.
		if (model.Drawing.RelationId != null)
		{
			TitleRecord drawing = new TitleRecord(model.Drawing.RelationId);
			drawing.Write(stream);
		}
		if (model.LegacyDrawing.RelationId != null)
		{
			TextMessage legacyDrawing = new TextMessage(model.LegacyDrawing.RelationId);
			legacyDrawing.Write(stream);
		}
		if (model.LegacyHeaderFooterDrawing.RelationId != null)
		{
			SeriesRecord2 headerFooterDrawing = new SeriesRecord2(model.LegacyHeaderFooterDrawing.RelationId);
			headerFooterDrawing.Write(stream);
		}
		if (model.Background != null)
		{
			LegendRecord background = new LegendRecord(model.Background);
			background.Write(stream);
		}
		WriteOleObjects();
		WriteControls();
		WriteTableParts();
		RecordBase2 endRecord = new RecordBase2(130);
		endRecord.Write(stream);
	}

	/// <summary>
	/// With no objects, neither bracketing record is written. Every element must be a RecordInfo2,
	/// or the cast throws.
	/// </summary>
	private void WriteOleObjects()
	{
		ArrayList objects = model.OleObjects;
		int count = objects.Count;
		if (count == 0)
		{
			return;
		}
		RecordBase2 beginRecord = new RecordBase2(638);
		beginRecord.Write(stream);
		for (int i = 0; i < objects.Count; i++)
		{
			RecordInfo2 info = (RecordInfo2)objects[i];
			OleObjectRecord record = new OleObjectRecord(info);
			record.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(640);
		endRecord.Write(stream);
	}

	/// <summary>
	/// A null control holder and an empty item list both produce no output.
	/// </summary>
	private void WriteControls()
	{
		if (model.SheetContext.Controls == null)
		{
			return;
		}
		if (model.SheetContext.Controls.Items.Count == 0)
		{
			return;
		}
		RecordBase2 beginRecord = new RecordBase2(643);
		beginRecord.Write(stream);
		ArrayList items = model.SheetContext.Controls.Items;
		for (int i = 0; i < items.Count; i++)
		{
			CellEntry2 entry = (CellEntry2)items[i];
			ControlRecord record = new ControlRecord(entry);
			record.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(645);
		endRecord.Write(stream);
	}

	/// <summary>
	/// The opening record carries the part count. Each value of TableParts is cast to a string
	/// relation id and written in the collection's enumeration order.
	/// </summary>
	private void WriteTableParts()
	{
		int count = model.TableParts.Count;
		if (count == 0)
		{
			return;
		}
		RecordBase2 beginRecord = new RecordBase2(660, count);
		beginRecord.Write(stream);
		IEnumerator enumerator = model.TableParts.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string relationId = (string)enumerator.Current;
			TablePartRecord record = new TablePartRecord(relationId);
			record.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(662);
		endRecord.Write(stream);
	}

	private void WriteSheetFormat(WorkbookContext sheetContext, EvaluationContext evaluationContext)
	{
		SheetFormatRecord record = new SheetFormatRecord(sheetContext, evaluationContext);
		record.Write(stream);
	}

	/// <summary>
	/// Static, so it writes to the caller's stream and reads no instance state. After a range
	/// record, each filter column whose kind is not None gets a column record, a body chosen by its
	/// kind, and a closing record. None columns are skipped whole. A kind with no case gets only
	/// the column record and its closing record.
	/// </summary>
	internal static void WriteExpressionTree(ElementNode filter, MemoryStream output)
	{
		AutoFilterBeginRecord beginRecord = new AutoFilterBeginRecord(filter.Range());
		beginRecord.Write(output);
		for (int i = 0; i < filter.Columns().Count; i++)
		{
			CellElement column = filter.Columns().GetColumn(i);
			if (column.Kind() == ValueKind5.None)
			{
				continue;
			}
			FilterColumnRecord columnRecord = new FilterColumnRecord(column);
			columnRecord.Write(output);
			switch (column.Kind())
			{
			case ValueKind5.Color:
			{
				BooleanValue2 value = (BooleanValue2)column.Content();
				FlagRecord record = new FlagRecord();
				record.SerializeFlag(value);
				record.Write(output);
				break;
			}
			case ValueKind5.Custom:
			{
				AttributeList2 conditions = (AttributeList2)column.Content();
				// The flag is 1 only for an And list with more than one condition: two And
				// conditions give 1, while a single And condition or an Or list gives 0.
				int joinAll = 0;
				if (conditions.IsAnd() && conditions.Count > 1)
				{
					joinAll = 1;
				}
				RecordBase2 conditionsBegin = new RecordBase2(172, joinAll);
				conditionsBegin.Write(output);
				for (int j = 0; j < conditions.Count; j++)
				{
					NamedValue2 condition = conditions.GetFilter(j);
					CustomFilterRecord record = new CustomFilterRecord();
					record.Load(condition);
					record.Write(output);
				}
				RecordBase2 conditionsEnd = new RecordBase2(173);
				conditionsEnd.Write(output);
				break;
			}
			case ValueKind5.Dynamic:
			{
				PeriodRange period = (PeriodRange)column.Content();
				DynamicFilterRecord record = new DynamicFilterRecord();
				record.Load(period);
				record.Write(output);
				break;
			}
			case ValueKind5.Values:
			{
				PieceCollection values = (PieceCollection)column.Content();
				FiltersRecord valuesBegin = new FiltersRecord(values);
				valuesBegin.Write(output);
				for (int j = 0; j < values.Count; j++)
				{
					object item = values.GetItem(j);
					// BorderStyle2 items become date-group records; any other item is cast to
					// string, so a value of another type would throw.
					if (item is BorderStyle2)
					{
						DateGroupRecord record = new DateGroupRecord();
						record.BuildHeaderRecord((BorderStyle2)item);
						record.Write(output);
					}
					else
					{
						FilterValueRecord record = new FilterValueRecord((string)item);
						record.Write(output);
					}
				}
				RecordBase2 valuesEnd = new RecordBase2(166);
				valuesEnd.Write(output);
				break;
			}
			case ValueKind5.Top:
			{
				PieceCursor top = (PieceCursor)column.Content();
				HeaderWriter record = new HeaderWriter();
				record.SerializeHeader(top);
				record.Write(output);
				break;
			}
			case ValueKind5.Icon:
			{
				ErrorValue2 icon = (ErrorValue2)column.Content();
				RecordEncoder record = new RecordEncoder();
				record.WriteRecord(icon);
				record.Write(output);
				break;
			}
			}
			RecordBase2 columnEnd = new RecordBase2(164);
			columnEnd.Write(output);
		}
		RecordBase2 endRecord = new RecordBase2(162);
		endRecord.Write(output);
	}

	/// <summary>
	/// Margins, print options and the setup record are always written, in that order. Break
	/// sections appear only when they have entries, and the header/footer record is always last.
	/// </summary>
	private void WritePageSetup(WorkbookContext sheetContext)
	{
		StyleRecord4 pageSetup = sheetContext.PageSetup();
		MarginsRecord margins = new MarginsRecord(sheetContext.PageSetup());
		margins.Write(stream);
		ItemHeaderRecord printOptions = new ItemHeaderRecord(sheetContext.PageSetup());
		printOptions.Write(stream);
		PageSetupRecord setupRecord = new PageSetupRecord(sheetContext.PageSetup());
		setupRecord.Write(stream);
		// Row and column breaks use the same BreakRecord, each list framed by its own opening
		// record and closing record.
		if (sheetContext.RowBreaks().Count > 0)
		{
			RowBreaksRecord rowBreaksBegin = new RowBreaksRecord(sheetContext);
			rowBreaksBegin.Write(stream);
			for (int i = 0; i < sheetContext.RowBreaks().Count; i++)
			{
				BreakRecord record = new BreakRecord();
				record.Load(sheetContext.RowBreaks().GetBreak(i));
				record.Write(stream);
			}
			RecordBase2 rowBreaksEnd = new RecordBase2(393);
			rowBreaksEnd.Write(stream);
		}
		if (sheetContext.ColumnBreaks().Count > 0)
		{
			CountHeader columnBreaksBegin = new CountHeader(sheetContext);
			columnBreaksBegin.Write(stream);
			for (int j = 0; j < sheetContext.ColumnBreaks().Count; j++)
			{
				BreakRecord record = new BreakRecord();
				record.Load(sheetContext.ColumnBreaks().GetBreak(j));
				record.Write(stream);
			}
			RecordBase2 columnBreaksEnd = new RecordBase2(395);
			columnBreaksEnd.Write(stream);
		}
		WriteHeaderFooter(pageSetup);
	}

	/// <summary>
	/// A LinkRecord loaded from the page setup, followed by a separate closing record.
	/// </summary>
	private void WriteHeaderFooter(StyleRecord4 pageSetup)
	{
		LinkRecord record = new LinkRecord();
		record.Load(pageSetup);
		record.Write(stream);
		RecordBase2 endRecord = new RecordBase2(480);
		endRecord.Write(stream);
	}

	/// <summary>
	/// Entries are written back to back with no bracketing records, each cast to CustomEntry.
	/// </summary>
	private void WriteCustomEntries()
	{
		for (int i = 0; i < model.CustomEntries.Count; i++)
		{
			CustomEntry entry = (CustomEntry)model.CustomEntries[i];
			CustomEntryRecord record = new CustomEntryRecord();
			record.Load(entry);
			record.Write(stream);
		}
	}

	private void WriteDataValidations(WorkbookContext sheetContext)
	{
		// Returning here keeps the bracketing records from being written around an empty list.
		if (sheetContext.DataValidations().Count == 0)
		{
			return;
		}
		DataValidationsRecord beginRecord = new DataValidationsRecord();
		beginRecord.Load(sheetContext.DataValidations());
		beginRecord.Write(stream);
		for (int i = 0; i < sheetContext.DataValidations().Count; i++)
		{
			CellDataSource validation = sheetContext.DataValidations().GetValidation(i);
			StyleRecordWriter record = new StyleRecordWriter();
			record.WriteRecord(validation);
			record.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(574);
		endRecord.Write(stream);
	}

	/// <summary>
	/// Each collection gets a format record and, for each rule, a rule record, an optional
	/// extension body and a rule closing record. Only icon set, data bar and color scale rules get
	/// a body; other categories get just the rule record and its closing record.
	/// </summary>
	private void WriteConditionalFormats(WorkbookContext sheetContext)
	{
		if (sheetContext.ConditionalFormats().Count == 0)
		{
			return;
		}
		for (int i = 0; i < sheetContext.ConditionalFormats().Count; i++)
		{
			CellCollection2 formats = sheetContext.ConditionalFormats().GetCollection(i);
			ConditionalFormatRecord formatRecord = new ConditionalFormatRecord();
			formatRecord.Load(formats);
			formatRecord.Write(stream);
			for (int j = 0; j < formats.CellCount(); j++)
			{
				FormulaCell rule = formats.GetRule(j);
				RecordWriter4 ruleRecord = new RecordWriter4();
				ruleRecord.WriteRecord(rule);
				ruleRecord.Write(stream);
				if (rule.Category() == ValueKind3.IconSet)
				{
					WriteIconSet(rule);
				}
				else if (rule.Category() == ValueKind3.DataBar)
				{
					WriteDataBar(rule);
				}
				else if (rule.Category() == ValueKind3.ColorScale)
				{
					WriteColorScale(rule);
				}
				RecordBase2 ruleEnd = new RecordBase2(464);
				ruleEnd.Write(stream);
			}
			RecordBase2 formatEnd = new RecordBase2(462);
			formatEnd.Write(stream);
		}
	}

	/// <summary>
	/// Thresholds follow the opening record in list order, with no count check, so an empty list
	/// yields just the opening and closing records.
	/// </summary>
	private void WriteIconSet(FormulaCell rule)
	{
		AddressSource iconSet = rule.SharedFormula();
		AddressPacket beginRecord = new AddressPacket();
		beginRecord.WriteAddress(iconSet);
		beginRecord.Write(stream);
		for (int i = 0; i < iconSet.Thresholds().Count; i++)
		{
			CellWriter threshold = iconSet.Thresholds().GetThreshold(i);
			WriteThreshold(threshold);
		}
		RecordBase2 endRecord = new RecordBase2(466);
		endRecord.Write(stream);
	}

	private void WriteThreshold(CellWriter threshold)
	{
		ThresholdRecord record = new ThresholdRecord(threshold);
		record.Write(stream);
	}

	/// <summary>
	/// The order is fixed: opening record, minimum threshold, maximum threshold, then the bar color
	/// converted through evaluation.
	/// </summary>
	private void WriteDataBar(FormulaCell rule)
	{
		ArrayFormulaBlock dataBar = rule.ArrayFormula();
		DataBarRecord beginRecord = new DataBarRecord(dataBar);
		beginRecord.Write(stream);
		WriteThreshold(dataBar.Minimum);
		WriteThreshold(dataBar.Maximum);
		ColorRecord color = new ColorRecord(dataBar.BarColor(), evaluation);
		color.Write(stream);
		RecordBase2 endRecord = new RecordBase2(468);
		endRecord.Write(stream);
	}

	/// <summary>
	/// Thresholds and colors are written in matching order. With a midpoint there are three of each
	/// (minimum, midpoint, maximum); without one there are two, and the midpoint color is never
	/// read.
	/// </summary>
	private void WriteColorScale(FormulaCell rule)
	{
		BorderList colorScale = rule.Validation();
		RecordBase2 beginRecord = new RecordBase2(469);
		beginRecord.Write(stream);
		WriteThreshold(colorScale.Minimum);
		if (colorScale.Midpoint != null)
		{
			WriteThreshold(colorScale.Midpoint);
		}
		WriteThreshold(colorScale.Maximum);
		ColorRecord color = new ColorRecord(colorScale.MinimumColor(), evaluation);
		color.Write(stream);
		if (colorScale.Midpoint != null)
		{
			color = new ColorRecord(colorScale.MidpointColor(), evaluation);
			color.Write(stream);
		}
		color = new ColorRecord(colorScale.MaximumColor(), evaluation);
		color.Write(stream);
		RecordBase2 endRecord = new RecordBase2(470);
		endRecord.Write(stream);
	}

	private void WriteMergedCells(WorkbookContext sheetContext)
	{
		ItemList2 ranges = sheetContext.Worksheet().MergedRanges();
		// The opening record carries the number of merged ranges.
		RecordBase2 beginRecord = new RecordBase2(177, ranges.Count);
		beginRecord.Write(stream);
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange5 range = ranges.GetRange(i);
			MergeCellRecord record = new MergeCellRecord(range);
			record.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(178);
		endRecord.Write(stream);
	}

	/// <summary>
	/// Writes column records, merging runs of adjacent columns with the same format and filling
	/// gaps with a custom default column. Nothing is written when there are no column formats and
	/// the default is missing or not custom.
	/// </summary>
	private void WriteColumns()
	{
		ColumnFormat columns = model.SheetContext.Worksheet().ColumnFormats();
		if (columns.Count == 0 && (columns.DefaultColumn == null || !columns.DefaultColumn.IsCustom()))
		{
			return;
		}
		RecordBase2 beginRecord = new RecordBase2(390);
		beginRecord.Write(stream);
		// 16383 is the highest column index this method writes; it becomes the default column's
		// own index when the default is custom.
		int lastColumn = 16383;
		CellEntry defaultColumn = columns.DefaultColumn;
		if (defaultColumn != null)
		{
			if (defaultColumn.IsCustom())
			{
				// The default is copied with the default style applied, and the copy's start is
				// moved with SetStart below. A non-custom default is dropped, so no gap or tail
				// records are written.
				CellEntry copy = new CellEntry(defaultColumn.Index(), model.SheetContext, columns.DefaultStyle(), defaultColumn);
				defaultColumn = copy;
				lastColumn = copy.Index();
			}
			else
			{
				defaultColumn = null;
			}
		}
		int nextColumn = 0;
		int i = 0;
		while (i < columns.Count)
		{
			CellEntry column = columns.GetColumn(i);
			// Fills the gap before this column only above lastColumn. Example: default index 5,
			// nextColumn 0, column 7. The start is raised to 5, and a default record covers 5 to
			// 6.
			if (column.Index() - nextColumn != 0 && defaultColumn != null && column.Index() > lastColumn)
			{
				if (nextColumn < lastColumn)
				{
					nextColumn = lastColumn;
				}
				defaultColumn.SetStart(nextColumn);
				ColumnInfoRecord gapRecord = new ColumnInfoRecord();
				gapRecord.Load(defaultColumn, column.Index() - 1, evaluation.Options().StandardWidth(), context.Styles.Indexes);
				gapRecord.Write(stream);
			}
			column.Normalize();
			int span = 0;
			i++;
			// Extends the run while the next column index follows directly and has the same
			// format. On a mismatch, i steps back so that the outer i++ lands on the mismatched
			// column.
			while (i < columns.Count)
			{
				CellEntry next = columns.GetColumn(i);
				if (next.Index() != column.Index() + span + 1 || !column.HasSameFormat(next))
				{
					i--;
					break;
				}
				span++;
				i++;
			}
			ColumnInfoRecord record = new ColumnInfoRecord();
			record.Load(column, column.Index() + span, evaluation.Options().StandardWidth(), context.Styles.Indexes);
			record.Write(stream);
			// Example: columns 7 and 8 share a format, so span is 1, one record covers 7 to 8, and
			// nextColumn becomes 9.
			nextColumn = column.Index() + span + 1;
			i++;
		}
		// Continuing the example, the tail record covers 9 to 16383. When the last run already
		// ends at 16383, nextColumn is 16384 and the tail is skipped.
		if (defaultColumn != null && nextColumn <= 16383)
		{
			if (nextColumn < lastColumn)
			{
				nextColumn = lastColumn;
			}
			defaultColumn.SetStart(nextColumn);
			ColumnInfoRecord tailRecord = new ColumnInfoRecord();
			tailRecord.Load(defaultColumn, 16383, evaluation.Options().StandardWidth(), context.Styles.Indexes);
			tailRecord.Write(stream);
		}
		RecordBase2 endRecord = new RecordBase2(391);
		endRecord.Write(stream);
	}

	/// <summary>
	/// Every row in Rows produces a row record, including rows with no cells.
	/// </summary>
	private void WriteSheetData()
	{
		RecordBase2 beginRecord = new RecordBase2(145);
		beginRecord.Write(stream);
		Worksheet2 sheet = model.SheetContext.Worksheet();
		for (int i = 0; i < sheet.Rows().Count; i++)
		{
			Row2 row = sheet.Rows().GetRow(i);
			if (row.Cells().Count != 0)
			{
				WriteRow(sheet, row, row.Cells());
			}
			else
			{
				WriteEmptyRow(row);
			}
		}
		RecordBase2 endRecord = new RecordBase2(146);
		endRecord.Write(stream);
	}

	private void WriteEmptyRow(Row2 row)
	{
		RowRecord record = new RowRecord();
		// Rows without cells are written with a column span of 0 to 0.
		record.Load(row, 0, 0, context.Styles.Indexes);
		record.Write(stream);
	}

	private void WriteRow(Worksheet2 sheet, Row2 row, ArrayList cells)
	{
		RowRecord rowRecord = new RowRecord();
		Hashtable styleIndexes = context.Styles.Indexes;
		// The span is taken from the first and last cells, so the list is expected to be sorted by
		// column and non-empty.
		int firstColumn = ((EvaluationContext2)cells[0]).Column();
		int lastColumn = ((EvaluationContext2)cells[cells.Count - 1]).Column();
		rowRecord.Load(row, firstColumn, lastColumn, styleIndexes);
		rowRecord.Write(stream);
		EvaluationContext2 previous = null;
		bool notAdjacent = false;
		for (int i = 0; i < cells.Count; i++)
		{
			EvaluationContext2 cell = (EvaluationContext2)cells[i];
			// True for the first cell and after any column gap. For cells at columns 2, 3 and 5,
			// the flags are true, false, true. Blank, number, text and boolean records use the
			// flag; formula records ignore it.
			notAdjacent = previous == null || previous.Column() + 1 != cell.Column();
			switch (cell.DataType())
			{
			case CellDataType2.Blank:
			{
				BlankCellRecord record = new BlankCellRecord();
				record.Load(notAdjacent, cell, styleIndexes);
				record.Write(stream);
				break;
			}
			case CellDataType2.Formula:
			{
				FormulaCellRecord record = new FormulaCellRecord();
				record.Load(cell, styleIndexes);
				record.Write(stream);
				break;
			}
			case CellDataType2.Number:
			case CellDataType2.Integer:
			case CellDataType2.DateTime:
			{
				NumberCellRecord record = new NumberCellRecord();
				record.Load(notAdjacent, cell, styleIndexes);
				record.Write(stream);
				break;
			}
			case CellDataType2.FormulaNumber:
			case CellDataType2.FormulaText:
			{
				FormulaValueRecord record = new FormulaValueRecord();
				record.Load(cell, styleIndexes);
				record.Write(stream);
				break;
			}
			case CellDataType2.Text:
			{
				TextCellRecord record = new TextCellRecord();
				record.Load(notAdjacent, cell, styleIndexes);
				record.Write(stream);
				break;
			}
			case CellDataType2.Boolean:
			{
				BooleanCellRecord record = new BooleanCellRecord();
				record.Load(notAdjacent, cell, styleIndexes);
				record.Write(stream);
				break;
			}
			}
			// Data types without a case write no cell record, but they still become previous and
			// can still emit formula records.
			previous = cell;
			if (cell.HasFormula())
			{
				// Shared or array formula data is written right after the cell record it belongs
				// to; a formula cell that is neither adds nothing here.
				if (cell.IsShared())
				{
					PayloadPacket sharedRecord = new PayloadPacket(cell.FormulaData());
					sharedRecord.Write(stream);
				}
				else if (cell.IsArray())
				{
					ArrayFormulaRecord arrayRecord = new ArrayFormulaRecord(cell.FormulaData());
					arrayRecord.Write(stream);
				}
			}
		}
	}

	/// <summary>
	/// Writes the view record, an optional pane, then one selection record per entry. Two closing
	/// records follow, which end the view and then the views section.
	/// </summary>
	private void WriteViews()
	{
		RecordBase2 beginRecord = new RecordBase2(133);
		beginRecord.Write(stream);
		PacketBuilder view = new PacketBuilder();
		view.WritePacket(model.SheetContext);
		view.Write(stream);
		if (model.SheetContext.PaneInfo() != null)
		{
			PaneRecord pane = new PaneRecord();
			pane.Serialize(model.SheetContext);
			pane.Write(stream);
		}
		if (model.SheetContext.Selections() != null)
		{
			ResourceItem selections = model.SheetContext.Selections();
			for (int i = 0; i < selections.Count; i++)
			{
				RangeSelection2 selection = (RangeSelection2)selections[i];
				SelectionRecord record = new SelectionRecord();
				record.Load(selection);
				record.Write(stream);
			}
		}
		RecordBase2 viewEnd = new RecordBase2(138);
		viewEnd.Write(stream);
		RecordBase2 endRecord = new RecordBase2(134);
		endRecord.Write(stream);
	}
}
