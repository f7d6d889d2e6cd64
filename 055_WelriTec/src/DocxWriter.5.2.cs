/*
 * Writes a table cell as XML through the shared xmlWriter in the m_ns namespace. WriteCell opens
 * the cell's group element, writes its format through WriteCellFormat, then writes each body item.
 * Before the last paragraph is written, the cell's character formatting is merged into that
 * paragraph's break mark. WriteCellFormat emits the property children in a fixed order and
 * recurses once for a tracked-change format, using the useTrackedWidth flag to stop deeper
 * recursion. Vertical alignment and text direction are skipped when they hold their enum's default
 * value.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxWriter : IDisposable
{
    private void WriteCell(TableCell cell)
    {
        // Each branch below writes inside this group element, which the final end call closes.
        xmlWriter.WriteStartElement(m_ns, "table_cell_group");
        WriteCellFormat(cell.CellFormat);
        if ((cell.Items.Count > 0))
        {
            int i = 0;
            BodyRegion bodyRegion = null;
            while ((i < cell.Items.Count))
            {
                bodyRegion = cell.Items[i];
                // Only a trailing paragraph gets this merge, so the mark that ends the cell takes
                // any sprms the cell's character format has and the paragraph mark lacks.
                if (((bodyRegion is Paragraph) 
                            && (i == (cell.Items.Count - 1))))
                {
                    Paragraph paragraph = (bodyRegion as Paragraph);
                    if ((paragraph.BreakCharacterFormat.Sprms != null))
                    {
                        WriteBodyRegion(paragraph.BreakCharacterFormat, cell.CharacterFormat);
                    }
                }
                WriteBodyRegion(bodyRegion, false);
                i = (i + 1);
            }
            // Count is above zero here, so LastItem exists; a cell ending in a nested table gets
            // an empty inner element after that table.
            if ((cell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table))
            {
                xmlWriter.WriteStartElement(m_ns, "table_cell_inner");
                xmlWriter.WriteEndElement();
            }
        }
        else
        {
            // A cell with no items still gets a well-formed cell: three elements are opened, the
            // zero width is closed at once, and the two later end calls close the contents and the
            // cell.
            xmlWriter.WriteStartElement(m_ns, "table_cell");
            xmlWriter.WriteStartElement(m_ns, "table_cell_conts");
            xmlWriter.WriteStartElement(m_ns, "table_cell_width");
            xmlWriter.WriteAttributeString(m_ns, "width", m_ns, "0");
            xmlWriter.WriteEndElement();
            WriteRunProperties(cell.CharacterFormat);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Appends to format every sprm of baseFormat whose code format lacks, so codes already in
    /// format keep their own values; for example, target {A} and source {A, B} gives {A, B}. The
    /// call does nothing when either sprm list is null.
    /// </summary>
    private void WriteBodyRegion(CharacterFormat format, CharacterFormat baseFormat)
    {
        ByteSource target = format.Sprms;
        ByteSource source = baseFormat.Sprms;
        Sprm sprm = null;
        if ((source == null) || (target == null))
        {
            return;
        }
        int i = 0;
        int count = source.GetCount();
        while ((i < count))
        {
            sprm = source.GetAt(i);
            if ((target.Find(sprm.GetCode()) == null))
            {
                target.GetList().Add(sprm);
            }
            i = (i + 1);
        }
    }

    private void WriteCellFormat(CellFormat cellFormat)
    {
        // The format must be owned by a TableCell that belongs to a row in a table, since its row
        // and table formats are read without checks.
        TableCell cell = (cellFormat.OwnerBase as TableCell);
        RowFormat table_format = cell.OwnerRow.OwnerTable.TableFormat;
        RowFormat row_format = cell.OwnerRow.RowFormat;
        xmlWriter.WriteStartElement(m_ns, "table_cell");
        WriteCellStyle(cell);
        WriteCellWidth(cell);
        WriteCellProperties(cell);
        WriteCellMerge(cellFormat);
        xmlWriter.WriteStartElement(m_ns, "table_cell_borders");
        WriteBorders(cellFormat.Borders, 8);
        xmlWriter.WriteEndElement();
        WriteCellShading(cell, table_format, row_format);
        // The flag is set before the recursive call, so the nested tracked format skips this block
        // and recursion stops at one level; the end call after it closes the element that
        // WriteAuthorElement opens.
        if (((cell.trackedCellFormat != null) 
                    && !useTrackedWidth))
        {
            useTrackedWidth = true;
            WriteAuthorElement("table_cell_type");
            WriteCellFormat(cell.TrackCellFormat);
            xmlWriter.WriteEndElement();
            useTrackedWidth = false;
        }
        WriteXmlProperties((FormatBase)cellFormat);
        if ((cellFormat.XmlProps2010.Count > 0))
        {
            int i = 0;
            while ((i < cellFormat.XmlProps2010.Count))
            {
                // Stored fragments are copied as they are, except a tcPr root, which would nest a
                // second cell-properties element inside this one.
                XmlReader reader = CreateXmlReader(cellFormat.XmlProps2010[i]);
                if ((reader.LocalName != "tcPr"))
                {
                    xmlWriter.WriteNode(reader, false);
                }
                i = (i + 1);
            }
        }
        // No-wrap and custom margins are written only when they differ from the cell's usual
        // state.
        if (!cellFormat.TextWrap)
        {
            xmlWriter.WriteStartElement(m_ns, "no_wrap_text");
            xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "1");
            xmlWriter.WriteEndElement();
        }
        if (!cellFormat.SamePaddingsAsTable)
        {
            xmlWriter.WriteStartElement(m_ns, "table_cell_margin");
            WritePaddings(cellFormat.Paddings);
            xmlWriter.WriteEndElement();
        }
        // Writes the text_direction element, nothing when the direction is the default.
        ReadXmlProperty(cellFormat);
        if (cellFormat.FitText)
        {
            xmlWriter.WriteStartElement(m_ns, "fit_text");
            xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "1");
            xmlWriter.WriteEndElement();
        }
        WriteCellProperties(cellFormat.VerticalAlignment);
        xmlWriter.WriteEndElement();
    }

    private void WriteCellProperties(VerticalAlignment vAlign)
    {
        // The default value writes nothing, while a value the switch lacks yields an empty v_align
        // element with no val attribute.
        if ((vAlign == default(VerticalAlignment)))
        {
            return;
        }
        xmlWriter.WriteStartElement(m_ns, "v_align");
        switch (vAlign)
        {
            case VerticalAlignment.Top:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "top");
                break;
            }

            case VerticalAlignment.Middle:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "center");
                break;
            }

            case VerticalAlignment.Bottom:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "bottom");
                break;
            }

        }
        xmlWriter.WriteEndElement();
    }

    private void ReadXmlProperty(CellFormat cellFormat)
    {
        // As with vertical alignment, the default writes nothing, and a direction the switch lacks
        // leaves an empty element.
        if ((cellFormat.TextDirection == default(TextDirection)))
        {
            return;
        }
        xmlWriter.WriteStartElement(m_ns, "text_direction");
        switch (cellFormat.TextDirection)
        {
            case TextDirection.TopToBottom:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "top_to_bottom");
                break;
            }

            case TextDirection.LeftToRightRotated:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "left_to_right_rotated");
                break;
            }

            case TextDirection.TopToBottomRotated:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "top_to_bottom_rotated");
                break;
            }

            case TextDirection.RightToLeft:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "right_to_left");
                break;
            }

            case TextDirection.RightToLeftRotated:
            {
                xmlWriter.WriteAttributeString(m_ns, "val", m_ns, "right_to_left_rotated");
                break;
            }

        }
        xmlWriter.WriteEndElement();
    }
}
