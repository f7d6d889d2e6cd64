/*
 * Moves document properties between a stream store and two property collections, in both
 * directions. Save finds two named streams, parses each into record tables and loads their entries
 * into the registry or the custom collection. CreateStreams does the reverse: it builds two record
 * indexes from both collections and stores them in the store as new streams. ReadEntries and
 * WriteEntries are paired conversions. On disk, revision numbers travel as strings and edit time
 * as a DateTime counted from FileTimeEpoch; in memory they are held as an int and as a double
 * count of minutes.
 */
using System;
using System.IO;
using System.Text;

internal class PropertySetWriter {
    static PropertySetWriter() {
        PropertySetWriter.FileTimeEpoch = new DateTime(1601, 1, 1);
    }

    /// <summary>
    /// Loads stream entries into A_1 and A_2, which are kept in fields for the read helpers. Any
    /// exception is swallowed, so entries added before a failure stay and the caller gets no
    /// signal. A stream that is not found is skipped.
    /// </summary>
    internal void Save(StreamStore A_0, PropertyRegistry A_1, DefinedNameCollection2 A_2) {
        Stream stream = null;
        try {
            this.properties = A_1;
            this.customProperties = A_2;
            Stream summaryStream = A_0.FindStream("\u0003\0\u0006\0\u0007\0\u0005\0\u0004\0");
            if (summaryStream != null) {
                this.ReadSummaryStream(summaryStream);
            }
            stream = A_0.FindStream("\t\0\n\0\u000b\u0001\b\0");
            if (stream != null) {
                this.ReadDocumentSummaryStream(stream);
            }
        }
        catch {
        }
    }

    /// <summary>
    /// Only the first table is read, and any later tables in the stream are ignored.
    /// </summary>
    private void ReadSummaryStream(Stream A_0) {
        RecordIndex3 spr = new RecordIndex3(A_0);
        if (spr.Records.Count > 0) {
            SheetEntryList a_ = spr.Records[0].Entries();
            PropertySetWriter.ReadEntries(a_, this.properties, EntryKind.Summary);
        }
    }

    /// <summary>
    /// The first table holds document-summary entries for the registry. The second, when present,
    /// holds custom entries, matching the two tables CreateStreams puts in its second index.
    /// </summary>
    private void ReadDocumentSummaryStream(Stream A_0) {
        RecordIndex3 spr = new RecordIndex3(A_0);
        if (spr.Records.Count > 0) {
            SheetEntryList spr2 = spr.Records[0].Entries();
            PropertySetWriter.ReadEntries(spr2, this.properties, EntryKind.DocumentSummary);
        }
        if (spr.Records.Count > 1) {
            SheetEntryList a_ = spr.Records[1].Entries();
            PropertySetWriter.ReadEntries(a_, this.customProperties, EntryKind.Custom);
        }
    }

    /// <summary>
    /// Each entry is added with its Id, its value, a name and a flag telling whether that name was
    /// made up. Summary and document-summary names come from the registry lookup by Id, and custom
    /// names come from the entry itself. Every case assigns text or throws, so no name carries over
    /// between iterations.
    /// </summary>
    private static void ReadEntries(SheetEntryList A_0, EntryCollection7 A_1, EntryKind A_2) {
        string text = null;
        for (int i = 0; i < A_0.Count; i++) {
            TagInfo spr = A_0[i];
            bool generated = false;
            switch (A_2) {
                case EntryKind.Summary:
                    text = PropertyRegistry.FindName(spr.Id, A_2);
                    switch ((MellaRio.BuiltInPropertyType)spr.Id) {
                        case MellaRio.BuiltInPropertyType.RevisionNumber:
                            try {
                                // A non-numeric string, a null or a non-string value all end up as
                                // 0 instead of aborting the load.
                                spr.Value = int.Parse((string)spr.Value);
                            }
                            catch (Exception) {
                                spr.Value = 0;
                            }
                            break;
                        case MellaRio.BuiltInPropertyType.EditTime:
                            // For example, a value two and a half hours after FileTimeEpoch
                            // becomes 150.0 minutes.
                            TimeSpan timeSpan = (DateTime)spr.Value - PropertySetWriter.FileTimeEpoch;
                            spr.Value = timeSpan.TotalMinutes;
                            break;
                    }
                    break;
                case EntryKind.DocumentSummary:
                    text = PropertyRegistry.FindName(spr.Id, A_2);
                    break;
                case EntryKind.Custom:
                    text = spr.Name;
                    break;
                default:
                    throw new Exception("Unsupported property kind.");
            }
            // A made-up name joins the kind's number and the Id. For example, kind value 1 with Id
            // 5 gives "2125".
            if (text == null) {
                text = string.Concat(new object[]
				{
					"2",
					(int)A_2,
					"2",
					spr.Id
				});
                generated = true;
            }
            A_1.Add(A_2, spr.Id, text, spr.Value, generated);
        }
    }

