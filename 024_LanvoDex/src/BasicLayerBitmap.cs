internal class SignatureOptions
{
    private string text;

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public SignatureOptions(
        string reductionModelColor)
    {
        this.text = reductionModelColor;
    }
}

internal class SignatureFormat
{
    private string left;
    private string right;

    public string Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public string Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }

    public SignatureFormat(
        string ellipseModelColor,
        string ellipseModelEndPoint)
    {
        this.left = ellipseModelColor;
        this.right = ellipseModelEndPoint;
    }
}

#if LANVODEX_024_TEXTSTATEBASE // out (LanvoDex.Graphics.props): the PostScript view layer text-state base; nothing compiled names or derives from it (its subclasses are outside the build)
/// <summary>
/// Abstract base for layer states that link into a two-way chain. Each node keeps one link forward
/// and one back.
/// </summary>
internal abstract class TextStateBase : IChainNode
{
    private IChainNode next;
    private IChainNode previous;
    private readonly LanvoDex.General.Render.ViewLayer.LayerType kind;
    private ContentChangedHandler contentChanged;

    public IChainNode Next
    {
        get
        {
            return this.next;
        }
    }

    public IChainNode Previous
    {
        get
        {
            return this.previous;
        }
    }

    protected LanvoDex.General.Render.ViewLayer.LayerType Kind
    {
        get
        {
            return this.kind;
        }
    }

    /// <summary>
    /// True only after Clone2 has linked a copy after this node.
    /// </summary>
    public bool GetIsValid()
    {
        return next != null;
    }

    /// <summary>
    /// True only for a node that Clone2 produced, since only Clone2 sets a back link.
    /// </summary>
    public bool GetIsDirty()
    {
        return previous != null;
    }

    protected TextStateBase(
        LanvoDex.General.Render.ViewLayer.LayerType type)
    {
        next = null;
        previous = null;
        kind = type;
    }

    /// <summary>
    /// Puts a fresh copy after this node and links it back here. Any node already in Next is
    /// dropped from the chain.
    /// </summary>
    public IChainNode Clone2()
    {
        // Clone must return a TextStateBase subtype, or this cast throws InvalidCastException.
        next = (TextStateBase)this.Clone();
        ((TextStateBase)this.next).previous = this;
        return this.Next;
    }

    /// <summary>
    /// Returns the node this one was copied from, or null if it was not made by Clone2.
    /// </summary>
    public IChainNode CreateChild()
    {
        return this.Previous;
    }

    public void Attach(ContentChangedHandler value)
    {
        ContentChangedHandler eh;
        ContentChangedHandler temp;
        // Lock-free add. If another thread swaps the delegate between the read and the exchange,
        // the loop retries with the new value, so no handler is lost.
        do
        {
            eh = this.contentChanged;
            temp = (ContentChangedHandler)System.Delegate.Combine(eh, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref this.contentChanged, temp, eh) != eh);
    }

    public void Detach(ContentChangedHandler value)
    {
        ContentChangedHandler eh;
        ContentChangedHandler temp;
        do
        {
            eh = this.contentChanged;
            temp = (ContentChangedHandler)System.Delegate.Remove(eh, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref this.contentChanged, temp, eh) != eh);
    }

    public abstract object Clone();

