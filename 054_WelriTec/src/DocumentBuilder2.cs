/*
 * Reads a table element from the writer's shared tokenizer and appends an equivalent Table to a
 * parent document object. WriteContentWithState positions the reader, resolves the table
 * properties, collects rows into a RowSet through ReadRows and its group readers, normalizes them,
 * and then hands them to BuildTable. BuildTable turns each row into a TableRow whose cells get
 * widths, grid spans and merge flags, and then applies table-level direction, alignment, width and
 * indent. Every reader advances the same tokenizer in place, so the steps must run in the order
 * shown. GetDefaultColumnWidth shares out the width left over among columns that have no explicit
 * width.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using LanvoDex;
using LanvoDex.Fields;

internal class DocumentBuilder2
{
	private DocumentBuilder2()
	{
	}

	internal static void WriteContent(DocumentWriter writer, DocumentObject parent)
	{
		// A null state means defaults are created only if no properties can be parsed from the
		// element itself.
		WriteContentWithState(writer, parent, null);
	}

	internal static void WriteContentWithState(DocumentWriter writer, DocumentObject parent, BookmarkRange2 state)
	{
		// Clearing the current text and consuming pending text runs, then moving back to the
		// element, leaves the reader on the table element before section and properties are read.
		writer.SetCurrentText(null);
		SkipTextRuns(writer);
		writer.CurrentTokenizer().GetXmlReader().MoveToElement();
		SectionContainer section = SectionLayoutHelper.GetCurrentSection(writer);
		// For an unstyled tokenizer the section helper may return a different parent, and the
		// table is then added there.
		if (!UnitConverter3.IsStyled(writer.CurrentTokenizer()))
		{
			parent = SectionLayoutHelper.ProcessNode(writer, section, parent);
		}
		// Properties fall back in order: parsed from the element, then the caller's state, then a
		// fresh default instance, so properties is never null below.
		BookmarkRange2 properties = (BookmarkRange2)writer.Factory().CreateProperties(writer.TextValue(), BookmarkStart.b("", 4), writer.IsSkipping(), true);
		if (properties == null)
		{
			properties = state;
		}
		if (properties == null)
		{
			properties = new BookmarkRange2();
		}
		RowSet rows = new RowSet();
		ReadRows(writer, properties, rows);
		// Normalization runs once every row group has been read and before any width or span is
		// derived from the rows.
		rows.Normalize();
		Table table = BuildTable(writer, properties, rows);
		// When the parent already ends with a table, a paragraph with a hidden break mark goes
		// between it and the new table, so this method never leaves two Table children adjacent.
		if (parent.LastChild is Table)
		{
			parent.AddChild(CreateHiddenParagraph(writer.TargetDocument()));
		}
		parent.AddChild(table);
	}

	private static Paragraph CreateHiddenParagraph(WelriTec.Document document)
	{
		Paragraph paragraph = new Paragraph(document);
		paragraph.BreakCharacterFormat.Hidden = true;
		return paragraph;
	}

	private static Table BuildTable(DocumentWriter writer, BookmarkRange2 properties, RowSet rows)
	{
		Table table = new Table(writer.TargetDocument());
		// Computed once and used for every column whose stored width is int.MinValue.
		int defaultWidth = GetDefaultColumnWidth(writer, properties, rows);
		int rowCount = rows.Count;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			Row row = rows.GetRow(rowIndex);
			table.AddChild(new TableRow(writer.TargetDocument(), row.GetFormat()));
			int cellCount = row.Count;
			for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
			{
				MergedCell mergedCell = row.GetCell(cellIndex);
				WelriTec.TableCell cell = (mergedCell.GetCell() == null) ? new WelriTec.TableCell(writer.TargetDocument()) : mergedCell.GetCell();
				// Horizontal Continue cells are not added to the row; the Start cell's GridSpan
				// covers their columns instead.
				if (mergedCell.GetHorizontalMerge() == CellMerge.Continue)
				{
					continue;
				}
				int cellWidth = 0;
				// Sums the widths of the spanned columns, and columns past the property list add
				// nothing. For example, a span of 2 over widths 1440 and int.MinValue with a
				// default of 2000 gives 3440.
				for (int spanIndex = 0; spanIndex < mergedCell.GetColumnSpan(); spanIndex++)
				{
					if (properties == null || cellIndex + spanIndex >= properties.GetColumns().Count)
					{
						continue;
					}
					SectionState column = properties.GetColumns().GetAt(cellIndex + spanIndex);
					if (column != null)
					{
						cellWidth += (column.PageIndex() == int.MinValue) ? defaultWidth : column.PageIndex();
					}
					if (column.SectionName() == BookmarkStart.b("", 12))
					{
						table.TableFormat.LayoutType = LayoutType.Fixed;
					}
				}
				// A vertical Continue cell takes on the formatting of the nearest cell above it in
				// the same column that is not itself a Continue.
				if (mergedCell.GetVerticalMerge() == CellMerge.Continue)
				{
					WelriTec.TableCell startCell = FindMergeStartCell(rows, rowIndex, cellIndex);
					if (startCell != null)
					{
						startCell.CellFormat.CopyPropertiesTo(cell.CellFormat);
					}
				}
				cell.Width = cellWidth / 20f;
				cell.WidthType = WidthUnit2.Twip;
				// A Start cell spans itself plus the Continue cells that follow it, while other
				// cells use their own column span.
				if (mergedCell.GetHorizontalMerge() == CellMerge.Start)
				{
					cell.GridSpan = GetHorizontalSpan(row, cellIndex);
				}
				else
				{
					cell.GridSpan = (short)mergedCell.GetColumnSpan();
				}
				cell.CellFormat.HorizontalMerge = mergedCell.GetHorizontalMerge();
				cell.CellFormat.VerticalMerge = mergedCell.GetVerticalMerge();
				table.LastRow.Cells.Add(cell);
			}
			// A row whose repeat count is n gets n-1 further additions of the last row.
			for (int repeat = 1; repeat < row.GetRepeatCount(); repeat++)
			{
				table.AddChild(table.LastRow);
			}
		}
		if (properties != null)
		{
			string direction = properties.GetDirection();
			if (direction != null)
			{
				if (direction == BookmarkStart.b("", 12))
				{
					table.TableFormat.Bidi = true;
				}
				else if (direction == BookmarkStart.b("", 12))
				{
					table.TableFormat.Bidi = false;
				}
			}
			table.TableFormat.HorizontalAlignment = (RowAlignment)properties.GetAlignment();
			if (properties.GetWidth() != int.MinValue)
			{
				// The width is narrowed to short for PreferredWidth.
				table.PreferredWidth = new PreferredWidth(WidthType.Twip, (short)properties.GetWidth());
			}
			if (properties.GetTableProperties().GetIndent().HasValue())
			{
				table.TableFormat.RowIndent = (float)properties.GetTableProperties().GetIndent().GetValue();
			}
		}
		return table;
	}

	private static short GetHorizontalSpan(Row row, int cellIndex)
	{
		// Counts the cell itself plus each directly following Continue cell, so Start, Continue,
		// Continue, None gives 3.
		short result = 1;
		int count = row.Count;
		for (int index = cellIndex + 1; index < count; index++)
		{
			if (row.GetCell(index).GetHorizontalMerge() != CellMerge.Continue)
			{
				break;
			}
			result++;
		}
		return result;
	}

	private static WelriTec.TableCell FindMergeStartCell(RowSet rows, int rowIndex, int cellIndex)
	{
		if (rows == null)
		{
			return null;
		}
		// Walks upward from the row above and stops at the top, or at a row too short to have this
		// column; either case returns null.
		int index = rowIndex - 1;
		while (index >= 0)
		{
			Row row = rows.GetRow(index);
			if (cellIndex >= row.Count)
			{
				return null;
			}
			MergedCell mergedCell = row.GetCell(cellIndex);
			if (mergedCell.GetVerticalMerge() != CellMerge.Continue)
			{
				return mergedCell.GetCell();
			}
			index--;
		}
		return null;
	}

	private static int GetDefaultColumnWidth(DocumentWriter writer, BookmarkRange2 properties, RowSet rows)
	{
		int result = 0;
		// Returns 0 when no section or no properties are found, so unset columns then end up with
		// width 0.
		SectionContainer section = SectionLayoutHelper.FindSection(writer, writer.PendingObjects(), writer.CurrentStyleName());
		if (section == null)
		{
			return result;
		}
		int clientWidth = UnitConverter2.ToTwips(section.Section().PageSetup.ClientWidth);
		int autoCount = 0;
		int fixedWidth = 0;
		if (properties == null)
		{
			return result;
		}
		// With no explicit table width, the page client width converted to twips is used. For
		// example, a client width of 9000, one fixed column of 3000, one unset column and three
		// columns in the rows give autoCount 2, so the result is (9000-3000)/2 = 3000.
		int tableWidth = (properties.GetWidth() == int.MinValue) ? clientWidth : properties.GetWidth();
		foreach (SectionState column in properties.GetColumns())
		{
			if (column.PageIndex() != int.MinValue)
			{
				fixedWidth += column.PageIndex();
			}
			else
			{
				autoCount++;
			}
		}
		// Columns found in the rows but absent from the properties also count as unset.
		if (rows.GetColumnCount() > properties.GetColumns().Count)
		{
			autoCount += rows.GetColumnCount() - properties.GetColumns().Count;
		}
		if (autoCount > 0)
		{
			// Integer division; with no unset columns the result stays 0.
			result = (tableWidth - fixedWidth) / autoCount;
		}
		return result;
	}

	private static void SkipTextRuns(DocumentWriter writer)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.IsAtText())
		{
			writer.ReadTextRun(reader);
		}
	}

	private static void ReadRows(DocumentWriter writer, BookmarkRange2 properties, RowSet rows)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		// Each recognized child is sent to its reader, and unknown or unnamed children are skipped
		// so that the loop always moves forward. Rows are appended in source order.
		while (reader.ReadWithin(BookmarkStart.b("", 14)))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				reader.SkipElement();
			}
			else if (name == BookmarkStart.b("", 14))
			{
				FieldResultLoader.LoadFieldResults(writer, properties);
			}
			else if (name == BookmarkStart.b("", 14))
			{
				ReadFieldResultGroup(writer, properties);
			}
			else if (name == BookmarkStart.b("", 14))
			{
				RowWriter.ReadRow(writer, rows, properties);
			}
			else if (name == BookmarkStart.b("", 14))
			{
				ReadRowGroup(writer, rows, properties);
			}
			else if (name == BookmarkStart.b("", 14))
			{
				ReadHeaderRowGroup(writer, properties, rows);
			}
			else
			{
				reader.SkipElement();
			}
		}
	}

	private static void ReadFieldResultGroup(DocumentWriter writer, BookmarkRange2 properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.ReadWithin(BookmarkStart.b("", 11)))
		{
			string name = reader.GetLocalName();
			if (name != null && name == BookmarkStart.b("", 11))
			{
				FieldResultLoader.LoadFieldResults(writer, properties);
			}
			else
			{
				reader.SkipElement();
			}
		}
	}

	private static void ReadRowGroup(DocumentWriter writer, RowSet rows, BookmarkRange2 properties)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.ReadWithin(BookmarkStart.b("", 9)))
		{
			string name = reader.GetLocalName();
			if (name != null && name == BookmarkStart.b("", 9))
			{
				RowWriter.ReadRow(writer, rows, properties);
			}
			else
			{
				reader.SkipElement();
			}
		}
	}

	private static void ReadHeaderRowGroup(DocumentWriter writer, BookmarkRange2 properties, RowSet rows)
	{
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.ReadWithin(BookmarkStart.b("", 4)))
		{
			string name = reader.GetLocalName();
			if (name != null && name == BookmarkStart.b("", 4))
			{
				// The extra true argument marks rows read inside this group, unlike those from
				// ReadRowGroup or ReadRows.
				RowWriter.ReadRow(writer, rows, properties, true);
			}
			else
			{
				reader.SkipElement();
			}
		}
	}
}
