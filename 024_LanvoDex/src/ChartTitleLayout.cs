/// <summary>
/// Lays out a chart title. The constructor works out the target rectangle from the given area and
/// any manual layout, then Build measures the title text with LabelLayout2 within a width limit,
/// records its width and its padded height, puts the text group into one LayoutElement2, and
/// Position moves that element inside the rectangle by title position. Build returns early, adding
/// nothing, when there is no title element, when the source flag holds, or when there is no text.
/// AddToContext attaches the element to the context's container, and MoveTitleTo can move it again
/// later.
/// </summary>
internal class ChartTitleLayout
{
    private float titleWidth;
    private float titleHeight;
    private readonly TitleSource source;
    private readonly LayoutElement2 element;
    private readonly ChartContext context;
    private System.Drawing.RectangleF bounds;

    internal ChartTitleLayout(TitleSource titleSource, ChartContext chartContext, System.Drawing.RectangleF area)
    {
        context = chartContext;
        source = titleSource;
        // source must be assigned first, because GetLabelLayout reads it, and bounds must be set
        // before Build, which reads them.
        bounds = ChartFormatHelper.ComputeLayoutRectangle(area, this.GetLabelLayout(), context);
        // The element must exist before Build, because Build adds the text group to it.
        element = new LayoutElement2();
        this.Build();
    }

    internal void AddToContext()
    {
        context.ahlp().Add3(element);
    }

    internal void MoveTitleTo(float x, float y)
    {
        // Build can return before Position has set a transform, so this check supplies one before
        // the move below.
        if (TransformMatrix2.alhg(element.Page(), null))
            element.SetParentElement(new TransformMatrix2());
        element.Page().alhe(x, y);
    }

    private void Build()
    {
        if (TitleElement() == null)
            return;
        if (source.__ne7f6c011776e8db7cd330b54())
            return;
        source.__n2c624232cdd221771294dfbb();
        if (TitleElement().oyb() == null)
            return;
        float maxWidth;
        // Titles with position value 0 or Bottom may use the full width of the bounds. Other
        // titles get a fifth of the chart width plus twice ovw: width 500 and ovw 4 give 108.
        if (this.IsHorizontal())
            maxWidth = bounds.Width;
        else
            maxWidth = context.ahlt().Width / 5f + 2f * context.ahlq().ovw;
        double deviceAngle = this.GetRotationAngle();
        // At ±90 or ±270 degrees the text runs vertically, so the height of the bounds becomes the
        // width limit.
        if (MathUtil2.ajqv(deviceAngle, 90.0) || MathUtil2.ajqv(deviceAngle, -90.0) || MathUtil2.ajqv(deviceAngle, 270.0) || MathUtil2.ajqv(deviceAngle, -270.0))
            maxWidth = bounds.Height;
        LabelLayout2 sizeMetricsRecord = LabelLayout2.Create(TitleElement().oyb(), TitleElement().oyc(), TitleElement().oya(), this.CreateRunProperties(), context.ahlq().owu().ovu(), maxWidth, context, (FillStyle)context.ahlq().owy(), true);
        titleWidth = sizeMetricsRecord.Bounds().Size.Width;
        // Only the height gets the ovw padding on both sides; the width is the bare text width.
        titleHeight = sizeMetricsRecord.Bounds().Size.Height + 2f * context.ahlq().ovw;
        element.Add3(sizeMetricsRecord.Group());
        // Position runs last because centring and edge alignment read titleWidth and titleHeight.
        this.Position();
    }

    private double GetRotationAngle()
    {
        if (TitleElement() == null)
            return 0.0;
        // With no text, or when alcx() is 0, the angle comes from the title's own LayoutOptions.
        // Otherwise those options are first given to the text's object through adok, and the angle
        // is read from there.
        if (TitleElement().oyb() == null || TitleElement().oyb().alcx() == 0)
            return TitleElement().oyc().LayoutOptions.adou().aovl();
        TitleElement().oyb().alda().aiwa().adok(TitleElement().oyc().LayoutOptions);
        return TitleElement().oyb().alda().aiwa().adou().aovl();
    }

    private RunProperties CreateRunProperties()
    {
        RunProperties runProperties = new RunProperties();
        runProperties.CopyFrom(context.ahlq().owu().ovs());
        // When the source flag is false, the font size comes from ovr(). When it is true, the
        // fixed value is set only if ovq() holds, and otherwise the size copied from ovs() stays.
        if (!source.__n7902699be42c8a8e46fbbb45()) {
            runProperties.SetFontSize(context.ahlq().owu().ovr().GetFontSize());
            return runProperties;
        }
        if (context.ahlq().owu().ovq())
            runProperties.SetFontSize(new BodyRotation(1800));
        return runProperties;
    }

    private void Position()
    {
        // A new transform is set on each call, so the move below starts fresh.
        element.SetParentElement(new TransformMatrix2());
        // A manual label layout takes precedence over the position switch and puts the title at
        // the top-left of bounds.
        if (GetLabelLayout() != null) {
            element.Page().alhe(bounds.X, bounds.Y);
            return;
        }
        switch (TitlePosition()) {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top:
                // Centres the title horizontally: bounds X 0, width 400 and title width 100 give
                // 150.
                element.Page().alhe(bounds.X + (bounds.Width - TitleWidth()) / 2f, bounds.Y);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Bottom:
                // Aligns the bottom edge of the title with the bottom of bounds.
                element.Page().alhe(bounds.X + (bounds.Width - TitleWidth()) / 2f, bounds.Y + bounds.Height - this.TitleHeight());
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Left:
                element.Page().alhe(bounds.X, bounds.Y + (bounds.Height - this.TitleHeight()) / 2f);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Right:
                element.Page().alhe(bounds.X + bounds.Width - this.TitleWidth(), bounds.Y + (bounds.Height - this.TitleHeight()) / 2f);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight:
                element.Page().alhe(bounds.X + (bounds.Width - this.TitleWidth()), bounds.Y);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.BottomRight:
                element.Page().alhe(bounds.X + (bounds.Width - this.TitleWidth()), bounds.Y + bounds.Height - this.TitleHeight());
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.LeftTop:
                element.Page().alhe(bounds.X, bounds.Y);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.RightTop:
                element.Page().alhe(bounds.X + bounds.Width - this.TitleWidth(), bounds.Y);
                return;
            // Any other position leaves the element at the origin of its new transform.
            default:
                return;
        }
    }

    internal float TitleWidth()
    {
        return titleWidth;
    }

    internal float TitleHeight()
    {
        return titleHeight;
    }

    internal bool HasTitle()
    {
        // Without a title element there is no title; otherwise oxz() decides.
        if (TitleElement() != null)
            return TitleElement().oxz();
        return false;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition TitlePosition()
    {
        return source.__nef2d127de37b942baad06145();
    }

    private DataLabelLayout GetLabelLayout()
    {
        if (TitleElement() == null)
            return null;
        return TitleElement().oxy();
    }

    private ChartElement TitleElement()
    {
        return source.__n4b227777d4dd1fc61c6f884f();
    }

    private bool IsHorizontal()
    {
        // Position value 0 and Bottom count as horizontal, and every other position counts as
        // vertical.
        if (TitlePosition() != 0)
            return TitlePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Bottom;
        return true;
    }
}