    public abstract void Dispose();
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // StrokeShapeBase: named by no compiled file; on types or members held nowhere
/// <summary>
/// Builds a filled region on one side of a line through (verticalX, horizontalY) with coefficients
/// slope and intercept. The path goes into canvas and, if asked, into a clip element's commands.
/// </summary>
internal class StrokeShapeBase
{
    protected const float Epsilon = 0.001f;
    protected float width;
    protected float height;
    protected float verticalX;
    protected float horizontalY;
    protected float slope;
    protected float intercept;
    protected System.Drawing.Color color;
    protected RenderPath canvas = RendererFactory.CreatePen(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
    public RenderPath Canvas
    {
        get
        {
            return this.canvas;
        }
    }

    /// <summary>
    /// Gives the constant term C of a*x + b*y + C = 0 through a point. With point (3, 4), a = 1 and
    /// b = 2, C is -(4*2 + 3*1) = -11.
    /// </summary>
    protected float ComputeOffset(
        float hideSize,
        float drawColor,
        float hideLessLine,
        float cutLine)
    {
        return -(drawColor * cutLine + hideSize * hideLessLine);
    }

    public System.Drawing.PointF[] linePoints = new System.Drawing.PointF[2];
    public StrokeShapeBase(
        float commentMargin,
        float edgeEndPoint,
        float minX,
        float minY,
        float A,
        float B,
        System.Drawing.Color color)
    {
        width = commentMargin;
        height = edgeEndPoint;
        verticalX = minX;
        horizontalY = minY;
        // Coefficients within Epsilon of zero are snapped to exactly 0, so that the exact-zero
        // tests in Draw catch near-vertical and near-horizontal lines.
        if (System.Math.Abs(A) < 0.001f)
        {
            this.slope = 0f;
        }
        else
        {
            slope = A;
        }
        if (System.Math.Abs(B) < 0.001f)
        {
            this.intercept = 0f;
        }
        else
        {
            intercept = B;
        }
        this.color = color;
    }

    /// <summary>
    /// Appends to canvas without clearing it, so each call adds another closed outline to the same
    /// path.
    /// </summary>
    public virtual void Draw(
        ClipElement checkH,
        float cutWidth,
        float cutMargin,
        bool x)
    {
        // This test runs first, so a zero intercept counts as vertical even when slope is also
        // zero.
        if (intercept == 0f)
        {
            linePoints[0] = new System.Drawing.PointF(verticalX, 0);
            linePoints[1] = new System.Drawing.PointF(verticalX, cutMargin);
            canvas.MoveTo(verticalX, 0);
            canvas.LineTo(verticalX, cutMargin);
            canvas.LineTo(width, cutMargin);
            canvas.LineTo(width, 0);
        }
        else if (slope == 0f)
        {
            linePoints[0] = new System.Drawing.PointF(0, horizontalY);
            linePoints[1] = new System.Drawing.PointF(cutWidth, horizontalY);
            canvas.MoveTo(0, horizontalY);
            canvas.LineTo(cutWidth, horizontalY);
            canvas.LineTo(cutWidth, height);
            canvas.LineTo(0, height);
        }
        else
        {
            // intercept is non-zero here, so the divisions are defined. With C = -11, intercept 2,
            // slope 1 and cutWidth 10, y is 5.5 and y0 is 0.5.
            float B = ComputeOffset(verticalX, horizontalY, slope, intercept);
            float y = -B / intercept;
            float y0 = -(B + cutWidth * slope) / intercept;
            // The recorded end points are rounded to whole units, but the path below keeps the
            // exact values.
            linePoints[0] = new System.Drawing.PointF(0, (float)System.Math.Round(y));
            linePoints[1] = new System.Drawing.PointF(cutWidth, (float)System.Math.Round(y0));
            // The edge moves by one unit, up when height is non-zero and down when it is zero, so
            // the filled band starts just past the line.
            if (height != 0f)
            {
                canvas.MoveTo(0, y - 1);
                canvas.LineTo(cutWidth, y0 - 1);
                canvas.LineTo(cutWidth, height);
                canvas.LineTo(0, height);
            }
            else
            {
                canvas.MoveTo(0, y + 1);
                canvas.LineTo(cutWidth, y0 + 1);
                canvas.LineTo(cutWidth, height);
                canvas.LineTo(0, height);
            }
        }
        // The path and its brush are added as a pair, with the path first.
        if (x)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color);
            checkH.Commands.Add(canvas.GetNativePath());
            checkH.Commands.Add(brush);
        }
    }
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ColorValue4 (a System.Drawing colour as ILevelState: channels, SetLevel = alpha, Clone): named by no compiled file, as 024 PatternBrush/GraphicsConverter are out; with it 024 ILevelState.cs, named only here
internal class ColorValue4 : ILevelState
{
    private System.Drawing.Color colorValue;

    public ColorValue4(
        byte r,
        byte g,
        byte b)
    {
        // Color.FromArgb with three parts gives full alpha, 255.
        colorValue = System.Drawing.Color.FromArgb(r, g, b);
    }

    public ColorValue4(
        System.Drawing.Color color)
    {
        colorValue = color;
    }

    public ColorValue4()
    {
        // Color.Empty has every component zero, including alpha.
        colorValue = System.Drawing.Color.Empty;
    }

    public byte Red
    {
        get
        {
            return this.colorValue.R;
        }
    }

    public byte Green
    {
        get
        {
            return this.colorValue.G;
        }
    }

    public byte Blue
    {
        get
        {
            return this.colorValue.B;
        }
    }

    public object GetBoxedColor()
    {
        return this.colorValue;
    }

    public void SetBoxedColor(object value)
    {
        this.colorValue = (System.Drawing.Color)value;
    }

    public byte Alpha
    {
        get
        {
            return this.colorValue.A;
        }
    }

    /// <summary>
    /// Replaces only alpha. Red, green and blue stay the same.
    /// </summary>
    public void SetLevel(byte value)
    {
        this.colorValue = System.Drawing.Color.FromArgb(value, colorValue);
    }

    /// <summary>
    /// Rebuilds the colour from its ARGB parts, so a named colour comes back unnamed with the same
    /// values.
    /// </summary>
    public ILevelState Clone()
    {
        ColorValue4 color = new ColorValue4(Red, Green, Blue);
        color.SetLevel(this.Alpha);
        return color;
    }
}
#endif
