/*
 * Defines integer arrays with indexed reads, a length, a deep copy and conversion to PdfArray2,
 * with ICloneable.Clone routing to Duplicate. FontMetrics4 keeps its width table as one of these,
 * and PdfIntArray backs it with an int array.
 */
using System;

internal abstract class PdfArrayBase : System.ICloneable
{
    object System.ICloneable.Clone()
    {
        return Duplicate();
    }

    public abstract int SegmentAt(int A_0);

    public abstract int Length { get; }

    public abstract PdfArrayBase Duplicate();
    internal abstract PdfArray2 ToPdfArray();
}

internal class PdfIntArray : PdfArrayBase
{
    private int[] values;

    /// <summary>
    /// Valid indexes run from 0 to Length - 1; anything else throws ArgumentOutOfRangeException.
    /// </summary>
    public override int SegmentAt(int A_0)
    {
        if (A_0 >= 0 && A_0 < values.Length)
        {
            return values[A_0];
        }

        throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public override int Length
    {
        get
        {
            return values.Length;
        }
    }

    /// <summary>
    /// Keeps the caller's array without copying, so later changes to it show through; Duplicate is
    /// what gives an independent copy.
    /// </summary>
    internal PdfIntArray(int[] A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        values = A_0;
    }

    public override PdfArrayBase Duplicate()
    {
        PdfIntArray copy = MemberwiseClone() as PdfIntArray;
        copy.values = (int[])values.Clone();
        return copy;
    }

    internal override PdfArray2 ToPdfArray()
    {
        return new PdfArray2(values);
    }
}
