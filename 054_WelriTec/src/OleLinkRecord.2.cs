/*
 * Reads and writes an OLE link record: four 32-bit prefix fields and a moniker-size field, then
 * optional path monikers, a class-id block and trailing 32-bit fields. A record built from a
 * stream goes through Parse, which checks the version and reserved fields and may stop after the
 * four prefix ints. A record built from a link type sets only prefix fields and the source path.
 * The WriteTo overloads emit the 20-byte header and, for Link records written to a
 * CompoundFileStream, two path monikers and zero fill. Both nested record types build on the
 * BinaryRecord3 helpers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class OleLinkRecord : BinaryRecord3
{
    private const int OleVersion = 33554433;

    private const int NoReservedValue = 0;

    private const int HeaderSize = 20;

    private const int NoClassId = -1;

    private const int EmbeddedFlags = 8;

    private const int LinkedFlags = 1;

    /// <summary>
    /// Byte length of the record as parsed; stays 0 for a record built from a link type.
    /// </summary>
    private int size;

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetSize()
    {
        // A zero size means the record came from the link-type constructor, so the 20-byte header
        // size is cached and returned; e.g. a new Embed record reports 20.
        if (this.size == 0)
        {
            this.size = 20;
        }
        return this.size;
    }

    private int oleVersion;

    private int flags;

    private int linkUpdateOption;

    private int reserved1;

    private int reservedMonikerStreamSize;

    private OleLinkRecord.FilePathMoniker reservedMoniker;

    private int relativeSourceMonikerStreamSize;

    private OleLinkRecord.FilePathMoniker relativeSourceMoniker;

    private int absoluteSourceMonikerStreamSize;

    private OleLinkRecord.FilePathMoniker absoluteSourceMoniker;

    private int clsidIndicator;

    private OleLinkRecord.ClassIdRecord clsid;

    private int reservedDisplayName;

    private int reserved2;

    private int localUpdateTime;

    private int localCheckUpdateTime;

    private int remoteUpdateTime;

    /// <summary>
    /// Set by the link-type constructor and tested by both WriteTo overloads; Parse leaves it at
    /// the enum default.
    /// </summary>
    private WelriTec.Documents.OleLinkType linkType;

    /// <summary>
    /// Full source path, set only for non-Embed records; Parse hands it, still empty, to each
    /// moniker it creates.
    /// </summary>
    private string sourcePath = string.Empty;

    /// <summary>
    /// Path moniker made of a 16-byte ClassIdRecord header and path bytes. WriteTo emits a 4-byte
    /// length prefix, the header, the path as ASCII, a marker int and the path again as UTF-16.
    /// </summary>
    private class FilePathMoniker : BinaryRecord3
    {
        private const int NoData = 0;

        private const int UnicodePathMarker = -559022081;

        private const int LengthPrefixSize = 4;

        internal OleLinkRecord.ClassIdRecord pathHeader;

        internal byte[] pathData;

        internal string filePath;

        /// <summary>
        /// Windows call that fills shortPath with the 8.3 short form of longPath; WriteTo passes
        /// the builder's capacity of 255 as the buffer length.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string longPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int bufferLength);

        [System.Runtime.CompilerServices.SpecialName]
        internal override int GetSize()
        {
            // Size is the 16-byte header plus the path bytes; a moniker with no pathData reports
            // 0.
            if (this.pathData != null)
            {
                return this.pathData.Length + 16;
            }
            return 0;
        }

        internal FilePathMoniker(string path)
        {
            this.filePath = path;
        }

        internal override void Parse(byte[] buffer, int offset)
        {
            // Reads the 16-byte header at offset, then takes every byte past the header's length
            // as path data; e.g. a 40-byte buffer at offset 0 gives 24 path bytes. The outer Parse
            // always hands over a buffer holding just this moniker, at offset 0.
            this.pathHeader = new OleLinkRecord.ClassIdRecord();
            this.pathHeader.Parse(buffer, offset);
            offset += this.pathHeader.GetSize();
            int dataLength = buffer.Length - this.pathHeader.GetSize();
            this.pathData = BinaryRecord3.ReadBytes(buffer, dataLength, ref offset);
        }

        internal override int Serialize(byte[] buffer, int offset)
        {
            // Writes the header and then pathData straight after it; pathData is set only by
            // Parse, so the moniker must have been parsed first.
            this.pathHeader.Serialize(buffer, offset);
            offset += this.pathHeader.GetSize();
            BinaryRecord3.Write(buffer, ref offset, this.pathData);
            return 0;
        }

        internal void WriteTo(CompoundFileStream stream, bool useShortPath)
        {
            // A fresh ClassIdRecord has every field zero, so the header written is 16 zero bytes.
            this.pathHeader = new OleLinkRecord.ClassIdRecord();
            byte[] headerBytes = new byte[this.pathHeader.GetSize()];
            this.pathHeader.Serialize(headerBytes, 0);
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
            string ansiPath = string.Empty;
            string unicodePath = string.Empty;
            // With useShortPath the short form of the path is used for both encodings; the
            // absolute moniker asks for it and the file-name moniker does not.
            if (useShortPath)
            {
                StringBuilder shortPathBuilder = new StringBuilder(255);
                GetShortPathName(this.filePath, shortPathBuilder, shortPathBuilder.Capacity);
                string shortPath = shortPathBuilder.ToString();
                ansiPath = shortPath;
                unicodePath = shortPath;
            }
            else
            {
                ansiPath = this.filePath;
                unicodePath = this.filePath;
            }
            // ASCIIEncoding writes '?' for any non-ASCII character, so the ANSI copy can differ
            // from the UTF-16 copy after the marker.
            byte[] ansiBytes = asciiEncoding.GetBytes(ansiPath);
            byte[] markerBytes = BitConverter.GetBytes(-559022081);
            byte[] unicodeBytes = unicodeEncoding.GetBytes(unicodePath);
            // The length prefix counts everything after itself; e.g. path "a.doc" gives 16 + 5 + 4
            // + 10 = 35.
            int value = headerBytes.Length + ansiBytes.Length + markerBytes.Length + unicodeBytes.Length;
            int count = 4;
            stream.Write(BitConverter.GetBytes(value), 0, count);
            stream.Write(headerBytes, 0, headerBytes.Length);
            stream.Write(ansiBytes, 0, ansiBytes.Length);
            stream.Write(markerBytes, 0, markerBytes.Length);
            stream.Write(unicodeBytes, 0, unicodeBytes.Length);
        }
    }

    /// <summary>
    /// Fixed 16-byte block of an int, two shorts and a long, read and written in that order; it
    /// serves both as the moniker header and as the outer record's class-id block.
    /// </summary>
    private class ClassIdRecord : BinaryRecord3
    {
        internal const int ClassIdLength = 16;

        internal int reserved;

        internal short majorVersion;

        internal short minorVersion;

        internal long timestamp;

        [System.Runtime.CompilerServices.SpecialName]
        internal override int GetSize()
        {
            return 16;
        }

        internal ClassIdRecord()
        {
        }

        internal override void Parse(byte[] buffer, int offset)
        {
            // Reads at fixed distances 0, 4, 6 and 8 from offset and keeps no running position,
            // unlike the helper-based readers.
            this.reserved = System.BitConverter.ToInt32(buffer, offset);
            int index = offset + 4;
            this.majorVersion = System.BitConverter.ToInt16(buffer, index);
            int index1 = offset + 6;
            this.minorVersion = System.BitConverter.ToInt16(buffer, index1);
            int index2 = offset + 8;
            this.timestamp = System.BitConverter.ToInt64(buffer, index2);
        }

        internal override int Serialize(byte[] buffer, int offset)
        {
            BinaryRecord3.Write(buffer, ref offset, this.reserved);
            BinaryRecord3.Write(buffer, ref offset, this.majorVersion);
            BinaryRecord3.Write(buffer, ref offset, this.minorVersion);
            BinaryRecord3.Write(buffer, ref offset, this.timestamp);
            return 16;
        }
    }

    /// <summary>
    /// Reads the whole stream into one buffer and parses it from offset 0, so size becomes the
    /// stream length.
    /// </summary>
    internal OleLinkRecord(NamedStream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        this.Parse(data, 0);
    }

    /// <summary>
    /// Sets only prefix fields: Embed gets flags 8 and no path, any other type gets flags 1, update
    /// option 3 and the given path. Moniker, class-id and time fields keep their defaults.
    /// </summary>
    internal OleLinkRecord(WelriTec.Documents.OleLinkType linkType, string path)
    {
        this.linkType = linkType;
        this.oleVersion = 33554433;
        this.reserved1 = 0;
        this.reservedMonikerStreamSize = 0;
        switch (linkType)
        {
        case WelriTec.Documents.OleLinkType.Embed:
            this.flags = 8;
            break;
        default:
            this.flags = 1;
            this.sourcePath = path;
            this.linkUpdateOption = 3;
            break;
        }
    }

    internal override void Parse(byte[] buffer, int offset)
    {
        // The bounds tests below compare against the whole buffer length, so the record has to
        // start at the beginning of its buffer.
        this.size = buffer.Length;
        this.oleVersion = BinaryRecord3.ReadInt32(buffer, ref offset);
        // A version other than OleVersion, or a nonzero reserved1 below, is rejected with
        // InvalidDataException.
        if (this.oleVersion != 33554433)
        {
            throw new InvalidDataException(WelriTec.BookmarkStart.b("‱", 18));
        }
        this.flags = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.linkUpdateOption = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.reserved1 = BinaryRecord3.ReadInt32(buffer, ref offset);
        if (this.reserved1 != 0)
        {
            throw new InvalidDataException(WelriTec.BookmarkStart.b("‱", 18));
        }
        // Flags 0, 8 or 12, or no room for another int, end parsing after the four prefix ints;
        // e.g. a 20-byte buffer stops here since 16 + 4 >= 20, leaving every later field at 0.
        if (this.flags == 0 || this.flags == 8 || this.flags == 12 || offset + 4 >= this.size)
        {
            return;
        }
        this.reservedMonikerStreamSize = BinaryRecord3.ReadInt32(buffer, ref offset);
        // A moniker is read only when its size is nonzero and it ends before the buffer end;
        // otherwise only the size is kept and reading goes on directly after it.
        if (this.reservedMonikerStreamSize != 0 && offset + this.reservedMonikerStreamSize < this.size)
        {
            byte[] reservedData = BinaryRecord3.ReadBytes(buffer, this.reservedMonikerStreamSize, ref offset);
            this.reservedMoniker = new OleLinkRecord.FilePathMoniker(this.sourcePath);
            this.reservedMoniker.Parse(reservedData, 0);
        }
        this.relativeSourceMonikerStreamSize = BinaryRecord3.ReadInt32(buffer, ref offset);
        if (this.relativeSourceMonikerStreamSize != 0 && offset + this.relativeSourceMonikerStreamSize < this.size)
        {
            byte[] relativeData = BinaryRecord3.ReadBytes(buffer, this.relativeSourceMonikerStreamSize, ref offset);
            this.relativeSourceMoniker = new OleLinkRecord.FilePathMoniker(this.sourcePath);
            this.relativeSourceMoniker.Parse(relativeData, 0);
        }
        this.absoluteSourceMonikerStreamSize = BinaryRecord3.ReadInt32(buffer, ref offset);
        // Unlike the two sizes before it, this one must be positive, so a negative value also
        // leaves the moniker unread.
        if (this.absoluteSourceMonikerStreamSize > 0 && offset + this.absoluteSourceMonikerStreamSize < this.size)
        {
            byte[] absoluteData = BinaryRecord3.ReadBytes(buffer, this.absoluteSourceMonikerStreamSize, ref offset);
            this.absoluteSourceMoniker = new OleLinkRecord.FilePathMoniker(this.sourcePath);
            this.absoluteSourceMoniker.Parse(absoluteData, 0);
        }
        this.clsidIndicator = BinaryRecord3.ReadInt32(buffer, ref offset);
        // An indicator equal to NoClassId is rejected; any other value is followed by a 16-byte
        // class id.
        if (this.clsidIndicator == -1)
        {
            throw new InvalidDataException(WelriTec.BookmarkStart.b("‱", 18));
        }
        byte[] clsidData = BinaryRecord3.ReadBytes(buffer, 16, ref offset);
        this.clsid = new OleLinkRecord.ClassIdRecord();
        this.clsid.Parse(clsidData, 0);
        this.reservedDisplayName = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.reserved2 = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.localUpdateTime = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.localCheckUpdateTime = BinaryRecord3.ReadInt32(buffer, ref offset);
        this.remoteUpdateTime = BinaryRecord3.ReadInt32(buffer, ref offset);
    }

    /// <summary>
    /// Writes fields in the order Parse reads them, into a buffer the caller sizes, and returns the
    /// buffer length rather than the bytes written. The absolute moniker and class id are written
    /// whenever flags is nonzero, so both must be set by then.
    /// </summary>
    internal override int Serialize(byte[] buffer, int offset)
    {
        BinaryRecord3.Write(buffer, ref offset, this.oleVersion);
        BinaryRecord3.Write(buffer, ref offset, this.flags);
        BinaryRecord3.Write(buffer, ref offset, this.linkUpdateOption);
        BinaryRecord3.Write(buffer, ref offset, this.reserved1);
        if (this.flags == 0)
        {
            return buffer.Length;
        }
        BinaryRecord3.Write(buffer, ref offset, this.reservedMonikerStreamSize);
        if (this.reservedMonikerStreamSize != 0)
        {
            this.reservedMoniker.Serialize(buffer, offset);
            // The moniker's Serialize leaves offset unchanged, so it is moved here by the
            // moniker's size.
            offset += this.reservedMoniker.GetSize();
        }
        BinaryRecord3.Write(buffer, ref offset, this.relativeSourceMonikerStreamSize);
        if (this.relativeSourceMonikerStreamSize != 0)
        {
            this.relativeSourceMoniker.Serialize(buffer, offset);
            offset += this.relativeSourceMoniker.GetSize();
        }
        BinaryRecord3.Write(buffer, ref offset, this.absoluteSourceMonikerStreamSize);
        this.absoluteSourceMoniker.Serialize(buffer, offset);
        offset += this.absoluteSourceMoniker.GetSize();
        BinaryRecord3.Write(buffer, ref offset, this.clsidIndicator);
        this.clsid.Serialize(buffer, offset);
        offset += this.clsid.GetSize();
        BinaryRecord3.Write(buffer, ref offset, this.reservedDisplayName);
        BinaryRecord3.Write(buffer, ref offset, this.reserved2);
        BinaryRecord3.Write(buffer, ref offset, this.localUpdateTime);
        BinaryRecord3.Write(buffer, ref offset, this.localCheckUpdateTime);
        BinaryRecord3.Write(buffer, ref offset, this.remoteUpdateTime);
        return buffer.Length;
    }

    /// <summary>
    /// Builds a 20-byte header of the four prefix ints and the reserved-moniker size; only Embed
    /// records reach the stream write, other types return before writing anything.
    /// </summary>
    internal void WriteTo(ByteStream stream)
    {
        int position = 0;
        byte[] header = new byte[20];
        BinaryRecord3.Write(header, ref position, this.oleVersion);
        BinaryRecord3.Write(header, ref position, this.flags);
        BinaryRecord3.Write(header, ref position, this.linkUpdateOption);
        BinaryRecord3.Write(header, ref position, this.reserved1);
        if (this.linkType != WelriTec.Documents.OleLinkType.Embed)
        {
            return;
        }
        BinaryRecord3.Write(header, ref position, this.reservedMonikerStreamSize);
        stream.Write(header, 0, header.Length);
    }

    /// <summary>
    /// Always writes the 20-byte header; only Link records go on to the monikers and zero fill.
    /// </summary>
    internal void WriteTo(CompoundFileStream stream)
    {
        byte[] header = new byte[20];
        int position = 0;
        BinaryRecord3.Write(header, ref position, this.oleVersion);
        BinaryRecord3.Write(header, ref position, this.flags);
        BinaryRecord3.Write(header, ref position, this.linkUpdateOption);
        BinaryRecord3.Write(header, ref position, this.reserved1);
        BinaryRecord3.Write(header, ref position, this.reservedMonikerStreamSize);
        stream.Write(header, 0, header.Length);
        if (this.linkType != WelriTec.Documents.OleLinkType.Link)
        {
            return;
        }
        // After the header come four zero bytes, then the file-name moniker and the full-path
        // moniker, each with its own length prefix.
        this.WritePadding(stream, 4);
        // The relative moniker gets only the text after the last backslash; e.g. dir\sub\a.xls
        // gives a.xls, and a path with no backslash is used whole.
        string[] pathParts = this.sourcePath.Split(new char[]
        {
            '\\'
        });
        string fileName = pathParts[pathParts.Length - 1];
        this.relativeSourceMoniker = new OleLinkRecord.FilePathMoniker(fileName);
        this.relativeSourceMoniker.WriteTo(stream, false);
        this.absoluteSourceMoniker = new OleLinkRecord.FilePathMoniker(this.sourcePath);
        this.absoluteSourceMoniker.WriteTo(stream, true);
        // Sixteen zero bytes, then five zero 4-byte fields, end the record.
        this.WritePadding(stream, 16);
        this.WritePadding(stream, 4);
        this.WritePadding(stream, 4);
        this.WritePadding(stream, 4);
        this.WritePadding(stream, 4);
        this.WritePadding(stream, 4);
    }

    /// <summary>
    /// Writes count zero bytes, since a new byte array starts zero-filled.
    /// </summary>
    private void WritePadding(CompoundFileStream stream, int count)
    {
        byte[] buffer = new byte[count];
        stream.Write(buffer, 0, count);
    }

    /// <summary>
    /// Writes a 4-byte native-order length and then the ASCII bytes; an empty string writes only
    /// the zero length.
    /// </summary>
    private void WriteString(CompoundFileStream stream, string value)
    {
        byte[] lengthBytes = new byte[4];
        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
        int position = 0;
        byte[] bytes = asciiEncoding.GetBytes(value);
        BinaryRecord3.Write(lengthBytes, ref position, bytes.Length);
        stream.Write(lengthBytes, 0, lengthBytes.Length);
        if (bytes.Length <= 0)
        {
            return;
        }
        stream.Write(bytes, 0, bytes.Length);
    }
}
