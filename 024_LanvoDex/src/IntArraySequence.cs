/*
 * Array-backed sequence that keeps the caller's int[] by reference; the indexer checks bounds,
 * Duplicate copies the array, and ToPdfArray passes it to the PdfArray constructor.
 */
using System;
using LanvoDex.Actions;

internal class IntArraySequence : ArraySequence
{
    #region Methods

    /// <summary>
    /// Valid indexes run from 0 to Length-1, so a three-element sequence accepts 0, 1 and 2 and
    /// throws ArgumentOutOfRangeException for anything else.
    /// </summary>
    public override int this[int index]
    {
        get
        {
            if (index < 0 || index >= this.values.Length)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("iٜۛ\u06dcܞݡީߣࡥ࡮࡮࡮࡮", 2), PdfNamedAction.b("iٜۛ\u06dcܞݡީߣࡥ࡮࡮࡮࡮", 2));
            }
            int v = 0;
            v = this.values[index];
            return v;
        }
    }

    public override int Length
    {
        get
        {
            return this.values.Length;
        }
    }

    /// <summary>
    /// Null is rejected; the array is not copied, so later changes by the caller show through.
    /// </summary>
    internal IntArraySequence(int[] values)
    {
        if (values == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("kۜ۟܊݌\u075f߻ࡽࡿࡻࡍࡏࡋ", 19));
        }
        this.values = values;
    }

    #endregion 
    
    #region Methods (instance)

    /// <summary>
    /// Clones the array too, so the copy and the original never share storage.
    /// </summary>
    public override ArraySequence Duplicate()
    {
        IntArraySequence copy = this.MemberwiseClone() as IntArraySequence;
        copy.values = (int[])this.values.Clone();
        return copy;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray(this.values);
        return array;
    }

    #endregion 
    #region Fields

    private int[] values;

    #endregion 
}
