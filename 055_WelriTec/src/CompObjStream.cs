/*
 * Reads and writes the descriptive stream of an embedded OLE object: a 28-byte header, then
 * count-prefixed ANSI user type, clipboard format and prog id, optionally followed by a Unicode
 * set of the same fields. One constructor parses a whole sprὣ through ᜁ, and the other sets header
 * defaults and names from an OleObjectType. WriteTo emits only the header, the three ANSI strings
 * and sixteen zero bytes. ᜀ() reports a size that falls back to 93 when nothing was parsed.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;

internal class CompObjStream : bf
{
    /// <summary>
    /// Parsing sets size to the buffer length, but the OleObjectType constructor never sets it, so
    /// the first call there stores and returns DefaultSize.
    /// </summary>
    internal override int ᜀ()
    {
        if (this.size == 0)
        {
            this.size = 93;
        }
        return this.size;
    }

    internal string UserType
    {
        get
        {
            return this.userType;
        }
    }

    internal string ProgId
    {
        get
        {
            return this.progId;
        }
    }

    /// <summary>
    /// Reads A_0.Length bytes with a single Read call and parses them from offset 0.
    /// </summary>
    internal CompObjStream(sprὣ A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Read(array, 0, array.Length);
        this.ᜁ(array, 0);
    }

    /// <summary>
    /// The header takes the CompObjHeader constructor defaults. A type that matches no case returns
    /// at default, leaving userType and progId empty.
    /// </summary>
    internal CompObjStream(OleObjectType A_0)
    {
        int idx = 11;
        this.header = new CompObjStream.CompObjHeader();
        OleObjectType objectType = A_0;
        switch (objectType)
        {
            // WaveSound and AdobeAcrobatDocument get fixed user type and prog id literals and
            // return before the shared assignment below.
            case OleObjectType.WaveSound:
                this.userType = ColumnCollection.b("覌謨裒裯裨裸裭裯謣襰裘", idx);
                this.progId = ColumnCollection.b("カタカナ", idx);
                return;
            case OleObjectType.AdobeAcrobatDocument:
                this.userType = ColumnCollection.b("覌謨裒裯裨裸裭裯謣襰裘", idx);
                this.progId = ColumnCollection.b("カタカナ", idx);
                return;
            case OleObjectType.BitmapImage:
                // Every case from here through VisioDrawing_2013 breaks to the assignment after
                // the switch, which sets only userType, so progId stays empty for these types.
                break;
            case OleObjectType.MediaClip:
                break;
            case OleObjectType.Equation:
                break;
            case OleObjectType.GraphChart:
                break;
            case OleObjectType.Excel_97_2003_Worksheet:
                break;
            case OleObjectType.ExcelBinaryWorksheet:
                break;
            case OleObjectType.ExcelChart:
                break;
            case OleObjectType.ExcelMacroWorksheet:
                break;
            case OleObjectType.ExcelWorksheet:
                break;
            case OleObjectType.PowerPoint_97_2003_Presentation:
                break;
            case OleObjectType.PowerPoint_97_2003_Slide:
                break;
            case OleObjectType.PowerPointMacroPresentation:
                break;
            case OleObjectType.PowerPointMacroSlide:
                break;
            case OleObjectType.PowerPointPresentation:
                break;
            case OleObjectType.PowerPointSlide:
                break;
            case OleObjectType.Word_97_2003_Document:
                break;
            case OleObjectType.WordDocument:
                break;
            case OleObjectType.WordMacroDocument:
                break;
            case OleObjectType.MIDISequence:
                break;
            case OleObjectType.Package:
                break;
            case OleObjectType.VideoClip:
                break;
            case OleObjectType.VisioDrawing_2013:
                break;
            default:
                return;
        }
        this.userType = sprᦄ.ᜀ(A_0, true) + ColumnCollection.b("カタカナ", idx);
    }

    /// <summary>
    /// Fields are read in order: header, user type, marker, prog id, then the Unicode marker and an
    /// optional Unicode section. A_1 is passed by reference to every bf read.
    /// </summary>
    internal override void ᜁ(byte[] A_0, int A_1)
    {
        // Size is the whole buffer length, even when parsing starts at a nonzero A_1.
        this.size = A_0.Length;
        int num = 0;
        ASCIIEncoding asciiencoding = new ASCIIEncoding();
        UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
        this.header = new CompObjStream.CompObjHeader();
        this.header.ᜁ(A_0, A_1);
        // Skips the header's fixed 28 bytes so the field reads start after it.
        A_1 += this.header.ᜀ();
        num = bf.ᜃ(A_0, ref A_1);
        // A count of zero or less skips the string, leaving userType at its empty default.
        if (num > 0)
        {
            this.userType = asciiencoding.GetString(bf.ᜀ(A_0, num, ref A_1));
        }
        uint marker = bf.ᜀ(A_0, ref A_1);
        // The marker is checked only when a user type count was positive. 0xFFFFFFFF or 0xFFFFFFFE
        // reads four more bytes that replace userType, anything above MaxClipboardFormatLength
        // (400) throws InvalidDataException, and 1 to 400 reads nothing more.
        if (num > 0)
        {
            if (marker == uint.MaxValue || marker == 4294967294U)
            {
                this.userType = asciiencoding.GetString(bf.ᜀ(A_0, 4, ref A_1));
            }
            else if (marker > 400U)
            {
                throw new InvalidDataException(ColumnCollection.b("覌謨裒裯裨裸裨觯襮裗", 19));
            }
        }
        num = bf.ᜃ(A_0, ref A_1);
        // Only a count from 1 to MaxProgIdLength (40) reads the prog id; for example 41 skips the
        // string read and progId stays empty.
        if (num > 0 && num <= 40)
        {
            this.progId = asciiencoding.GetString(bf.ᜀ(A_0, num, ref A_1));
        }
        this.unicodeMarker = bf.ᜀ(A_0, ref A_1);
        // The value is stored whatever it is, but the Unicode section is parsed only when it
        // equals UnicodeMarkerValue.
        if (this.unicodeMarker != UnicodeMarkerValue)
        {
            return;
        }
        // The Unicode section mirrors the ANSI one with UTF-16 strings. Here the marker is checked
        // whenever it is nonzero, and the two special values fill unicodeClipboardFormat instead
        // of the user type.
        num = bf.ᜃ(A_0, ref A_1);
        if (num > 0)
        {
            this.unicodeUserType = unicodeEncoding.GetString(bf.ᜀ(A_0, num, ref A_1));
        }
        marker = bf.ᜀ(A_0, ref A_1);
        if (marker > 0U)
        {
            if (marker == uint.MaxValue || marker == 4294967294U)
            {
                this.unicodeClipboardFormat = unicodeEncoding.GetString(bf.ᜀ(A_0, 4, ref A_1));
            }
            else if (marker > 400U)
            {
                throw new InvalidDataException(ColumnCollection.b("覌謨裒裯裨裸裨觯襮裗", 19));
            }
        }
        num = bf.ᜃ(A_0, ref A_1);
        if (num > 0 && num <= 40)
        {
            this.unicodeProgId = unicodeEncoding.GetString(bf.ᜀ(A_0, num, ref A_1));
        }
    }

    /// <summary>
    /// Buffer output is not supported; serialization goes through WriteTo instead.
    /// </summary>
    internal override int ᜀ(byte[] A_0, int A_1)
    {
        throw new NotImplementedException(ColumnCollection.b("富銪詮訲観詠訳詮", 1));
    }

    /// <summary>
    /// No Unicode section is written. For example, userType "AB" with empty clipboardFormat and
    /// progId gives 28 + (4 + 2) + 4 + 4 + 16 = 58 bytes.
    /// </summary>
    internal void WriteTo(sprổ A_0)
    {
        int num = 4;
        this.header.WriteTo(A_0);
        this.WriteAnsiString(A_0, this.userType);
        this.WriteAnsiString(A_0, this.clipboardFormat);
        this.WriteAnsiString(A_0, this.progId);
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
    }

    private void WriteZeros(sprổ A_0, int A_1)
    {
        byte[] array = new byte[A_1];
        A_0.Write(array, 0, A_1);
    }

    private void WriteAnsiString(sprổ A_0, string A_1)
    {
        byte[] array = new byte[4];
        ASCIIEncoding asciiencoding = new ASCIIEncoding();
        int num = 0;
        // ASCIIEncoding yields one byte per character, so the count prefix equals the string
        // length.
        byte[] bytes = asciiencoding.GetBytes(A_1);
        bf.ᜀ(array, ref num, bytes.Length);
        A_0.Write(array, 0, array.Length);
        // An empty string writes only its four-byte zero-length prefix.
        if (bytes.Length > 0)
        {
            A_0.Write(bytes, 0, bytes.Length);
        }
    }

    private const int DefaultSize = 93;

    private const int MaxClipboardFormatLength = 400;

    private const int MaxProgIdLength = 40;

    /// <summary>
    /// Parsing compares the stored marker to this value, and it is also the default of
    /// unicodeMarker.
    /// </summary>
    private const uint UnicodeMarkerValue = 1907505652U;

    private int size;

    private CompObjStream.CompObjHeader header;

    private string userType = string.Empty;

    private string clipboardFormat = string.Empty;

    private string progId = string.Empty;

    private uint unicodeMarker = 1907505652U;

    private string unicodeUserType = string.Empty;

    private string unicodeClipboardFormat = string.Empty;

    private string unicodeProgId = string.Empty;

    /// <summary>
    /// Holds two 4-byte integers and a 20-byte block, 28 bytes in all, matching HeaderSize.
    /// </summary>
    private class CompObjHeader : bf
    {
        internal override int ᜀ()
        {
            return 28;
        }

        internal CompObjHeader()
        {
            this.reserved = -131071;
            this.version = 2563;
            this.reservedBlock = new byte[20];
        }

        internal override void ᜁ(byte[] A_0, int A_1)
        {
            this.reserved = bf.ᜃ(A_0, ref A_1);
            this.version = bf.ᜃ(A_0, ref A_1);
            this.reservedBlock = bf.ᜀ(A_0, 20, ref A_1);
        }

        /// <summary>
        /// Writes fixed constants rather than the current fields and replaces reservedBlock with a
        /// fixed 20-byte table, returning A_1 as the writes left it.
        /// </summary>
        internal override int ᜀ(byte[] A_0, int A_1)
        {
            bf.ᜀ(A_0, ref A_1, -131071);
            bf.ᜀ(A_0, ref A_1, 2563);
            this.reservedBlock = new byte[]
            {
                byte.MaxValue,
                byte.MaxValue,
                byte.MaxValue,
                byte.MaxValue,
                101,
                202,
                1,
                184,
                252,
                161,
                208,
                17,
                133,
                173,
                68,
                69,
                83,
                84,
                0,
                0
            };
            bf.ᜀ(A_0, ref A_1, this.reservedBlock);
            return A_1;
        }

        internal void WriteTo(sprổ A_0)
        {
            int num = 4;
            // BitConverter gives four bytes in the machine's byte order.
            byte[] bytes = BitConverter.GetBytes(this.reserved);
            A_0.Write(bytes, 0, num);
            bytes = BitConverter.GetBytes(this.version);
            A_0.Write(bytes, 0, num);
            if (this.reservedBlock != null)
            {
                A_0.Write(this.reservedBlock, 0, 20);
                return;
            }
            // A null reservedBlock is written as 20 zero bytes, so the header always takes 28
            // bytes.
            A_0.Write(new byte[20], 0, 20);
        }

        internal const int HeaderSize = 28;

        internal const int ReservedBlockSize = 20;

        internal int reserved;

        internal int version;

        internal byte[] reservedBlock;
    }
}
