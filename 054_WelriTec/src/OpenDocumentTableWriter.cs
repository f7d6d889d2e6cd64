/*
 * Writes tables into an OpenDocument output across several writing passes, driven by paired
 * visit/end callbacks for tables, rows and cells. During the styles pass it emits table, column,
 * row and cell style entries. During the content pass it emits the matching table, column, row and
 * cell elements, with spans and covered-cell placeholders. A stack of TableLayout objects tracks
 * the table being written, so rows and cells nested inside an inner table use that inner table's
 * layout. The style-name helpers share numbered counters held in the context.
 */
using System;using System.Collections;using WelriTec;using WelriTec.Documents;using WelriTec.Documents.Converters.OpenDocument.Output;using WelriTec.Fields;using WelriTec.Fields.Shape;

internal class OpenDocumentTableWriter {
	/// <summary>
	/// Number of cell elements written in the current row; reset at each row start and checked at
	/// row end.
	/// </summary>
	int cellCount;
	readonly OpenDocumentWriterContext context;
	readonly OpenDocumentContentWriter contentWriter;
	/// <summary>
	/// Holds the outer table's cellCount while a table whose first non-markup descendant is a cell
	/// is written, so the outer row's count survives it.
	/// </summary>
	readonly Stack savedCellCounts = new Stack();
	readonly Stack layouts = new Stack();
	/// <summary>
	/// One layout per table, reused when the same table is visited again in a later pass; Calculate
	/// is still rerun on each visit.
	/// </summary>
	Hashtable layoutCache = new Hashtable();

	internal OpenDocumentTableWriter(OpenDocumentWriterContext supportCall) {
		context = supportCall;
		contentWriter = new OpenDocumentContentWriter(context);
	}

