/*
 * Reads and writes an OLE object information block: a 28-byte header, then length-prefixed ASCII
 * strings for the class name, clipboard format and ProgID, then an optional Unicode section that
 * follows a marker value. One constructor reads a whole NamedStream and parses it, and the other
 * fills in defaults for a given OleObjectType. WriteTo writes the header and the three ASCII
 * strings followed by 16 zero bytes, so the Unicode fields that Parse reads are not written back.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Documents;
using Spire.CompoundFile.Doc;

internal class OleObjectInfo : BinaryHelper2
{
    private int _size;
    private ObjectHeader _header;
    private string _className;
    private string _clipboardFormat;
    private string _progId;
    private uint _unicodeMarker;
    private string _unicodeClassName;
    private string _unicodeClipboardFormat;
    private string _unicodeReserved;

    internal override int Size
    {
        get
        {
            // Before Parse has run, the size reports 93; after Parse it is the length of the
            // parsed array.
            if (_size == 0)
            {
                _size = 93;
            }
            return _size;
        }
    }

    internal string ClassName
    {
        get
        {
            return _className;
        }
    }

    internal string ProgId
    {
        get
        {
            return _progId;
        }
    }

    internal OleObjectInfo(NamedStream stream)
    {
        _className = string.Empty;
        _clipboardFormat = string.Empty;
        _progId = string.Empty;
        _unicodeMarker = 0x71b239f4;
        _unicodeClassName = string.Empty;
        _unicodeClipboardFormat = string.Empty;
        _unicodeReserved = string.Empty;
        // The stream is read into an array sized to its Length and parsed from offset 0.
        byte[] array = new byte[stream.Length];
        stream.Read(array, 0, array.Length);
        Parse(array, 0);
    }

    internal OleObjectInfo(OleObjectType type)
    {
        _className = string.Empty;
        _clipboardFormat = string.Empty;
        _progId = string.Empty;
        _unicodeMarker = 0x71b239f4;
        _unicodeClassName = string.Empty;
        _unicodeClipboardFormat = string.Empty;
        _unicodeReserved = string.Empty;
        int key = 10;
        _header = new ObjectHeader();
        // Only the listed types set names: WaveSound and AdobeAcrobatDocument set both class name
        // and ProgID, the large group sets the class name to the GetTypeName result followed by
        // the ClipboardData.Decode result, and any other type leaves both empty.
        switch (type)
        {
            case OleObjectType.WaveSound:
                _className = ClipboardData.Decode("", key);
                _progId = ClipboardData.Decode("", key);
                break;
            case OleObjectType.AdobeAcrobatDocument:
                _className = ClipboardData.Decode("", key);
                _progId = ClipboardData.Decode("", key);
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
            case OleObjectType.VisioDrawing_2013:
                _className = string.Concat(ClipboardFormatter.GetTypeName(type, true), ClipboardData.Decode("", key));
                break;
        }
    }

    internal override void Parse(byte[] data, int offset)
    {
        // The size is the whole array length, even when parsing starts at a non-zero offset.
        _size = data.Length;
        int length = 0;
        ASCIIEncoding ascii = new ASCIIEncoding();
        UnicodeEncoding unicode = new UnicodeEncoding();
        _header = new ObjectHeader();
        _header.Parse(data, offset);
        offset += _header.Size;
        // Each string is a 32-bit length followed by that many bytes; a length of 0 or less reads
        // no bytes and keeps the empty default.
        length = BinaryHelper2.ReadInt32(data, ref offset);
        if (length > 0)
        {
            byte[] classNameBytes = BinaryHelper2.ReadBytes(data, length, ref offset);
            _className = ascii.GetString(classNameBytes);
        }
        // The marker is always read, but it is checked only when a class name was present.
        uint marker = BinaryHelper2.ReadUInt32(data, ref offset);
        if (length > 0)
        {
            // 0xFFFFFFFF and 0xFFFFFFFE mean four bytes of format name follow; other values up to
            // 400 are accepted with nothing more read, and values above 400 throw
            // InvalidDataException.
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                byte[] formatBytes = BinaryHelper2.ReadBytes(data, 4, ref offset);
                _clipboardFormat = ascii.GetString(formatBytes);
            }
            else if (marker > 400u)
            {
                throw new InvalidDataException(ClipboardData.Decode("", 16));
            }
        }
        length = BinaryHelper2.ReadInt32(data, ref offset);
        // The ProgID is read only for lengths 1 to 40; a length outside that range reads no bytes
        // and leaves it empty.
        if (length > 0 && length <= 40)
        {
            byte[] progIdBytes = BinaryHelper2.ReadBytes(data, length, ref offset);
            _progId = ascii.GetString(progIdBytes);
        }
        _unicodeMarker = BinaryHelper2.ReadUInt32(data, ref offset);
        // The Unicode section is parsed only when the marker equals the value the constructors use
        // as the default; otherwise parsing stops and the Unicode fields keep their empty
        // defaults.
        if (_unicodeMarker != 0x71B239F4)
        {
            return;
        }
        length = BinaryHelper2.ReadInt32(data, ref offset);
        if (length > 0)
        {
            byte[] unicodeClassNameBytes = BinaryHelper2.ReadBytes(data, length, ref offset);
            _unicodeClassName = unicode.GetString(unicodeClassNameBytes);
        }
        marker = BinaryHelper2.ReadUInt32(data, ref offset);
        // Unlike the ASCII section, this test depends on the marker being non-zero, not on whether
        // a class name was read; a zero marker reads nothing more before the next length.
        if (marker > 0u)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                byte[] unicodeFormatBytes = BinaryHelper2.ReadBytes(data, 4, ref offset);
                // The four format bytes are decoded as UTF-16, so they give two characters.
                _unicodeClipboardFormat = unicode.GetString(unicodeFormatBytes);
            }
            else if (marker > 400u)
            {
                throw new InvalidDataException(ClipboardData.Decode("", 16));
            }
        }
        length = BinaryHelper2.ReadInt32(data, ref offset);
        if (length > 0 && length <= 40)
        {
            byte[] reservedBytes = BinaryHelper2.ReadBytes(data, length, ref offset);
            _unicodeReserved = unicode.GetString(reservedBytes);
        }
    }

    internal void WriteTo(CompoundFileStream stream)
    {
        int padding = 4;
        _header.WriteTo(stream);
        WriteString(stream, _className);
        WriteString(stream, _clipboardFormat);
        WriteString(stream, _progId);
        // Each call writes four zero bytes, 16 in all after the ProgID.
        WriteZeros(stream, padding);
        WriteZeros(stream, padding);
        WriteZeros(stream, padding);
        WriteZeros(stream, padding);
    }

    private void WriteZeros(CompoundFileStream stream, int count)
    {
        byte[] empty = new byte[count];
        stream.Write(empty, 0, count);
    }

    private void WriteString(CompoundFileStream stream, string text)
    {
        // ASCIIEncoding replaces characters outside ASCII with '?', so non-ASCII names do not come
        // back unchanged after a round trip.
        byte[] bytes = new byte[4];
        ASCIIEncoding ascii = new ASCIIEncoding();
        int offset = 0;
        byte[] value = ascii.GetBytes(text);
        BinaryHelper2.WriteInt32(bytes, ref offset, value.Length);
        stream.Write(bytes, 0, bytes.Length);
        // An empty string writes only its 4-byte zero length.
        if (value.Length > 0)
        {
            stream.Write(value, 0, value.Length);
        }
    }

    /// <summary>
    /// Header of 28 bytes: two 32-bit integers followed by 20 bytes, read by Parse and written by
    /// WriteTo in that same order.
    /// </summary>
    private class ObjectHeader : BinaryHelper2
    {
        private int _reserved;
        private int _version;
        private byte[] _reservedBytes;

        internal override int Size
        {
            get
            {
                return 28;
            }
        }

        internal ObjectHeader()
        {
            // The defaults equal the two integers that SerializeHeader writes.
            _reserved = -131071;
            _version = 2563;
            _reservedBytes = new byte[20];
        }

        internal override void Parse(byte[] data, int offset)
        {
            _reserved = BinaryHelper2.ReadInt32(data, ref offset);
            _version = BinaryHelper2.ReadInt32(data, ref offset);
            _reservedBytes = BinaryHelper2.ReadBytes(data, 20, ref offset);
        }

        internal override int SerializeHeader(byte[] data, int offset)
        {
            // SerializeHeader ignores the parsed integers and always writes these fixed values.
            BinaryHelper2.WriteInt32(data, ref offset, -131071);
            BinaryHelper2.WriteInt32(data, ref offset, 2563);
            // This replaces _reservedBytes, so a later WriteTo also writes this fixed table
            // instead of the parsed bytes.
            _reservedBytes = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
            BinaryHelper2.WriteBytes(data, ref offset, _reservedBytes);
            // The returned offset is 28 bytes past the starting offset.
            return offset;
        }

        internal void WriteTo(CompoundFileStream stream)
        {
            int size = 4;
            // BitConverter uses the machine's byte order, so these bytes are little-endian only on
            // little-endian hosts.
            byte[] bytes = BitConverter.GetBytes(_reserved);
            stream.Write(bytes, 0, size);
            bytes = BitConverter.GetBytes(_version);
            stream.Write(bytes, 0, size);
            // A missing reserved array is written as 20 zero bytes, so the header is always 28
            // bytes long.
            if (_reservedBytes == null)
            {
                byte[] empty = new byte[20];
                stream.Write(empty, 0, 20);
                return;
            }
            stream.Write(_reservedBytes, 0, 20);
        }
    }
}
