/*
 * Reads one table row element into a RowData: row attributes first, then the matching row style's
 * format, then each cell child through TableRowWriter. The row is added to the collection before
 * its cells are read. Settings from TableOptions and the header flag are applied after the cells.
 * Last, the collection's highest cell count is updated.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using WelriTec.Formatting;

internal class TableRowReader
{
    private TableRowReader()
    {
    }

    internal static void WriteRowsAndCells(DocumentXmlReader docReader, RowCollection rows, TableOptions options, bool isHeaderRow)
    {
        RowData rowData = new RowData();
        // The style id lives on the shared reader, so clearing it keeps an id from an earlier
        // element out of this row's style lookup.
        docReader.SetStyleId(null);
        TableRowReader.ReadRowProperties(docReader, rowData);
        // The style found is cast to ShapeElement2. Its format is copied before the options indent
        // and the header flag are set, so those two are applied on top of it.
        ShapeElement2 style = (ShapeElement2)docReader.GetStyles().FindStyle(docReader.GetStyleId(), WelriTec.Collections.ColumnCollection.DecodeString("Ũ", 13), docReader.GetStyleContext(), true);
        if (style != null && style.GetFormat() != null)
        {
            ((WelriTec.Formatting.AttrCollection)style.GetFormat()).CopyTo((WelriTec.Formatting.AttrCollection)rowData.RowFormatting());
        }
        // The row joins the collection before its cells are read.
        rows.Add(rowData);
        TableRowReader.WriteRowContent(docReader, options, rowData);
        if (options != null)
        {
            // The left margin from the options is in centimetres. It is converted to twips and set
            // as the row's left indent.
            rowData.RowFormatting().LeftIndent = ValueConverter.ConvertCentimetersToTwips(options.Layout.GetMargins().GetLeft());
        }
        if (isHeaderRow)
        {
            // Attribute 4040 is set only for header rows; other rows never set it here.
            rowData.RowFormatting().SetAttr(4040, (object)true);
        }
        // Example: a stored maximum of 3 and a row with 5 cells raise the maximum to 5. A row with
        // 2 cells leaves it at 3.
        rows.SetMaxCellCount(Math.Max(rows.GetMaxCellCount(), rowData.Count));
    }

    internal static void WriteRows(DocumentXmlReader docReader, RowCollection rows, TableOptions options)
    {
        TableRowReader.WriteRowsAndCells(docReader, rows, options, false);
    }

    private static void ReadRowProperties(DocumentXmlReader docReader, RowData rowData)
    {
        AttributeReader reader = docReader.GetReader();
        string text = null;
        while (reader.MoveToNextAttribute())
        {
            // Attributes the common reader handles are not checked again by name.
            if (docReader.ReadCommonAttribute(reader))
            {
                continue;
            }
            if ((text = reader.LocalName()) != null)
            {
                if (text == WelriTec.Collections.ColumnCollection.DecodeString("Ũ", 16))
                {
                    rowData.SetCellCount(reader.ReadInt());
                }
                else if (text == WelriTec.Collections.ColumnCollection.DecodeString("Ũ", 16))
                {
                    rowData.SetStyleName(reader.ReadString());
                }
            }
        }
    }

    internal static void WriteRowContent(DocumentXmlReader docReader, TableOptions options, RowData rowData)
    {
        AttributeReader reader = docReader.GetReader();
        string text = null;
        // Both cell element names go to the same writer and differ only in the final flag passed;
        // any other child is skipped.
        while (reader.ReadChildElement(WelriTec.Collections.ColumnCollection.DecodeString("ũ", 18)))
        {
            text = reader.LocalName();
            if (text == WelriTec.Collections.ColumnCollection.DecodeString("ũ", 18))
            {
                TableRowWriter.WriteCell(docReader, options, rowData, false);
            }
            else if (text == WelriTec.Collections.ColumnCollection.DecodeString("ũ", 18))
            {
                TableRowWriter.WriteCell(docReader, options, rowData, true);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