	internal VisitorAction VisitTable(Table table) {
		table.ApplyStyle();
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;//不处理mathml
		ElementWriter writer = context.GetElementWriter();
		if (!table.HasChildElements) {
			context.LeaveNode(table, null);
			return VisitorAction.SkipThisElement;
		}

		TableLayout layout = null;
		if (!layoutCache.ContainsKey(table)) {
			layout = new TableLayout(table, true, false, false);
			layoutCache.Add(table, layout);
		} else {
			layout = layoutCache[table] as TableLayout;
		}

		// Pushed before the skip check so EndTable's unconditional Pop stays balanced even for
		// skipped tables.
		layouts.Push(layout);
		if (ShouldSkipTable(table)) return VisitorAction.Continue;
		CurrentLayout.Calculate();
		int[] widths = CurrentLayout.GetColumnWidths();
		if (context.IsWritingStyles()) {
			contentWriter.WriteAttributeValue(NextCellStyleName(), "");
			contentWriter.WriteParagraphState(false, true);
			writer.WriteStartElement("");
			writer.WriteAttribute("", ValueConverter2.FormatAlignment((TableAlignment)table.TableFormat.GetPropertyValue(4010)));
			// A point width is written as inches, and a percentage raw value is divided by 100
			// (raw 5000 gives 50).
			if (CurrentLayout.GetTable().PreferredTableWidth.GetWidthType() == FtsWidth.Point)
				writer.WriteAttribute("", DocumentFormatHelper.FormatPointsAsInches(CurrentLayout.GetTable().PreferredTableWidth.GetPoints()));
			else if (CurrentLayout.GetTable().PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
				writer.WriteAttribute("", string.Format("", CurrentLayout.GetTable().PreferredTableWidth.GetRawValue() / 100f));
			else
				writer.WriteAttribute("", "");
			writer.WriteAttribute("", ComputeMarginLeft());
			object header = table.FirstRow.RowFormat.FindPropertyValue(4380);
			if (header != null)
				writer.WriteAttribute("", (bool)header ? "" : "");
			writer.WriteEndElement("");
			writer.WriteEndElement("");
			// Draws one column style name per column, in the same order the content pass draws
			// them below.
			for (int i = 0; i < widths.Length; i++) {
				contentWriter.WriteAttributeValue(NextColumnStyleName(), "table-column");
				writer.WriteStartElement("");
				// Layout widths are in twentieths of a point, so 1440 becomes 72 points before
				// conversion to inches.
				writer.WriteAttribute("", DocumentFormatHelper.FormatPointsAsInches(widths[i] / 20f));
				if (table.TableFormat.LayoutType == LayoutType.Fixed)
					writer.WriteAttribute("", "");
				writer.CloseElement();
				writer.WriteEndElement("");
			}
		}

		if (!context.IsWritingContent()) return VisitorAction.Continue;
		if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
			savedCellCounts.Push(cellCount);
		writer.WriteStartElement("");
		// Draws names in the styles-pass order: one cell-style name per table, then one column
		// name per column.
		writer.WriteAttribute("", NextCellStyleName());
		for (int i = 0; i < widths.Length; i++) {
			writer.WriteEmptyElementWithAttributes("", new object[] {
				"",
				NextColumnStyleName()
			});
		}

		return VisitorAction.Continue;
	}

	internal VisitorAction EndTable(Table table) {
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;//不处理mathml
		// Closes the table element only when VisitTable opened it, since both use the same skip
		// and content checks.
		if (!ShouldSkipTable(table) && context.IsWritingContent()) {
			context.GetElementWriter().WriteEndElement("");
			if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
				cellCount = (int)savedCellCounts.Pop();
		}

		layouts.Pop();
		context.LeaveNode(table, null);
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitTableRow(TableRow row) {
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;
		cellCount = 0;
		ElementWriter writer = context.GetElementWriter();
		if (ShouldSkipTable(row.OwnerTable)) return VisitorAction.Continue;
		CurrentLayout.BeginRow();
		if (context.IsWritingStyles()) {
			contentWriter.WriteAttributeValue(NextRowStyleName(), "table-row");
			// Row properties are written only for an explicit non-auto height or a row that may
			// not break across pages.
			if ((row.RowFormat.FindPropertyValue(4120) != null && row.RowFormat.HeightType != TableRowHeightType.Auto)
			    || !row.RowFormat.IsBreakAcrossPages) {
				writer.WriteStartElement("");
				if (row.RowFormat.FindPropertyValue(4120) != null) {
					if (row.RowFormat.HeightType == TableRowHeightType.Exactly)
						writer.WriteAttribute("style:row-height", DocumentFormatHelper.FormatPointsAsInches(row.RowFormat.Height));
					else if (row.RowFormat.HeightType == TableRowHeightType.AtLeast)
						writer.WriteAttribute("style:min-row-height", DocumentFormatHelper.FormatPointsAsInches(row.RowFormat.Height));
				}

				if (!row.RowFormat.IsBreakAcrossPages)
					writer.WriteAttribute("", "");
				writer.WriteEndElement("");
			}

			writer.WriteEndElement("");
		}

		if (!context.IsWritingContent()) return VisitorAction.Continue;
		if (!(row.Owner is Table)) return VisitorAction.Continue;
		// A header row is wrapped in an extra element, which ProcessRowCells closes after the row
		// element.
		if (row.RowFormat.IsHeader) writer.WriteStartElement("");
		writer.WriteStartElement("");
		writer.WriteAttribute("", NextRowStyleName());
		return VisitorAction.Continue;
	}

	internal VisitorAction ProcessRowCells(TableRow row) {
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;
		ElementWriter writer = context.GetElementWriter();
		if (!ShouldSkipTable(row.OwnerTable) && context.IsWritingContent()) {
			// If no cell element was written for this row, writes one empty element per layout
			// column so the row still has that many entries.
			if (cellCount == 0) {
				for (int i = 0; i < CurrentLayout.GetColumnCount(); i++)
					writer.WriteEmptyElement("");
			}

			if (row.OwnerBase is Table) {
				writer.WriteEndElement("");
				if (row.IsHeader) writer.WriteEndElement("");
			}
		}

		// EndRow and LeaveNode run even for skipped tables, matching BeginRow's position after the
		// MathML check.
		CurrentLayout.EndRow();
		context.LeaveNode(row, null);
		return VisitorAction.Continue;
	}

	internal VisitorAction VisitTableCell(TableCell cell) {
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;
		if (ShouldSkipTable(cell.OwnerRow.OwnerTable)) return VisitorAction.Continue;
		ElementWriter writer = context.GetElementWriter();
		// A cell that continues a merge becomes empty placeholders, one per grid column it covers.
		// For example, GridSpan 3 writes three and adds 3 to cellCount.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Continue || cell.CellFormat.VerticalMerge == CellMerge.Continue) {
			// No automatic style is produced for continuation cells.
			if (context.GetWritingStage() == OpenDocumentWritingStage.ContentAutomaticStyles) return VisitorAction.SkipThisElement;
			writer.WriteEmptyElement("");
			cellCount++;
			if (cell.GridSpan > 1) {
				for (int i = 1; i < cell.GridSpan; i++) {
					writer.WriteEmptyElement("");
					cellCount++;
				}
			}

			return VisitorAction.SkipThisElement;
		}

		if (context.IsWritingStyles()) {
			contentWriter.WriteAttributeValue(NextTableStyleName(), "table-cell");
			var formats = new CellFormatWriter(context);
			formats.ApplyCellFormat(cell);
			writer.WriteEndElement("");
		}

		if (!context.IsWritingContent()) return VisitorAction.Continue;
		// A cell with no span from the layout gets no element. ProcessCellSpans repeats this check
		// before closing.
		if (CurrentLayout.GetCellSpan() == null) return VisitorAction.Continue;
		writer.WriteStartElement("");
		cellCount++;
		string styleName = NextTableStyleName();
		writer.WriteAttribute("", styleName);
		// Span attributes are written only above 1, so an ordinary 1×1 cell carries only its style
		// name.
		if (CurrentLayout.GetCellSpan().GetColumnSpan() > 1)
			writer.WriteIntAttribute("", CurrentLayout.GetCellSpan().GetColumnSpan());
		if (CurrentLayout.GetCellSpan().GetRowSpan() > 1)
			writer.WriteIntAttribute("", CurrentLayout.GetCellSpan().GetRowSpan());
		return VisitorAction.Continue;
	}

	internal VisitorAction ProcessCellSpans(TableCell cell) {
		if (context.GetWritingStage() == OpenDocumentWritingStage.MathML) return VisitorAction.Continue;
		ElementWriter writer = context.GetElementWriter();
		if (!ShouldSkipTable(cell.OwnerRow.OwnerTable) && context.IsWritingContent()) {
			if (CurrentLayout.GetCellSpan() != null)
				writer.WriteEndElement("");
			// Fills the grid columns after the first that this cell covers with empty elements.
			// GridSpanEx 2 adds one.
			if (cell.GridSpanEx > 1) {
				for (int i = 1; i < cell.GridSpanEx; i++)
					writer.WriteEmptyElement("");
			}
		}

		// The layout is advanced for every cell, including skipped ones, keeping it aligned with
		// the table's cells.
		CurrentLayout.EndCell();
		context.LeaveNode(cell, null);
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Increments the shared counter first, so the first name comes from count 1.
	/// </summary>
	internal string NextCellStyleName() {
		context.SetCellStyleCount(context.GetCellStyleCount() + 1);
		return string.Format("", context.GetCellStyleCount());
	}

	internal string NextColumnStyleName() {
		context.SetColumnStyleCount(context.GetColumnStyleCount() + 1);
		return string.Format("", context.GetColumnStyleCount());
	}

	internal string NextRowStyleName() {
		context.SetRowStyleCount(context.GetRowStyleCount() + 1);
		return string.Format("", context.GetRowStyleCount());
	}

	internal string NextTableStyleName() {
		context.SetTableStyleCount(context.GetTableStyleCount() + 1);
		return string.Format("", context.GetTableStyleCount());
	}

	string ComputeMarginLeft() {
		TableAlignment alignment = (TableAlignment)CurrentLayout.GetTable().TableFormat.GetPropertyValue(4010);
		switch (alignment) {
			case TableAlignment.Center:
				// Works in twentieths of a point. For example, with an available width of 450
				// points (9000) and a table width of 6000, the margin is 1500, formatted as
				// points.
				return DocumentFormatHelper.FormatTwipsAsPoints((UnitConverter.TwentiethPointsRounded(AvailableWidth()) - CurrentLayout.GetTableWidth()) / 2);
			case TableAlignment.Right:
				return DocumentFormatHelper.FormatTwipsAsPoints(UnitConverter.TwentiethPointsRounded(AvailableWidth()) - CurrentLayout.GetTableWidth());
			default:
				Table table = CurrentLayout.GetTable();
				// Starts at int.MaxValue so the first row's indent always replaces it, and ends as
				// the smallest LeftIndent across all rows.
				float indent = int.MaxValue;
				int i = 0;
				TableRow row = table.Rows[i];
				while (row != null && i < table.Rows.Count) {
					indent = Math.Min(row.RowFormat.LeftIndent, indent);
					i++;
					row = i < table.Rows.Count ? table.Rows[i] : null;
				}

				return DocumentFormatHelper.FormatPointsAsInches(indent);
		}
	}

	double AvailableWidth() {
		Table table = CurrentLayout.GetTable();
		// In this case the width of that cell minus its left and right paddings is the space
		// available.
		if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell) {
			var cell = (TableCell)CurrentLayout.GetTable().FirstNonMarkupDescendant;
			var format = cell.CellFormat;
			return format.CellWidth - format.Paddings.Left - format.Paddings.Right;
		}

		var section = (Section)table.GetAncestor(DocumentObjectType.Section);
		// Walks back through earlier sibling sections until one starts a new page or there is no
		// earlier sibling, and takes page setup from that section.
		while (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null) {
			DocumentObject owner = (DocumentObject)section.PreviousSibling;
			if (owner != null && owner is Section)
				section = (Section)owner;
		}

		PageSetup pageSetup = section.PageSetup;
		// Defaults of 3 cm left and 1.499 cm right apply unless the section properties set the
		// margin keys.
		double left = DocumentFormatHelper.ConvertCmToPoints(3d);
		if (section.SectPr.HasValue(2280))
			left = pageSetup.Margins.Left;
		double right = DocumentFormatHelper.ConvertCmToPoints(1.499);
		if (section.SectPr.HasValue(2290))
			right = pageSetup.Margins.Right;
		return pageSetup.PageSize.Width - left - right;
	}

	bool ShouldSkipTable(Table table) {
		bool inBody = OpenDocumentWriterContext.IsInBody(table);
		// Suppressed output always skips the table.
		if (context.IsOutputSuppressed()) return true;
		// Outside the content file's body, a table is written only during the two styles-file
		// stages and only when it is not in the body.
		if (!(context.IsWritingContentFile() && inBody)) {
			if (context.GetWritingStage() != OpenDocumentWritingStage.StylesAutomaticStyles &&
			    context.GetWritingStage() != OpenDocumentWritingStage.StylesMasterPage) return true;
			if (inBody) return true;
		}

		// A table inside a shape is skipped only when ShapeWriter reports that shape as an image
		// or connector.
		if (!(table.ParentObject is ShapeObject)) return false;
		return ShapeWriter.IsImageOrConnector(table.ParentObject as ShapeObject);
	}

	/// <summary>
	/// Peek returns the innermost table still open, so rows and cells of a nested table use its
	/// layout.
	/// </summary>
	TableLayout CurrentLayout => layouts.Peek() as TableLayout;
}
