/*
 * Segment mapping every index from Start to End inclusive to one constant value.
 */
using System;

internal class RangeSegment : IntSegment
{
    private int start;
    private int end;
    private int value;
    internal override int Start
    {
        get
        {
            return this.start;
        }
    }
    internal override int End
    {
        get
        {
            return this.end;
        }
    }
    internal override int this[int index]
    {
        get
        {
            if (index < this.Start || index > this.End)
            {
                throw new ArgumentOutOfRangeException("index", "");
            }
            return this.value;
        }
    }
    public RangeSegment(int start, int end, int value)
    {
        // Start equal to end is allowed and gives a one-index segment.
        if (start > end)
        {
            throw new ArgumentException("ji.ctr");
        }
        this.start = start;
        this.end = end;
        this.value = value;
    }
    internal override void WriteTo(PdfArray array)
    {
        // Written as three numbers, e.g. 3 5 9 for value 9 over indices 3 to 5.
        array.Add(new PdfNumber(this.Start));
        array.Add(new PdfNumber(this.End));
        array.Add(new PdfNumber(this.value));
    }
    internal override IntSegment Copy()
    {
        // All fields are value types, so a memberwise clone is a full copy.
        IntSegment copy = base.MemberwiseClone() as IntSegment;
        return copy;
    }
}
