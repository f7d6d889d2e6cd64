/*
 * Reads and writes the record that names the type of an embedded object. The record is a fixed
 * header followed by length-prefixed ANSI strings for the user type, clipboard format and ProgID,
 * and optionally a Unicode block introduced by a marker value. A record is built either by parsing
 * the bytes of a stream or from an OleObjectType, which fills in the user type through
 * OleTypeMapper. Save writes the header, the three ANSI strings and sixteen zero bytes; the
 * Unicode strings that ParseBytes reads are kept but never written back. GetSize reports the
 * parsed length, or DefaultSize for a record that was built rather than parsed.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Describes the type of an embedded object.
/// </summary>
internal class CompObjRecord : BinaryRecord
{
    private const int DefaultSize = 93;
    /// <summary>
    /// Upper bound on a clipboard-format length; a larger marker that is not one of the two special
    /// values makes parsing throw.
    /// </summary>
    private const int MaxClipboardFormatLength = 400;
    private const int MaxStringLength = 40;
    /// <summary>
    /// The value that must follow the ANSI ProgID for ParseBytes to go on and read the Unicode
    /// strings.
    /// </summary>
    private const uint UnicodeMarker = 1907505652u;

    /// <summary>
    /// Byte length of the parsed buffer, or zero until ParseBytes runs; GetSize substitutes
    /// DefaultSize for zero.
    /// </summary>
    private int size;
    /// <summary>
    /// Both constructors create the header, and Save writes it first.
    /// </summary>
    private OleHeader header;

    internal override int GetSize()
    {
        if (this.size == 0)
        {
            this.size = DefaultSize;
        }
        return this.size;
    }

    /// <summary>
    /// Prefers the ANSI ProgID and falls back to the user type when the ProgID is null or empty;
    /// the Unicode strings are never consulted.
    /// </summary>
    internal string DisplayName
    {
        get
        {
            if (!string.IsNullOrEmpty(this.progId))
            {
                return this.progId;
            }
            return this.userType;
        }
    }

    /// <summary>
    /// Unlike DisplayName, returns the ProgID even when it is empty, with no fallback.
    /// </summary>
    internal string GetDisplayName()
    {
        return this.progId;
    }

    /// <summary>
    /// Every string starts empty rather than null, so Save and DisplayName work on fields that were
    /// never parsed.
    /// </summary>
    private string userType = string.Empty;
    private string clipboardFormat = string.Empty;
    private string progId = string.Empty;
    private uint unicodeMarker = UnicodeMarker;
    private string unicodeUserType = string.Empty;
    private string unicodeClipboardFormat = string.Empty;
    private string unicodeProgId = string.Empty;

    /// <summary>
    /// Copies stream.Length bytes into a buffer and parses it from offset zero.
    /// </summary>
    internal CompObjRecord(ContentStream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        ParseBytes(data, 0);
    }

    internal CompObjRecord(OleObjectType objectType)
    {
        int key = 19;
        this.header = new OleHeader();
        // Only the listed types get a user type; any other value leaves userType and progId empty.
        // The two early returns set both the user type and the ProgID from fixed texts, while the
        // shared branch sets only the user type and leaves the ProgID empty.
        switch (objectType)
        {
            case OleObjectType.WaveSound:
                this.userType = BookmarkStart.GetText("", key);
                this.progId = BookmarkStart.GetText("", key);
                return;
            case OleObjectType.AdobeAcrobatDocument:
                this.userType = BookmarkStart.GetText("", key);
                this.progId = BookmarkStart.GetText("", key);
                return;
            case OleObjectType.BitmapImage:
            case OleObjectType.MediaClip:
            case OleObjectType.Equation:
            case OleObjectType.GraphChart:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.MIDISequence:
            case OleObjectType.Package:
            case OleObjectType.VideoClip:
            case OleObjectType.VisioDrawing_2013:
                // The user type is the mapper's name for the type with a fixed text appended.
                this.userType = OleTypeMapper.ToProgId(objectType, true) + BookmarkStart.GetText("", key);
                break;
            default:
                break;
        }
    }

    internal override void ParseBytes(byte[] data, int offset)
    {
        int key = 15;
        // The size covers the whole buffer, including any bytes before offset.
        this.size = data.Length;
        int length = 0;
        ASCIIEncoding ascii = new ASCIIEncoding();
        UnicodeEncoding unicode = new UnicodeEncoding();
        Encoding ansi = Encoding.GetEncoding(1251);
        this.header = new OleHeader();
        this.header.ParseBytes(data, offset);
        // OleHeader.ParseBytes receives the offset by value, so the fixed header size is added
        // here to move past it.
        offset += this.header.GetSize();

        // Each length is checked against the bytes left after its length field. For example, with
        // 50 bytes left, a length of 60 throws InvalidDataException before anything is read.
        length = BinaryRecord.ReadInt32(data, ref offset);
        if (length > data.Length - offset)
        {
            throw new InvalidDataException(BookmarkStart.GetText("", key));
        }
        if (length > 0)
        {
            byte[] userTypeBytes = BinaryRecord.ReadBytes(data, length, ref offset);
            this.userType = ansi.GetString(userTypeBytes);
        }

        // A zero marker means there is no clipboard format. After either of the two highest uint
        // values comes a fixed four bytes. Any other value up to MaxClipboardFormatLength is the
        // length of an ANSI string, and anything larger throws.
        uint marker = BinaryRecord.ReadUInt32(data, ref offset);
        if (marker > 0u)
        {
            byte[] formatBytes = null;
            if (marker == uint.MaxValue || marker == 4294967294u)
            {
                formatBytes = BinaryRecord.ReadBytes(data, 4, ref offset);
                this.userType = ascii.GetString(formatBytes);
            }
            else if (marker <= MaxClipboardFormatLength)
            {
                if ((int)marker > data.Length - offset)
                {
                    throw new InvalidDataException(BookmarkStart.GetText("", key));
                }
                formatBytes = BinaryRecord.ReadBytes(data, (int)marker, ref offset);
                this.clipboardFormat = ansi.GetString(formatBytes);
            }
            else
            {
                throw new InvalidDataException(BookmarkStart.GetText("", key));
            }
        }

        // Only lengths from 1 to MaxStringLength are read; a zero, negative or larger length
        // leaves the ProgID empty.
        length = BinaryRecord.ReadInt32(data, ref offset);
        if (length > 0 && length <= MaxStringLength)
        {
            byte[] progIdBytes = BinaryRecord.ReadBytes(data, length, ref offset);
            this.progId = ansi.GetString(progIdBytes);
        }

        // The marker is stored even when it does not match. A mismatch ends parsing with the
        // Unicode strings left empty, so records without the Unicode block still parse.
        this.unicodeMarker = BinaryRecord.ReadUInt32(data, ref offset);
        if (this.unicodeMarker != UnicodeMarker)
        {
            return;
        }

        // UnicodeEncoding defaults to UTF-16 little-endian, so a byte length of 8 yields four
        // characters.
        length = BinaryRecord.ReadInt32(data, ref offset);
        if (length > data.Length - offset)
        {
            throw new InvalidDataException(BookmarkStart.GetText("", key));
        }
        if (length > 0)
        {
            byte[] unicodeUserTypeBytes = BinaryRecord.ReadBytes(data, length, ref offset);
            this.unicodeUserType = unicode.GetString(unicodeUserTypeBytes);
        }

        // In the Unicode block, only the two special marker values read four bytes into
        // unicodeClipboardFormat; values above MaxClipboardFormatLength still throw.
        marker = BinaryRecord.ReadUInt32(data, ref offset);
        if (marker > 0u)
        {
            if (marker == uint.MaxValue || marker == 4294967294u)
            {
                byte[] unicodeFormatBytes = BinaryRecord.ReadBytes(data, 4, ref offset);
                this.unicodeClipboardFormat = unicode.GetString(unicodeFormatBytes);
            }
            else if (marker > MaxClipboardFormatLength)
            {
                throw new InvalidDataException(BookmarkStart.GetText("", key));
            }
        }

        length = BinaryRecord.ReadInt32(data, ref offset);
        if (length > 0 && length <= MaxStringLength)
        {
            byte[] unicodeProgIdBytes = BinaryRecord.ReadBytes(data, length, ref offset);
            this.unicodeProgId = unicode.GetString(unicodeProgIdBytes);
        }
    }

    /// <summary>
    /// Writes each string as a four-byte length followed by its ASCII bytes, then four zeroed
    /// four-byte fields. For a userType of "Package" with both other strings empty, the output is
    /// 28 + (4 + 7) + 4 + 4 + 16 = 63 bytes.
    /// </summary>
    internal void Save(CompoundFileStream storage)
    {
        int reservedSize = 4;
        this.header.Save(storage);
        WriteString(storage, this.userType);
        WriteString(storage, this.clipboardFormat);
        WriteString(storage, this.progId);
        WriteZeros(storage, reservedSize);
        WriteZeros(storage, reservedSize);
        WriteZeros(storage, reservedSize);
        WriteZeros(storage, reservedSize);
    }

    private void WriteZeros(CompoundFileStream storage, int count)
    {
        byte[] zeros = new byte[count];
        storage.Write(zeros, 0, count);
    }

    /// <summary>
    /// ASCIIEncoding produces one byte per character, so the length prefix equals the character
    /// count. An empty string writes only a four-byte length of zero.
    /// </summary>
    private void WriteString(CompoundFileStream storage, string value)
    {
        byte[] lengthBytes = new byte[4];
        ASCIIEncoding ascii = new ASCIIEncoding();
        int offset = 0;
        byte[] data = ascii.GetBytes(value);
        BinaryRecord.Write(lengthBytes, ref offset, data.Length);
        storage.Write(lengthBytes, 0, lengthBytes.Length);
        if (data.Length > 0)
        {
            storage.Write(data, 0, data.Length);
        }
    }

    /// <summary>
    /// A 28-byte header made of a four-byte version tag, a four-byte revision and a 20-byte class
    /// identifier.
    /// </summary>
    private class OleHeader : BinaryRecord
    {
        internal const int HeaderSize = 28;
        internal const int ClsidSize = 20;

        internal int versionTag;
        internal int revision;
        internal byte[] classId;

        internal override int GetSize()
        {
            return HeaderSize;
        }

        internal OleHeader()
        {
            // These defaults are the same version and revision values that WriteBytes emits.
            this.versionTag = -131071;
            this.revision = 2563;
            this.classId = new byte[ClsidSize];
        }

        /// <summary>
        /// The offset is a local copy, so the caller advances past the header by GetSize.
        /// </summary>
        internal override void ParseBytes(byte[] data, int offset)
        {
            this.versionTag = BinaryRecord.ReadInt32(data, ref offset);
            this.revision = BinaryRecord.ReadInt32(data, ref offset);
            this.classId = BinaryRecord.ReadBytes(data, ClsidSize, ref offset);
        }

        /// <summary>
        /// Always writes the fixed version, revision and class identifier, overwriting classId
        /// whatever was parsed, and returns the offset just past the 28 bytes.
        /// </summary>
        internal override int WriteBytes(byte[] data, int offset)
        {
            BinaryRecord.Write(data, ref offset, -131071);
            BinaryRecord.Write(data, ref offset, 2563);
            this.classId = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
            BinaryRecord.Write(data, ref offset, this.classId);
            return offset;
        }

        /// <summary>
        /// Writes the stored fields through BitConverter, so the byte order is the machine's; a
        /// null classId becomes 20 zero bytes.
        /// </summary>
        internal void Save(CompoundFileStream storage)
        {
            int fieldSize = 4;
            byte[] bytes = BitConverter.GetBytes(this.versionTag);
            storage.Write(bytes, 0, fieldSize);
            bytes = BitConverter.GetBytes(this.revision);
            storage.Write(bytes, 0, fieldSize);
            if (this.classId == null)
            {
                storage.Write(new byte[ClsidSize], 0, ClsidSize);
                return;
            }
            storage.Write(this.classId, 0, ClsidSize);
        }
    }
}
