/// <summary>
/// Reads an XML list of string items into the context's entry table, putting each item in the next
/// slot. ReadRows validates the root, atomizes its namespace and then hands each item element to
/// ReadSharedStrings, which can return the slot it filled. An item with a plain text child becomes
/// a RecordKey. An item built from runs becomes concatenated text plus a byte array of (start
/// offset, style index) pairs. ReadRun reads each run and registers its style through
/// EnumTextConverter2.AddNewEntry.
/// </summary>
internal class RowReader {
    private RecordIndex recordIndex;
    private string namespaceUri;
    private EntryTable2 entries;
    /// <summary>
    /// Position of the next entry; reset for each document and raised once per item, so slots are
    /// numbered 0, 1, 2 in document order.
    /// </summary>
    private int entryCount;
    internal RowReader(RecordIndex index) {
        recordIndex = index;
        entries = recordIndex.Context.adbc().rdt;
    }
    internal void ReadRows(System.Xml.XmlTextReader reader) {
        ValidateRoot(reader);
        if (!reader.IsEmptyElement) {
            reader.Read();
            entryCount = 0;
            while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                // NamespaceURI is compared by reference with the atomized root namespace that
                // ValidateRoot stored.
                if (object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) {
                    // An empty item still takes a slot, holding empty text, so later items keep
                    // their positions.
                    if (reader.IsEmptyElement) {
                        reader.Skip();
                        RecordKey key = new RecordKey("", 0);
                        entries.InsertAt(key, entryCount);
                        entryCount++;
                    } else {
                        ReadSharedStrings(reader);
                    }
                } else {
                    reader.Skip();
                }
            }
        }
    }
    /// <summary>
    /// Expects the reader on a non-empty item's start tag, consumes through its end tag and returns
    /// the slot index it filled.
    /// </summary>
    internal int ReadSharedStrings(System.Xml.XmlTextReader reader) {
        string text = null;
        System.Text.StringBuilder builder = null;
        // Flat array of pairs: pair i holds the run's start offset at 2i and its style index at
        // 2i+1.
        short[] runs = null;
        int runCount = 0;
        reader.Read();
        while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement) {
                text = CellTokenMapper.UnescapeName(reader.ReadElementString());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement) {
                if (builder == null) {
                    builder = new System.Text.StringBuilder();
                    // The first allocation holds exactly one pair.
                    runs = new short[2];
                } else if (runCount * 2 >= runs.Length) {
                    short[] grown = new short[runCount * 2 + 50];
                    System.Array.Copy((System.Array)runs, (System.Array)grown, runs.Length);
                    runs = grown;
                }
                ReadRun(reader, builder, runCount, runs);
                runCount++;
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        if (runCount != 0) {
            int runIndex = 0;
            int length = runCount;
            // A first run with no style is marked -1 by ReadRun and left out of the data. For
            // three runs, that gives length 2, starting at pair 1 and producing 8 bytes.
            if (runs[1] == -1) {
                length--;
                runIndex = 1;
            }
            // Each kept pair takes 4 bytes: the Int16 start offset at position*4, then the Int16
            // style at position*4+2.
            byte[] data = new byte[length * 4];
            int position = 0;
            while (position < length) {
                short start = runs[runIndex * 2];
                short style = runs[runIndex * 2 + 1];
                runIndex++;
                EnumTextConverter2.WriteInt16(data, position * 4, start);
                EnumTextConverter2.WriteInt16(data, position * 4 + 2, style);
                position++;
            }
            string value = builder.ToString();
            entries.AddEntry(value, entryCount, data);
        } else {
            // An item with neither text nor runs is stored as an empty string.
            if (text == null) {
                text = "";
            }
            RecordKey key = new RecordKey(text, 0);
            entries.InsertAt(key, entryCount);
        }
        // Returns the slot just filled and then moves the counter to the next one.
        int result = entryCount;
        entryCount++;
        return result;
    }
    private void ReadRun(System.Xml.XmlTextReader reader, System.Text.StringBuilder builder, int runIndex, short[] runs) {
        if (reader.IsEmptyElement) {
            throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        // Offset of this run within the combined text, taken before this run's text is appended.
        short start = (short)builder.Length;
        CellStyle8 style = null;
        reader.Read();
        while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement) {
                style = WorksheetReader3.ReadRow(reader, recordIndex, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement) {
                string text = reader.ReadElementString();
                builder.Append(CellTokenMapper.UnescapeName(text));
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        int styleIndex = 0;
        // Only an unstyled first run gets -1, which ReadSharedStrings later leaves out; unstyled
        // later runs keep style index 0.
        if (runIndex == 0 && style == null) {
            styleIndex = -1;
        }
        if (style != null) {
            // The parsed style is registered with the context, and the index that comes back is
            // what the pair stores.
            styleIndex = EnumTextConverter2.AddNewEntry(style, recordIndex.Context.adbc());
        }
        runs[runIndex * 2] = start;
        runs[runIndex * 2 + 1] = (short)styleIndex;
    }
    private void ValidateRoot(System.Xml.XmlTextReader reader) {
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        string uri = reader.NamespaceURI;
        // The namespace is checked before the node type or name, so a wrong namespace reports its
        // URI in the message.
        if (!CellTokenMapper.IsPresent(uri)) {
            throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + uri);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // Atomized here so ReadRows can match item elements by reference.
        namespaceUri = nameTable.Add(uri);
    }
}
