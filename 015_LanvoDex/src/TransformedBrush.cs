/*
 * Base for brushes that carry a transform matrix and a wrap mode in addition to the brush type.
 */
using LanvoDex.General.Paper.Drawing;

internal abstract class TransformedBrush : Brush2
{
    #region Fields
    private TransformMatrix transform;
    private System.Drawing.Drawing2D.WrapMode drawWrapMode;
    #endregion

    #region Constructor
    /// <summary>
    /// Leaves WrapMode at the enum's default value; the other constructor sets the wrap mode after
    /// the type.
    /// </summary>
    protected TransformedBrush(PsBrushType type)
        : base(type)
    {
    }

    protected TransformedBrush(System.Drawing.Drawing2D.WrapMode mode, PsBrushType type) : this(type)
    {
        WrapMode = mode;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The getter never returns null: if no matrix was set, or null was assigned, it creates a new
    /// TransformMatrix and keeps it.
    /// </summary>
    public TransformMatrix Transform
    {
        get
        {
            if (transform == null)
            {
                transform = new TransformMatrix();
            }
            return transform;
        }

        set { transform = value; }
    }

    public System.Drawing.Drawing2D.WrapMode WrapMode
    {
        get { return drawWrapMode; }
        set { drawWrapMode = value; }
    }
    #endregion
}
