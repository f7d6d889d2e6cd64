/*
 * Writes structured document tag content (drop-down lists, combo boxes and dates), the document
 * body and tables as WordprocessingML through the shared xmlWriter. The list writers add
 * attributes and children to an element the caller opened, while WriteDate, WriteBody and
 * WriteTable open and close their own elements. WriteBody passes each body region to WriteRegion
 * in order. WriteTable picks one row format, writes it, then writes the rows, so output order
 * follows call order.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Writes w:val onto the element the caller already opened, so it must run before any child
	/// content goes there; each list item then becomes a w:listItem child with empty display text
	/// or value left out.
	/// </summary>
	private void WriteDropDownList(SdtDropDownList dd)
	{
		// write the selected item
		if(!string.IsNullOrEmpty(dd.LastValue))
			xmlWriter.WriteAttributeString("w", "val", Ns.W, dd.LastValue);
		// write the list items
		foreach(SdtListItem item in dd.ListItems)
		{
			// output the item
			xmlWriter.WriteStartElement("listItem", Ns.W);
			if(item.DisplayText != null && item.DisplayText != string.Empty)
				xmlWriter.WriteAttributeString("w", "displayText", Ns.W, item.DisplayText);
			if(item.Value != null && item.Value != string.Empty)
				xmlWriter.WriteAttributeString("w", "value", Ns.W, item.Value);
			xmlWriter.WriteEndElement();
		}
	}
	/// <summary>
	/// Gives the same output as the drop-down writer: the selected value as w:val on the open
	/// element, then one w:listItem per item.
	/// </summary>
	private void WriteComboBox(SdtComboBox cb)
	{
		// write the selected item
		if(cb.LastValue != null && cb.LastValue != string.Empty)
			xmlWriter.WriteAttributeString("w", "val", Ns.W, cb.LastValue);
		// write the list items
		foreach(SdtListItem item in cb.ListItems)
		{
			// output the item
			xmlWriter.WriteStartElement("listItem", Ns.W);
			if(item.DisplayText != null && item.DisplayText != string.Empty)
				xmlWriter.WriteAttributeString("w", "displayText", Ns.W, item.DisplayText);
			if(item.Value != null && item.Value != string.Empty)
				xmlWriter.WriteAttributeString("w", "value", Ns.W, item.Value);
			xmlWriter.WriteEndElement();
		}
	}
	private void WriteDate(SdtDate date)
	{
		xmlWriter.WriteStartElement("date", Ns.W);
		// attribute: full date
		if(date.FullDate != DateTime.MinValue)
			xmlWriter.WriteAttributeString("w", "fullDate", Ns.W, SdtDate.ConvertDateTime_OpenXML(date.FullDate));
		// element: calendar
		if(date.CalendarType != CalendarType.None)
		{
			xmlWriter.WriteStartElement("calendar", Ns.W);
			xmlWriter.WriteAttributeString("w", "val", Ns.W, GetCalendarTypeName(date.CalendarType));
			xmlWriter.WriteEndElement();
		}
		// element: date format
		if(!string.IsNullOrEmpty(date.DateFormat))
		{
			xmlWriter.WriteStartElement("dateFormat", Ns.W);
			xmlWriter.WriteAttributeString("w", "val", Ns.W, date.DateFormat);
			xmlWriter.WriteEndElement();
		}
		// element: lid
		if(date.Lid != -1)
		{
			xmlWriter.WriteStartElement("lid", Ns.W);
			xmlWriter.WriteAttributeString("w", "val", Ns.W, GetLocaleName(date.Lid));
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();             // w:date
	}
	/// <summary>
	/// Every listed calendar value maps to the same name; None and any unlisted value give null,
	/// though WriteDate never passes None.
	/// </summary>
	private string GetCalendarTypeName(CalendarType calendarType)
	{
		switch(calendarType)
		{
			case CalendarType.Default:
			case CalendarType.GregorianArabic:
			case CalendarType.GregorianMiddleEastFrench:
			case CalendarType.GregorianEnglish:
			case CalendarType.GregorianTransliteratedEnglish:
			case CalendarType.GregorianTransliteratedFrench:
			case CalendarType.Hebrew:
			case CalendarType.Hijri:
			case CalendarType.Japan:
			case CalendarType.Korean:
			case CalendarType.Saka:
			case CalendarType.Taiwan:
			case CalendarType.Thai:
				return "gregorian";
			case CalendarType.None:
			default:
				return null;
		}
	}
	private void WriteBody(Body body)
	{
		// the body element contains block level structure elements:
		xmlWriter.WriteStartElement("body", Ns.W);
		foreach(BodyRegion block in body.Items)
		{
			WriteRegion(block, false);
		}
		xmlWriter.WriteEndElement();
	}
	private void WriteTable(Table table)
	{
		// Add gridCol for OpenXml DSL.
		table.UpdateTableGrid();
		// The table object.
		xmlWriter.WriteStartElement("tbl", Ns.W);
		if (table.Rows.Count <= 0)
			return;
		// Style is applied unless cell widths are already marked as calculated.
		if (table.IsHasCaculatedCellWidth != true)
		{
			table.ApplyStyle();
		}
		RowFormat rowFormat;
		// If the format is specified manually for table.
		if (table.DocxTableFormat.HasFormat)
		{
			rowFormat = table.DocxTableFormat.Format;
		}
		else
		{
			//Get first row format.
			rowFormat = table.Rows[0].RowFormat;
		}
		// When the table's own borders are set, its TableFormat replaces whichever format was
		// chosen above, even a manually given DocxTableFormat.
		if (!table.TableFormat.Borders.NoBorder)
			rowFormat = table.TableFormat;
		// Write table format.
		WriteTableFormat(rowFormat, table);
		WriteTable2(table);
		// Output the inner table rows.
		WriteRows(table.Rows);
		// Close
		xmlWriter.WriteEndElement();       // w:tbl
	}
}
