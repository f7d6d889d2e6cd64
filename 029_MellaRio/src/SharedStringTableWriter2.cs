/*
 * Writes a workbook's sheet as an XML document that lists each distinct cell string once and then
 * describes every cell with a reference to its string. The constructor walks the sheet's cells and
 * assigns ids in first-seen order, and WriteDocument reuses that map when it emits each cell
 * through WriteCell and WriteInlineString. The sheet's cells must therefore not change between
 * construction and writing.
 */
using System.Collections;
using System.Xml;

internal class SharedStringTableWriter2
{
    private WorkbookModel workbook;
    /// <summary>
    /// Maps each distinct cell string to its id; a missing key reads back as null, which the
    /// constructor uses as its duplicate test.
    /// </summary>
    private Hashtable inlineStringToStringIds;
    /// <summary>
    /// Distinct strings in the order their ids were assigned, so position i holds the string whose
    /// id was built from i.
    /// </summary>
    private ArrayList inlineStrings;

    internal SharedStringTableWriter2(WorkbookModel wb)
    {
        workbook = wb;
        inlineStringToStringIds = new Hashtable();
        inlineStrings = new ArrayList();
        for (int i = 0; i < workbook.Sheet.GetCells().Count; i++)
        {
            Cell4 cell = workbook.Sheet.GetCells().GetCell(i);
            if (inlineStringToStringIds[cell.GetStringValue()] != null)
                continue;

            // The id comes from the list's count before the add, so the first new string gets
            // BuildStringId(0), the second BuildStringId(1), and so on.
            inlineStringToStringIds.Add(cell.GetStringValue(), ValueConverter4.BuildStringId(inlineStrings.Count));

            inlineStrings.Add(cell.GetStringValue());
        }
    }

    internal void WriteDocument(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);

        writer.WriteStartElement(null,"sst", null);
        {
            // The root's namespace is chosen by a global flag on ValueConverter4, not per
            // workbook.
            if (!ValueConverter4.UseAlternateNamespace)
                writer.WriteAttributeString(null,"xmlns", null, ValueConverter4.DefaultNamespace);
            else
                writer.WriteAttributeString(null,"xmlns", null, ValueConverter4.AlternateNamespace);

            writer.WriteStartElement(null, "strings", null);
            for (int i = 0; i < inlineStrings.Count; i++)
            {
                writer.WriteStartElement(null,"si", null);
                writer.WriteString((string)inlineStrings[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement(null, "cellStyles", null);
            for (int j = 0; j < workbook.Sheet.GetCells().Count; j++)
            {
                Cell4 cell = workbook.Sheet.GetCells().GetCell(j);
                WriteCell(writer, cell);
            }
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    private void WriteCell(XmlTextWriter writer, Cell4 cell)
    {
        writer.WriteStartElement(null, "cellStyle", null);
        // Rows are zero-based here, so a cell in row 0 gets the column name followed by 1.
        string reference = string.Concat(DateConverter.GetColumnName(cell.GetColumn()), cell.GetRow() + 1);
        writer.WriteAttributeString(null, "ref", null, reference);
        writer.WriteAttributeString(null, "id", null, (string)inlineStringToStringIds[cell.GetStringValue()]);
        writer.WriteStartElement(null, "colors", null);
        ExcelFont cellFont = cell.GetFont();
        if (cell.GetRichText().GetRuns() != null && cell.GetRichText().GetRuns().Count != 0)
        {
            int fragmentsCount = cell.GetRichText().GetRuns().Count;
            for (int index1 = 0; index1 < fragmentsCount; index1++)
            {
                // Each run selects a slice of the rich text by start and length; a run with no
                // font of its own falls back to the cell's font.
                CellRange2 fragment = (CellRange2)cell.GetRichText().GetRuns()[index1];
                ExcelFont font = fragment.GetFont();
                if (font == null)
                    font = cellFont;
                string part = cell.GetRichText().GetText().Substring(fragment.GetStart(), fragment.GetLength());
                WriteInlineString(writer, font, part);
            }
        }
        else
        {
            // Without runs, the whole rich text is written as one run in the cell's font.
            WriteInlineString(writer, cellFont, cell.GetRichText().GetText());
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteInlineString(XmlTextWriter writer, ExcelFont font, string val)
    {
        writer.WriteStartElement(null, "run", null);
        // The color element is left out entirely when no font is known.
        if (font != null)
        {
            writer.WriteStartElement(null, "color", null);
            ElementWriter.WriteFont(font, writer, "rgb");
            writer.WriteEndElement();
        }

        writer.WriteStartElement(null,"text", null);
        // A null value skips the space check, and the value is then encoded before it is written
        // as text.
        if (val != null && ValueConverter4.NeedsSpacePreserving(val))
            writer.WriteAttributeString(null, "_x005B_Removing_x005D_", null, string.Empty);
        string val2 = ValueConverter4.EncodeValue(val);
        writer.WriteString(val2);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }
}
