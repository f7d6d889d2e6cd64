/*
 * Serializes document parts to WordprocessingML through the shared xmlWriter: date settings of
 * structured document tags, the body, and tables down to their rows and cells. Element and
 * attribute names come from BookmarkStart.b. WriteTable2 writes the table formatting and grid,
 * then passes rows to WriteRows, which hands each row to WriteRow and its cells to WriteCells.
 * Rows and cells that are structured document tags are wrapped in a tag element that holds their
 * properties. After each row, the queued pendingIds are written and cellGroupBookmarkIds is
 * emptied, so neither carries over into the next row.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Reporting;
using WelriTec.Fields.Shapes;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using WelriTec.Collections;
using System.Xml.Serialization;
using WelriTec.Formatting;
using Paragraph = WelriTec.Documents.Paragraph;

internal partial class DocxWriter : IDisposable
{
	private void WriteSdtDate(SdtDate date)
	{
		// Each optional child is written only when its value differs from the unset marker:
		// DateTime.MinValue for the full date, CalendarType.None for the calendar, null or empty
		// for the format, and -1 for the locale id.
		xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15));
		if (date.FullDate != DateTime.MinValue)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), SdtDate.ᜀ(date.FullDate));
		}
		if (date.CalendarType != CalendarType.None)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15));
			xmlWriter.WriteAttributeString(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), GetCalendarName(date.CalendarType));
			xmlWriter.WriteEndElement();
		}
		if (!string.IsNullOrEmpty(date.DateFormat))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15));
			xmlWriter.WriteAttributeString(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), date.DateFormat);
			xmlWriter.WriteEndElement();
		}
		if (date.Lid != -1)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15));
			xmlWriter.WriteAttributeString(BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), BookmarkStart.b("阈鴎麐鈒", 15), GetLocaleName(date.Lid));
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Maps each listed calendar type to the attribute text written by WriteSdtDate; None and any
	/// unlisted value return null.
	/// </summary>
	private string GetCalendarName(CalendarType calendarType)
	{
		switch (calendarType)
		{
			case CalendarType.Default:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.GregorianArabic:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.GregorianMiddleEastFrench:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.GregorianEnglish:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.GregorianTransliteratedEnglish:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.GregorianTransliteratedFrench:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Hebrew:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Hijri:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Japan:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Korean:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Saka:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Taiwan:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.Thai:
				return BookmarkStart.b("阈鴎麐鈒", 19);
			case CalendarType.None:
			default:
				return null;
		}
	}

	/// <summary>
	/// Regions are written in collection order, each with false as the second argument, inside one
	/// enclosing element.
	/// </summary>
	private void WriteBody(Body body)
	{
		xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 4), BookmarkStart.b("阈鴎麐鈒", 4));
		BodyRegion bodyregion = null;
		for (int i = 0; i < body.Items.Count; i++)
		{
			bodyregion = body.Items[i];
			WriteBodyRegion(bodyregion, false);
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteTable2(Table table)
	{
		table.ᜑ();
		xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 19), BookmarkStart.b("阈鴎麐鈒", 19));
		if (table.Rows.Count <= 0)
		{
			return;
		}
		if (!table.IsHasCaculatedCellWidth)
		{
			table.ᜏ();
		}
		// Picks the row formatting for the table properties: the explicit DocxTableFormat.Format
		// when HasFormat is set, otherwise the first row's format. A TableFormat whose borders are
		// not NoBorder takes precedence over both, so a table with HasFormat and visible borders
		// writes TableFormat.
		if (table.Rows.Count <= 0)
		{
			WriteRowFormat(table.DocxTableFormat.Format, table);
		}
		else
		{
			RowFormat rowformat;
			if (table.DocxTableFormat.HasFormat)
			{
				rowformat = table.DocxTableFormat.Format;
			}
			else
			{
				rowformat = table.Rows[0].RowFormat;
			}
			if (!table.TableFormat.Borders.NoBorder)
			{
				rowformat = table.TableFormat;
			}
			WriteRowFormat(rowformat, table);
		}
		// The grid is written before the rows, so column definitions come ahead of the row content
		// inside the table element.
		WriteTableGrid(table);
		WriteRows(table.Rows);
		xmlWriter.WriteEndElement();
	}

	private void WriteRows(RowCollection rows)
	{
		if (rows.Count <= 0)
		{
			return;
		}
		// Both revision flags are read once from the first row's owner table and passed unchanged
		// to every row; a null owner makes both false.
		bool flag;
		if (rows[0].OwnerTable == null)
		{
			flag = false;
		}
		else
		{
			flag = rows[0].OwnerTable.IsInsertRevision;
		}
		bool flag2;
		if (rows[0].OwnerTable == null)
		{
			flag2 = false;
		}
		else
		{
			flag2 = rows[0].OwnerTable.IsDeleteRevision;
		}
		foreach (TableRow row in rows)
		{
			StructureDocumentTagRow structureDocumentTagRow = row as StructureDocumentTagRow;
			// A tag row becomes an outer element holding the tag properties, an optional element
			// for the break character's run properties, and a content element wrapping the row
			// itself.
			if (structureDocumentTagRow != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 5), BookmarkStart.b("阈鴎麐鈒", 5));
				WriteSdtProperties2(structureDocumentTagRow.SDTProperties);
				if (structureDocumentTagRow.BreakCharacterFormat != null)
				{
					xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 5), BookmarkStart.b("阈鴎麐鈒", 5));
					WriteRunProperties(structureDocumentTagRow.BreakCharacterFormat);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 5), BookmarkStart.b("阈鴎麐鈒", 5));
				WriteRow(structureDocumentTagRow, flag, flag2);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
			else
			{
				WriteRow(row, flag, flag2);
			}
			// Runs after each row has been closed, so ids queued while writing the row land after
			// it and before the next row starts.
			FlushPendingIds();
			cellGroupBookmarkIds.Clear();
		}
	}

	/// <summary>
	/// Writes the queued ids in list order, then clears the list so the next flush cannot write
	/// them a second time.
	/// </summary>
	private void FlushPendingIds()
	{
		if (pendingIds.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < pendingIds.Count; i++)
		{
			WriteIdElement(pendingIds[i]);
		}
		pendingIds.Clear();
	}

	private void WriteRow(TableRow row, bool isInsertRevision, bool isDeleteRevision)
	{
		// The single-argument overload writes the row-level content before the cells, all inside
		// one row element.
		xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 16), BookmarkStart.b("阈鴎麐鈒", 16));
		WriteRow(row);
		WriteCells(row.Cells);
		xmlWriter.WriteEndElement();
	}

	private void WriteCells(CellCollection cells)
	{
		foreach (TableCell cell in cells)
		{
			StructureDocumentTagCell structureDocumentTagCell = cell as StructureDocumentTagCell;
			// Tag cells use the same three-part wrapping as tag rows: properties, optional
			// break-character run properties, then a content element around the cell.
			if (structureDocumentTagCell != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 10), BookmarkStart.b("阈鴎麐鈒", 10));
				WriteSdtProperties2(structureDocumentTagCell.SDTProperties);
				if (structureDocumentTagCell.BreakCharacterFormat != null)
				{
					xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 10), BookmarkStart.b("阈鴎麐鈒", 10));
					WriteRunProperties(structureDocumentTagCell.BreakCharacterFormat);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteStartElement(BookmarkStart.b("阈鴎麐鈒", 10), BookmarkStart.b("阈鴎麐鈒", 10));
				WriteCell(structureDocumentTagCell);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
			else
			{
				WriteCell(cell);
			}
		}
	}
}
