using LanvoDex.General.Paper.Drawing;

internal abstract class Brush2
{
    #region Fields
    private readonly PsBrushType brushType;
    #endregion

    #region Constructor
    protected Brush2(PsBrushType type)
    {
        brushType = type;
    }

    public Brush2()
    {
    }
    #endregion

    #region Properties
    public PsBrushType BrushType
    {
        get { return brushType; }
    }

    public virtual bool IsTextureFill
    {
        get
        {
            return false;
        }
    }
    #endregion

    #region Static Factory Functions
#if LANVODEX_015_UNNAMED_COPIES // CreateDefault: no built caller; the solid brush of this brush family (ColorBrush) and ArgbColor.Default are held nowhere
    public static Brush2 CreateDefault()
    {
        return new ColorBrush(ArgbColor.Default);
    }
#endif
    #endregion
}
