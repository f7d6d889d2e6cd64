/*
 * Writes the workbook's chart description as XML. It writes a root element with namespace and
 * schema-location attributes, then a fixed header, then a fixed body holding margin and page-setup
 * elements, then one element for each item in the data sheet's cell buffer. The writer keeps a
 * counter that runs across all cells. BuildXPath puts the counter into each cell's path and then
 * increments it, so cells are numbered 1, 2, 3 in buffer order. The counter is never reset, so a
 * second WriteStylesheet call on the same instance carries on from where the first stopped.
 */
using System.Xml;

internal partial class ChartXmlWriter
{
    #region Fields
    private WorkbookModel workbook;
    private int sheetIndex;
    /// <summary>
    /// Starts at 1 and is incremented only by BuildXPath, once per cell written.
    /// </summary>
    private int cellCounter = 1;
    #endregion

    #region Constructors
    internal ChartXmlWriter(WorkbookModel workbook)
    {
        this.workbook = workbook;
        // Captured once at construction, so changing the active sheet afterwards does not change
        // this value.
        sheetIndex = this.workbook.Sheets.GetActive().GetIndex();
    }
    #endregion

    #region Methods
    internal void WriteStylesheet(XmlTextWriter writer)
    {
        writer.WriteStartElement("xx7");
        writer.WriteAttributeString("xx8", "xx9", null, "http://schemas.example/chart/exceladaptor/1.0");
        writer.WriteAttributeString("xxa", "xxa", null, "http://www.w3.org/2001/XMLSchema-instance");
        writer.WriteAttributeString("xxa", "xxb", null, "http://schemas.example/chart/exceladaptor/1.0 ChartXmlExtract.xsd");

        //write header 
        WriteHeader(writer);

        //write body
        WriteBody(writer);

        //write cells
        CellBuffer cols = workbook.Data.GetSheet().GetCells();
        for (int x = 0; x < cols.Count; x++)
        {
            // The cast expects every buffer item to be a ColorItem; any other type throws
            // InvalidCastException here.
            ColorItem col = (ColorItem)cols.GetItem(x);
            WriteCell(writer, col);
        }

        // Closes the root element opened at the start. Flush pushes buffered output to the
        // underlying stream without closing the writer.
        writer.WriteEndElement();
        writer.Flush();
    }

    private void WriteHeader(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("xxc", null);
        writer.WriteAttributeString("xxc", null, "xxd");
        writer.WriteStartElement("xxc", null);
        writer.WriteAttributeString("xxc", null, "xxe");
        writer.WriteAttributeString("xxe", "xxf");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteBody(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("xx1", null);
        writer.WriteAttributeString("xx1", "xx2");
        writer.WriteAttributeString("xx1", "xx3");
        writer.WriteAttributeString("xx1", null, "xx4");
        writer.WriteAttributeString("xx1", null, "xx5");
        writer.WriteAttributeString("xx1", "xx4");
        writer.WriteAttributeString("xx1", "xx4");
        writer.WriteAttributeString("xx1", "xx4");

        writer.WriteStartElement("xx1", null);
        writer.WriteAttributeString("xx1", "xx6");
        writer.WriteEndElement();
        // Margins are written after the first child element and before the second, so they appear
        // in that position inside the body element.
        WriteMargins(writer);

        writer.WriteStartElement("xx1", null);
        writer.WriteAttributeString("xx1", null, "rounded");
        writer.WriteAttributeString("xx1", "xx7");
        writer.WriteAttributeString("xx1", null, "unitsUsed");
        writer.WriteEndElement();
        WritePageSetup(writer, true);
        writer.WriteEndElement();
    }

    private void WritePageSetup(System.Xml.XmlTextWriter writer, bool isHeader)
    {
        writer.WriteStartElement("xx8", null);
        writer.WriteAttributeString("xx8", null, "pageMargins");
        // The flag is inverted: the body passes true and gets the "false" value, while each cell
        // passes false and gets the "true" value.
        if (isHeader)
        {
            writer.WriteAttributeString("xx8", "false");
        }
        else
        {
            writer.WriteAttributeString("xx8", "true");
        }
        writer.WriteEndElement();
    }

    private void WriteMargins(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("xxa", null);
        // Writes twelve empty child elements in this fixed order, each carrying only its name as
        // an attribute.
        WriteMargin(writer, "xxc");
        WriteMargin(writer, "xxd");
        WriteMargin(writer, "xxe");
        WriteMargin(writer, "xxf");
        WriteMargin(writer, "xxg");
        WriteMargin(writer, "xxh");
        WriteMargin(writer, "xxi");
        WriteMargin(writer, "xxj");
        WriteMargin(writer, "xxk");
        WriteMargin(writer, "xxl");
        WriteMargin(writer, "xxm");
        WriteMargin(writer, "xxn");
        writer.WriteEndElement();
    }

    private void WriteMargin(System.Xml.XmlTextWriter writer, string name)
    {
        writer.WriteStartElement("xxb", null);
        writer.WriteAttributeString("xxb", name);
        writer.WriteEndElement();
    }

    private void WriteCell(System.Xml.XmlTextWriter writer, ColorItem item)
    {
        writer.WriteStartElement("xxf", null);
        writer.WriteAttributeString("xxf", item.GetValue());

        writer.WriteAttributeString("xxi", "xxj");

        // BuildXPath consumes and increments the shared counter, so the order in which cells reach
        // this line fixes their numbers.
        writer.WriteAttributeString("xxj", BuildXPath(item));

        writer.WriteStartElement("format", null);
        // The entry at the item's format index is cast to string, so a non-string entry throws.
        string fmt = (string)workbook.Formats.Table[item.GetFormatIndex()];
        writer.WriteAttributeString("xxc", null, fmt);

        if (item.GetFormat().GetFontValue() > 0)
        {
            // Written only when the value is positive; zero or negative values add no attribute.
            // The value is multiplied by 65536 before formatting, so 2 becomes 131072, and then
            // the suffix is appended.
            writer.WriteAttributeString("xx0f", ValueConverter4.FormatNumber(item.GetFormat().GetFontValue() * 65536) + "xxa");
        }

        if (item.GetFormat().GetBorderValue() > 0)
        {
            writer.WriteAttributeString("xx0f", ValueConverter4.FormatNumber(item.GetFormat().GetBorderValue() * 65536) + "xxa");
        }

        if (item.GetFormat().GetFillValue() > 0)
        {
            writer.WriteAttributeString("xx0f", ValueConverter4.FormatNumber(item.GetFormat().GetFillValue() * 65536) + "xxa");
        }

        if (item.GetFormat().GetInteriorValue() > 0)
        {
            writer.WriteAttributeString("xxf", ValueConverter4.FormatNumber(item.GetFormat().GetInteriorValue() * 65536) + "xxa");
        }
        writer.WriteEndElement();

        WritePageSetup(writer, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Joins the sheet name, the row index, the first and last column letters, and the current
    /// counter, with a fixed separator before each part.
    /// </summary>
    private string BuildXPath(BorderSettings settings)
    {
        string result = "xxa" + settings.GetSheetName() +
                         "xxa" + settings.GetRowIndex() +
                         "xxa" + ValueConverter4.ToColumnLetter(settings.GetFirstColumn()) +
                         "xxa" + ValueConverter4.ToColumnLetter(settings.GetLastColumn()) +
                         "xxb" + cellCounter + "xxa";
        cellCounter++;
        return result;
    }
    #endregion
}
