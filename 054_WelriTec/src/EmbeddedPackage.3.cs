/*
 * Wraps an embedded object whose data is a set of named memory streams; the resource source is
 * cast to a SortedList and indexed by key. Type and extension detection match the raw type string
 * by prefix. When an archive stream is present, the extension comes from the entry name in its
 * header. Retrieval reads the archive header when there is an archive stream; otherwise it picks a
 * stream by format prefix, or hands a source to PackageWriter. Each header read goes through
 * CreatePacketReader, which rewinds the archive stream, so reads can repeat.
 */
using System.Collections;
using System.IO;
using System.Text;

using Spire.CompoundFile.Doc;

internal class EmbeddedPackage : EmbeddedObject {
    /// <summary>
    /// Every member that indexes this casts it to SortedList, so a value of any other type makes
    /// those members throw InvalidCastException.
    /// </summary>
    private IResourceSource SoapStreamMain;

    internal EmbeddedPackage(IResourceSource soapStreamMain)
        : this(0, soapStreamMain) {

    }

    /// <summary>
    /// The position is passed to the base class. The single-argument constructor uses 0.
    /// </summary>
    internal EmbeddedPackage(int position, IResourceSource soapStreamMain) {
        SoapStreamMain = soapStreamMain;
        base.SetPosition(position);
    }

    /// <summary>
    /// Prefixes are tested in order and the first match wins. A string that matches none gets the
    /// final default name.
    /// </summary>
    internal override string OnGetType(string raw) {
        if (raw.StartsWith(ClipboardData.b("", 3))) {
            return ClipboardData.b("", 3);
        }
        if (raw.StartsWith(ClipboardData.b("", 3))) {
            return ClipboardData.b("", 3);
        }

        if (raw.StartsWith(ClipboardData.b("", 3))) {
            return ClipboardData.b("", 3);
        }

        return ClipboardData.b("", 3);
    }

    internal override string GetFileExtension(string rawType) {
        // The code table is tried first, on the resolved type name. The prefix checks below run
        // only when the lookup returns the sentinel value.
        string code = KeyCodeMap.LookupCode(OnGetType(rawType));
        if (code != ClipboardData.b("", 16)) {
            return code;
        }

        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }
        if (rawType.StartsWith(ClipboardData.b("", 16))
            || rawType.StartsWith(ClipboardData.b("", 16))) {
            return ClipboardData.b("", 16);
        }

