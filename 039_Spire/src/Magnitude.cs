/*
 * Wraps a double behind IMatrixAccessor: GetRow adds two magnitudes and GetValueAt returns their
 * difference. A magnitude of zero counts as hidden, so Add hands back the other operand unchanged.
 * CreateZero and OnCombined let subclasses supply the result instance and react to each new sum.
 */
using System;

internal class Magnitude : IMatrixAccessor
{
    private Double a;

    #region Constructors
    public Magnitude(Double num)
    {
        a = num;
    }
    #endregion

    public static readonly Magnitude Zero = new Magnitude(0);

    #region Properties
    public virtual Int32 GetRank()
    {
        return 0;
    }
    #endregion

    #region Methods
    public Double GetMagnitude()
    {
        return a;
    }

    public virtual Double GetColumnWidth(Int32 index)
    {
        return a;
    }
    #endregion

    #region IMatrixAccessor Members

    /// <summary>
    /// Casts the argument to Magnitude, so any other IMatrixAccessor throws InvalidCastException,
    /// while null passes through to Add.
    /// </summary>
    IMatrixAccessor IMatrixAccessor.GetRow(IMatrixAccessor vector, Int32 options)
    {
        return Add((Magnitude)vector, options);
    }

    public virtual Magnitude CreateZero()
    {
        return new Magnitude(0);
    }

    protected virtual void OnCombined(IMatrixAccessor vector1, IMatrixAccessor vector2, int options)
    {
    }

    /// <summary>
    /// A null or zero other returns this instance, and a zero this returns other itself, so the
    /// result may be an operand rather than a new object. For example, 2 + 3 gives a new Magnitude
    /// of 5 from CreateZero, but 0 + 3 returns the existing 3.
    /// </summary>
    public Magnitude Add(Magnitude other, Int32 options)
    {
        if (other == null)
        {
            return this;
        }
        if (other.IsColumnHidden(Int32.MaxValue))
        {
            return this;
        }
        if (this.IsColumnHidden(Int32.MaxValue))
        {
            return other;
        }
        var d = CreateZero();
        d.a = GetMagnitude() + other.GetMagnitude();
        d.OnCombined(this, other, options);
        return d;
    }

    Double IMatrixAccessor.GetValueAt(IMatrixAccessor vector, Int32 options)
    {
        return Distance((Magnitude)vector, options);
    }

    public virtual Double Distance(Magnitude other, Int32 options)
    {
        if (other == null)
            return 0;
        // Returns 0 unless options has bit 0x8000 set. For example, 5 against 3 with options
        // 0x8000 gives 2, but with 0x7FFF it gives 0.
        if ((options & UInt16Masks.HighBitUInt16) == 0)
            return 0;
        return GetMagnitude() - other.GetMagnitude();
    }

    public virtual Boolean IsColumnHidden(Int32 index)
    {
        return GetMagnitude() == 0;
    }
    #endregion

    #region Overridden Methods
    public override String ToString()
    {
        return "" + GetMagnitude().ToString();
    }
    #endregion
}
