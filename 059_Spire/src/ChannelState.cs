/*
 * Holds six transform values, two scales, two rotate/skew terms and a translation, and packs them
 * into a bit-level record through BitWriter. The scale and rotate/skew values go through
 * ToFixed16Long and the translations through ToTwipsLong before widths are chosen, so whether a
 * group is present is decided on the converted integers. Reset zeroes everything, IsActive reports
 * whether any value is nonzero, and Clone copies all six values into a new instance.
 */
using System;

class ChannelState
{
    public double ScaleX;
    public double ScaleY;
    public double RotateSkew0;
    public double RotateSkew1;
    public double TranslateX;
    public double TranslateY;

    public ChannelState(double scaleX, double scaleY, double rotateSkew0, double rotateSkew1, double translateX, double translateY)
    {
        this.ScaleX = scaleX;
        this.ScaleY = scaleY;
        this.RotateSkew0 = rotateSkew0;
        this.RotateSkew1 = rotateSkew1;
        this.TranslateX = translateX;
        this.TranslateY = translateY;
    }

    public ChannelState()
    {
        this.Reset();
    }

    public void Reset()
    {
        this.ScaleX = 0;
        this.ScaleY = 0;
        this.RotateSkew0 = 0;
        this.RotateSkew1 = 0;
        this.TranslateX = 0;
        this.TranslateY = 0;
    }

    /// <summary>
    /// True when any field is nonzero; NaN also counts, since NaN != 0 holds.
    /// </summary>
    public bool IsActive()
    {
        bool active = false;
        if (this.ScaleX != 0)
        {
            active = true;
        }
        else if (this.ScaleY != 0)
        {
            active = true;
        }
        else if (this.RotateSkew0 != 0)
        {
            active = true;
        }
        else if (this.RotateSkew1 != 0)
        {
            active = true;
        }
        else if (this.TranslateX != 0)
        {
            active = true;
        }
        else if (this.TranslateY != 0)
        {
            active = true;
        }
        return active;
    }

    /// <summary>
    /// The width comes from whichever value of the pair has the larger magnitude, so both values
    /// share one width; on equal magnitudes the second value is used, which gives the same result.
    /// </summary>
    private byte GetBitCount(long first, long second)
    {
        long firstAbs = Math.Abs(first);
        long secondAbs = Math.Abs(second);
        if (firstAbs > secondAbs)
        {
            return (byte) BitWriter.GetBitWidth((uint) firstAbs, 1);
        }
        return (byte) BitWriter.GetBitWidth((uint) secondAbs, 1);
    }

    private byte GetBitCount(int first, int second)
    {
        int firstAbs = Math.Abs(first);
        int secondAbs = Math.Abs(second);
        if (firstAbs > secondAbs)
        {
            return (byte) BitWriter.GetBitWidth((uint) firstAbs, 1);
        }
        return (byte) BitWriter.GetBitWidth((uint) secondAbs, 1);
    }

    /// <summary>
    /// ScaleX and ScaleY form the first optional group, and RotateSkew0 and RotateSkew1 the second. TranslateX and TranslateY
    /// are always written when anything is written. Each group carries a 5-bit width followed by
    /// two values of that width.
    /// </summary>
    public Array Serialize()
    {
        BitWriter writer = new BitWriter();
        long scaleX = BitWriter.ToFixed16Long(this.ScaleX);
        long scaleY = BitWriter.ToFixed16Long(this.ScaleY);
        long rotateSkew0 = BitWriter.ToFixed16Long(this.RotateSkew0);
        long rotateSkew1 = BitWriter.ToFixed16Long(this.RotateSkew1);
        long translateX = BitWriter.ToTwipsLong(this.TranslateX);
        long translateY = BitWriter.ToTwipsLong(this.TranslateY);
        bool hasFirst = true;
        bool hasSecond = true;
        if (scaleX == 0 && scaleY == 0)
        {
            hasFirst = false;
        }
        if (rotateSkew0 == 0 && rotateSkew1 == 0)
        {
            hasSecond = false;
        }
        // Widths are computed before the all-zero check, even though that path does not use them.
        byte firstBits = this.GetBitCount(scaleX, scaleY);
        byte secondBits = this.GetBitCount(rotateSkew0, rotateSkew1);
        byte thirdBits = this.GetBitCount(translateX, translateY);
        // When every converted value is zero, the record is the single byte 0, written without
        // Flush.
        if (!hasFirst && !hasSecond && translateX == 0 && translateY == 0)
        {
            writer.WriteByte(0);
            return writer.Buffer.ToArray();
        }
        writer.WriteBit(hasFirst);
        if (hasFirst)
        {
            writer.WriteBits((uint) firstBits, (byte) 5);
            writer.WriteBits((uint) scaleX, firstBits);
            writer.WriteBits((uint) scaleY, firstBits);
        }
        writer.WriteBit(hasSecond);
        if (hasSecond)
        {
            writer.WriteBits((uint) secondBits, (byte) 5);
            writer.WriteBits((uint) rotateSkew0, secondBits);
            writer.WriteBits((uint) rotateSkew1, secondBits);
        }
        // The third group has no presence flag, so its 5-bit width is written even when TranslateX and
        // TranslateY are both zero.
        writer.WriteBits((uint) thirdBits, (byte) 5);
        writer.WriteBits((uint) translateX, thirdBits);
        writer.WriteBits((uint) translateY, thirdBits);
        writer.Flush();
        return writer.Buffer.ToArray();
    }

    /// <summary>
    /// The parameterless constructor zeroes the fields first and the initializer then overwrites
    /// all six; a null source throws NullReferenceException.
    /// </summary>
    internal static ChannelState Clone(ChannelState source)
    {
        return new ChannelState {
            ScaleX = source.ScaleX,
            ScaleY = source.ScaleY,
            RotateSkew0 = source.RotateSkew0,
            RotateSkew1 = source.RotateSkew1,
            TranslateX = source.TranslateX,
            TranslateY = source.TranslateY
        };
    }
}
