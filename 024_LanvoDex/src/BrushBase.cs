/*
 * Abstract base for brushes: it stores the brush type given by a subclass and reports not complex
 * unless a subclass overrides IsComplex.
 */
using LanvoDex.General.Paper.Drawing;

internal abstract class BrushBase
{
    private readonly PsBrushType m_type;
    protected BrushBase(PsBrushType colorType)
    {
        m_type = colorType;
    }

    public BrushBase()
    {
    }

    #region Property
    public PsBrushType BrushType
    {
        get
        {
            return m_type;
        }
    }
    public virtual bool IsComplex
    {
        get
        {
            return false;
        }
    }
    #endregion
    /// <summary>
    /// Returns a ColorFill of ColorValue2.Yellow.
    /// </summary>
    public static BrushBase CreateDefault()
    {
        return new ColorFill(ColorValue2.Yellow);
    }
}