    /// <summary>
    /// Appends two zero bytes after the UTF-16 text, so "abc" gives 6 text bytes plus a 2-byte
    /// terminator, 8 in all.
    /// </summary>
    internal static byte[] EncodeUnicode(string A_0) {
        byte[] bytes = Encoding.Unicode.GetBytes(A_0);
        byte[] array = new byte[bytes.Length + 2];
        Array.Copy(bytes, array, bytes.Length);
        return array;
    }

    /// <summary>
    /// The text held under this key is moved out of the registry and into A_1 as encoded bytes
    /// before any entries are written, so it is serialized with the custom entries. After the
    /// streams are saved it is moved back. The move back happens only when the text was non-empty.
    /// </summary>
    internal void CreateStreams(PropertyRegistry A_0, DefinedNameCollection2 A_1, StreamStore A_2) {
        string text = null;
        this.properties = A_0;
        if (A_0.Contains("\u0002\0\0\0")) {
            text = A_0.GetText7();
            A_0.Remove("\u0002\0\0\0");
            if (text != null && text != "") {
                A_1.Remove("\u0002\0\0\0");
                A_1.AddObjectValue("\u0002\0\0\0", PropertySetWriter.EncodeUnicode(text));
            }
        }
        this.customProperties = A_1;
        // The first index holds only the summary table. The second holds the document and custom
        // tables, in that order, which is the order the read side expects.
        RecordIndex3 spr = new RecordIndex3();
        this.summaryTable = new RecordTableSerializer(RecordTableSerializer.StorageClassGuid);
        spr.Records.Add(this.summaryTable);
        RecordIndex3 spr2 = new RecordIndex3();
        this.documentTable = new RecordTableSerializer(RecordTableSerializer.FileFormatGuid);
        spr2.Records.Add(this.documentTable);
        this.customTable = new RecordTableSerializer(RecordTableSerializer.SummaryInfoGuid);
        spr2.Records.Add(this.customTable);
        // Entries are routed by their own Scope, not by the collection they came from.
        this.WriteEntries(this.properties);
        this.WriteEntries(this.customProperties);
        // An empty custom table is dropped, so the second stream then carries a single table.
        if (this.customTable.Entries().Count == 0) {
            spr2.Records.Remove(this.customTable);
        }
        MemoryStream memoryStream = new MemoryStream();
        spr.Save(memoryStream);
        A_2["h!_"] = memoryStream;
        memoryStream = new MemoryStream();
        spr2.Save(memoryStream);
        A_2["i!_"] = memoryStream;
        if (text != null && text != "") {
            A_0.SetText7(text);
            A_1.Remove("\u0002\0\0\0");
        }
    }

    /// <summary>
    /// Reverses the read conversions. The revision number goes back to a string, and edit minutes
    /// go back to a DateTime.
    /// </summary>
    private void WriteEntries(EntryCollection7 A_0) {
        foreach (TableEntry spr in A_0) {
            EntryKind a_ = spr.Scope;
            switch (a_) {
                case EntryKind.Summary: {
                    object obj = spr.Value;
                    MellaRio.BuiltInPropertyType spr2 = (MellaRio.BuiltInPropertyType)spr.Flags;
                    if (spr2 == MellaRio.BuiltInPropertyType.RevisionNumber) {
                        obj = obj.ToString();
                    }
                    else if (spr2 == MellaRio.BuiltInPropertyType.EditTime) {
                        // For example, 120.0 minutes becomes FileTimeEpoch plus two hours. A value
                        // that is not a boxed double makes this unbox throw.
                        TimeSpan timeSpan = TimeSpan.FromMinutes((double)obj);
                        obj = PropertySetWriter.FileTimeEpoch + timeSpan;
                    }
                    this.summaryTable.Entries().Add(new TagInfo(spr.Flags, null, obj));
                    break;
                }
                case EntryKind.DocumentSummary:
                    this.documentTable.Entries().Add(new TagInfo(spr.Flags, null, spr.Value));
                    break;
                case EntryKind.Custom: {
                    // Hidden custom entries are written without a name.
                    string text = spr.IsHidden ? null : spr.Name;
                    this.customTable.Entries().Add(new TagInfo(spr.Flags, text, spr.Value));
                    break;
                }
                default:
                    throw new Exception("\0\0\0\0\u0001\0\0\0\u0002\0\0\0\u0003\0\0\0\u0004\0\0\0\u0005\0\0\0");
            }
        }
    }

    public PropertySetWriter() {
    }

    /// <summary>
    /// Shared base for both directions of the edit-time conversion. It is set once by the static
    /// constructor.
    /// </summary>
    private static readonly DateTime FileTimeEpoch;

    /// <summary>
    /// Set by Save or CreateStreams before the helpers that read it run.
    /// </summary>
    private PropertyRegistry properties;

    private DefinedNameCollection2 customProperties;

    /// <summary>
    /// Created by CreateStreams and filled by WriteEntries. customTable stays referenced here even
    /// after it is removed from its index.
    /// </summary>
    private RecordTableSerializer summaryTable;

    private RecordTableSerializer documentTable;

    private RecordTableSerializer customTable;
}
