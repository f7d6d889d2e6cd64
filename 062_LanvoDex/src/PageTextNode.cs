// The page tree's text node (a run of text at a point in one font, with fill and stroke colours, a size, a transform and the clip region of its group), written from its callers: 024 PdfPageRenderer (ContentRenderer.Visit), SvgExporter.2 (BuildText, FlipVisitor), BoundsMeasurer and ExportState; its origin as 024 TextElement2.cs (the same node in another naming) computes it.
using System.Drawing;

internal class PageTextNode : TreeNode, IPageSource
{
    private ScaledFont font;

    private ArgbColor fillColor;

    private ArgbColor strokeColor;

    private PointF location;

    private string text;

    private SizeF size;

    private float flags;

    private TransformMatrix transform;

    private RectangleCell clip;

    private string kind;

    private object spacing;

    private object attributes;

    private HyperlinkAnnotation annotation;

    private bool hidden;

    public PageTextNode(ScaledFont font, ArgbColor fill, ArgbColor stroke, PointF location, string text, SizeF size, float flags)
    {
        this.font = font;
        this.fillColor = fill;
        this.strokeColor = stroke;
        this.location = location;
        this.text = text;
        this.size = size;
        this.flags = flags;
    }

    public ScaledFont Font()
    {
        return font;
    }

    public ArgbColor FillColor()
    {
        return fillColor;
    }

    public ArgbColor StrokeColor()
    {
        return strokeColor;
    }

    // SvgExporter.2 writes the fill colour as the text colour.
    public ArgbColor Color()
    {
        return fillColor;
    }

    public string Text()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public SizeF Size()
    {
        return size;
    }

    public void SetSize(SizeF value)
    {
        size = value;
    }

    public float Width()
    {
        return size.Width;
    }

    public float Height()
    {
        return size.Height;
    }

    public PointF Location()
    {
        return location;
    }

    public void SetLocation(PointF value)
    {
        location = value;
    }

    // The left end of the baseline less the font's ascent (024 TextElement2.cs: Left(), Bottom()).
    public PointF Origin()
    {
        return new PointF(location.X, location.Y - font.Ascent);
    }

    public RectangleF jbd()
    {
        return new RectangleF(location, size);
    }

    // The seventh constructor value, passed on unchanged to the nodes PdfPageRenderer makes from this one.
    public float Flags()
    {
        return flags;
    }

    public TransformMatrix Transform()
    {
        return transform;
    }

    // SvgExporter.2 names the transform Page(), as it does for LineShape and LayoutElement2.
    public TransformMatrix Page()
    {
        return transform;
    }

    public void SetTransform(TransformMatrix value)
    {
        transform = value;
    }

    // The clip region of the enclosing shape group (LayoutElement2.Clip()).
    public RectangleCell Clip()
    {
        return clip;
    }

    public void SetClip(RectangleCell value)
    {
        clip = value;
    }

    // IPageSource's clip path (BoundsMeasurer.PushClip): a text node holds no clip shape of its own (its group's clip applies at the group's level).
    public LineShape Line()
    {
        return null;
    }

    public string Kind()
    {
        return kind;
    }

    public object Spacing()
    {
        return spacing;
    }

    public object Attributes()
    {
        return attributes;
    }

    public void SetAttributes(object value)
    {
        attributes = value;
    }

    public HyperlinkAnnotation Annotation()
    {
        return annotation;
    }

    public void SetAnnotation(HyperlinkAnnotation value)
    {
        annotation = value;
    }

    public bool IsHidden()
    {
        return hidden;
    }

    public override void Accept(ExportState state)
    {
        state.Visit(this);
    }
}
