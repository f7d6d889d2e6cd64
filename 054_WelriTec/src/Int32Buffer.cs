/*
 * Holds an array of 32-bit integers and converts it to and from raw bytes, four bytes per value,
 * through the base class's size, read and write overrides. The same array can also act as a table
 * of start offsets that splits a string into consecutive segments. The array must be set, either
 * directly or through WriteRange, before ComputeSize, CopyToBuffer or ReadSegment run.
 */
using System;

using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class Int32Buffer : BinaryHelper {
    private int[] values;
    
    internal Int32Buffer() {
    }
    
    internal Int32Buffer(byte[] data) : base(data) {
    }
    
    internal Int32Buffer(byte[] data, int offset) : base(data, offset) {
    }

    internal Int32Buffer(byte[] data, int offset, int count) : base(data, offset, count) {
    }
    
    internal Int32Buffer(System.IO.Stream stream, int offset) : base(stream, offset) {
    }
    
    internal int[] Values {
        get { return values; }
        set { values = value; }
    }

    internal override int ComputeSize() {
        return values.Length * 4;
    }
    
    internal string ReadSegment(string text, int index) {
        int maxIndex;
        int length;
        int start;
        
        if (text == null)
            throw new ArgumentNullException(ClipboardData.b("|~", 0x1));
        if (text.Length == 0)
            throw new ArgumentException(ClipboardData.b("\u007fé«§ ¥¡«aªƒ¤¦¤±§§«!", 0x1));
        maxIndex = Values.Length - 1;
        if (index < 0 || index > maxIndex)
            throw new ArgumentOutOfRangeException(ClipboardData.b("|~", 0x1), ClipboardData.b("\u007f§§¢", 0x1) + maxIndex.ToString());
        // Each entry is a start offset, and a segment ends where the next one begins, while the
        // last segment runs to the end of the text. With Values {0,3,7} and a 10-character text,
        // index 1 gives Substring(3,4) and index 2 gives Substring(7,3).
        start = Values[index];
        if (index + 1 < Values.Length)
            length = Values[index + 1] - start;
        else
            length = text.Length - start;
        return text.Substring(start, length);
    }

    internal override void WriteRange(byte[] data, int offset, int count) {
        if (data == null)
            throw new ArgumentNullException(ClipboardData.b("°£¡¢", 7));
        if (offset < 0 || offset > data.Length - 1)
            throw new ArgumentOutOfRangeException(ClipboardData.b("  ¢", 7), ClipboardData.b("°ª§«±¥", 7));
        if (count < 0)
            throw new ArgumentOutOfRangeException(ClipboardData.b("°ª§«±¥", 7));
        if (offset + count <= data.Length)
        {
            // Integer division drops a partial value: a count of 10 yields two ints from eight
            // bytes, and the last two bytes are ignored.
            int itemCount = count / 4;
            values = new int[itemCount];
            Buffer.BlockCopy(data, offset, values, 0, itemCount * 4);
        }
        else
            throw new ArgumentOutOfRangeException(ClipboardData.b("°ª§«±¥", 7));
    }
    
    internal override int CopyToBuffer(byte[] buffer, int offset) {
        if (buffer == null)
            throw new ArgumentNullException(ClipboardData.b("°£¡¢", 6));
        if (offset < 0 || offset > buffer.Length - 1)
            throw new ArgumentOutOfRangeException(ClipboardData.b("  ¢", 6), ClipboardData.b("°ª§«±¥", 6));
        // Copies ComputeSize bytes, four per value in machine byte order, into buffer starting at
        // index zero.
        Buffer.BlockCopy(values, 0, buffer, 0, ComputeSize());
        return buffer.Length;
    }
}
