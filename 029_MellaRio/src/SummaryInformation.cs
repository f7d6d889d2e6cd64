/*
 * Reads and writes a summary-information record: a 28-byte preamble, then length-prefixed ASCII
 * title, format and subject fields and, when a marker value follows, a matching set of UTF-16
 * fields. The stream constructor loads the whole stream into one byte array and hands it to the
 * base ReadHeader. ReadSections parses the preamble through the nested PropertySetPreamble and
 * then the string fields, in order, threading one offset through the base readers. Write emits the
 * preamble, the three ASCII strings and sixteen zero bytes.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SummaryInformation : BinaryRecord
{
    #region fields

    /// <summary>
    /// Value that must follow the ASCII subject for ReadSections to go on and parse the UTF-16
    /// fields; any other value ends parsing.
    /// </summary>
    private const uint UnicodeMarker = 1907505652u;

    /// <summary>
    /// Stays zero until ReadSections records the input length, and Size falls back to 93 while it
    /// is zero.
    /// </summary>
    private int _size;
    private PropertySetPreamble _preamble;
    private string _title = string.Empty;
    private string _format = string.Empty;
    private string _subject = string.Empty;
    private uint _unicodeMarker = UnicodeMarker;
    private string _unicodeTitle = string.Empty;
    private string _unicodeFormat = string.Empty;
    private string _unicodeSubject = string.Empty;

    #endregion

    #region Constructor

    internal SummaryInformation(EntryStreamBase stream)
    {
        // The buffer is sized to the full stream length, so the whole record is parsed from one
        // array starting at offset 0.
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        ReadHeader(data, 0);
    }

    internal SummaryInformation()
    {
        int titleKey = 11;
        _preamble = new PropertySetPreamble();
        _title = RecordTableEnumerator.b("", titleKey);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the parsed data length, or 93 when nothing has been read or the input was empty: a
    /// new SummaryInformation() gives 93, and one read from 120 bytes gives 120.
    /// </summary>
    internal override int Size
    {
        get
        {
            if (_size == 0)
            {
                _size = 93;
            }
            return _size;
        }
    }

    #endregion

    #region Methods

    internal string GetTitle()
    {
        return _title;
    }

    internal string GetSubject()
    {
        return _subject;
    }

    /// <summary>
    /// Fields are parsed strictly in sequence, and offset is passed by ref to the base readers, so
    /// each read starts where the previous one ended and any skipped read shifts every later field.
    /// </summary>
    internal override void ReadSections(byte[] data, int offset)
    {
        int messageKey = 16;
        _size = data.Length;
        int length = 0;
        ASCIIEncoding ascii = new ASCIIEncoding();
        UnicodeEncoding unicode = new UnicodeEncoding();
        _preamble = new PropertySetPreamble();
        _preamble.ReadHeader(data, offset);
        // Moves past the 28 bytes the preamble occupies.
        offset += _preamble.Size;

        length = ReadInt32(data, ref offset);
        // A declared length larger than the remaining bytes is rejected, while a zero or negative
        // length reads nothing and leaves the title empty.
        if (length > data.Length - offset)
        {
            throw new InvalidDataException(RecordTableEnumerator.b("", messageKey));
        }
        if (length > 0)
        {
            _title = ascii.GetString(ReadBytes(data, length, ref offset));
        }
        uint marker = ReadUInt32(data, ref offset);
        if (length > 0)
        {
            // An all-ones or all-ones-minus-one marker is followed by a 4-byte format value; other
            // markers up to 400 read nothing, and larger ones are rejected. This check runs only
            // when the title length was positive.
            if (marker == uint.MaxValue || marker == 4294967294u)
            {
                _format = ascii.GetString(ReadBytes(data, 4, ref offset));
            }
            else if (marker > 400u)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", messageKey));
            }
        }
        length = ReadInt32(data, ref offset);
        // Only lengths from 1 to 40 are read; outside that range no subject bytes are consumed, so
        // the next four bytes are taken as the marker.
        if (length > 0 && length <= 40)
        {
            _subject = ascii.GetString(ReadBytes(data, length, ref offset));
        }

        _unicodeMarker = ReadUInt32(data, ref offset);
        // Without the marker, the UTF-16 fields keep their current values and parsing stops here.
        if (_unicodeMarker != UnicodeMarker)
        {
            return;
        }

        length = ReadInt32(data, ref offset);
        if (length > data.Length - offset)
        {
            throw new InvalidDataException(RecordTableEnumerator.b("", messageKey));
        }
        if (length > 0)
        {
            // UnicodeEncoding decodes UTF-16 little-endian and length counts bytes, so a length of
            // 10 yields five characters.
            _unicodeTitle = unicode.GetString(ReadBytes(data, length, ref offset));
        }
        marker = ReadUInt32(data, ref offset);
        // A zero marker reads nothing; otherwise the same marker rules as for the ASCII format
        // apply.
        if (marker > 0u)
        {
            if (marker == uint.MaxValue || marker == 4294967294u)
            {
                _unicodeFormat = unicode.GetString(ReadBytes(data, 4, ref offset));
            }
            else if (marker > 400u)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", messageKey));
            }
        }
        length = ReadInt32(data, ref offset);
        if (length > 0 && length <= 40)
        {
            _unicodeSubject = unicode.GetString(ReadBytes(data, length, ref offset));
        }
    }

    /// <summary>
    /// Each string is written as a 4-byte length plus ASCII bytes; with all strings empty the
    /// output is 28 + 3 × 4 + 16 = 56 bytes. _preamble must already be set, by the parameterless
    /// constructor or by ReadSections.
    /// </summary>
    internal void Write(OutputStream stream)
    {
        int reservedSize = 4;
        _preamble.Write(stream);
        WriteString(stream, _title);
        WriteString(stream, _format);
        WriteString(stream, _subject);
        WriteZeros(stream, reservedSize);
        WriteZeros(stream, reservedSize);
        WriteZeros(stream, reservedSize);
        WriteZeros(stream, reservedSize);
    }

    private void WriteZeros(OutputStream stream, int count)
    {
        byte[] zeros = new byte[count];
        stream.Write(zeros, 0, count);
    }

    /// <summary>
    /// ASCIIEncoding gives one byte per character, so "Sales" writes a length of 5 followed by 5
    /// bytes, 9 in all; an empty string writes only the length field.
    /// </summary>
    private void WriteString(OutputStream stream, string value)
    {
        byte[] lengthBytes = new byte[4];
        ASCIIEncoding ascii = new ASCIIEncoding();
        int offset = 0;
        byte[] bytes = ascii.GetBytes(value);
        WriteInt32(lengthBytes, ref offset, bytes.Length);
        stream.Write(lengthBytes, 0, lengthBytes.Length);
        if (bytes.Length > 0)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    #endregion

    /// <summary>
    /// Fixed 28-byte preamble of two 32-bit integers and 20 bytes, which is what Size reports and
    /// ReadHeader consumes.
    /// </summary>
    private class PropertySetPreamble : BinaryRecord
    {
        #region fields

        private int _reserved1;
        private int _version;
        private byte[] _reserved2;

        #endregion

        #region Constructor

        internal PropertySetPreamble()
        {
            _reserved1 = -131071;
            _version = 2563;
            _reserved2 = new byte[20];
        }

        #endregion

        #region Properties

        internal override int Size
        {
            get
            {
                return 28;
            }
        }

        #endregion

        #region Methods

        internal override void ReadHeader(byte[] data, int offset)
        {
            _reserved1 = ReadInt32(data, ref offset);
            _version = ReadInt32(data, ref offset);
            _reserved2 = ReadBytes(data, 20, ref offset);
        }

        internal override int Serialize(byte[] data, int offset)
        {
            // Writes fixed constants instead of the values read by ReadHeader, and replaces
            // _reserved2 with a fixed 20-byte sequence, so a later Write emits that sequence.
            WriteInt32(data, ref offset, -131071);
            WriteInt32(data, ref offset, 2563);
            _reserved2 = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
            WriteBytes(data, ref offset, _reserved2);
            return offset;
        }

        internal void Write(OutputStream stream)
        {
            // BitConverter produces bytes in the host's byte order.
            byte[] bytes = BitConverter.GetBytes(_reserved1);
            stream.Write(bytes, 0, 4);
            bytes = BitConverter.GetBytes(_version);
            stream.Write(bytes, 0, 4);
            // A null _reserved2 is written as 20 zero bytes, which keeps the preamble at 28 bytes.
            if (_reserved2 == null)
            {
                stream.Write(new byte[20], 0, 20);
                return;
            }
            stream.Write(_reserved2, 0, 20);
        }

        #endregion
    }
}
