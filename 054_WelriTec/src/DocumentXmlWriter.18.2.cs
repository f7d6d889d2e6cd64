/*
 * Writes a tblLook element for one table row, with flags derived from the conditional formatting
 * codes in the row's table style and the owner table's apply-style switches. WriteTableRow looks
 * up the style by the table's style name in msg.Styles and walks the keys of vim(). Each matching
 * case sets a flag string to "1". Nothing is written when the style is missing, has no entries, or
 * no flag ends up set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteTableRow(TableRow row)
	{
		int rowIndex = row.GetRowIndex();
		Table ownerTable = row.OwnerTable;
		string text = "";
		string text2 = "";
		string text3 = "";
		string text4 = "";
		string text5 = "";
		string text6 = "";
		string text7 = "";
		string text8 = "";
		string text9 = "";
		string text10 = "";
		string text11 = "";
		string text12 = "";
		// The lookup is limited to table styles, so a paragraph or character style with the same
		// name is not matched.
		IStyle style = msg.Styles.FindByName(row.OwnerTable.TableStyleName, StyleType.TableStyle);
		if (style == null)
		{
			return;
		}
		if (((CharacterStyle2)style).vim().Count <= 0)
		{
			return;
		}
		Dictionary<ConditionalFormattingCode, TableStyle2>.KeyCollection.Enumerator enumerator = ((CharacterStyle2)style).vim().Keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ConditionalFormattingCode current = enumerator.Current;
				switch (current)
				{
				case ConditionalFormattingCode.FirstRow:
					// Only row 0 qualifies, and only while header-row styling is enabled.
					if (rowIndex == 0 && ownerTable.ApplyStyleForHeaderRow)
					{
						text = "1";
					}
					break;
				case ConditionalFormattingCode.LastRow:
					// The rowIndex != 0 test stops a one-row table from counting its only row as
					// the last row as well as the first.
					if (rowIndex != 0 && rowIndex == ownerTable.Rows.Count - 1 && ownerTable.ApplyStyleForLastRow)
					{
						text2 = "1";
					}
					break;
				case ConditionalFormattingCode.OddRowBanding:
					// With 5 rows (indexes 0 to 4), rows 1 and 3 set text7, and the last row is
					// excluded.
					if (rowIndex != ownerTable.Rows.Count - 1 && rowIndex % 2 == 1 && ownerTable.ApplyStyleForBandedRows)
					{
						text7 = "1";
					}
					break;
				case ConditionalFormattingCode.EvenRowBanding:
					// With 5 rows, only row 2 sets text8, because row 0 is first and row 4 is
					// last.
					if (rowIndex != 0 && rowIndex != ownerTable.Rows.Count - 1 && rowIndex % 2 == 0 && ownerTable.ApplyStyleForBandedRows)
					{
						text8 = "1";
					}
					break;
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		// For a header row with only FirstRow active, values is "1". An empty result means no flag
		// was set.
		string values = text + text2 + text3 + text4 + text5 + text6 + text7 + text8 + text10 + text9 + text12 + text11;
		if (values == "")
		{
			return;
		}
		xmlWriter.WriteStartElement("tblLook", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		// Every attribute is written even when its flag is empty, so an unset flag appears as an
		// empty attribute value.
		xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", values);
		xmlWriter.WriteAttributeString("w", "firstRow", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text);
		xmlWriter.WriteAttributeString("w", "lastRow", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text2);
		xmlWriter.WriteAttributeString("w", "oddVBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text3);
		xmlWriter.WriteAttributeString("w", "noHBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text4);
		xmlWriter.WriteAttributeString("w", "firstColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text5);
		xmlWriter.WriteAttributeString("w", "lastColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text6);
		xmlWriter.WriteAttributeString("w", "oddHBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text7);
		xmlWriter.WriteAttributeString("w", "noVBand", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text8);
		xmlWriter.WriteAttributeString("w", "lastRowLastColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text9);
		xmlWriter.WriteAttributeString("w", "firstRowLastColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text10);
		xmlWriter.WriteAttributeString("w", "firstRowFirstColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text11);
		xmlWriter.WriteAttributeString("w", "lastRowFirstColumn", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", text12);
		xmlWriter.WriteEndElement();
	}
}
