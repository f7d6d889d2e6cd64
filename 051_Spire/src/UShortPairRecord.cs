/*
 * Holds two 16-bit values and writes them into a byte buffer at a running offset, in the byte
 * order BitConverter gives on the current machine. Subclasses extend WriteTo by calling this
 * version first and then appending their own fields.
 */
using System;

internal class UShortPairRecord
{
    private ushort first;
    private ushort second;
    public UShortPairRecord(ushort first, ushort second)
    {
        this.first = first;
        this.second = second;
    }
    public virtual void WriteTo(byte[] buffer, ref int offset)
    {
        // A null buffer is skipped without moving the offset.
        if (buffer == null)
        {
            return;
        }
        byte[] bytes = BitConverter.GetBytes(this.first);
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        // Each value takes two bytes, so a complete call advances the offset by 4, and the caller
        // must leave that much room.
        offset += bytes.Length;
        bytes = BitConverter.GetBytes(this.second);
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
    }
    public ushort First()
    {
        return this.first;
    }
    public ushort Second()
    {
        return this.second;
    }
}
