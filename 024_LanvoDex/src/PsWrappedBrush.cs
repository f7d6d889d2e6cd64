using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Decompose;

/// <summary>
/// Represents the base class of brushes that carry a wrap mode and a transformation.
/// </summary>
internal abstract class PsWrappedBrush : BrushBase
{
    #region Fields

    /// <summary>
    /// Stays null until GetBrush or SetBrush assigns it.
    /// </summary>
    private TransformMatrix3 transform;

    private WrapMode wrapMode;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PsWrappedBrush"/> class.
    /// </summary>
    /// <param name="p_brushType">Brush type.</param>
    protected PsWrappedBrush(PsBrushType p_brushType)
        : base(p_brushType)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PsWrappedBrush"/> class.
    /// </summary>
    /// <param name="p_wrapMode">A <see cref="WrapMode"/> that specifies how fills that are smaller than the path are repeated.</param>
    /// <param name="p_brushType">Brush type.</param>
    protected PsWrappedBrush(WrapMode p_wrapMode, PsBrushType p_brushType)
        : this(p_brushType)
    {
        // The wrap mode is stored after the base constructor runs, so this brush always starts
        // with the caller's mode, not the default enum value.
        SetWrap(p_wrapMode);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the transformation of this brush, creating a new one when none is set.
    /// </summary>
    public TransformMatrix3 GetBrush()
    {
        // When no transform is set, a new identity-style matrix is created and stored, so repeated
        // calls return the same instance and callers may modify it in place.
        if (TransformMatrix3.ᜁ(transform, null))
        {
            transform = new TransformMatrix3();
        }
        return transform;
    }

    /// <summary>
    /// Sets the transformation of this brush.
    /// </summary>
    public void SetBrush(TransformMatrix3 value)
    {
        // The value is stored as given, so a null here makes the next GetBrush call create a fresh
        // matrix.
        transform = value;
    }

    /// <summary>
    /// Gets the <see cref="System.Drawing.Drawing2D.WrapMode"/> of this brush.
    /// </summary>
    public WrapMode GetWrap()
    {
        return wrapMode;
    }

    /// <summary>
    /// Sets the <see cref="System.Drawing.Drawing2D.WrapMode"/> of this brush.
    /// </summary>
    public void SetWrap(WrapMode value)
    {
        wrapMode = value;
    }

    #endregion
}
