/*
 * Three drawing helpers live here: a cursor that owns a CellLayout and tracks a state, a count,
 * two alignment values and a label; a color stop compared by exact value; and a fill that turns
 * the fill type held in a shared FillContext into GDI+ brushes. The fill reads its mode from the
 * context on every call, so when SetHatch changes the context it also changes the branch that
 * CreateBrush, ReleaseBrush and SameAs take. Brushes from CreateBrush belong to the caller and go
 * back through ReleaseBrush, which disposes them. Both disposable classes free their owned objects
 * once, through Dispose, or through the finalizer without managed cleanup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SpreadsheetCursor : CacheBase
{
    /// <summary>
    /// Created in the constructor and owned here; Engine and Cell both hand out this same instance,
    /// and ReleaseResources disposes it.
    /// </summary>
    private CellLayout layout;
    private CursorState state;
    private int count;
    private Alignment4 primaryStyle;
    private Alignment4 secondaryStyle;
    private bool isReady;
    private string label = "";
    private bool isActive;
    /// <summary>
    /// Set by the first ReleaseResources call, so later Dispose or finalizer calls do nothing.
    /// </summary>
    private bool disposed;

    internal bool IsActive()
    {
        return this.isActive;
    }

    internal void IsActive(bool value)
    {
        this.isActive = value;
    }

    internal SpreadsheetCursor(ChartData chartData, object source, ShapeKind shapeKind)
    {
        this.layout = new CellLayout(chartData, source, shapeKind);
        this.count = 0;
        // The layout's border starts with no fill, so a new cursor draws no border fill until the
        // fill type is changed.
        this.layout.BorderPainter().FillType(FillMode3.None);
        this.primaryStyle = Alignment4.Center;
        this.secondaryStyle = Alignment4.Center;
        // New cursors start active; the Count setter clears this flag.
        this.isActive = true;
    }

    internal CellLayout Engine()
    {
        return this.layout;
    }

    public CellBase Cell()
    {
        return this.layout;
    }

    public CursorState State()
    {
        return this.state;
    }

    public void State(CursorState value)
    {
        this.state = value;
    }

    /// <summary>
    /// A label set through the setter is returned whenever it is not empty; setting an empty label
    /// falls back to the state switches below.
    /// </summary>
    public string Label()
    {
        if (this.label != "")
            return this.label;
        switch (this.state)
        {
            case CursorState.Closed:
                return "";
            case CursorState.Cancelled:
                return "";
        }
        switch (this.state)
        {
            case CursorState.Error:
                return "";
            default:
            case CursorState.Paused:
            case CursorState.Waiting:
            case CursorState.Unknown:
                return "";
            case CursorState.Saving:
                return "";
            case CursorState.Loading:
                return "";
            case CursorState.Ready:
                return "";
        }
    }

    public void Label(string value)
    {
        this.label = value;
    }

    public int Count()
    {
        return this.count;
    }

    /// <summary>
    /// Setting the count also deactivates the cursor, so a caller that needs it active must call
    /// IsActive(true) after setting the count.
    /// </summary>
    public void Count(int value)
    {
        this.count = value;
        this.IsActive(false);
    }

    public Alignment4 PrimaryStyle()
    {
        return this.primaryStyle;
    }

    public void PrimaryStyle(Alignment4 value)
    {
        this.primaryStyle = value;
    }

    public Alignment4 SecondaryStyle()
    {
        return this.secondaryStyle;
    }

    public void SecondaryStyle(Alignment4 value)
    {
        this.secondaryStyle = value;
    }

    public bool IsReady()
    {
        return this.isReady;
    }

    public void IsReady(bool value)
    {
        this.isReady = value;
    }

    ~SpreadsheetCursor()
    {
        this.ReleaseResources(false);
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        // Suppressing finalization after cleanup keeps the finalizer from running ReleaseResources
        // a second time.
        GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        if (this.disposed)
            return;
        // With disposing true the owned layout is disposed; from the finalizer only the flag is
        // set, because the layout may already have been finalized.
        if ((disposing) && (this.layout != null))
            this.layout.Dispose();
        this.disposed = true;
    }
}

internal class ColorStop : GradientStop2
{
    private Color color;
    private float position;

    public Color StopColor()
    {
        return this.color;
    }

    public void StopColor(Color value)
    {
        this.color = value;
    }

    public float StopPosition()
    {
        return this.position;
    }

    public void StopPosition(float value)
    {
        this.position = value;
    }

    /// <summary>
    /// Positions must match exactly as floats, then A, R, G and B are checked one by one. Two
    /// colors with equal channels count as the same even if one came from a known color name and
    /// the other from ARGB values. other must not be null.
    /// </summary>
    internal bool SameAs(ColorStop other)
    {
        if (this.StopPosition() != other.StopPosition())
            return false;
        Color color1 = this.StopColor();
        while (color1.A != other.StopColor().A)
            return false;
        Color color2 = this.StopColor();
        while (color2.R != other.StopColor().R)
            return false;
        Color color3 = this.StopColor();
        while (color3.G != other.StopColor().G)
            return false;
        Color color4 = this.StopColor();
        while (color4.B != other.StopColor().B)
            return false;
        return true;
    }
}

internal class HatchFill : IHatchBrush
{
    /// <summary>
    /// Shared fill settings; its fill type decides which of the three brush sources below is used.
    /// </summary>
    private FillContext context;
    /// <summary>
    /// Null until SetHatch runs; it is replaced and disposed there, and disposed again in
    /// ReleaseResources.
    /// </summary>
    private HatchBrush hatchBrush;
    private TextureFiller textureFiller;
    private GradientBrushFactory gradientFactory;
    private bool disposed;

    internal HatchBrush HatchBrush()
    {
        return this.hatchBrush;
    }

    internal GradientBrushFactory PathBrush()
    {
        return this.gradientFactory;
    }

    internal TextureFiller TextureBrush()
    {
        return this.textureFiller;
    }

    public IPathFillOptions PathFillOptions()
    {
        return this.gradientFactory;
    }

    public FontTarget Brush()
    {
        return this.textureFiller;
    }

    public HatchFill(FillContext context)
    {
        this.context = context;
        // The gradient and texture sources are made up front, so the gradient and texture branches
        // of CreateBrush and SameAs find them; the hatch brush exists only after SetHatch.
        this.gradientFactory = new GradientBrushFactory();
        this.textureFiller = new TextureFiller();
    }

    public void SetHatch(System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.Drawing2D.HatchStyle style)
    {
        // Switching the shared context to Hatch first means the next CreateBrush takes the hatch
        // branch. The old brush is disposed before its replacement is stored.
        this.context.FillType(FillMode3.Hatch);
        if (this.hatchBrush != null)
            this.hatchBrush.Dispose();
        this.hatchBrush = new HatchBrush(style, foreColor, backColor);
    }

    internal FillMode3 FillType()
    {
        return this.context.FillType();
    }

    internal Brush CreateBrush(Rectangle bounds)
    {
        // The path is needed only to build the brush and is disposed when the using block ends,
        // after the inner call has made the brush. Brightness 1 keeps hatch colors unchanged.
        using (GraphicsPath path = new GraphicsPath())
        {
            path.AddRectangle(bounds);
            return this.CreateBrush(path, false, 1f);
        }
    }

    /// <summary>
    /// Same as the Rectangle overload, for float bounds.
    /// </summary>
    internal Brush CreateBrush(RectangleF bounds)
    {
        using (GraphicsPath path = new GraphicsPath())
        {
            path.AddRectangle(bounds);
            return this.CreateBrush(path, false, 1f);
        }
    }

    /// <summary>
    /// Each call returns a new brush that the caller should hand to ReleaseBrush; a fill type with
    /// no branch here gets a white solid brush.
    /// </summary>
    public Brush CreateBrush(GraphicsPath path, bool flag, float brightness)
    {
        switch (this.FillType())
        {
            case FillMode3.Gradient:
                return this.PathBrush().CreateBrush(path, (Pen)null, flag, brightness);
            case FillMode3.Texture:
                return this.TextureBrush().CreateBrush(path, brightness);
            case FillMode3.Hatch:
                // Hatch colors are scaled per channel by brightness while alpha is kept. For
                // example, a foreground of (255, 200, 101, 40) at 0.5 gives (255, 100, 50, 20),
                // because the int casts truncate. A brightness that pushes a channel past 255, or
                // a negative one, makes Color.FromArgb throw.
                Color foregroundColor1 = this.hatchBrush.ForegroundColor;
                byte A = foregroundColor1.A;
                Color foregroundColor2 = this.hatchBrush.ForegroundColor;
                int R = (int)(foregroundColor2.R * brightness);
                Color foregroundColor3 = this.hatchBrush.ForegroundColor;
                int G = (int)(foregroundColor3.G * brightness);
                Color foregroundColor4 = this.hatchBrush.ForegroundColor;
                int B = (int)(foregroundColor4.B * brightness);
                System.Drawing.Color color1 = Color.FromArgb(A, R, G, B);
                Color backgroundColor1 = this.hatchBrush.BackgroundColor;
                byte num1 = backgroundColor1.A;
                Color backgroundColor2 = this.hatchBrush.BackgroundColor;
                float num2 = backgroundColor2.R;
                float num3 = brightness;
                int num4 = (int)(num2 * num3);
                Color backgroundColor3 = this.hatchBrush.BackgroundColor;
                float num5 = backgroundColor3.G;
                float num6 = brightness;
                int num7 = (int)(num5 * num6);
                Color backgroundColor4 = this.hatchBrush.BackgroundColor;
                float num8 = backgroundColor4.B;
                float num9 = brightness;
                System.Drawing.Color color2 = Color.FromArgb(num1, num4, num7, (int)(num8 * num9));
                // The stored hatch brush is left untouched; a new brush with the same style is
                // built from the scaled colors.
                return new HatchBrush(this.hatchBrush.HatchStyle, color1, color2);
            default:
                return new SolidBrush(Color.White);
        }
    }

    /// <summary>
    /// Every fill type disposes the brush, so the brush must not be used after this call.
    /// </summary>
    public void ReleaseBrush(Brush brush)
    {
        switch (this.FillType())
        {
            case FillMode3.Gradient:
            case FillMode3.Hatch:
                brush.Dispose();
                break;
            case FillMode3.Texture:
                brush.Dispose();
                break;
            default:
                brush.Dispose();
                break;
        }
    }

    /// <summary>
    /// Equality follows the fill type: gradient and texture fills defer to their sources, while
    /// hatch fills compare the style and every channel of both colors. Any other fill type returns
    /// false, so two fills of such a type are never equal, even when their types match.
    /// </summary>
    public bool SameAs(HatchFill other)
    {
        if (other == null)
            return false;
        if (this.FillType() != other.FillType())
            return false;
        if (this.FillType() == FillMode3.Gradient)
            return this.PathBrush().SameAs(other.PathBrush());
        if (this.FillType() == FillMode3.Hatch)
        {
            if (this.HatchBrush().HatchStyle != other.HatchBrush().HatchStyle)
                return false;
            Color backgroundColor1 = this.HatchBrush().BackgroundColor;
            while (backgroundColor1.A != other.HatchBrush().BackgroundColor.A)
                return false;
            Color backgroundColor2 = this.HatchBrush().BackgroundColor;
            while (backgroundColor2.R != other.HatchBrush().BackgroundColor.R)
                return false;
            Color backgroundColor3 = this.HatchBrush().BackgroundColor;
            while (backgroundColor3.G != other.HatchBrush().BackgroundColor.G)
                return false;
            Color backgroundColor4 = this.HatchBrush().BackgroundColor;
            while (backgroundColor4.B != other.HatchBrush().BackgroundColor.B)
                return false;
            Color foregroundColor1 = this.HatchBrush().ForegroundColor;
            while (foregroundColor1.A != other.HatchBrush().ForegroundColor.A)
                return false;
            Color foregroundColor2 = this.HatchBrush().ForegroundColor;
            while (foregroundColor2.R != other.HatchBrush().ForegroundColor.R)
                return false;
            Color foregroundColor3 = this.HatchBrush().ForegroundColor;
            while (foregroundColor3.G != other.HatchBrush().ForegroundColor.G)
                return false;
            Color foregroundColor4 = this.HatchBrush().ForegroundColor;
            while (foregroundColor4.B != other.HatchBrush().ForegroundColor.B)
                return false;
            return true;
        }
        if (this.FillType() == FillMode3.Texture)
            return this.TextureBrush().SameAs(other.TextureBrush());
        return false;
    }

    ~HatchFill()
    {
        this.ReleaseResources(false);
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The texture filler and hatch brush are disposed only when disposing is true; the flag keeps
    /// a second call from disposing them again.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (this.disposed)
            return;
        if ((disposing) && (this.textureFiller != null))
            this.textureFiller.Dispose();
        if ((disposing) && (this.hatchBrush != null))
            this.hatchBrush.Dispose();
        this.disposed = true;
    }
}
