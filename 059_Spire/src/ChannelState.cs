using System;

/// <summary>
/// Six doubles kept as one value; a freshly constructed instance has all six at zero.
/// </summary>
class ChannelState
{
    public double Low;
    public double Mid;
    public double High;
    public double Slope;
    public double Offset;
    public double Scale;

    public ChannelState(double low, double mid, double high, double slope, double offset, double scale)
    {
        this.Low = low;
        this.Mid = mid;
        this.High = high;
        this.Slope = slope;
        this.Offset = offset;
        this.Scale = scale;
    }

    public ChannelState()
    {
        this.Reset();
    }

    public void Reset()
    {
        this.Low = 0;
        this.Mid = 0;
        this.High = 0;
        this.Slope = 0;
        this.Offset = 0;
        this.Scale = 0;
    }

    /// <summary>
    /// True when any of the six fields is non-zero. NaN also counts, since NaN != 0 is true.
    /// </summary>
    public bool IsActive()
    {
        bool active = false;
        if (this.Low != 0)
        {
            active = true;
        }
        else if (this.Mid != 0)
        {
            active = true;
        }
        else if (this.High != 0)
        {
            active = true;
        }
        else if (this.Slope != 0)
        {
            active = true;
        }
        else if (this.Offset != 0)
        {
            active = true;
        }
        else if (this.Scale != 0)
        {
            active = true;
        }
        return active;
    }

    /// <summary>
    /// Picks the width of whichever value has the larger magnitude, so both values share one field
    /// width. The cast to uint leaves the magnitude of long.MinValue unconverted, because Math.Abs
    /// throws on it.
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
    /// Low and Mid form the first optional group, and High and Slope the second. Offset and Scale
    /// are always written when anything is written. Each group carries a 5-bit width followed by
    /// two values of that width.
    /// </summary>
    public Array Serialize()
    {
        BitWriter writer = new BitWriter();
        long low = BitWriter.ToFixed16Long(this.Low);
        long mid = BitWriter.ToFixed16Long(this.Mid);
        long high = BitWriter.ToFixed16Long(this.High);
        long slope = BitWriter.ToFixed16Long(this.Slope);
        long offset = BitWriter.ToTwipsLong(this.Offset);
        long scale = BitWriter.ToTwipsLong(this.Scale);
        bool hasFirst = true;
        bool hasSecond = true;
        // A group is left out only when both of its converted values are zero, so a tiny value
        // that rounds to zero also drops it.
        if (low == 0 && mid == 0)
        {
            hasFirst = false;
        }
        if (high == 0 && slope == 0)
        {
            hasSecond = false;
        }
        byte firstBits = this.GetBitCount(low, mid);
        byte secondBits = this.GetBitCount(high, slope);
        byte thirdBits = this.GetBitCount(offset, scale);
        // With nothing to write, the record is a single zero byte rather than the flag bits.
        if (!hasFirst && !hasSecond && offset == 0 && scale == 0)
        {
            writer.WriteByte(0);
            return writer.Buffer.ToArray();
        }
        writer.WriteBit(hasFirst);
        if (hasFirst)
        {
            writer.WriteBits((uint) firstBits, (byte) 5);
            writer.WriteBits((uint) low, firstBits);
            writer.WriteBits((uint) mid, firstBits);
        }
        writer.WriteBit(hasSecond);
        if (hasSecond)
        {
            writer.WriteBits((uint) secondBits, (byte) 5);
            writer.WriteBits((uint) high, secondBits);
            writer.WriteBits((uint) slope, secondBits);
        }
        // The third group has no presence flag, so its 5-bit width is written even when Offset and
        // Scale are both zero.
        writer.WriteBits((uint) thirdBits, (byte) 5);
        writer.WriteBits((uint) offset, thirdBits);
        writer.WriteBits((uint) scale, thirdBits);
        // Pads the final partial byte so the returned array holds whole bytes.
        writer.Flush();
        return writer.Buffer.ToArray();
    }

    /// <summary>
    /// Copies all six fields into a new instance. Changes to the copy do not reach the source.
    /// </summary>
    internal static ChannelState Clone(ChannelState source)
    {
        return new ChannelState {
            Low = source.Low,
            Mid = source.Mid,
            High = source.High,
            Slope = source.Slope,
            Offset = source.Offset,
            Scale = source.Scale
        };
    }
}
