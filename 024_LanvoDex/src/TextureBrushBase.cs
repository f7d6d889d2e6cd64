/// <summary>
/// Abstract brush base, built on BrushBase with a given PsBrushType, that holds a wrap mode and a
/// transform matrix. The second constructor chains to the first and then sets Wrap. Transform's
/// getter never returns null: whenever the field is null, including after null is assigned, it
/// creates a new TransformMatrix and stores it.
/// </summary>
abstract class TextureBrushBase : BrushBase
{
    protected TextureBrushBase(LanvoDex.General.Paper.Drawing.PsBrushType brushType)
        : base(brushType)
    {
    }

    protected TextureBrushBase(System.Drawing.Drawing2D.WrapMode wrapMode,
        LanvoDex.General.Paper.Drawing.PsBrushType brushType
        )
        : this(brushType)
    {
        Wrap = wrapMode;
    }

    TransformMatrix transform;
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
        set
        {
            transform = value;
        }
    }

    System.Drawing.Drawing2D.WrapMode wrap;
    public System.Drawing.Drawing2D.WrapMode Wrap
    {
        get
        {
            return wrap;
        }
        set
        {
            wrap = value;
        }
    }
}
