/*
 * Abstract integer range whose indexer maps an index to a value; ICloneable.Clone forwards to
 * CloneRange, which subclasses implement.
 */
using System;

internal abstract class ValueRange : ICloneable
{
    internal abstract int Minimum { get; }

    internal abstract int Maximum { get; }

    internal abstract int this[int A_0] { get; }

    internal abstract void WriteTo(PdfArray A_0);

    internal abstract ValueRange CloneRange();

    object ICloneable.Clone() => (object)this.CloneRange();
}
