using LanvoDex.General.Paper.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Provides a base class for brushes that carry a transform and a wrap mode.
/// </summary>
internal abstract class PsWrappedBrush : PsBrushBase
{
    #region FIELDS

    private TransformMatrix2 brush;
    private WrapMode wrapMode;

    #endregion

    #region CTORS

    /// <summary>
    /// Initializes a new instance of the <see cref="PsWrappedBrush"/> class.
    /// </summary>
    /// <param name="brushType">Brush type.</param>
    protected PsWrappedBrush(PsBrushType brushType)
        : base(brushType)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PsWrappedBrush"/> class.
    /// </summary>
    /// <param name="wrapMode">Wrap mode.</param>
    /// <param name="brushType">Brush type.</param>
    protected PsWrappedBrush(WrapMode wrapMode, PsBrushType brushType)
        : this(brushType)
    {
        this.WrapMode = wrapMode;
    }

    #endregion

    #region PUBLIC PROPERTIES

    /// <summary>
    /// Gets or sets the transform.
    /// </summary>
    /// <value>The transform.</value>
    public TransformMatrix2 Brush
    {
        get
        {
            if (TransformMatrix2.AreEqual(brush, null))
                brush = new TransformMatrix2();

            return brush;
        }
        set
        {
            brush = value;
        }
    }

    /// <summary>
    /// Gets or sets the wrap mode.
    /// </summary>
    /// <value>The wrap mode.</value>
    public WrapMode WrapMode
    {
        get { return wrapMode; }
        set { wrapMode = value; }
    }

    #endregion
}
