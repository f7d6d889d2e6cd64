/*
 * Holds one character's metric values: advance, bearing, vertical extents, kerning, an index,
 * flags and a point array, plus a reverse advance and height. Three constructors fill it. One
 * copies another instance through its virtual Read accessors, one copies while multiplying every
 * length by a scale factor, and one takes every value directly. The two copying constructors
 * ignore the source's reverse values and derive them again: ReverseAdvance as the negated advance
 * and ReverseHeight as the height.
 */
using System;

internal class CharMetrics
{

    internal float Kerning;

    internal int Index;

    internal float Offset;

    internal float Advance;

    internal int Flags;

    internal float[] Points;

    internal float Bearing;

    internal float Depth;

    internal float Top;

    internal float Bottom;

    internal float Height;

    internal float ReverseAdvance;

    internal float ReverseHeight;
    public CharMetrics() {
    }
    /// <summary>
    /// Reads through the virtual accessors, so a subclass that overrides them decides what is
    /// copied. Points takes the returned array itself, so both objects share it unless ReadPoints
    /// hands out a copy.
    /// </summary>
    public CharMetrics(CharMetrics source)
    {
        this.Advance = source.ReadAdvance();
        this.Flags = source.ReadFlags();
        this.Points = source.ReadPoints();
        this.Bearing = source.ReadBearing();
        this.Depth = source.ReadDepth();
        this.Kerning = source.ReadKerning();
        this.Index = source.ReadIndex();
        this.Offset = source.ReadOffset();
        this.Top = source.ReadTop();
        this.Bottom = source.ReadBottom();
        this.Height = source.ReadHeight();
        this.ReverseAdvance = -this.Advance;
        this.ReverseHeight = this.Height;
    }

    /// <summary>
    /// Only lengths are scaled; Kerning, Index and Flags pass through unchanged. With Advance 500
    /// and scale 0.01, Advance becomes 5 and ReverseAdvance becomes -5.
    /// </summary>
    public CharMetrics(CharMetrics source, float scale)
    {
        this.Advance = source.ReadAdvance() * scale;
        this.Flags = source.ReadFlags();
        // Cloning first keeps the source's points unscaled. A null Points array makes Clone throw.
        this.Points = (float[]) source.ReadPoints().Clone();
        for (int i = 0;i < this.Points.Length;i++)
        {
            this.Points[i] *= scale;
        }
        this.Bearing = source.ReadBearing() * scale;
        this.Depth = source.ReadDepth() * scale;
        this.Kerning = source.ReadKerning();
        this.Index = source.ReadIndex();
        this.Offset = source.ReadOffset() * scale;
        this.Top = source.ReadTop() * scale;
        this.Bottom = source.ReadBottom() * scale;
        this.Height = source.ReadHeight() * scale;
        this.ReverseAdvance = -this.Advance;
        this.ReverseHeight = this.Height;
    }

    /// <summary>
    /// Stores the reverse values exactly as given, without deriving them from advance or height.
    /// </summary>
    public CharMetrics(float advance, int flags, float[] points, float bearing, float depth, float kerning, int index, float offset, float top, float bottom, float height, float reverseAdvance, float reverseHeight)
    {
        this.Advance = advance;
        this.Flags = flags;
        this.Points = points;
        this.Bearing = bearing;
        this.Depth = depth;
        this.Kerning = kerning;
        this.Index = index;
        this.Offset = offset;
        this.Top = top;
        this.Bottom = bottom;
        this.Height = height;
        this.ReverseAdvance = reverseAdvance;
        this.ReverseHeight = reverseHeight;
    }

    public virtual float ReadAdvance() {
        return this.Advance;
    }

    public virtual int ReadFlags() {
        return this.Flags;
    }

    public virtual float[] ReadPoints() {
        return this.Points;
    }

    public virtual float ReadBearing() {
        return this.Bearing;
    }

    public virtual float ReadDepth() {
        return this.Depth;
    }

    public virtual float ReadBottom() {
        return this.Bottom;
    }

    public virtual float ReadHeight() {
        return this.Height;
    }

    public virtual float ReadReverseAdvance() {
        return this.ReverseAdvance;
    }

    public virtual float ReadReverseHeight() {
        return this.ReverseHeight;
    }

    public virtual float ReadKerning() {
        return this.Kerning;
    }

    public virtual int ReadIndex() {
        return this.Index;
    }

    public virtual float ReadOffset() {
        return this.Offset;
    }

    public virtual float ReadTop() {
        return this.Top;
    }
}
