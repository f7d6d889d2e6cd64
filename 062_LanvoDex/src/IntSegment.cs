/*
 * Abstract base for a run of integers covering the indices Start to End inclusive, which can
 * append itself to a PdfArray and clone itself through Copy.
 */
using System;

internal abstract class IntSegment : ICloneable
{
    internal abstract int Start { get; }
    internal abstract int End { get; }
    internal abstract int this[int index] { get; }
    internal abstract void WriteTo(PdfArray array);
    object ICloneable.Clone()
    {
        return this.Copy();
    }
    internal abstract IntSegment Copy();
}
