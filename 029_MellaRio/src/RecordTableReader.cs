/*
 * Loads an XML record table into the pivot cache's ItemStoreData rows. ReadRows first calls
 * FillFlags on the store, if one exists, then lets ReadRootElement check the root element. It then
 * treats each matching child element as one record, numbered by its order among the matches.
 * ReadRecord writes that record's values into the row array at the same index, one slot after
 * another. Bounds checks drop any values or records that have no slot in the store.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTableReader {
    private string xmlns;
    private ReferenceCollection references;
    private PivotCache2 pivotCache;
    private Workbook2 workbook;
    private string rootNamespace;
    private RecordTable6 table;
    private RecordIndex recordIndex;

    internal RecordTableReader(RecordIndex index, PivotCache2 cache, string namespaceUri, RecordTable6 recordTable) {
        recordIndex = index;
        xmlns = namespaceUri;
        references = index.Context.Sheets().PivotCaches();
        // The cache whose ItemStoreData rows receive every value this reader parses.
        pivotCache = cache;
        workbook = index.Context;
        table = recordTable;
    }

    /// <summary>
    /// Records are numbered only among matching elements, so for the children matched, other,
    /// matched the records get indices 0 and 1. An empty root returns with no rows written.
    /// </summary>
    internal void ReadRows(XmlTextReader reader) {
        int index = 0;
        if (pivotCache.ItemStoreData != null) {
            pivotCache.ItemStoreData.FillFlags();
        }
        ReadRootElement(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // ReadRecord consumes the whole element, including its end tag, so each pass of this
            // loop starts on the next sibling.
            if (reader.LocalName == RecordTableEnumerator.b("fills", 15) && reader.NodeType == XmlNodeType.Element) {
                ReadRecord(reader, index);
                index++;
            } else {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Values fill row[index] from slot 0 upward. The position advances only when a value is
    /// stored, so with a three-slot row a fourth value is dropped. Nothing is written when
    /// ItemStoreData is null or the index is past the last row.
    /// </summary>
    private void ReadRecord(XmlTextReader reader, int index) {
        int position = 0;
        // An empty record has no end tag for ReadEndElement, so it is skipped whole.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                // The value comes from the attribute text, parsed by EnumTextConverter2.ParseInt.
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    ((object[])pivotCache.ItemStoreData.rows[index])[position] = EnumTextConverter2.ParseInt(reader.GetAttribute(RecordTableEnumerator.b("f", 17)));
                    position++;
                }
                reader.Skip();
            } else if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    ((object[])pivotCache.ItemStoreData.rows[index])[position] = reader.GetAttribute(RecordTableEnumerator.b("f", 17));
                    position++;
                }
                reader.Skip();
            } else if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    string str = reader.GetAttribute(RecordTableEnumerator.b("f", 17));
                    // Text that fails the numeric check is stored as the integer 0, not as a
                    // double.
                    if (SpreadsheetUtilities.IsValidNumericText(str)) {
                        ((object[])pivotCache.ItemStoreData.rows[index])[position] = EnumTextConverter2.ParseDouble(str);
                    } else {
                        ((object[])pivotCache.ItemStoreData.rows[index])[position] = 0;
                    }
                    position++;
                }
                reader.Skip();
            } else if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    ((object[])pivotCache.ItemStoreData.rows[index])[position] = Convert.ToDateTime(reader.GetAttribute(RecordTableEnumerator.b("f", 17)));
                    position++;
                }
                reader.Skip();
            } else if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    ((object[])pivotCache.ItemStoreData.rows[index])[position] = reader.GetAttribute(RecordTableEnumerator.b("f", 17)) == RecordTableEnumerator.b("t", 17);
                    position++;
                }
                reader.Skip();
            } else if (reader.LocalName == RecordTableEnumerator.b("f", 17) && reader.NodeType == XmlNodeType.Element) {
                if (pivotCache.ItemStoreData != null && index < pivotCache.ItemStoreData.rows.Count && position < ((object[])pivotCache.ItemStoreData.rows[index]).Length) {
                    ((object[])pivotCache.ItemStoreData.rows[index])[position] = null;
                    position++;
                }
                reader.Skip();
            } else {
                reader.Skip();
            }
        }
        // Consumes the record's closing tag so that ReadRows resumes at the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Leaves the reader on the root element and throws if its namespace or local name is not
    /// accepted.
    /// </summary>
    private void ReadRootElement(XmlTextReader reader) {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        if (!CellTokenMapper.IsPresent(namespaceUri)) {
            // The namespace check comes before the name check, so a foreign namespace is reported
            // with its URI and the UnsupportedNamespace status.
            throw new CriteriaException(StatusCode.UnsupportedNamespace, RecordTableEnumerator.b("", 6) + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 6)) {
            throw new ApplicationException(RecordTableEnumerator.b("", 6));
        }
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the reader's atomized string, so later checks can compare by
        // reference.
        rootNamespace = nameTable.Add(namespaceUri);
    }
}
