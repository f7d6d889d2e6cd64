/*
 * Reads table rows and their tagged wrappers from an XmlReader into the row, cell and table
 * objects passed in. ReadTableRow walks a row element's children and sends each recognised child
 * name to a row, cell, nested-table, bookmark or object reader. ReadRowContent and
 * ReadNestedRowContent call each other for tagged rows, and ReadCell and ReadCellContent do the
 * same for tagged cells. Each reader starts on the element it consumes and loops until it meets a
 * node with that element's local name, calling Read after each child. The shared cellIndex field
 * is set to -1 before a tagged row is read and advanced for each nested-table cell.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Reporting;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// The reader must sit on an element whose name matches the check below, or an XmlException is
    /// thrown. An empty element returns before the row null check, so a null row with an empty
    /// element passes without error.
    /// </summary>
    private void ReadTableRow(XmlReader reader, TableRow row)
    {
        bool   alreadyRead;
        string elementName;
        int    index;

        if (reader.LocalName != ClipboardData.b("!=x", 6))
        {
            throw new XmlException(ClipboardData.b("Îú|ÜÆ", 6));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (row == null)
        {
            throw new ArgumentException(ClipboardData.b("", 6));
        }
        alreadyRead = false;
        reader.Read();
        SkipWhitespace(reader);
		while (reader.LocalName != ClipboardData.b("!=x", 6))
		{
			alreadyRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			elementName = reader.LocalName;
			if (elementName != null)
			{
				// The name table is kept in the static AlignmentLookup.vye and built on first use.
				// Each name maps to one of the switch cases 0 to 5, and a name not in the table
				// falls through to the Read at the end of the loop.
				if (AlignmentLookup.vye == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹", 6), 0);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹÷äÑÙ", 6), 1);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹ßÀÑÇÊÑÒðÓÔçßÔ", 6), 2);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹âÒÎÔ", 6), 3);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹âÎÑÍÁÜÓÎâÒÎÔ", 6), 4);
					dictionary.Add(ClipboardData.b("Åxðµ©ÎÓ¹÷äÑÙßÃÎÓ", 6), 5);
					AlignmentLookup.vye = dictionary;
				}
				if (AlignmentLookup.vye.TryGetValue(elementName, out index))
				{
					switch (index)
					{
					case 0:
						ReadRow(reader, row);
						break;
					case 1:
						// HasTblPrEx is set before ReadTableElement fills the row.
						row.HasTblPrEx = true;
						ReadTableElement(reader, row);
						break;
					case 2:
					{
						StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
						ReadCell(reader, structureDocumentTagCell, row);
						break;
					}
					case 3:
					{
						// The cell is added to the row before cellIndex is advanced. Because
						// ReadNestedRowContent sets cellIndex to -1 first, the first such cell in
						// that row sees index 0.
						TableCell cell = row.AddCell(false);
						cellIndex++;
						ReadNestedTable(reader, cell);
						break;
					}
					case 4:
						ReadBookmarkStart(reader, null);
						break;
					case 5:
						ReadObjectContent(reader, row);
						break;
					}
				}
			}
			// alreadyRead is reset to false on every pass and never set here, so Read runs after
			// every child before whitespace is skipped.
			if (!alreadyRead)
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
    }

    /// <summary>
    /// Skips leading non-element nodes and takes the first element's local name as the end marker.
    /// It then reads children into sdtCell until a node with that name appears. An unrecognised
    /// child is not skipped as a block: Read steps into it, and its descendants are checked by the
    /// same loop.
    /// </summary>
    private void ReadCell(XmlReader reader, StructureDocumentTagCell sdtCell, TableRow row)
    {
        bool   alreadyRead;
        string endName;
        string elementName;

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        alreadyRead = false;
        endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
		while (reader.LocalName != endName)
		{
			alreadyRead = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			elementName = reader.LocalName;
			if (elementName == ClipboardData.b("Î¸{üÉ¼", 2))
			{
				// Tag properties, cell content and the break character format each go to their own
				// reader. ReadCellContent may call back into ReadCell for nested tagged cells.
				ReadSdtProperties(reader, sdtCell.SDTProperties);
			}
			else if (elementName == ClipboardData.b("Îú|ÜÆ", 2))
			{
				ReadCellContent(reader, sdtCell, row);
			}
			else if (elementName == ClipboardData.b("Îú|ÜÆ÷ß±áÎýö", 2))
			{
				ReadCharacterFormat(reader, sdtCell.BreakCharacterFormat);
			}
			if (!alreadyRead)
			{
				reader.Read();
			}
		}
    }

    /// <summary>
    /// Follows the same positioning rule as ReadCell, but it null-checks the reader and records the
    /// end name before the empty-element test. A nested table is read into sdtCell cast to
    /// TableCell after cellIndex is advanced. A nested tagged cell is built on the same row and
    /// passed to ReadCell.
    /// </summary>
    private void ReadCellContent(XmlReader reader, StructureDocumentTagCell sdtCell, TableRow row)
    {
        string endName;
        bool   alreadyRead;
        string elementName;

        if (reader == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 6));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        endName = reader.LocalName;
        if (reader.IsEmptyElement)
        {
            return;
        }
        alreadyRead = false;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            elementName = reader.LocalName;
            if (elementName == ClipboardData.b("Îú|ÜÆ÷äÑÙÎá÷\x184bÏÏ\x06eÜÊÑÙÎáÇÊ\x15eËÐÐÓÔç´Ë»£ÄÉÅ", 6))
            {
                cellIndex++;
                ReadNestedTable(reader, (TableCell)sdtCell);
            }
            else if (elementName == ClipboardData.b("Îú|ÜÆ÷äÑÙÎá÷\x184bÏÏ\x06eÜÊÑÙÎáÇÊ\x15eËÐÐÓÔç³×¼<¸¸»æÌ¾¤ÎÌµÀßÌçºÊ­®É¼ñÚã²ÆÌäÁý¼ÀÌèÀÄÉÅ", 6))
            {
                StructureDocumentTagCell nestedCell = new StructureDocumentTagCell(row);
                ReadCell(reader, nestedCell, row);
            }
            if (!alreadyRead)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// isFirstRow starts true on each call and is passed by reference, so ReadNestedRowContent can
    /// clear it after reading its first row.
    /// </summary>
    private void ReadRowContent(XmlReader reader, StructureDocumentTagRow sdtRow, Table table)
    {
        bool   alreadyRead;
        string endName;
        bool   isFirstRow;
        string elementName;

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        alreadyRead = false;
        endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        isFirstRow = true;
        while (reader.LocalName != endName)
        {
            alreadyRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            elementName = reader.LocalName;
            if (elementName == ClipboardData.b("Î¸{üÉ¼", 3))
            {
                ReadSdtProperties(reader, sdtRow.SDTProperties);
            }
            else if (elementName == ClipboardData.b("ÏÛ°ÜÊÑÙÎáÇÊ\x15eËÐÐÓÔç´Ë»", 3))
            {
                ReadNestedRowContent(reader, sdtRow, table, ref isFirstRow);
            }
            else if (elementName == ClipboardData.b("Îú|ÜÆ÷ß±áÎýö", 3))
            {
                ReadCharacterFormat(reader, sdtRow.BreakCharacterFormat);
            }
            if (!alreadyRead)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// For a row child, the table's row format is applied first and cellIndex is set to -1, so cell
    /// counting restarts for that row. The tagged row itself is then read as a TableRow. A nested
    /// tagged row is created on the same table and read by ReadRowContent, which can call back into
    /// this method.
    /// </summary>
    private void ReadNestedRowContent(XmlReader reader, StructureDocumentTagRow sdtRow, Table table, ref bool isFirstRow)
    {
        string endName;
        bool   alreadyRead;
        string elementName;

        if (reader == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 14));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        endName = reader.LocalName;
        if (reader.IsEmptyElement)
        {
            return;
        }
        alreadyRead = false;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            elementName = reader.LocalName;
            if (elementName == ClipboardData.b("", 14))
            {
                ApplyRowFormat((TableRow)sdtRow, table);
                cellIndex = -1;
                ReadTableRow(reader, (TableRow)sdtRow);
                if (isFirstRow)
                {
                    isFirstRow = false;
                }
            }
            else if (elementName == ClipboardData.b("", 14))
            {
                StructureDocumentTagRow nestedRow = new StructureDocumentTagRow(table);
                ReadRowContent(reader, nestedRow, table);
            }
            if (!alreadyRead)
            {
                reader.Read();
            }
        }
    }
}
