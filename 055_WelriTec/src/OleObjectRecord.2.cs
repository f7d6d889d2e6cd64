/*
 * Reads and writes the descriptor of an embedded object: a class-id header followed by
 * length-prefixed ANSI strings and, when a marker value matches, a second block of Unicode
 * strings. The stream constructor copies the whole InputStream into a byte array and hands it to
 * Parse. The OleObjectType constructor builds a fresh record and sets at most the sub class name.
 * WriteTo is the output path, since ToByteData only throws; it emits the header, three ANSI
 * strings and sixteen zero bytes, and writes none of the Unicode fields.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;
using WelriTec.Documents;

/// <summary>
/// Represents the descriptor record of an embedded object.
/// </summary>
internal partial class OleObjectRecord : DataStructure
{
    #region Fields
    /// <summary>
    /// Size of the record in bytes.
    /// </summary>
    int _Size;
    /// <summary>
    /// Header of the record.
    /// </summary>
    ClassIdHeader _Header;
    /// <summary>
    /// ANSI class name of embedded object.
    /// </summary>
    string _ObjectSubClassName;
    /// <summary>
    /// ANSI clipboard format of embedded object.
    /// </summary>
    string _ObjectClassName;
    /// <summary>
    /// Only Parse sets this value. GetFileName returns it, and it stays an empty string when the
    /// prog id length is out of range.
    /// </summary>
    string _ObjectProgID;
    /// <summary>
    /// Parse stores the value read after the ANSI block here and goes on to the Unicode fields only
    /// when it equals UnicodeMarker.
    /// </summary>
    uint _UnicodeMarker;
    /// <summary>
    /// These three Unicode fields are filled only by Parse and are never emitted by WriteTo.
    /// </summary>
    string _UnicodeClassName;
    string _UnicodeClipboardData;
    string _UnicodeProgID;
    #endregion

    #region Properties
    #region StructureSize
    /// <summary>
    /// Returns the byte count of the parsed buffer, or 93 if nothing was parsed. The first call on
    /// an unparsed record stores 93 in _Size, so later calls return the same value.
    /// </summary>
    internal override int StructureSize
    {
        get
        {
            if (_Size == 0)
            {
                _Size = 93;
            }
            return _Size;
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Returns the first ANSI string after the header. Parse replaces it with four bytes when the
    /// following clipboard format is 0xFFFFFFFF or 0xFFFFFFFE.
    /// </summary>
    internal string GetClassName()
    {
        return _ObjectSubClassName;
    }

    internal string GetFileName()
    {
        return _ObjectProgID;
    }

    /// <summary>
    /// Strings start empty so that fields Parse skips are never null. The buffer is sized by
    /// stream.Length and parsed from offset 0, so the stream is expected to hold exactly one
    /// record.
    /// </summary>
    internal OleObjectRecord(InputStream stream)
    {
        this._ObjectSubClassName = string.Empty;
        this._ObjectClassName = string.Empty;
        this._ObjectProgID = string.Empty;
        this._UnicodeMarker = UnicodeMarker;
        this._UnicodeClassName = string.Empty;
        this._UnicodeClipboardData = string.Empty;
        this._UnicodeProgID = string.Empty;

        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        this.Parse(data, 0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OleObjectRecord"/> class.
    /// </summary>
    /// <param name="oleType"></param>
    internal OleObjectRecord(OleObjectType oleType)
    {
        this._ObjectSubClassName = string.Empty;
        this._ObjectClassName = string.Empty;
        this._ObjectProgID = string.Empty;
        this._UnicodeMarker = UnicodeMarker;
        this._UnicodeClassName = string.Empty;
        this._UnicodeClipboardData = string.Empty;
        this._UnicodeProgID = string.Empty;

        Int32 VISTA_METAFILE_FORMAT = 15;
        // A new header keeps the default reserved and version values and a zeroed class id, and
        // WriteHeader writes these as they are.
        this._Header = new ClassIdHeader();

        // WaveSound and AdobeAcrobatDocument keep empty strings. The listed Office, media and
        // package types get a sub class name, and any type not listed also keeps empty strings.
        switch (oleType)
        {
            case OleObjectType.WaveSound:
                this._ObjectSubClassName = string.Empty;
                this._ObjectProgID = string.Empty;
                break;

            case OleObjectType.AdobeAcrobatDocument:
                this._ObjectSubClassName = string.Empty;
                this._ObjectProgID = string.Empty;
                break;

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
                // Joins the prog id name from ObjectProgIdName, called with true, to the string
                // that BookmarkCollection.b returns for key 15.
                this._ObjectSubClassName = ObjectType.ObjectProgIdName(oleType, true) + BookmarkCollection.b("㈀ぃ丅", VISTA_METAFILE_FORMAT);
                break;
        }
    }

    #region Methods
    #region Protected
    /// <summary>
    /// Parse specified data into field values.
    /// </summary>
    /// <param name="data">Data values.</param>
    /// <param name="offset">The nearest byte position.</param>
    internal override void Parse(byte[] data, int offset)
    {
        // This key is passed to BookmarkCollection.b to build the exception messages below.
        int stringKey = 13;
        int length = 0;
        uint format = 0;
        ASCIIEncoding asc = new ASCIIEncoding();
        UnicodeEncoding uc = new UnicodeEncoding();

        // The record size is the full buffer length, so StructureSize reflects the input even when
        // parsing stops at the Unicode marker.
        this._Size = data.Length;
        this._Header = new ClassIdHeader();
        // The header occupies the first bytes, and offset advances by its Length so the string
        // block starts right after it.
        this._Header.Parse(data, offset);
        offset += this._Header.Length;

        ///ANSI class name
        length = DataStructure.ReadInt32(data, ref offset);
        // A string is read only when its 32-bit length prefix is positive and at most
        // MaxStringLength; otherwise no bytes follow the prefix. Example: a prefix of 5 reads five
        // ASCII bytes and leaves offset 9 bytes past the start of the prefix.
        if (length > 0 && length <= MaxStringLength)
        {
            this._ObjectSubClassName = asc.GetString(DataStructure.ReadBytes(data, length, ref offset));
        }

        ///ANSI clipboard format
        format = DataStructure.ReadUInt32(data, ref offset);
        if (length > 0)
        {
            // With a positive preceding length, format 0xFFFFFFFF or 0xFFFFFFFE reads four more
            // bytes, which replace the class name. Any other format above 400 throws
            // InvalidDataException, and values up to 400 consume nothing more.
            if (format == 0xFFFFFFFF || format == 0xFFFFFFFE)
            {
                this._ObjectSubClassName = asc.GetString(DataStructure.ReadBytes(data, 4, ref offset));
            }
            else if (format > 400)
            {
                throw new InvalidDataException(BookmarkCollection.b("", stringKey));
            }
        }

        // The ANSI prog id follows the same length rule.
        length = DataStructure.ReadInt32(data, ref offset);
        if (length > 0 && length <= MaxStringLength)
        {
            this._ObjectProgID = asc.GetString(DataStructure.ReadBytes(data, length, ref offset));
        }

        ///if no unicode data
        this._UnicodeMarker = DataStructure.ReadUInt32(data, ref offset);
        // When the marker differs, parsing ends here and the Unicode fields keep their empty
        // defaults.
        if (this._UnicodeMarker != UnicodeMarker)
        {
            return;
        }

        ///Unicode class name
        length = DataStructure.ReadInt32(data, ref offset);
        if (length > 0 && length <= MaxStringLength)
        {
            // UnicodeEncoding decodes little-endian UTF-16, so the length counts bytes, two per
            // character.
            this._UnicodeClassName = uc.GetString(DataStructure.ReadBytes(data, length, ref offset));
        }

        ///Unicode clipboard format
        format = DataStructure.ReadUInt32(data, ref offset);
        // This check tests the format value itself, so format 0 consumes nothing. 0xFFFFFFFF or
        // 0xFFFFFFFE decodes the next four bytes as two UTF-16 characters, and other values above
        // 400 throw.
        if (format > 0)
        {
            if (format == 0xFFFFFFFF || format == 0xFFFFFFFE)
            {
                this._UnicodeClipboardData = uc.GetString(DataStructure.ReadBytes(data, 4, ref offset));
            }
            else if (format > 400)
            {
                throw new InvalidDataException(BookmarkCollection.b("", stringKey));
            }
        }

        // The Unicode prog id follows the same length rule.
        length = DataStructure.ReadInt32(data, ref offset);
        if (length > 0 && length <= MaxStringLength)
        {
            this._UnicodeProgID = uc.GetString(DataStructure.ReadBytes(data, length, ref offset));
        }
    }

    /// <summary>
    /// Returns data from this structure. 
    /// </summary>
    /// <param name="data">An array of bytes to write values.</param>
    /// <param name="offset">The nearest byte position.</param>
    /// <returns>The nearest byte position.</returns>
    internal override int ToByteData(byte[] data, int offset)
    {
        // Always throws NotSupportedException; WriteTo writes this record to an OutputStream
        // instead.
        throw new NotSupportedException(BookmarkCollection.b("", 6));
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Writes the 28-byte header, then each ANSI string with a 4-byte length prefix, then four zero
    /// ints. Example: a 3-character sub class name and two empty strings give 28 + 7 + 4 + 4 + 16 =
    /// 59 bytes.
    /// </summary>
    internal void WriteTo(OutputStream stream)
    {
        const int sizeOfInt = 4;
        this._Header.WriteHeader(stream);

        this.WriteString(stream, this._ObjectSubClassName);
        this.WriteString(stream, this._ObjectClassName);
        this.WriteString(stream, this._ObjectProgID);

        // Sixteen zero bytes end the record, and no Unicode fields are written.
        this.WriteZeroBytes(stream, sizeOfInt);
        this.WriteZeroBytes(stream, sizeOfInt);
        this.WriteZeroBytes(stream, sizeOfInt);
        this.WriteZeroBytes(stream, sizeOfInt);
    }

    /// <summary>
    /// A new C# byte array is zero-initialized, so writing it unchanged emits count zero bytes.
    /// </summary>
    private void WriteZeroBytes(OutputStream stream, int count)
    {
        byte[] buffer = new byte[count];
        stream.Write(buffer, 0, count);
    }

    /// <summary>
    /// Encodes the string as ASCII, where characters above 127 become '?', so the byte count equals
    /// the character count. That count is written as a 4-byte prefix through
    /// DataStructure.WriteInt32, and an empty string writes only the prefix.
    /// </summary>
    private void WriteString(OutputStream stream, string inputString)
    {
        byte[] resultString = null;
        const int sizeOfInt = 4;
        byte[] buffer = new byte[sizeOfInt];
        ASCIIEncoding asc = new ASCIIEncoding();
        int i = 0;

        resultString = asc.GetBytes(inputString);
        DataStructure.WriteInt32(buffer, ref i, resultString.Length);
        stream.Write(buffer, 0, buffer.Length);

        if (resultString.Length > 0)
        {
            stream.Write(resultString, 0, resultString.Length);
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Header of the record that holds the class identifier.
    /// </summary>
    private class ClassIdHeader : DataStructure
    {
        /// <summary>
        /// The class id takes 20 bytes; with the two 4-byte ints the header is 28 bytes, matching
        /// StructureSize.
        /// </summary>
        const int ClassIdSize = 20;

        int _Reserved;
        int _Version;
        byte[] _ClassId;

        internal override int StructureSize
        {
            get { return 28; }
        }

        internal ClassIdHeader()
        {
            _Reserved = -131071;
            _Version = 2563;
            _ClassId = new byte[ClassIdSize];
        }

        internal override void Parse(byte[] data, int offset)
        {
            _Reserved = DataStructure.ReadInt32(data, ref offset);
            _Version = DataStructure.ReadInt32(data, ref offset);
            _ClassId = DataStructure.ReadBytes(data, ClassIdSize, ref offset);
        }

        /// <summary>
        /// Writes the fixed reserved and version values rather than the stored ones and replaces
        /// _ClassId with a built-in 20-byte table. It returns the offset after the last byte, not a
        /// size.
        /// </summary>
        internal override int ToByteData(byte[] data, int offset)
        {
            DataStructure.WriteInt32(data, ref offset, -131071);
            DataStructure.WriteInt32(data, ref offset, 2563);
            _ClassId = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
            DataStructure.WriteBytes(data, ref offset, _ClassId);
            return offset;
        }

        /// <summary>
        /// BitConverter writes the stored reserved and version values in the machine's byte order.
        /// Next come the 20 class id bytes, or 20 zero bytes when _ClassId is null.
        /// </summary>
        internal void WriteHeader(OutputStream stream)
        {
            const int sizeOfInt = 4;
            byte[] buffer = BitConverter.GetBytes(_Reserved);
            stream.Write(buffer, 0, sizeOfInt);
            buffer = BitConverter.GetBytes(_Version);
            stream.Write(buffer, 0, sizeOfInt);

            if (_ClassId == null)
            {
                stream.Write(new byte[ClassIdSize], 0, ClassIdSize);
                return;
            }
            stream.Write(_ClassId, 0, ClassIdSize);
        }
    }
}
