/// <summary>
/// Base for chart elements that hold their own drawing state (canvas, pen, text format, font set,
/// black-and-white mode, plus FrameAxis and LabelAxis values) and turn it into a ShapeLayout2. The
/// canvas, pen, text format and font set are created with defaults on first read, so a setter given
/// null makes the next read create a fresh default. CreateLayout takes its size from the font set,
/// shrunk by the scale factors of jdq() when HasNamedAction allows it, and records that shrinking
/// in isScaledDown. ApplyTransforms later reads that flag to undo the shrink on child elements, so
/// it gives the intended result only after CreateLayout has run.
/// </summary>
internal abstract class ChartElementBase2 : ChartElement2, IDrawingContext
{
    private ActionWriter canvas;

    private IEvaluator pen;

    private ReferenceContext textFormat;

    private FontSet fontSet;

    private bool isScaledDown;

    private FrameAxis font;

    private LabelAxis transform;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode bwMode;

    public FrameAxis Font()
    {
        return font;
    }

    public void SetFont(FrameAxis A_0)
    {
        font = A_0;
    }

    public LabelAxis Transform()
    {
        return transform;
    }

    public void SetTransform(LabelAxis A_0)
    {
        transform = A_0;
    }

    public ActionWriter Canvas()
    {
        if (canvas == null)
        {
            canvas = new ActionWriter();
        }
        return canvas;
    }

    public void SetCanvas(ActionWriter A_0)
    {
        canvas = A_0;
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode BwMode()
    {
        return bwMode;
    }

    public void SetBwMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode A_0)
    {
        bwMode = A_0;
    }

    public IEvaluator Pen()
    {
        if (pen == null)
        {
            pen = new DefaultPen();
        }
        return pen;
    }

    public void SetPen(IEvaluator A_0)
    {
        pen = A_0;
    }

    public ReferenceContext TextFormat
    {
        get
        {
            if (textFormat == null)
            {
                textFormat = new ReferenceContext();
            }
            return textFormat;
        }
    }

    public void SetTextFormat(ReferenceContext A_0)
    {
        textFormat = A_0;
    }

    public override FontSet Fonts()
    {
        if (fontSet == null)
        {
            fontSet = new FontSet();
        }
        return fontSet;
    }

    public void SetFonts(FontSet A_0)
    {
        fontSet = A_0;
    }

    protected ShapeLayout2 CreateLayout(DrawingContext A_0)
    {
        // The ColorContext takes this element, the context's aawa() value and the lazily created
        // TextFormat, then is filled from the font set and three more values of the drawing
        // context before it goes into the layout.
        ColorContext colorContext = new ColorContext(this, A_0.aawa(), TextFormat);
        colorContext.alat(Fonts().andj());
        colorContext.alaw(A_0.aawc());
        colorContext.alat(A_0.aawd());
        colorContext.alaq(A_0.aawe());
        // This call may set isScaledDown as a side effect, which ComputeScaleFactors depends on
        // later.
        System.Drawing.SizeF size = ComputeScaledSize();
        return new ShapeLayout2(size.Width, size.Height, Pen(), Brush(), colorContext, Canvas().usp());
    }

    private System.Drawing.SizeF ComputeScaledSize()
    {
        FontSet fonts = Fonts();
        double width = fonts.anda();
        double height = fonts.andc();
        if (null != jdq())
        {
            double scaleX = jdq().Fonts().andb();
            double scaleY = jdq().Fonts().andd();
            // isScaledDown is set whenever either factor is below 1, even if HasNamedAction is
            // false and the size is left unscaled.
            if (scaleX < 1.0 || scaleY < 1.0)
            {
                isScaledDown = true;
                if (HasNamedAction())
                {
                    width *= scaleX;
                    height *= scaleY;
                }
            }
        }
        return new System.Drawing.SizeF((float)width, (float)height);
    }

    /// <summary>
    /// Subclasses return true to let the parent's scale factors shrink the layout and later be
    /// undone in ApplyTransforms.
    /// </summary>
    protected virtual bool HasNamedAction()
    {
        return false;
    }

    protected void ApplyTransforms(ChartRenderer3 A_0, LayoutNode A_1)
    {
        System.Drawing.SizeF scale = ComputeScaleFactors();
        ElementTransform elementTransform = A_0.oqi(scale.Width, scale.Height);
        for (int i = 0; i < A_1.izn(); i++)
        {
            ChartElement element = A_1.izm(i);
            if (element == null)
            {
                continue;
            }
            ChartPath path = element as ChartPath;
            if (path != null)
            {
                ApplyTransform(path, elementTransform);
                continue;
            }
            ApplyTransform(element, elementTransform);
        }
        A_1.Box(elementTransform.rpi());
    }

    private System.Drawing.SizeF ComputeScaleFactors()
    {
        if (!isScaledDown || !HasNamedAction())
        {
            return new System.Drawing.SizeF(1.0f, 1.0f);
        }
        float scaleX = jdq().Fonts().andb();
        float scaleY = jdq().Fonts().andd();
        float width;
        float height;
        if (scaleX != 0f)
        {
            width = 1.0f / scaleX;
        }
        else
        {
            width = 1f;
        }
        if (scaleY != 0f)
        {
            height = 1.0f / scaleY;
        }
        else
        {
            height = 1f;
        }
        return new System.Drawing.SizeF(width, height);
    }

    protected void ApplyTransform(ChartPath A_0, ElementTransform A_1)
    {
        A_0.izx(A_1.rpg());
    }

    protected virtual void ApplyTransform(ChartElement A_0, ElementTransform A_1)
    {
    }

    protected ChartElementBase2()
    {
    }
}
