/*
 * Loads row data from an XML stream into the preallocated object[] rows held in the ArrayTable's
 * ajkt.orj list. ReadTable calls ajkt.orn(), checks the root through ReadRoot, then walks the
 * root's children, passing each matching element to ReadRow with a running row index and skipping
 * the rest. ReadRow turns each child's attribute into a value and writes it to the next column,
 * but only while the row and column fall inside the existing arrays. Anything beyond them is
 * dropped.
 */
using System;
class ArrayTableReader
{

    private string partName;

    private NodeCollection2 nodes;

    private ArrayTable table;

    private Workbook3 workbook;

    /// <summary>
    /// Set by ReadRoot to the name table's instance of the root's namespace URI.
    /// </summary>
    private string namespaceUri;

    private PackageArchive archive;

    private SheetRegistry registry;


    internal ArrayTableReader(SheetRegistry registry, ArrayTable table, string partName, PackageArchive archive)
    {
        this.registry = registry;
        this.partName = partName;
        // Comes from the same Host object that is stored in workbook.
        this.nodes = registry.Host.acym().rgf();
        this.table = table;
        this.workbook = registry.Host;
        this.archive = archive;
    }

    internal void ReadTable(System.Xml.XmlTextReader reader)
    {
        const int key = 8;
        int rowIndex = 0;

        // orn runs before ReadRoot validates, so it has already run even when ReadRoot throws.
        if (this.table.ajkt != null)
        {
            this.table.ajkt.orn();
        }

        this.ReadRoot(reader);

        // A self-closing root has no rows, and the reader is left on it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();

        // Stops on the root's end tag without consuming it.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Steps over whitespace, comments and processing instructions so that LocalName refers
            // to real content.
            reader.MoveToContent();

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                this.ReadRow(reader, rowIndex);
                // Only matching elements advance the index, so a skipped sibling between two rows
                // still leaves the second row at index 1.
                rowIndex++;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadRow(System.Xml.XmlTextReader reader, int rowIndex)
    {
        const int key = 10;
        int column = 0;

        // An empty row is skipped and its array is left untouched.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            bool isElement = reader.NodeType == System.Xml.XmlNodeType.Element;
            // Rechecked for each child, and column grows only after a store, so values past the
            // array end are dropped. For example, with a length-3 row the fourth value is never
            // stored. A null ajkt stores nothing.
            bool canStore = this.table.ajkt != null
                && rowIndex < this.table.ajkt.orj.Count
                && column < ((object[])this.table.ajkt.orj[rowIndex]).Length;

            if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (canStore)
                {
                    ((object[])this.table.ajkt.orj[rowIndex])[column] = CellTokenMapper.ParseInt32(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
                    column++;
                }
            }
            else if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (canStore)
                {
                    ((object[])this.table.ajkt.orj[rowIndex])[column] = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    column++;
                }
            }
            else if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (canStore)
                {
                    string text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    // When the check fails, the cell holds a boxed int 0 rather than a double.
                    if (!TextHelper.ayjr(text))
                    {
                        ((object[])this.table.ajkt.orj[rowIndex])[column] = 0;
                    }
                    else
                    {
                        ((object[])this.table.ajkt.orj[rowIndex])[column] = CellTokenMapper.ParseDouble(text);
                    }
                    column++;
                }
            }
            else if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (canStore)
                {
                    ((object[])this.table.ajkt.orj[rowIndex])[column] = System.Convert.ToDateTime(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
                    column++;
                }
            }
            else if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (canStore)
                {
                    ((object[])this.table.ajkt.orj[rowIndex])[column] = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                    column++;
                }
            }
            else if (isElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                if (canStore)
                {
                    ((object[])this.table.ajkt.orj[rowIndex])[column] = null;
                    column++;
                }
            }

            // Moves past the whole child subtree, whether it matched or not.
            reader.Skip();
        }

        // Consumes the row's end tag so that ReadTable resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadRoot(System.Xml.XmlTextReader reader)
    {
        const int key = 1;

        // Whitespace-only text outside xml:space scopes is not reported, so MoveToContent reaches
        // elements directly.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();

        string uri = reader.NamespaceURI;

        if (!CellTokenMapper.IsPresent(uri))
        {
            // The message is built from a fixed text with the rejected URI appended.
            throw new RecordException(ErrorCode.InvalidNamespace, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + uri);
        }

        // The root must be an element with the expected name, otherwise an ApplicationException is
        // thrown.
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        System.Xml.XmlNameTable nameTable = reader.NameTable;
        this.namespaceUri = nameTable.Add(uri);
    }
}
