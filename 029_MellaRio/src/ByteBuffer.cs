/*
 * Accumulates bytes in a growable array, appending single bytes, byte arrays or another
 * ByteBuffer's contents at the current length, and copies ranges back out. Every write first calls
 * Reserve, which grows the backing array when length plus the new bytes exceeds capacity. With
 * m_useBuffer true the array is sized exactly to the requirement; otherwise capacity doubles,
 * starting from 20.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ByteBuffer {
    // Fields
    private const int INIT_SIZE = 0x200;
    private const int INIT_STRING_SIZE = 0x200;
    private const int SIZE_INCREMENT = 20;
    private byte[] _data;
    private int _length;
    private bool m_useBuffer = true;

    // Methods
    public ByteBuffer() : this(0x200) { }

    /// <summary>
    /// Reserves nothing, so _data stays null until the first write; with useBuffer false, later
    /// growth doubles capacity.
    /// </summary>
    public ByteBuffer(bool useBuffer) { m_useBuffer = useBuffer; }

    public ByteBuffer(int size) {
        Reserve(size);
        m_useBuffer = true;
    }

    /// <summary>
    /// m_useBuffer keeps its default true, so the array is sized exactly to data.Length.
    /// </summary>
    public ByteBuffer(byte[] data) {
        if (data == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0x11));
        }
        Reserve(data.Length);
        WriteBytes(data);
    }


    public void WriteByte(byte b) {
        Reserve(1);
        this._data[this._length++] = b;
    }
    public void WriteBytes(byte[] buff) {
        if (buff != null) {
            int length = buff.Length;
            if (length > 0) {
                Reserve(length);
                Buffer.BlockCopy(buff, 0, this._data, this._length, length);
                this._length += length;
            }
        } else { throw new ArgumentNullException(RecordTableEnumerator.b("", 6)); }
    }

    public void WriteBuffer(ByteBuffer strm) {
        if (strm != null) {
            int length = strm.Length();
            if (length > 0) {
                Reserve(length);
                // Copies only the first Length() bytes of the other buffer's array, which may be
                // larger than its contents.
                Buffer.BlockCopy(strm._data, 0, this._data, this._length, length);
                this._length += length;
            }
        } else { throw new ArgumentNullException(RecordTableEnumerator.b("", 12)); }
    }

    public void CopyTo(int startIndex, byte[] buff, int offset, int count) {
        if (buff == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }
        if (startIndex < 0) { throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4)); }
        // The source range must lie within the written length, not just within the allocated
        // capacity.
        if (startIndex + count > this._length) { throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4)); }
        if (offset < 0) { throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4)); }
        if (offset + count > buff.Length) { throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4)); }
        Buffer.BlockCopy(this._data, startIndex, buff, offset, count);
    }


    public void Reserve(int delta) {
        int capacity = (this._data == null) ? 0 : this._data.Length;
        int required = this._length + delta;
        if (capacity < required) {
            // Example: capacity 20, length 18, delta 5 gives required 23; exact mode allocates 23,
            // doubling mode allocates 40. Only the old capacity is copied across and _length is
            // left unchanged.
            int newLength = required;
            if (!m_useBuffer) {
                newLength = (capacity == 0) ? SIZE_INCREMENT : (capacity * 2);
                if (newLength < required) { newLength = required; }
            }
            byte[] buffer = new byte[newLength];
            if (capacity > 0) {
                Buffer.BlockCopy(this._data, 0, buffer, 0, capacity);
            }
            this._data = buffer;
        }
    }

    /// <summary>
    /// Returns the backing array itself, which can be longer than Length(); bytes past Length()
    /// hold no written data.
    /// </summary>
    internal byte[] GetBytes() { return this._data; }

    public int Length() { return this._length; }
}
