/*
 * Holds a byte array with a moving read offset: SetBuffer sets the array, starting offset and
 * length, and ReadInto copies bytes out from that offset and advances it.
 */
using System;

internal class ByteSegment
{
    private uint length;

    private uint offset;

    private byte[] buffer;

    public ByteSegment() {
        offset = 0u;
        buffer = null;
    }

    public void SetBuffer(byte[] data, ushort start, uint end) {
        buffer = data;
        offset = start;
        length = end - start;
    }

    public uint GetTotalLength() {
        return length + offset;
    }

    public uint ReadInto(byte[] target, int targetIndex, uint count) {
        Array.Copy(buffer, (int)offset, target, targetIndex, (int)count);
        // Advancing the offset keeps successive reads consecutive.
        offset += count;
        return count;
    }

    public uint ReadZeroBytes(byte[] target, ushort targetIndex, ushort count) {
        return 0u;
    }
}
