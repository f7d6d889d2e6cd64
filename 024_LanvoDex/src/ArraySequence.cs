/*
 * Abstract read-only integer sequence with an indexer and Length, a Duplicate copy that
 * ICloneable.Clone forwards to, and conversion to a PdfArray.
 */
using System;

internal abstract class ArraySequence : ICloneable
{
    #region Properties

    public abstract int this[int index] { get; }

    public abstract int Length { get; }

    #endregion 
    
    #region Methods

    public abstract ArraySequence Duplicate();

    internal abstract PdfArray ToPdfArray();

    #endregion 
    
    #region Methods (instance)

    object ICloneable.Clone()
    {
        return this.Duplicate();
    }

    #endregion
}
