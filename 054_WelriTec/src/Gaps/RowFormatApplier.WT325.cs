// Written from its callers (WT325 S32): the .doc row writer the save driver DocExporter calls (DocumentExporter.5.2
// WriteTableRow: unn(TableLayout, TableRow), unn(TableLayout, TableRow, Section), unn(StyleSet, RowFormat); DocumentExporter.3.2
// ProcessRow: unn(ParagraphProperties2, RowFormat)). Its twins call it at the same statements: RowFormatWriter.Write (DocumentExporter.5.3
// WriteTableRow), RowFormatWriter.WriteRowFormat (DocumentExporter.3.3 ExportTableRow), 055 TableFormatter.Apply (DocumentExporter.5)
// and 055 RowFormatSprmCodec (DocumentConverter.5 WriteTableRow: WriteCellProperties, ReadTableRowGrid, WriteTableBorders;
// DocumentConverter.3: WriteRowSprms), whose bodies (055 RowFormatSprmCodec.cs, over its own TableRowSprms/BorderRecords, not built)
// this follows over the built row descriptor TableLayout (the TAP the writer turns into table sprms, TableLayout.WriteSprms),
// the table border set StyleSet (sprmTTableBorders80/sprmTTableBorders order: top, left, bottom, right, inside horizontal,
// inside vertical) and the row end's paragraph properties. The cell records of TableLayout (TableCell2 cells: merges, vertical
// alignment, text direction, preferred width, borders and border colours; RowFormat2 cell and default paddings) are written as
// the codec's WriteCellProperties writes them (WT328 S32, Gaps/TableCell2.WT328.cs); a cleared cell border (the codec's nil
// Brc80) is left without a border, as the nil form's bytes wait on TableLayout.NormalizeCellBorders' accessors. The out
// RowFormatApplier.cs is another class of the same name (a docx row reader), named by no built file.
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal static class RowFormatApplier
{
	/// <summary>
	/// Fills the row descriptor from the row (055 RowFormatSprmCodec.WriteCellProperties): the cell shadings (the cell's own,
	/// else the row's, else the table's), the row shading, height (sprmTDyaRowHeight, negative for an exact height), left
	/// indent (the first column boundary), the table's percentage or fixed width, the floating position, the header and
	/// right-to-left flags, cell spacing and layout.
	/// </summary>
	internal static void unn(TableLayout layout, TableRow row)
	{
		ShadingRecord[] shadings = layout.GetCellFormats();
		for (int i = 0; i < row.Cells.Count && i < shadings.Length; i++)
		{
			TableCell cell = row.Cells[i];
			CellFormat cellFormat = cell.CellFormat;
			if (cellFormat.HasKey(4))
			{
				shadings[i].SetBackColor(cellFormat.BackColor);
				shadings[i].SetForeColor(cell.ForeColor);
				shadings[i].SetTexture(cell.TextureStyle);
			}
			else if (row.RowFormat.HasKey(RowFormat.BackColorKey))
			{
				shadings[i].SetBackColor(row.RowFormat.BackColor);
				shadings[i].SetTexture(row.RowFormat.TextureStyle);
			}
			else if (row.OwnerTable.TableFormat.HasKey(RowFormat.BackColorKey))
			{
				shadings[i].SetBackColor(row.OwnerTable.TableFormat.BackColor);
				shadings[i].SetTexture(row.OwnerTable.TableFormat.TextureStyle);
			}
			WriteCell(layout[i], cell);
			if (!cellFormat.SamePaddingsAsTable)
			{
				WritePaddings(layout.GetRowFormats()[i], cellFormat.Paddings);
			}
		}
		layout.GetTableFormat().SetBackColor(row.RowFormat.BackColor);
		if (row.Height > 0f)
		{
			// TableLayout keeps the row height (sprmTDyaRowHeight, 37895, as the codec's WriteRowHeight writes it) under the name TableIndent.
			short height = (short)Math.Round((double)(row.Height * 20f));
			layout.SetTableIndent((short)(row.HeightType == TableRowHeightType.AtLeast ? height : ~height));
		}
		layout.ShiftColumnBounds((short)Math.Round((double)(row.RowFormat.LeftIndent * 20f)));
		Table table = row.OwnerTable;
		if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
		{
			layout.SetPreferredWidthUnit(FtsWidth.Percentage);
			layout.SetPaddingWidth((short)(table.DocxTableFormat.HasFormat ? table.DocxTableFormat.Format.Scaling * 50f : table.TableFormat.Scaling * 50f));
		}
		else
		{
			layout.SetPaddingWidth((table.TableGrid.Count > 0 && table.DocxTableFormat.HasFormat) ? (short)table.TableGrid[table.TableGrid.Count - 1] : (short)Math.Round((double)(table.GetTableWidth() * 20f)));
		}
		if (row.RowFormat.WrapTextAround)
		{
			WritePositioning(layout, row.RowFormat.Positioning);
		}
		// sprmTTableHeader (13316) is written from the flag TableLayout names AutoFitEnabled, sprmTFBiDi (22027) from HeaderRowRepeated.
		layout.SetAutoFitEnabled(row.IsHeader);
		float cellSpacing = row.RowFormat.CellSpacing;
		if (cellSpacing >= 0f)
		{
			// The cell spacing (sprmTCellSpacingDefault, 54835) is kept under the name StyleIndex.
			layout.SetStyleIndex((int)Math.Round((double)(cellSpacing * 20f)));
		}
		layout.SetLayoutMode(row.RowFormat.LayoutType);
		layout.SetHeaderRowRepeated(row.RowFormat.Bidi);
		WritePaddings(layout.GetDefaultRowFormat(), row.RowFormat.Paddings);
	}

	// 055 RowFormatSprmCodec.WriteCellProperties, per cell: vertical alignment, borders and their colours, vertical and
	// horizontal merges, text direction, fit text, and the preferred width (twips, or fiftieths of a percent).
	private static void WriteCell(TableCell2 record, TableCell cell)
	{
		CellFormat cellFormat = cell.CellFormat;
		record.VerticalAlignment = (byte)cellFormat.VerticalAlignment;
		WriteCellBorders(record, cellFormat.Borders);
		if (cellFormat.VerticalMerge == CellMerge.Start)
		{
			record.VerticalRestart = true;
			record.VerticallyMerged = true;
		}
		else if (cellFormat.VerticalMerge == CellMerge.Continue)
		{
			record.VerticallyMerged = true;
		}
		if (cellFormat.HorizontalMerge == CellMerge.Start)
		{
			record.FirstMerged = true;
			record.Merged = false;
		}
		else if (cellFormat.HorizontalMerge == CellMerge.Continue)
		{
			record.Merged = true;
		}
		if (cellFormat.TextDirection != TextDirection.TopToBottom)
		{
			record.SetTextDirection(cellFormat.TextDirection);
		}
		if (cellFormat.FitText)
		{
			record.FitText = true;
		}
		switch (cell.WidthType)
		{
		case FtsWidth.None:
		case FtsWidth.Auto:
			if (cell.Width > 0f)
			{
				record.WidthUnit = (byte)FtsWidth.Point;
				record.Width = (short)Math.Round((double)(cell.Width * 20f));
			}
			break;
		case FtsWidth.Percentage:
			record.WidthUnit = (byte)FtsWidth.Percentage;
			record.Width = (short)Math.Round((double)(cell.Scaling * 50f));
			break;
		case FtsWidth.Point:
			record.WidthUnit = (byte)FtsWidth.Point;
			record.Width = (short)Math.Round((double)(cell.Width * 20f));
			break;
		}
	}

	// 055 RowFormatSprmCodec.WriteCellBorders: the borders that have a line, then their colours; a cell without any keeps
	// white colours for the sides that are set to no border with a colour other than black.
	private static void WriteCellBorders(TableCell2 record, Borders borders)
	{
		if (borders.Left.BorderType != BorderStyle.None || borders.Right.BorderType != BorderStyle.None || borders.Top.BorderType != BorderStyle.None || borders.Bottom.BorderType != BorderStyle.None)
		{
			WriteCellBorder(borders.Left, record.LeftBorder);
			WriteCellBorder(borders.Right, record.RightBorder);
			WriteCellBorder(borders.Top, record.TopBorder);
			WriteCellBorder(borders.Bottom, record.BottomBorder);
			// The colours of sprmTCellBrcTopColor..RightColor (TableCell2: sii top, __n6b86.. left, __n5fec.. bottom, sie right).
			if (borders.Bottom.HasKey(Border.ColorKey) && borders.Bottom.BorderType != BorderStyle.None)
			{
				record.__n5feceb66ffc86f38d952786c(NamedColor.ToPacked(borders.Bottom.Color));
			}
			if (borders.Left.HasKey(Border.ColorKey) && borders.Left.BorderType != BorderStyle.None)
			{
				record.__n6b86b273ff34fce19d6b804e(NamedColor.ToPacked(borders.Left.Color));
			}
			if (borders.Top.HasKey(Border.ColorKey) && borders.Top.BorderType != BorderStyle.None)
			{
				record.sii(NamedColor.ToPacked(borders.Top.Color));
			}
			if (borders.Right.HasKey(Border.ColorKey) && borders.Right.BorderType != BorderStyle.None)
			{
				record.sie(NamedColor.ToPacked(borders.Right.Color));
			}
			return;
		}
		uint white = NamedColor.ToPacked(System.Drawing.Color.White);
		if (IsColouredNone(borders.Left))
		{
			record.__n6b86b273ff34fce19d6b804e(white);
		}
		if (IsColouredNone(borders.Right))
		{
			record.sie(white);
		}
		if (IsColouredNone(borders.Top))
		{
			record.sii(white);
		}
		if (IsColouredNone(borders.Bottom))
		{
			record.__n5feceb66ffc86f38d952786c(white);
		}
	}

	private static bool IsColouredNone(Border border)
	{
		return border.HasNoneStyle && !border.Color.IsEmpty && border.Color != System.Drawing.Color.Black;
	}

	// 055 RowFormatSprmCodec.WriteBorderSprm over the Brc80, for a border with a line: a hairline is written single; a default
	// border and a cleared one are not written. The model's border is left as it is.
	private static void WriteCellBorder(Border border, BorderRecord record)
	{
		BorderStyle type = border.BorderType == BorderStyle.Hairline ? BorderStyle.Single : border.BorderType;
		if (border.BorderType == BorderStyle.None || border.IsDefault || type == BorderStyle.Cleared)
		{
			return;
		}
		record.SetBorderType((byte)type);
		record.SetLineWidth((byte)(border.LineWidth * 8f));
		record.SetShadow(border.Shadow);
		record.SetColorIndex((byte)NamedColor.NearestIndex(border.Color));
		record.SetColor(border.Color);
	}

	// 055 RowFormatSprmCodec.WritePaddings: the paddings in twips.
	private static void WritePaddings(RowFormat2 target, Paddings paddings)
	{
		target.SetLeft((short)Math.Round((double)(paddings.Left * 20f)));
		target.SetRight((short)Math.Round((double)(paddings.Right * 20f)));
		target.SetTop((short)Math.Round((double)(paddings.Top * 20f)));
		target.SetBottom((short)Math.Round((double)(paddings.Bottom * 20f)));
	}

	/// <summary>
	/// Sets the column widths of the row descriptor (055 RowFormatSprmCodec.ReadTableRowGrid): a cell's width in twips; a cell
	/// without width or spanning grid columns takes the width of its grid columns; when no boundary is set, evenly spaced
	/// default boundaries.
	/// </summary>
	internal static void unn(TableLayout layout, TableRow row, ISection section)
	{
		short gridIndex = 0;
		bool spanned = false;
		Table table = row.OwnerTable;
		float tableWidth = table.GetTableWidth(table);
		for (int i = 0; i < layout.GetColumnCount() && i < row.Cells.Count; i++)
		{
			TableCell cell = row.Cells[i];
			float width = cell.Width;
			float cellWidth = table.GetCellWidth(cell, tableWidth, false);
			if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
			{
				cellWidth = table.GetCellWidth(row, cell, tableWidth);
			}
			if (width > 1638f)
			{
				gridIndex++;
				layout.SetColumnWidth(i, (short)Math.Round((double)(cell.Width * 20f)));
			}
			else if ((width == 0f || cell.GridSpan > 1) && table.TableGrid.Count != 0)
			{
				short spanWidth = 0;
				if (cell.GridSpan != 1)
				{
					if (table.TableGrid.Count > cell.GridSpan + gridIndex)
					{
						spanWidth = (short)Math.Round((double)(table.TableGrid[cell.GridSpan + gridIndex] - table.TableGrid[gridIndex]));
						spanned = true;
					}
				}
				else if (spanned)
				{
					if (table.TableGrid.Count > gridIndex + 1)
					{
						spanWidth = (short)Math.Round((double)(table.TableGrid[gridIndex + 1] - table.TableGrid[gridIndex]));
					}
				}
				else if (table.TableGrid.Count > i + 1)
				{
					spanWidth = (short)Math.Round((double)(table.TableGrid[i + 1] - table.TableGrid[i]));
				}
				gridIndex += cell.GridSpan;
				layout.SetColumnWidth(i, spanWidth);
			}
			else
			{
				gridIndex++;
				layout.SetColumnWidth(i, (short)Math.Round((double)cellWidth));
			}
		}
		// AreColumnBoundsSet is true when every boundary is 0 (the codec's UseDefaultBoundaries).
		if (!layout.AreColumnBoundsSet())
		{
			return;
		}
		short offset = 0;
		short step = 6;
		if (!row.RowFormat.Borders.NoBorder)
		{
			offset = -5;
			step = 16;
		}
		if (!row.RowFormat.Paddings.IsEmpty)
		{
			offset = -108;
			step = 222;
		}
		for (int j = 0; j < layout.columnBounds.Length; j++)
		{
			layout.columnBounds[j] = (short)(offset + step * j);
		}
	}

	/// <summary>
	/// Fills the table border set from the format's borders (055 RowFormatSprmCodec.WriteTableBorders).
	/// </summary>
	internal static void unn(StyleSet borders, RowFormat rowFormat)
	{
		WriteBorder(rowFormat.Borders.Top, borders[0], false);
		WriteBorder(rowFormat.Borders.Left, borders[1], false);
		WriteBorder(rowFormat.Borders.Bottom, borders[2], false);
		WriteBorder(rowFormat.Borders.Right, borders[3], false);
		WriteBorder(rowFormat.Borders.Horizontal, borders[4], true);
		WriteBorder(rowFormat.Borders.Vertical, borders[5], true);
	}

	/// <summary>
	/// Puts the row's sprms as the .doc reader kept them in the row end's paragraph properties (055 RowFormatSprmCodec.WriteRowSprms),
	/// without the paragraph's own style, table depth and in-table marks (sprmPHugePapx 25707, sprmPFInTable 9238, sprmPItap 26185,
	/// sprmPFTtp 9239), which the writer sets for the row end itself.
	/// </summary>
	internal static void unn(ParagraphProperties2 properties, RowFormat rowFormat)
	{
		if (rowFormat.Sprms == null)
		{
			return;
		}
		PropertyCollection sprms = rowFormat.Sprms.Clone();
		sprms.RemoveById(25707);
		sprms.RemoveById(9238);
		sprms.RemoveById(26185);
		sprms.RemoveById(9239);
		foreach (WordSprm sprm in sprms.ToList())
		{
			properties.Sprms.Add(sprm);
		}
	}

	// 055 RowFormatSprmCodec.WritePositioning: the floating table's position and distances in twips, and its anchors.
	private static void WritePositioning(TableLayout layout, RowFormat.TablePositioning positioning)
	{
		layout.SetFrameLocked(true);
		layout.SetTextWrapGap(Convert.ToInt16(positioning.DistanceFromTop * 20f));
		layout.SetFrameBorderGap(Convert.ToInt16(positioning.DistanceFromBottom * 20f));
		layout.SetVerticalSpacing(Convert.ToInt16(positioning.DistanceFromLeft * 20f));
		layout.SetHorizontalSpacing(Convert.ToInt16(positioning.DistanceFromRight * 20f));
		layout.SetLeftTextDistance(Convert.ToInt16(positioning.HorizPosition * 20f));
		layout.SetTopTextDistance(Convert.ToInt16(positioning.VertPosition * 20f));
		layout.SetHorizontalFramePosition(positioning.HorizPositionAbs);
		layout.SetVerticalFramePosition(positioning.VertPositionAbs);
		layout.SetHorizontalAnchor(positioning.HorizRelationTo);
		layout.SetVerticalAnchor(positioning.VertRelationTo);
	}

	// 055 RowFormatSprmCodec.WriteBorderRecord: a cleared border is written single, a hairline single, and an unset outer
	// border single; an unset inside border is not written. The model's border is left as it is.
	private static void WriteBorder(Border border, BorderRecord record, bool inside)
	{
		BorderStyle type = border.BorderType;
		if (type == BorderStyle.Cleared || type == BorderStyle.Hairline)
		{
			type = BorderStyle.Single;
		}
		else if (type == BorderStyle.None && !border.HasNoneStyle && !inside)
		{
			type = BorderStyle.Single;
		}
		if (type != BorderStyle.None)
		{
			record.SetBorderType((byte)type);
			record.SetColorIndex((byte)NamedColor.NearestIndex(border.Color));
			record.SetColor(border.Color);
			record.SetLineWidth((byte)(border.LineWidth * 8f));
			record.SetShadow(border.Shadow);
		}
	}
}
