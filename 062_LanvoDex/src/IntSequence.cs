/*
 * Abstract read-only sequence of integers that can clone itself and convert itself into a
 * PdfArray.
 */
using System;

internal abstract class IntSequence : ICloneable
{
    public abstract int this[int index] { get; }
    public abstract int Length { get; }
    object ICloneable.Clone()
    {
        return this.Copy();
    }
    public abstract IntSequence Copy();
    internal abstract PdfArray ToWriter();
}
