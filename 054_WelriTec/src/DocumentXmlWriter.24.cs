/*
 * Serializes tables and paragraphs as XML elements through one shared XmlWriter. Table output
 * covers look flags, grid column widths and any tracked grid change. A paragraph is written as its
 * properties followed by its items. Any pending active range or root names are flushed after each
 * paragraph and then cleared, so state set while writing one paragraph does not leak into the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;


internal partial class DocumentXmlWriter : IDisposable
{
	#region fields

	private XmlWriter xmlWriter;
	/// <summary>
	/// Cleared together with activeRange once a paragraph flushes them through ExportLines.
	/// </summary>
	private string[] RootNames;

	private WelriTec.Fields.TextRange activeRange;


	#endregion fields

	#region general
	/// <summary>
	///	Writes the table look settings.
	/// </summary>
	private void WriteTableLook(WelriTec.Table table)
	{
		string firstColumn, lastColumn, firstRow, lastRow, bandColumn, bandRow, cnfStyle;
		if (table.ApplyStyleForFirstColumn)
			firstColumn = "1";
		else
			firstColumn = "0";
		if (table.ApplyStyleForLastColumn)
			lastColumn = "1";
		else
			lastColumn = "0";
		if (table.ApplyStyleForHeaderRow)
			firstRow = "1";
		else
			firstRow = "0";
		if (table.ApplyStyleForLastRow)
			lastRow = "1";
		else
			lastRow = "0";
		// The banding flags are inverted because they feed noVBand and noHBand, which mean banding
		// is off.
		if (table.ApplyStyleForBandedColumns)
			bandColumn = "0";
		else
			bandColumn = "1";
		if (table.ApplyStyleForBandedRows)
			bandRow = "0";
		else
			bandRow = "1";

		// Ten binary digits read left to right; e.g. header row and first column with both
		// bandings on gives "0001010000".
		cnfStyle = bandColumn + bandRow + lastColumn + firstColumn + lastRow + firstRow + "0000";
		// The binary string is parsed and printed as a four-digit decimal, so "0001010000" is 80
		// and becomes "0080".
		cnfStyle = String.Format("{0:0000}", Convert.ToInt64(cnfStyle, 2)).PadLeft(4, '0');

		xmlWriter.WriteStartElement("tblLook", "");
		xmlWriter.WriteAttributeString("w", "val", "", cnfStyle);
		xmlWriter.WriteAttributeString("w", "firstRow", "", firstRow);
		xmlWriter.WriteAttributeString("w", "lastRow", "", lastRow);
		xmlWriter.WriteAttributeString("w", "firstColumn", "", firstColumn);
		xmlWriter.WriteAttributeString("w", "lastColumn", "", lastColumn);
		xmlWriter.WriteAttributeString("w", "noHBand", "", bandRow);
		xmlWriter.WriteAttributeString("w", "noVBand", "", bandColumn);
		xmlWriter.WriteEndElement();//tblLook;
	}

	private void WriteTable2(WelriTec.Table table)
	{
		xmlWriter.WriteStartElement("tblGrid", "");
		if (table.TableGrid.Count != 0)
			FormatIntegers(table.TableGrid);
		// The change block needs both the bfm object and a non-empty tracked grid.
		if (table.bfm != null && table.TrackTableGrid.Count != 0)
		{
			xmlWriter.WriteStartElement("tblGridChange", "");
			xmlWriter.WriteAttributeString("w", "", NextId2());
			xmlWriter.WriteStartElement("tblGrid", "");
			FormatIntegers(table.TrackTableGrid);
			xmlWriter.WriteEndElement();//tblGrid;
			xmlWriter.WriteEndElement();//tblGridChange;
		}
		xmlWriter.WriteEndElement();//tblGrid;
	}

	/// <summary>
	/// Reads the list as cumulative edge positions and writes each gap as one column, so n
	/// positions give n-1 columns; e.g. [0, 1500, 4000] writes 1500 and 2500. Index 0 is read
	/// unconditionally, so the list must not be empty.
	/// </summary>
	private void FormatIntegers(List<float> tableGrid)
	{
		float pos1 = tableGrid[0];
		float pos2 = 0;

		for (int i = 1; i < tableGrid.Count; i++)
		{
			pos2 = tableGrid[i];
			WriteGridColumn(pos2 - pos1);
			pos1 = pos2;
		}
	}

	private void WriteGridColumn(float gridLength)
	{
		int twLength = (int)Math.Round(gridLength);
		xmlWriter.WriteStartElement("gridCol", "");
		xmlWriter.WriteAttributeString("w", "", twLength.ToString());
		xmlWriter.WriteEndElement();//gridCol;
	}

	private void WriteParagraph(Paragraph paragraph, bool isLast)
	{
		if (paragraph == null)
			throw new ArgumentException("");

		// A skipped paragraph also writes no page break or column break.
		if (paragraph.Text == string.Empty && paragraph.RemoveEmpty)
			return;

		if (paragraph.Format.PageBreakAfter && !IsInsideFootnoteOrTextBox(paragraph))
			WritePageBreakParagraph(paragraph);

		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteStartElement("", "");
		WriteParagraph(paragraph.Format, paragraph);
		xmlWriter.WriteEndElement();
		WriteParagraphItems(paragraph.Items);
		xmlWriter.WriteEndElement();

		// Pending lines are exported only after the paragraph element is closed.
		if (activeRange != null || (RootNames != null && RootNames.Length > 0))
		{
			ExportLines();
			activeRange = null;
			RootNames = null;
		}

		WriteColumnBreakAfter(paragraph);
	}

	private void WriteColumnBreakAfter(IDocumentObject item)
	{
		if (!(item is Paragraph) || !(item as Paragraph).Format.IsColumnBreakAfter)
			return;

		// When a paragraph follows, the break is moved into it as its first item, which changes
		// the document itself instead of writing XML here.
		if (item.NextSibling is Paragraph)
		{
			Paragraph nextParagraph = item.NextSibling as Paragraph;
			nextParagraph.Items.Insert(0, new Break(nextParagraph.Document, BreakType.ColumnBreak));
			return;
		}

		xmlWriter.WriteStartElement("", "");
		WriteBreak(BreakType.ColumnBreak);
		xmlWriter.WriteEndElement();
	}

	private void WriteParagraphItems(ParagraphItemCollection items)
	{
		for (int i = 0; i < items.Count; i++)
			WriteParagraph(items[i]);
	}

	#endregion general
}
