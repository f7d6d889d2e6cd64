/*
 * Parses an object-descriptor stream from a byte array. The data is a 28-byte OleHeader (two
 * 32-bit fields and a 20-byte class id), then a user type, a clipboard format and a program-id
 * string. A second block of UTF-16 copies of those three strings follows only when a marker value
 * matches UnicodeMarker. An instance is built either from a ByteSource, whose whole contents are
 * copied into one array and handed to ReadFrom, or from an OleObjectType, which sets default
 * strings and a default header. Save writes the header, the three strings as ASCII with 4-byte
 * length prefixes, and then 16 zero bytes; it writes neither the marker nor the Unicode strings.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal class CompObjStream : gi
{
    /// <summary>
    /// DataLength reports this length until ReadFrom records a real one.
    /// </summary>
    private const int DefaultDataLength = 93;
    private const int MaxClipboardFormatLength = 400;
    private const int MaxProgIdLength = 40;
    /// <summary>
    /// The marker read after the program id must equal this value before ReadFrom goes on to the
    /// Unicode block.
    /// </summary>
    private const uint UnicodeMarker = 1907505652u;
    /// <summary>
    /// Zero means unknown. ReadFrom sets it to the full length of the array it is given, even when
    /// parsing starts at a non-zero offset.
    /// </summary>
    private int dataLength;
    /// <summary>
    /// Both constructors create this, so Save can call header.Save on an object built either way.
    /// </summary>
    private CompObjStream.OleHeader header;

    [System.Runtime.CompilerServices.SpecialName]
    internal override int DataLength()
    {
        // A zero length is replaced on the first call and then kept, so an object built from an
        // OleObjectType reports 93.
        if (dataLength == 0)
        {
            dataLength = 93;
        }
        return dataLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Label()
    {
        // The program id is preferred; when it is null or empty the user type is returned, which
        // may itself be empty.
        if (!string.IsNullOrEmpty(progId))
        {
            return progId;
        }
        return userType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string FilePath()
    {
        return progId;
    }

    private string userType = string.Empty;
    private string clipboardFormat = string.Empty;
    private string progId = string.Empty;
    /// <summary>
    /// This starts equal to UnicodeMarker, and ReadFrom overwrites it with the value read from the
    /// data.
    /// </summary>
    private uint marker = 1907505652u;
    private string unicodeUserType = string.Empty;
    private string unicodeClipboardFormat = string.Empty;
    private string unicodeProgId = string.Empty;

    internal CompObjStream(ByteSource A_0)
    {
        // The whole source is copied into one array so that ReadFrom can parse it from offset 0.
        byte[] array = new byte[A_0.Length];
        A_0.Read(array, 0, array.Length);
        ReadFrom(array, 0);
    }

    internal CompObjStream(WelriTec.Documents.OleObjectType A_0)
    {
        int num = 4;
        // The header is created before the switch, so types that fall to the default case still
        // have one for Save.
        header = new CompObjStream.OleHeader();
        WelriTec.Documents.OleObjectType oleObjectType = A_0;
        switch (oleObjectType)
        {
        // These two types get both a user type and a program id, and the constructor returns at
        // once.
        case WelriTec.Documents.OleObjectType.WaveSound:
        case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
            userType = BookmarkStart.b("", num);
            progId = BookmarkStart.b("", num);
            return;
        case WelriTec.Documents.OleObjectType.BitmapImage:
        case WelriTec.Documents.OleObjectType.MediaClip:
        case WelriTec.Documents.OleObjectType.Equation:
        case WelriTec.Documents.OleObjectType.GraphChart:
        case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
        case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
        case WelriTec.Documents.OleObjectType.ExcelChart:
        case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
        case WelriTec.Documents.OleObjectType.ExcelWorksheet:
        case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
        case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
        case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
        case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
        case WelriTec.Documents.OleObjectType.PowerPointPresentation:
        case WelriTec.Documents.OleObjectType.PowerPointSlide:
        case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
        case WelriTec.Documents.OleObjectType.WordDocument:
        case WelriTec.Documents.OleObjectType.WordMacroDocument:
        case WelriTec.Documents.OleObjectType.MIDISequence:
        case WelriTec.Documents.OleObjectType.Package:
        case WelriTec.Documents.OleObjectType.VideoClip:
        case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
            // Each listed type gets a user type built from acr.ᜀ plus the BookmarkStart.b result,
            // and its program id stays empty; unlisted types keep empty strings.
            userType = acr.ᜀ(A_0, true) + BookmarkStart.b("", num);
            break;
        default:
            return;
        }
    }

    internal override void ReadFrom(byte[] A_0, int A_1)
    {
        dataLength = A_0.Length;
        int num = 0;
        ASCIIEncoding asciiencoding = new ASCIIEncoding();
        UnicodeEncoding unicodeencoding = new UnicodeEncoding();
        // Code page 1251 decodes the non-Unicode strings. On .NET Core and later this encoding
        // must be registered through CodePagesEncodingProvider, or GetEncoding throws.
        Encoding encoding = Encoding.GetEncoding(1251);
        header = new CompObjStream.OleHeader();
        // The header takes the first 28 bytes from A_1, and the string fields start right after
        // it.
        header.ReadFrom(A_0, A_1);
        A_1 += header.HeaderSize();
        // Each helper takes A_1 by ref, so the offset runs from field to field in this fixed
        // order; reordering these reads would misalign every later field.
        num = gi.ᜃ(A_0, ref A_1);
        if (num > 0)
        {
            byte[] bytes = gi.ᜀ(A_0, num, ref A_1);
            userType = encoding.GetString(bytes);
        }
        // In the clipboard field, 0 means absent and 0xFFFFFFFF or 0xFFFFFFFE is followed by a
        // 4-byte read. A value from 1 to 400 is the count of text bytes to read, so 12 reads 12
        // bytes; a larger value throws InvalidDataException.
        uint num2 = gi.ᜀ(A_0, ref A_1);
        if (num2 > 0u)
        {
            if (num2 == uint.MaxValue || num2 == 4294967294u)
            {
                byte[] bytes2 = gi.ᜀ(A_0, 4, ref A_1);
                userType = asciiencoding.GetString(bytes2);
            }
            else if (num2 <= 400u)
            {
                byte[] bytes3 = gi.ᜀ(A_0, (int)num2, ref A_1);
                clipboardFormat = encoding.GetString(bytes3);
            }
            else
            {
                throw new InvalidDataException(BookmarkStart.b("", 15));
            }
        }
        num = gi.ᜃ(A_0, ref A_1);
        // Only a length from 1 to 40 is decoded into progId.
        if (num > 0 && num <= 40)
        {
            byte[] bytes4 = gi.ᜀ(A_0, num, ref A_1);
            progId = encoding.GetString(bytes4);
        }
        marker = gi.ᜀ(A_0, ref A_1);
        // Any other marker value ends parsing here and leaves the three Unicode fields empty.
        if (marker != UnicodeMarker)
        {
            return;
        }
        num = gi.ᜃ(A_0, ref A_1);
        if (num > 0)
        {
            byte[] bytes5 = gi.ᜀ(A_0, num, ref A_1);
            // UnicodeEncoding decodes UTF-16 little-endian, where each pair of bytes is one
            // character, so a 10-byte read gives 5 characters.
            unicodeUserType = unicodeencoding.GetString(bytes5);
        }
        num2 = gi.ᜀ(A_0, ref A_1);
        // The limits match the first clipboard field: either sentinel reads 4 bytes, and any value
        // above 400 throws.
        if (num2 > 0u)
        {
            if (num2 == uint.MaxValue || num2 == 4294967294u)
            {
                byte[] bytes6 = gi.ᜀ(A_0, 4, ref A_1);
                unicodeClipboardFormat = unicodeencoding.GetString(bytes6);
            }
            else if (num2 > 400u)
            {
                throw new InvalidDataException(BookmarkStart.b("", 15));
            }
        }
        num = gi.ᜃ(A_0, ref A_1);
        if (num > 0 && num <= 40)
        {
            byte[] bytes7 = gi.ᜀ(A_0, num, ref A_1);
            unicodeProgId = unicodeencoding.GetString(bytes7);
        }
    }

    internal override int WriteTo(byte[] A_0, int A_1)
    {
        throw new NotImplementedException(BookmarkStart.b("", 14));
    }

    /// <summary>
    /// Save writes the fields in the order ReadFrom parses them: header, user type, clipboard
    /// format, program id. Sixteen zero bytes follow in four 4-byte writes.
    /// </summary>
    internal void Save(CompoundFileStream A_0)
    {
        int num = 4;
        header.Save(A_0);
        // ASCIIEncoding writes any non-ASCII character as '?', including text that ReadFrom
        // decoded from code page 1251.
        WriteString(A_0, userType);
        WriteString(A_0, clipboardFormat);
        WriteString(A_0, progId);
        WriteZeros(A_0, num);
        WriteZeros(A_0, num);
        WriteZeros(A_0, num);
        WriteZeros(A_0, num);
    }

    private void WriteZeros(CompoundFileStream A_0, int A_1)
    {
        // A new array is zero-filled, so this writes A_1 zero bytes.
        byte[] buffer = new byte[A_1];
        A_0.Write(buffer, 0, A_1);
    }

    private void WriteString(CompoundFileStream A_0, string A_1)
    {
        byte[] array = new byte[4];
        ASCIIEncoding asciiencoding = new ASCIIEncoding();
        int num = 0;
        byte[] bytes = asciiencoding.GetBytes(A_1);
        // gi.ᜀ fills the 4-byte prefix from the byte count. So "AB" produces 4 prefix bytes and
        // then 2 text bytes, while an empty string produces only the prefix.
        gi.ᜀ(array, ref num, bytes.Length);
        A_0.Write(array, 0, array.Length);
        if (bytes.Length > 0)
        {
            A_0.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// The fixed 28-byte leading block holds the state flags, the format version and the 20-byte
    /// class id, read and saved in that order.
    /// </summary>
    private class OleHeader : gi
    {
        /// <summary>
        /// The size is 4 + 4 + 20.
        /// </summary>
        internal const int ExpectedHeaderSize = 28;
        internal const int ClassIdLength = 20;
        internal int StateFlags;
        internal int FormatVersion;
        internal byte[] classId;

        [System.Runtime.CompilerServices.SpecialName]
        internal override int HeaderSize()
        {
            return 28;
        }

        internal OleHeader()
        {
            // These defaults apply when the object is built from an OleObjectType rather than
            // parsed.
            StateFlags = -131071;
            FormatVersion = 2563;
            classId = new byte[20];
        }

        internal override void ReadFrom(byte[] A_0, int A_1)
        {
            StateFlags = gi.ᜃ(A_0, ref A_1);
            FormatVersion = gi.ᜃ(A_0, ref A_1);
            classId = gi.ᜀ(A_0, 20, ref A_1);
        }

        /// <summary>
        /// WriteTo writes the constructor's default constants rather than the current field values,
        /// and it replaces classId with a fixed 20-byte table before writing it.
        /// </summary>
        internal override int WriteTo(byte[] A_0, int A_1)
        {
            gi.ᜀ(A_0, ref A_1, -131071);
            gi.ᜀ(A_0, ref A_1, 2563);
            classId = new byte[]
            {
                255,255,255,255,
                101,202,1,184,252,
                161,208,17,133,173,
                68,69,83,84,0,0
            };
            gi.ᜀ(A_0, ref A_1, classId);
            return A_1;
        }

        internal void Save(CompoundFileStream A_0)
        {
            int num = 4;
            // BitConverter uses the machine's byte order, so these two ints come out little-endian
            // only on little-endian hosts.
            byte[] bytes = BitConverter.GetBytes(StateFlags);
            A_0.Write(bytes, 0, num);
            bytes = BitConverter.GetBytes(FormatVersion);
            A_0.Write(bytes, 0, num);
            // A null class id is written as 20 zero bytes, so the block stays 28 bytes long; a
            // non-null classId needs at least 20 bytes or Write throws.
            if (classId == null)
            {
                A_0.Write(new byte[20], 0, 20);
                return;
            }
            A_0.Write(classId, 0, 20);
        }
    }
}
