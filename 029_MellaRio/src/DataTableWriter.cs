/*
 * Serializes the workbook's cell entries to an XML document in two parts: a list of distinct
 * labels, then a list of cells that point back to those labels by position. The constructor makes
 * one pass over the cell entries to build the label table. WriteDocument makes a second pass and
 * sends each cell to WriteCell, which splits the cell's text into formatted runs and writes each
 * one with WriteRun. The index a cell writes is the position of its label in the list written just
 * before it.
 */
using System.Collections;

using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal class DataTableWriter

{

    private PackageWriter4 m_packageWriter;

    /// <summary>
    /// Maps each distinct label to its zero-based position in m_labels. The position is stored
    /// already formatted as an invariant string, so WriteCell can write it straight out as an
    /// attribute value.
    /// </summary>
    private Hashtable m_labelIndexes;

    /// <summary>
    /// Distinct labels in first-seen order; WriteDocument writes them in this order, so entry n
    /// here matches the index string n in m_labelIndexes.
    /// </summary>
    private ArrayList m_labels;

    internal DataTableWriter(PackageWriter4 packageWriter)

    {

        m_packageWriter = packageWriter;

        m_labelIndexes = new Hashtable();

        m_labels = new ArrayList();

        int index = 0;

        while (index < m_packageWriter.Workbook.CellEntries().Count)

        {

            CellEntry2 cell = m_packageWriter.Workbook.CellEntries().GetEntry(index);

            // Hashtable returns null for a missing key, so only the first cell with a given label
            // adds it; e.g. labels A, B, A give A→"0" and B→"1".
            if (m_labelIndexes[cell.Label] == null)

            {

                m_labelIndexes.Add(cell.Label, EnumTextConverter2.ToInvariantString(m_labels.Count));

                m_labels.Add(cell.Label);

            }

            index++;

        }

    }

    internal void WriteDocument(XmlTextWriter xmlWriter)

    {

        xmlWriter.WriteStartDocument(true);

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 18));

        // The attribute value depends on the IsFirstRun flag: ResolvedSuffix when it is false,
        // akpl when it is true.
        if (!EnumTextConverter2.IsFirstRun)

        {

            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 18), EnumTextConverter2.ResolvedSuffix);

        }

        else

        {

            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 18), EnumTextConverter2.akpl);

        }

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 18));

        int index = 0;

        while (index < m_labels.Count)

        {

            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 18));

            xmlWriter.WriteString((string) m_labels[index]);

            xmlWriter.WriteEndElement();

            index++;

        }

        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 18));

        int i = 0;

        while (i < m_packageWriter.Workbook.CellEntries().Count)

        {

            CellEntry2 cell = m_packageWriter.Workbook.CellEntries().GetEntry(i);

            WriteCell(xmlWriter, cell);

            i++;

        }

        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndDocument();

        xmlWriter.Flush();

    }

    private void WriteCell(XmlTextWriter xmlWriter, CellEntry2 cell)

    {

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 3));

        // The reference is the column letters from Width followed by Span plus one, so a Span of 4
        // gives row number 5.
        string reference = FormatDetector.ColumnNumberToLetters(cell.Width) + (cell.Span + 1);

        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), reference);

        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 3), (string) m_labelIndexes[cell.Label]);

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 3));

        FontInfo2 defaultFont = cell.DefaultOptions();

        // With no segments, the whole text becomes one run in the cell's default font; otherwise
        // each segment becomes its own run.
        if (cell.Format.Segments() == null || cell.Format.Segments().Count == 0)

        {

            WriteRun(xmlWriter, defaultFont, cell.Format.Text());

        }

        else

        {

            int count = cell.Format.Segments().Count;

            int index = 0;

            while (index < count)

            {

                CellReference run = (CellReference) cell.Format.Segments()[index];

                FontInfo2 font = run.CurrentTarget();

                if (font == null)

                {

                    font = defaultFont;

                }

                // Row() is the segment's start offset and Column() its length within the cell
                // text, so a segment (3, 2) over "abcdef" yields "de".
                string text = cell.Format.Text().Substring(run.Row(), run.Column());

                WriteRun(xmlWriter, font, text);

                index++;

            }

        }

        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();

    }

    private void WriteRun(XmlTextWriter xmlWriter, FontInfo2 font, string text)

    {

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));

        // The font properties element is written only when a font exists; if both the segment font
        // and the default font are null, the run carries text only.
        if (font != null)

        {

            xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));

            WorksheetXmlWriter2.WriteFont(font, xmlWriter, RecordTableEnumerator.b("", 16));

            xmlWriter.WriteEndElement();

        }

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 16));

        // Text that IsBlankLine reports as blank gets an extra attribute on the text element
        // before the encoded text is written.
        if (text != null && EnumTextConverter2.IsBlankLine(text))

        {

            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));

        }

        string value = CellTokenMapper.EncodeName(text);

        xmlWriter.WriteString(value);

        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();

    }

}
