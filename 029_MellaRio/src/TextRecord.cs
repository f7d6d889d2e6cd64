/*
 * Reads a binary descriptor into a 28-byte header followed by length-prefixed string fields, and
 * writes a header, three strings and zero padding back out. The stream constructor loads the whole
 * stream into one buffer and hands it to ProcessBlock. Parse reads ASCII strings first, then
 * checks a UInt32 marker and reads UTF-16 strings only if the marker matches. Header2 holds the
 * version, flags and class id that both directions share.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;


#region rec implementations
/// <summary>
/// Reads and writes an OLE object descriptor stream.
/// </summary>
internal partial class TextRecord : BinaryCodec2
{
    /// <summary>
    /// Falls back to 93 until Parse sets dataLength from an input buffer.
    /// </summary>
    internal override int RecordLength
    {
        get
        {
            if (dataLength == 0)
            {
                dataLength = 93;
            }
            return dataLength;
        }
    }

    internal string GetTitle()
    {
        return title;
    }

    internal string GetLabel()
    {
        return subject;
    }

    /// <summary>
    /// Every string field starts empty, so any section Parse skips stays an empty string rather
    /// than null.
    /// </summary>
    internal TextRecord(StorageStream stream)
    {
        title = string.Empty;
        author = string.Empty;
        subject = string.Empty;
        marker = 1907505652u;
        company = string.Empty;
        manager = string.Empty;
        keywords = string.Empty;
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        ProcessBlock(data, 0);
    }

    /// <summary>
    /// Creates the header here because WriteRecord reads headerInfo without a null check.
    /// </summary>
    internal TextRecord()
    {
        title = string.Empty;
        author = string.Empty;
        subject = string.Empty;
        marker = 1907505652u;
        company = string.Empty;
        manager = string.Empty;
        keywords = string.Empty;
        headerInfo = new Header2();
        title = RecordTableEnumerator.b("", 1);
    }

    internal override void Parse(byte[] data, int offset)
    {
        // This records the whole buffer's length, not the bytes consumed, so RecordLength reports
        // the input size even when parsing stops early.
        dataLength = data.Length;
        int length = 0;
        ASCIIEncoding ascii = new ASCIIEncoding();
        UnicodeEncoding unicode = new UnicodeEncoding();
        headerInfo = new Header2();
        // The header is two Int32 values and a 20-byte class id, so the offset advances by 28.
        headerInfo.ProcessBlock(data, offset);
        offset += headerInfo.RecordLength;

        // Each string is an Int32 byte count followed by that many bytes. A count of zero or less
        // reads nothing and leaves the field unchanged.
        length = ReadInt32(data, ref offset);
        if (length > 0)
        {
            title = ascii.GetString(ReadBytes(data, length, ref offset));
        }

        // When a title was read, 0xFFFFFFFF or 0xFFFFFFFE means a 4-byte value follows and
        // replaces the title. Any other value above 400 throws InvalidDataException.
        uint formatMarker = ReadUInt32(data, ref offset);
        if (length > 0)
        {
            if (formatMarker == uint.MaxValue || formatMarker == 4294967294u)
            {
                title = ascii.GetString(ReadBytes(data, 4, ref offset));
            }
            else if (formatMarker > 400u)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 12));
            }
        }

        length = ReadInt32(data, ref offset);
        if (length > 0 && length <= 40)
        {
            subject = ascii.GetString(ReadBytes(data, length, ref offset));
        }

        // Unless this equals the value the constructors assign, parsing stops here and company,
        // manager and keywords keep their current values.
        marker = ReadUInt32(data, ref offset);
        if (marker != 1907505652u)
        {
            return;
        }

        length = ReadInt32(data, ref offset);
        if (length > 0)
        {
            // UnicodeEncoding is UTF-16 little-endian, so the count is in bytes. For example, 10
            // bytes decode to 5 characters.
            company = unicode.GetString(ReadBytes(data, length, ref offset));
        }

        // Uses the same marker rule as above, but it is gated on a nonzero marker. A 4-byte value
        // gives a two-character manager.
        formatMarker = ReadUInt32(data, ref offset);
        if (formatMarker != 0u)
        {
            if (formatMarker == uint.MaxValue || formatMarker == 4294967294u)
            {
                manager = unicode.GetString(ReadBytes(data, 4, ref offset));
            }
            else if (formatMarker > 400u)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 12));
            }
        }

        length = ReadInt32(data, ref offset);
        // Keywords are read only for counts from 1 to 40 bytes, which is at most 20 UTF-16
        // characters.
        if (length > 0 && length <= 40)
        {
            keywords = unicode.GetString(ReadBytes(data, length, ref offset));
        }
    }

    /// <summary>
    /// The output is the header, then title, author and subject as ASCII strings, then 16 zero
    /// bytes. Company, manager and keywords are not written.
    /// </summary>
    internal void WriteRecord(CompoundFileStream stream)
    {
        headerInfo.WriteDataToStream(stream);

        WriteString(stream, title);

        WriteString(stream, author);

        WriteString(stream, subject);
        WriteZeros(stream, 4);
        WriteZeros(stream, 4);
        WriteZeros(stream, 4);
        WriteZeros(stream, 4);
    }

    private void WriteZeros(CompoundFileStream stream, int count)
    {
        byte[] byteBuffer = new byte[count];
        stream.Write(byteBuffer, 0, count);
    }

    /// <summary>
    /// The prefix is the ASCII byte count. For example, "Sheet" writes 5 and then five bytes, and
    /// an empty string writes only a zero prefix.
    /// </summary>
    private void WriteString(CompoundFileStream stream, string value)
    {
        byte[] nameLengthByte = new byte[4];
        ASCIIEncoding converter = new ASCIIEncoding();

        int index = 0;
        byte[] nameBytes = converter.GetBytes(value);
        WriteInt32(nameLengthByte, ref index, nameBytes.Length);
        stream.Write(nameLengthByte, 0, nameLengthByte.Length);

        if (nameBytes.Length > 0)
        {
            stream.Write(nameBytes, 0, nameBytes.Length);
        }
    }

    private partial class Header2 : BinaryCodec2
    {
        internal override int RecordLength
        {
            get
            {
                return 28;
            }
        }

        internal Header2()
        {
            // WriteDataToStream emits these defaults. The class id starts as 20 zero bytes.
            version = -131071;
            flags = 2563;
            classId = new byte[20];
        }

        internal override void ProcessBlock(byte[] data, int offset)
        {
            version = ReadInt32(data, ref offset);
            flags = ReadInt32(data, ref offset);
            classId = ReadBytes(data, 20, ref offset);
        }

        /// <summary>
        /// Writes fixed constants rather than the version and flags fields, and replaces classId
        /// with a fixed table. The returned offset is 28 bytes past the start.
        /// </summary>
        internal override int Serialize(byte[] data, int offset)
        {
            WriteInt32(data, ref offset, -131071);
            WriteInt32(data, ref offset, 2563);
            classId = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
            WriteBytes(data, ref offset, classId);
            return offset;
        }

        internal void WriteDataToStream(CompoundFileStream stream)
        {
            // BitConverter uses the machine's byte order. A null class id is written as 20 zero
            // bytes, and a non-null one must hold at least 20 bytes.
            byte[] bytes = BitConverter.GetBytes(version);
            stream.Write(bytes, 0, 4);

            bytes = BitConverter.GetBytes(flags);
            stream.Write(bytes, 0, 4);
            if (classId == null)
            {
                stream.Write(new byte[20], 0, 20);
            }
            else
            {
                stream.Write(classId, 0, 20);
            }
        }
    }
}
#endregion
