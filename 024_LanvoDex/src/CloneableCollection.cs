/*
 * Read-only indexed int collection whose ICloneable.Clone forwards to the subclass's DeepCopy;
 * subclasses also expose their backing PdfArray.
 */
using System;

internal abstract class CloneableCollection : ICloneable
{
    #region ICloneable Members

    object ICloneable.Clone()
    {
        return this.DeepCopy();
    }

    #endregion

    public abstract int this[int index] { get; }
    public abstract int Count { get; }
    public abstract CloneableCollection DeepCopy();
    internal abstract PdfArray GetInnerObject();
}