        if (HasArchive) {
            // Path.GetExtension keeps the leading dot, so an entry named "Report.PDF" gives
            // ".pdf". An empty entry name gives "".
            return Path.GetExtension(ReadEntryName()).ToLower();
        }
        return ClipboardData.b("", 16);
    }

    internal override void OnRetrieveData(Stream owner, string format) {
        // Only the presence of an archive stream decides the path. The format string is used only
        // when there is no archive stream.
        if (HasArchive) {
            RetrieveSoapData(owner);
            return;
        }

        ProcessSoapData(owner, format);
    }

    /// <summary>
    /// Callers check HasArchive first, because a null archive stream would fail on its Length.
    /// Returns "" for an empty stream or a header type other than 2.
    /// </summary>
    internal string ReadEntryName() {
        BinaryReader mainReader = CreatePacketReader();
        if (mainReader == null) {
            return "";
        }

        LocalFileHeader f = new LocalFileHeader(mainReader);
        if (f.Type != 2) {
            return "";
        }

        return f.StringData;
    }

    private void RetrieveSoapData(Stream owner) {
        BinaryReader reader = CreatePacketReader();
        if (reader == null) {
            return;
        }

        // Reading the header moves the reader past it, so the payload read below starts right
        // after the header.
        LocalFileHeader header = new LocalFileHeader(reader);
        if (header.Type != 2) {
            // Any other header type is copied unchanged, starting after the first 4 bytes.
            ArchiveStream.Position = 4;
            StringUtil.CopyStream(ArchiveStream, owner);
            return;
        }

        // Only native data type 3 produces output; other types write nothing.
        if (header.NativeDataType == 3) {
            long length = header.NativeDataLength;
            // The declared length is clamped to the bytes left. For example, NativeDataLength 500
            // with 320 bytes remaining copies 320. A negative length writes nothing.
            long available = reader.BaseStream.Length - reader.BaseStream.Position;
            if (length < 0) {
                return;
            }
            if (length > available) {
                length = available;
            }
            byte[] pTmp = new byte[length];
            reader.Read(pTmp, 0, pTmp.Length);
            owner.Write(pTmp, 0, pTmp.Length);
        }
    }

    private BinaryReader CreatePacketReader() {
        if (ArchiveStream.Length == 0L) {
            return null;
        }

        // Earlier reads leave the position elsewhere, so the stream is rewound for the header to
        // be read from offset 0.
        ArchiveStream.Position = 0;

        return new BinaryReader(ArchiveStream, Encoding.ASCII);
    }

    private void ProcessSoapData(Stream owner, string format) {
        SortedList entries = (SortedList)SoapStreamMain;
        MemoryStream sc = null;
        IResourceSource source = null;

        if (format.StartsWith(ClipboardData.b("", 10))) {
            // This branch processes the entry in place and leaves sc null, so control falls
            // through to Convert with SoapStreamMain.
            Stream raw = entries[ClipboardData.b("", 10)] as MemoryStream;
            StreamProcessor.Process(raw);
        } else if (format.StartsWith(ClipboardData.b("", 10))) {
            sc = new MemoryStream();
            StreamProcessor.Process(entries[ClipboardData.b("", 10)] as MemoryStream, sc);
        } else if (format.StartsWith(ClipboardData.b("", 10))
            || format.StartsWith(ClipboardData.b("", 10))) {
            sc = entries[ClipboardData.b("", 10)] as MemoryStream;
        } else if (format.StartsWith(ClipboardData.b("", 10))
            || format.StartsWith(ClipboardData.b("", 10))
            || format.StartsWith(ClipboardData.b("", 10))) {
            sc = entries[ClipboardData.b("", 10)] as MemoryStream;
        } else if (format.StartsWith(ClipboardData.b("", 10))) {
            sc = entries[ClipboardData.b("", 10)] as MemoryStream;
        } else if (format.StartsWith(ClipboardData.b("", 10))) {
            sc = entries[ClipboardData.b("", 10)] as MemoryStream;
        } else if (format.StartsWith(ClipboardData.b("", 10))
            || format.StartsWith(ClipboardData.b("", 10))) {
            // Only this branch sets source. If the entry is missing or not an IResourceSource,
            // source stays null and the main source is converted instead.
            source = entries[ClipboardData.b("", 10)] as IResourceSource;
        }

        if (sc != null) {
            // Rewinding makes the whole stream be copied, whatever position earlier processing
            // left.
            sc.Position = 0;
            StringUtil.CopyStream(sc, owner);
            return;
        }

        Convert(owner, source ?? SoapStreamMain);
    }

    private static void Convert(Stream owner, IResourceSource input) {
        PackageWriter writer = new PackageWriter(input);
        writer.Write(owner);
    }

    internal MemoryStream CompressedStream {
        get {
            return (MemoryStream)((SortedList)SoapStreamMain)[ClipboardData.b("", 12)];
        }
    }

    internal MemoryStream EntryStream {
        get {
            return (MemoryStream)((SortedList)SoapStreamMain)[ClipboardData.b("", 1)];
        }
    }

    internal MemoryStream ArchiveStream {
        get {
            return (MemoryStream)((SortedList)SoapStreamMain)[ClipboardData.b("", 1)];
        }
    }

    internal MemoryStream MetadataStream {
        get {
            return (MemoryStream)((SortedList)SoapStreamMain)[ClipboardData.b("", 10)];
        }
    }

    internal bool HasArchive {
        get {
            // The non-generic SortedList indexer returns null for a missing key, so this is false
            // when the archive entry is absent.
            return !(ArchiveStream == null);
        }
    }

    /// <summary>
    /// Replacing the source changes what every stream property and retrieval path reads.
    /// </summary>
    internal IResourceSource Storage {
        get {
            return SoapStreamMain;
        }
        set {
            SoapStreamMain = value;
        }
    }
}
