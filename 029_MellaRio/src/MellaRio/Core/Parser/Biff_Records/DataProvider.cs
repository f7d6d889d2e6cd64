// Class held by no folder: written from its callers (the BIFF record classes read and write their fields through it),
// with the members they call. A growable little-endian byte buffer addressed by offset.
using System;
using System.Drawing;
using System.Text;

namespace MellaRio.Core.Parser.Biff_Records
{
    internal partial class DataProvider : IDisposable
    {
        private byte[] m_buffer;

        public DataProvider() : this(new byte[0]) { }

        public DataProvider(byte[] data)
        {
            m_buffer = data ?? new byte[0];
        }

        public int Capacity => m_buffer.Length;

        public long Length => m_buffer.Length;

        public void EnsureCapacity(int size)
        {
            if (size > m_buffer.Length)
            {
                Array.Resize(ref m_buffer, Math.Max(size, m_buffer.Length * 2));
            }
        }

        public void Dispose()
        {
            m_buffer = new byte[0];
        }

        public void MoveMemory(int destination, int source, int length)
        {
            EnsureCapacity(Math.Max(destination, source) + length);
            Buffer.BlockCopy(m_buffer, source, m_buffer, destination, length);
        }

        public byte ReadByte(int offset) => m_buffer[offset];

        public bool ReadBit(int offset, int bit) => (m_buffer[offset] & (1 << bit)) != 0;

        public short ReadInt16(int offset) => BitConverter.ToInt16(m_buffer, offset);

        public ushort ReadUInt16(int offset) => BitConverter.ToUInt16(m_buffer, offset);

        public int ReadInt32(int offset) => BitConverter.ToInt32(m_buffer, offset);

        public uint ReadUInt32(int offset) => BitConverter.ToUInt32(m_buffer, offset);

        public long ReadInt64(int offset) => BitConverter.ToInt64(m_buffer, offset);

        public double ReadDouble(int offset) => BitConverter.ToDouble(m_buffer, offset);

        public void ReadArray(int offset, byte[] data)
        {
            Buffer.BlockCopy(m_buffer, offset, data, 0, data.Length);
        }

        public void ReadArray(int offset, byte[] data, int length)
        {
            Buffer.BlockCopy(m_buffer, offset, data, 0, length);
        }

        public bool ReadBoolean(int offset) => m_buffer[offset] != 0;

        // A string without its length: the option flag (bit 0: UTF-16, else compressed) and length characters;
        // offset moves past them.
        public string ReadStringUpdateOffset(ref int offset, int length)
        {
            bool isUnicode = (m_buffer[offset] & 1) != 0;
            offset++;
            int byteCount = isUnicode ? length * 2 : length;
            string result = (isUnicode ? Encoding.Unicode : BiffRecordRaw.LatinEncoding).GetString(m_buffer, offset, byteCount);
            offset += byteCount;
            return result;
        }

        // Reads length bytes of the stream into the buffer at offset (buffer is the caller's scratch array); with a
        // decryptor the bytes are decrypted by their position in the stream.
        public void Read(System.IO.BinaryReader reader, int offset, int length, byte[] buffer)
        {
            Read(reader, offset, length, buffer, null);
        }

