/*
 * Holds seven 32-bit shape properties keyed by numeric ids and moves them between a stream and
 * memory as 6-byte id/value pairs. Read keeps a raw copy of the record bytes in complexData,
 * rewinds, and parses the same bytes pair by pair into the matching fields. Write has two paths:
 * with raw bytes present it patches them and writes them back, otherwise it emits one pair per
 * field. In every path uint.MaxValue stands for unset, so the constructor starts all seven fields
 * there and such fields are neither written nor patched.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;

internal class ShapePositionRecord : kf
{
    private uint horizontalPosition;
    private uint verticalPosition;
    private uint horizontalRelative;
    private uint verticalRelative;
    private uint wrapFlags;
    /// <summary>
    /// Raw bytes from the last Read. Non-null selects the patch-and-rewrite path in Write; Reset
    /// clears it.
    /// </summary>
    private byte[] complexData;
    private uint shapeId;
    private uint layoutFlags;

    /// <summary>
    /// Each property is an overloaded pair: the no-argument form returns the field and the
    /// one-argument form replaces it.
    /// </summary>
    public uint HorizontalPosition()
    {
        return horizontalPosition;
    }
    public void HorizontalPosition(uint value)
    {
        horizontalPosition = value;
    }
    public uint VerticalPosition()
    {
        return verticalPosition;
    }
    public void VerticalPosition(uint value)
    {
        verticalPosition = value;
    }
    public uint HorizontalRelative()
    {
        return horizontalRelative;
    }
    public void HorizontalRelative(uint value)
    {
        horizontalRelative = value;
    }
    public uint VerticalRelative()
    {
        return verticalRelative;
    }
    public void VerticalRelative(uint value)
    {
        verticalRelative = value;
    }
    public uint WrapFlags()
    {
        return wrapFlags;
    }
    public void WrapFlags(uint value)
    {
        wrapFlags = value;
    }

    public byte[] ComplexData()
    {
        return complexData;
    }
    public void ComplexData(byte[] value)
    {
        complexData = value;
    }

    public uint ShapeId()
    {
        return shapeId;
    }
    public void ShapeId(uint value)
    {
        shapeId = value;
    }
    public uint LayoutFlags()
    {
        return layoutFlags;
    }
    public void LayoutFlags(uint value)
    {
        layoutFlags = value;
    }

    /// <summary>
    /// Only the exact value 0x80000000 reads as false; any other wrapFlags, including unset, reads
    /// as true.
    /// </summary>
    internal bool IsFlagSet()
    {
        if (wrapFlags == 0x80000000)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Setting true stores 0xFFFFFFFF, which equals uint.MaxValue. Write then omits the wrap pair,
    /// and UpdateComplexData keeps the stored wrap value.
    /// </summary>
    internal void IsFlagSet(bool value)
    {
        if (!value)
        {
            wrapFlags = 0x80000000;
            return;
        }
        wrapFlags = 0xFFFFFFFF;
    }

    internal ShapePositionRecord()
        : base(MSOFBT.msofbtShapePosition, 3)
    {
        horizontalPosition = 0xFFFFFFFF;
        verticalPosition = 0xFFFFFFFF;
        horizontalRelative = 0xFFFFFFFF;
        verticalRelative = 0xFFFFFFFF;
        shapeId = 0xFFFFFFFF;
        layoutFlags = 0xFFFFFFFF;
        wrapFlags = 0xFFFFFFFF;
    }

    protected override void Read(Stream stream)
    {
        int recLength = x().g();
        long pos = stream.Position;
        // Rejects a negative length or one past the remaining bytes before the buffer is
        // allocated. For example, 10 bytes left and a length of 12 throws.
        if (recLength < 0 || recLength > stream.Length - pos)
        {
            throw new InvalidDataException("Record length exceeds the remaining stream data.");
        }
        complexData = new byte[recLength];
        stream.Read(complexData, 0, complexData.Length);
        // Rewinds so the loop below parses the same bytes that were just copied.
        stream.Position = pos;
        recLength = x().g();

        // Each pair is a 2-byte id followed by a 4-byte value. A length of 20 gives three pairs
        // (18 bytes) and leaves 2 bytes.
        while (recLength >= 6)
        {
            ushort opid = jc.f(stream);
            uint value = jc.d(stream);
            recLength -= 6;

            // Ids not listed here are consumed and their values discarded.
            switch (opid)
            {
                case 447:
                    shapeId = value;
                    break;
                case 911:
                    horizontalPosition = value;
                    break;
                case 912:
                    verticalPosition = value;
                    break;
                case 913:
                    horizontalRelative = value;
                    break;
                case 914:
                    verticalRelative = value;
                    break;
                case 959:
                    wrapFlags = value;
                    break;
                case 1343:
                    layoutFlags = value;
                    break;
            }
        }

        // Skips a trailing fragment shorter than one pair, such as the 2 bytes in the example
        // above, so the stream ends after the record.
        if (recLength > 0)
        {
            stream.Position += recLength;
        }
    }

    protected override void Write(Stream stream)
    {
        if (complexData != null)
        {
            UpdateComplexData();

            stream.Write(complexData, 0, complexData.Length);

            x().c(3);
            return;
        }

        // Resets the header value that WriteProperty raises by one for each pair it writes.
        x().b(0);

        WriteProperty(stream, 447, shapeId);

        WriteProperty(stream, 911, horizontalPosition);

        WriteProperty(stream, 912, verticalPosition);

        WriteProperty(stream, 913, horizontalRelative);

        WriteProperty(stream, 914, verticalRelative);

        WriteProperty(stream, 959, wrapFlags);

        WriteProperty(stream, 1343, layoutFlags);
    }

    /// <summary>
    /// Walks the raw buffer in 6-byte steps and rewrites each pair. Fields still at uint.MaxValue,
    /// and ids not listed, keep the value already in the buffer. A trailing fragment shorter than 6
    /// bytes is never visited.
    /// </summary>
    private void UpdateComplexData()
    {
        int offset = 0;
        int writeOffset = 0;
        int recLength = complexData.Length;

        while (recLength >= 6)
        {
            ushort usOpid = BitConverter.ToUInt16(complexData, offset);
            offset += 2;
            uint value = BitConverter.ToUInt32(complexData, offset);
            offset += 4;
            recLength -= 6;

            switch (usOpid)
            {
                case 447:
                    if (shapeId != uint.MaxValue)
                    {
                        value = shapeId;
                    }
                    break;
                case 1343:
                    if (layoutFlags != uint.MaxValue)
                    {
                        value = layoutFlags;
                    }
                    break;
                case 911:
                    if (horizontalPosition != uint.MaxValue)
                    {
                        value = horizontalPosition;
                    }
                    break;
                case 912:
                    if (verticalPosition != uint.MaxValue)
                    {
                        value = verticalPosition;
                    }
                    break;
                case 913:
                    if (horizontalRelative != uint.MaxValue)
                    {
                        value = horizontalRelative;
                    }
                    break;
                case 914:
                    if (verticalRelative != uint.MaxValue)
                    {
                        value = verticalRelative;
                    }
                    break;
                case 959:
                    if (wrapFlags != uint.MaxValue)
                    {
                        value = wrapFlags;
                    }
                    break;
            }

            // writeOffset is passed by ref, so each call can move it on for the next write.
            jc.a(complexData, usOpid, ref writeOffset);
            jc.a(complexData, value, ref writeOffset);
        }
    }

    internal override kf Clone()
    {
        // MemberwiseClone would share the array with the original. The copy below lets patching
        // one record in Write leave the other's bytes unchanged.
        ShapePositionRecord result = (ShapePositionRecord)MemberwiseClone();
        if (complexData != null)
        {
            result.complexData = new byte[complexData.Length];
            complexData.CopyTo(result.complexData, 0);
        }
        return result;
    }

    internal override void Reset()
    {
        base.Reset();
        // With the raw bytes dropped, the next Write takes the per-field path.
        complexData = null;
    }

    private void WriteProperty(Stream stream, ushort propOpid, uint propValue)
    {
        // Unset properties emit nothing and leave the header untouched.
        if (propValue == uint.MaxValue)
        {
            return;
        }

        jc.a(stream, propOpid);
        jc.a(stream, propValue);
        h5 header = x();
        header.b(header.d() + 1);
    }
}
