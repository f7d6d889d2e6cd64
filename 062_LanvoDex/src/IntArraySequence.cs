/*
 * Integer sequence backed by a plain int array: the constructor keeps the caller's array
 * reference, the indexer reads it by position, Copy gives an independent array, and ToWriter turns
 * it into a PdfArray.
 */
using System;

internal class IntArraySequence : IntSequence
{
    private int[] values;
    public override int this[int index]
    {
        get
        {
            // Valid positions are 0 to Length - 1; an empty array makes every index throw.
            if (index < 0 || index >= this.values.Length)
            {
                throw new ArgumentOutOfRangeException("index", "");
            }
            int result = this.values[index];
            return result;
        }
    }
    public override int Length
    {
        get
        {
            return this.values.Length;
        }
    }
    internal IntArraySequence(int[] intArray)
    {
        if (intArray == null)
        {
            throw new ArgumentNullException("intArray");
        }
        this.values = intArray;
    }
    public override IntSequence Copy()
    {
        // MemberwiseClone would share the array, so the array is cloned to keep later changes to
        // one copy out of the other.
        IntArraySequence copy = base.MemberwiseClone() as IntArraySequence;
        copy.values = (int[])this.values.Clone();
        return copy;
    }
    internal override PdfArray ToWriter()
    {
        return new PdfArray(this.values);
    }
}
