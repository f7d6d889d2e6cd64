/*
 * Segment holding an explicit value for each index, starting at Start and running one index per
 * array entry.
 */
using System;

internal class ItemsSegment : IntSegment
{
    private int start;
    private int[] values;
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
            // With start 10 and three values, End is 12; an empty array gives End = start - 1, so
            // every index is rejected.
            int result = this.Start + this.values.Length - 1;
            return result;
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
            // Indices are relative to Start: with start 10, index 11 reads values[1].
            int result = this.values[index - this.Start];
            return result;
        }
    }
    public ItemsSegment(int start, int[] destValues)
    {
        if (destValues == null)
        {
            throw new ArgumentNullException("destValues");
        }
        this.start = start;
        this.values = destValues;
    }
    internal override void WriteTo(PdfArray array)
    {
        // Writes the start index followed by all values as one nested array, e.g. 10 [4 5 6].
        array.Add(new PdfNumber(this.Start));
        PdfArray items = new PdfArray(this.values);
        array.Add(items);
    }
    internal override IntSegment Copy()
    {
        ItemsSegment copy = base.MemberwiseClone() as ItemsSegment;
        copy.values = (int[])this.values.Clone();
        return copy;
    }
}
