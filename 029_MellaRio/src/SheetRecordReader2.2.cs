/*
 * Reads an XML list of string records into the host's ChunkSource and stores each record at the
 * next consecutive index. ReadRecords checks the root through ReadRoot, which keeps the atomized
 * namespace, then visits matching child elements. An empty record element gets an empty AnchorTag.
 * Any other record goes to ReadRecord, which gathers either plain text or formatted runs. ReadRun
 * appends each run's text to a shared StringBuilder and records a (start, format index) pair.
 * ReadRecord then packs those pairs into four bytes per run. recordIndex is the counter shared by
 * these methods.
 */
using System;
using System.Text;
using System.Xml;

internal class SheetRecordReader2 {
    private SheetRegistry registry;
    private string namespaceUri;
    private ChunkSource chunkSource;
    private int recordIndex;

    internal SheetRecordReader2(SheetRegistry owner) {
        registry = owner;
        chunkSource = registry.Host.acym().rbd;
    }

    internal void ReadRecords(XmlTextReader reader) {
        ReadRoot(reader);
        if (reader.IsEmptyElement) {
            return;
        }

        // The reset makes indices start at 0 on every call. A direct call to ReadRecord continues
        // from the current value instead.
        recordIndex = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri)) {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
                reader.Skip();
                continue;
            }

            if (!reader.IsEmptyElement) {
                ReadRecord(reader);
            } else {
                // An empty record still takes an index, so the records after it keep their
                // positions.
                reader.Skip();
                AnchorTag empty = new AnchorTag("", 0);
                chunkSource.aqbb(empty, recordIndex);
                recordIndex++;
            }
        }
    }

    internal int ReadRecord(XmlTextReader reader) {
        string text = null;
        StringBuilder runText = null;
        short[] runs = null;
        int runCount = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement) {
                text = CellTokenMapper.UnescapeName(reader.ReadElementString());
            } else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement) {
                if (runText == null) {
                    runText = new StringBuilder();
                    runs = new short[2];
                } else if (runCount * 2 >= runs.Length) {
                    short[] grown = new short[runCount * 2 + 50];
                    Array.Copy(runs, grown, runs.Length);
                    runs = grown;
                }

                ReadRun(reader, runText, runCount, runs);
                runCount++;
            } else {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // Once any run has been read, the runs are stored and plain text collected in the same
        // record is ignored.
        if (runCount != 0) {
            int source = 0;
            int count = runCount;
            // ReadRun gives -1 only to a first run that has no format. That entry is dropped, so
            // runs (0,-1),(5,3) pack as the single entry (5,3) in 4 bytes.
            if (runs[1] == -1) {
                count--;
                source = 1;
            }

            byte[] data = new byte[count * 4];
            for (int i = 0; i < count; i++) {
                short start = runs[source * 2];
                short format = runs[source * 2 + 1];
                source++;
                CellTokenMapper.WriteUInt16(data, i * 4, start);
                CellTokenMapper.WriteUInt16(data, i * 4 + 2, format);
            }

            string s = runText.ToString();
            chunkSource.aqbb(s, recordIndex, data);
        } else {
            // A record with neither text nor runs is stored as an empty string.
            if (text == null) {
                text = "";
            }

            AnchorTag tag = new AnchorTag(text, 0);
            chunkSource.aqbb(tag, recordIndex);
        }

        // The index used for this record is returned, and the counter then moves on for the next
        // record.
        int index = recordIndex;
        recordIndex++;
        return index;
    }

    private void ReadRun(XmlTextReader reader, StringBuilder text, int runIndex, short[] runs) {
        if (reader.IsEmptyElement) {
            // A run with no content has neither text nor format, and it is rejected as
            // InvalidFormat.
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        // start is the length of the text gathered before this run, so the run starts are
        // cumulative offsets into the final string.
        short start = (short)text.Length;
        ColorList2 format = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement) {
                format = ElementReader2.nlj(reader, registry, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            } else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement) {
                string s = reader.ReadElementString();
                text.Append(CellTokenMapper.UnescapeName(s));
            } else {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        int formatIndex = 0;
        // A later run without a format gets index 0. Only the first run gets the -1 marker that
        // ReadRecord strips.
        if (runIndex == 0 && format == null) {
            formatIndex = -1;
        }

        if (format != null) {
            // A parsed format is turned into an index by WriteItems against the host object, and
            // that index is stored in the pair.
            formatIndex = CellTokenMapper.WriteItems(format, registry.Host.acym());
        }

        runs[runIndex * 2] = start;
        runs[runIndex * 2 + 1] = (short)formatIndex;
    }

    private void ReadRoot(XmlTextReader reader) {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string text = reader.NamespaceURI;
        // The root's namespace must pass IsPresent. Otherwise the exception message carries that
        // namespace.
        if (!CellTokenMapper.IsPresent(text)) {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + text);
        }

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }

        // The namespace is stored atomized so ReadRecords can compare NamespaceURI by reference.
        namespaceUri = reader.NameTable.Add(text);
    }
}
