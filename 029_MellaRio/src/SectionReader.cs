using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SectionReader
{
    private RecordIndex index;
    private string namespaceUri;
    private string secondNamespaceUri;
    private NamedValueCollection table;

    /// <summary>
    /// Initializes a new instance of the <see cref="SectionReader"/> class.
    /// </summary>
    /// <param name="recordIndex">The record index.</param>
    internal SectionReader(RecordIndex recordIndex)
    {
        this.index = recordIndex;
        table = this.index.Context.DocumentProperties();
    }

    /// <summary>
    /// Gets the collection of read records.
    /// </summary>
    internal NamedValueCollection Table
    {
        get
        {
            return table;
        }
    }

    /// <summary>
    /// Handles the element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="depth">The depth.</param>
    /// <returns>A true or false value.</returns>
    internal bool ReadSection(XmlTextReader reader, int depth)
    {
        bool match = false;

        match = IsSectionStart(reader, depth);
        if (!match)
        {
            return false;
        }

        if (reader.IsEmptyElement)
        {
            return false;
        }

        reader.Read();
        while (!(reader.NodeType == System.Xml.XmlNodeType.EndElement))
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (depth == 1 || RecordTableEnumerator.GetString("", 1) == reader.LocalName)
            {
                this.ReadRecords(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        return true;
    }

    /// <summary>
    /// Reads the child elements as records.
    /// </summary>
    /// <param name="reader">The reader.</param>
    internal void ReadRecords(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (!(reader.NodeType == System.Xml.XmlNodeType.EndElement))
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            RecordCursor2 record = new RecordCursor2(table);
            record.Key = reader.NamespaceURI;
            record.Title = reader.LocalName;
            record.Value = reader.ReadInnerXml();

            table.Add(record);
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Determines whether the reader stands at the start of a section.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="depth">The depth.</param>
    /// <returns>A true or false value.</returns>
    private bool IsSectionStart(XmlTextReader reader, int depth)
    {
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        namespaceUri = nameTable.Add(RecordTableEnumerator.GetString("", 16));
        secondNamespaceUri = nameTable.Add(RecordTableEnumerator.GetString("", 16));
        // Position the reader on the first element.
        reader.MoveToContent();

        if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.LocalName == RecordTableEnumerator.GetString("", 16))
        {
            return true;
        }

        return depth == 1;
    }
}
