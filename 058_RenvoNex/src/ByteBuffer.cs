/*
 * Appends single bytes, byte ranges and strings into a growable array, with EnsureCapacity
 * reallocating before each write; Length counts written bytes and Reset rewinds it while keeping
 * capacity.
 */
using System;

internal partial class ByteBuffer {
    private byte[] buffer;

    private int length;

    internal ByteBuffer() : 
            this(256) {
    }

    internal ByteBuffer(int capacity) {
        this.buffer = new byte[capacity];
    }

    /// <summary>
    /// Doubles the array, or grows it to exactly fit when doubling falls short: at 256 slots with
    /// 250 used, 10 more gives 512 and 600 more gives 856.
    /// </summary>
    private void EnsureCapacity(int count) {
        if (count <= this.buffer.Length - this.length) {
            return;
        }

        int newSize;
        if (this.buffer.Length * 2 > this.buffer.Length + count) {
            newSize = this.buffer.Length * 2;
        } else {
            newSize = this.buffer.Length + count;
        }

        byte[] newBuffer = new byte[newSize];
        Buffer.BlockCopy(this.buffer, 0, newBuffer, 0, this.length);
        this.buffer = newBuffer;
    }

    internal void WriteByte(byte value) {
        this.EnsureCapacity(1);
        this.buffer[this.length++] = value;
    }

    internal void Write(byte[] data) {
        this.WriteRange(data, 0, data.Length);
    }

    internal void WriteRange(byte[] data, int offset, int count) {
        this.EnsureCapacity(count);
        Buffer.BlockCopy(data, offset, this.buffer, this.length, count);
        this.length += count;
    }

    internal void WriteString(string text) {
        this.WriteStringRange(text, 0, text.Length);
    }

    internal void WriteStringRange(string text, int offset, int count) {
        this.EnsureCapacity(count);
        for (int i = 0; i < count; i++) {
            char c = text[offset + i];
            // Keeps only each char's low 8 bits: 'A' becomes 0x41, and so does U+0141.
            this.buffer[this.length + i] = (byte)c;
        }

        this.length += count;
    }

    internal int Length {
        get {
            return this.length;
        }
    }

    internal byte[] ToArray() {
        // Returns the backing array, sized to capacity; only the first Length bytes were written.
        return this.buffer;
    }

    internal void Reset() {
        this.length = 0;
    }
}