        public void Read(System.IO.BinaryReader reader, int offset, int length, byte[] buffer, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
        {
            long streamPosition = reader.BaseStream.Position;
            EnsureCapacity(offset + length);
            int read = 0;
            while (read < length)
            {
                int n = reader.BaseStream.Read(m_buffer, offset + read, length - read);
                if (n <= 0)
                {
                    throw new System.IO.EndOfStreamException();
                }
                read += n;
            }
            if (decryptor != null)
            {
                decryptor.Decrypt(this, offset, length, streamPosition);
            }
        }

        public void CopyTo(int offset, DataProvider destination, int destinationOffset, int length)
        {
            destination.EnsureCapacity(destinationOffset + length);
            Buffer.BlockCopy(m_buffer, offset, destination.m_buffer, destinationOffset, length);
        }

        // Frees the data once the record no longer needs it.
        public void Clear()
        {
            m_buffer = new byte[0];
        }

        public bool IsCleared => m_buffer.Length == 0;

        // Points the provider at another caller's array (DataValidationRecord: the second formula, parsed in place).
        public void SetBuffer(byte[] data)
        {
            m_buffer = data ?? new byte[0];
        }

        // The buffer itself: the row storages' stream writer fills it and writes it out through WriteInto.
        public byte[] Find() => m_buffer;

        // Writes length bytes from offset to the writer (the caller's buffer is only scratch space).
        public void WriteInto(System.IO.BinaryWriter writer, int offset, int length, byte[] buffer)
        {
            writer.Write(m_buffer, offset, length);
        }

        public void CopyTo(int offset, byte[] destination, int destinationOffset, int length)
        {
            Buffer.BlockCopy(m_buffer, offset, destination, destinationOffset, length);
        }

        // Characters after a one-byte option flag (bit 0: UTF-16, else 8-bit); byteCount is what was read, flag included.
        public string ReadString(int offset, int length, out int byteCount, bool isByteCounted)
        {
            bool unicode = (m_buffer[offset] & 1) != 0;
            int bytes = isByteCounted ? length : (unicode ? length * 2 : length);
            byteCount = bytes + 1;
            return (unicode ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(m_buffer, offset + 1, bytes);
        }

        public string ReadString(int offset, int length, Encoding encoding, bool isUnicode)
        {
            return encoding.GetString(m_buffer, offset, isUnicode ? length * 2 : length);
        }

        public string ReadString16Bit(int offset, out int byteCount)
        {
            int length = ReadUInt16(offset);
            string text = ReadString(offset + 2, length, out byteCount, false);
            byteCount += 2;
            return text;
        }

        public string ReadString16BitUpdateOffset(ref int offset)
        {
            int byteCount;
            string text = ReadString16Bit(offset, out byteCount);
            offset += byteCount;
            return text;
        }

        public string ReadString8Bit(int offset, out int byteCount)
        {
            int length = ReadByte(offset);
            string text = ReadString(offset + 1, length, out byteCount, false);
            byteCount += 1;
            return text;
        }

        // Cell range as first row, last row, first column, last column (two bytes each).
        public Rectangle ReadAddrAsRectangle(int offset)
        {
            int firstRow = ReadUInt16(offset);
            int lastRow = ReadUInt16(offset + 2);
            int firstColumn = ReadUInt16(offset + 4);
            int lastColumn = ReadUInt16(offset + 6);
            return Rectangle.FromLTRB(firstColumn, firstRow, lastColumn, lastRow);
        }

        public void WriteAddr(int offset, Rectangle range)
        {
            WriteUInt16(offset, (ushort)range.Top);
            WriteUInt16(offset + 2, (ushort)range.Bottom);
            WriteUInt16(offset + 4, (ushort)range.Left);
            WriteUInt16(offset + 6, (ushort)range.Right);
        }

        public void WriteByte(int offset, byte value)
        {
            EnsureCapacity(offset + 1);
            m_buffer[offset] = value;
        }

        public void WriteBit(int offset, bool value, int bit)
        {
            EnsureCapacity(offset + 1);
            if (value) m_buffer[offset] |= (byte)(1 << bit);
            else m_buffer[offset] &= (byte)~(1 << bit);
        }

        public void WriteInt16(int offset, short value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteUInt16(int offset, ushort value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteInt32(int offset, int value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteUInt32(int offset, uint value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteInt64(int offset, long value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteDouble(int offset, double value) => WriteBytes(offset, BitConverter.GetBytes(value));

        public void WriteBytes(int offset, byte[] data) => WriteBytes(offset, data, 0, data.Length);

        public void WriteBytes(int offset, byte[] data, int start, int count)
        {
            EnsureCapacity(offset + count);
            Buffer.BlockCopy(data, start, m_buffer, offset, count);
        }

        public int WriteString16Bit(int offset, string value)
        {
            int start = offset;
            WriteUInt16(offset, (ushort)value.Length);
            offset += 2;
            WriteStringNoLenUpdateOffset(ref offset, value, true);
            return offset - start;
        }

        public void WriteString16BitUpdateOffset(ref int offset, string value)
        {
            WriteString16BitUpdateOffset(ref offset, value, true);
        }

        public void WriteString16BitUpdateOffset(ref int offset, string value, bool isUnicode)
        {
            WriteUInt16(offset, (ushort)value.Length);
            offset += 2;
            WriteStringNoLenUpdateOffset(ref offset, value, isUnicode);
        }

        public void WriteString8BitUpdateOffset(ref int offset, string value)
        {
            WriteByte(offset, (byte)value.Length);
            offset++;
            WriteStringNoLenUpdateOffset(ref offset, value, true);
        }

        public void WriteStringNoLenUpdateOffset(ref int offset, string value)
        {
            WriteStringNoLenUpdateOffset(ref offset, value, true);
        }

        public void WriteStringNoLenUpdateOffset(ref int offset, string value, bool isUnicode)
        {
            WriteByte(offset, (byte)(isUnicode ? 1 : 0));
            offset++;
            byte[] bytes = (isUnicode ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetBytes(value ?? string.Empty);
            WriteBytes(offset, bytes);
            offset += bytes.Length;
        }
    }
}
