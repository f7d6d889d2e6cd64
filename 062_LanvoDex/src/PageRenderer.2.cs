/*
 * Visits a page's element tree and forwards each element to a GraphicsWriter canvas. BeginPage
 * records the page height, which top-down mode uses to flip y coordinates by appending the matrix
 * (1,0,0,-1,0,height) or by rewriting positions, so BeginPage must precede the drawing calls.
 * These adjustments change the elements' own transforms and positions in place. The parameterless
 * constructor sets no render target and marks the output as standalone, and that flag is handed to
 * the canvas on each page.
 */
using System.IO;
using System.Drawing;
using LanvoDex.Graphics.Structures;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Compression;
using LanvoDex.Exporting.XPS.Converter;

internal class PageRenderer : PageVisitor, IWarningSource
{
    private readonly ImageResolver imageResolver;
    private readonly RenderState state;
    private readonly GraphicsWriter writer;

    internal bool isStandalone;
    internal bool isTopDown;

    public bool IsTopDown() { return isTopDown; }

    public void SetTopDown(bool value) { isTopDown=value; }

    public PageRenderer(RenderTarget target, RenderSettings settings)
    {
        this.state = new RenderState();
        this.writer = new GraphicsWriter(this.state, settings);
        this.writer.SetTarget(target);
        this.imageResolver = new ImageResolver(settings.ImageCache(), false);
    }

    public PageRenderer()
    {
        this.state = new RenderState();
        this.writer = new GraphicsWriter(this.state, new RenderSettings());
        this.imageResolver = new ImageResolver(new ImageCache(), false);

        isStandalone = true;
    }

    public RenderState State() { return this.state; }

    private float pageHeight;
    private string name;

    public string Name() { return this.name; }

    public void SetName(string value) { this.name = value; }


    /// <summary>
    /// Falls back to WarningCallbacks.None when there are no settings or when the settings carry no
    /// callback.
    /// </summary>
    public IWarningCallback WarningCallback()
    {
        if (this.writer.Settings() == null)
        {
            return WarningCallbacks.None;
        }
        if (this.writer.Settings().WarningCallback() == null)
        {
            return WarningCallbacks.None;
        }
        return this.writer.Settings().WarningCallback();
    }

    IWarningCallback IWarningSource.GetWarningCallback()
    {
        return this.WarningCallback();
    }

    public void Render(IRenderable item)
    {
        item.Accept(this);
    }


    public override void Finish()
    {
        writer.Close();
    }

    public override void BeginPage(PageInfo page)
    {
        this.pageHeight = page.Height();

        this.writer.BeginPage(page.Width(), page.Height());
        // The standalone flag is copied onto the canvas after the writer has begun each page.
        this.writer.Canvas().IsStandalone = this.isStandalone;

        this.writer.SetPageResources(page.Resources());
    }

    public override void EndPage(PageInfo page)
    {
        this.writer.EndPage();
    }

    /// <summary>
    /// A group holding just one image gets a prepended scale by 1/width and -1/height with a shift
    /// of 1. This maps the image's pixel box onto a vertically flipped unit square; for example, at
    /// 200×100 the corner (200,100) lands on (1,0) and (0,0) lands on (0,1). The page flip is then
    /// appended.
    /// </summary>
    public override void BeginGroup(ElementGroup group)
    {
        if (this.IsTopDown() && group.Transform() != null && group.ChildCount() == 1 && group.GetChild(0) is ImageElement)
        {
            ImageElement image = group.GetChild(0) as ImageElement;
            group.Transform().Multiply(new TransformMatrix(1.0f / image.Size().Width, 0, 0, -1.0f / image.Size().Height, 0.0f, 1.0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
            group.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1.0f, 0.0f, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
        }

        this.writer.Canvas().BeginGroup(group);
    }

    public override void EndGroup(ElementGroup group)
    {
        this.writer.Canvas().EndGroup();
    }

    /// <summary>
    /// Without a transform, only the anchor point moves: y=100 on an 800-high page becomes 700.
    /// With a transform, the prepended y-flip cancels the appended page flip for the glyph shapes,
    /// so only their placement changes.
    /// </summary>
    public override void DrawText(TextElement text)
    {
        if (this.IsTopDown())
        {
            if (text.Transform() == null)
            {
                text.SetPosition(new PointF(text.Position().X, this.pageHeight - text.Position().Y));
            }
            else
            {
                text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1.0f, 0.0f, 0.0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                text.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1.0f, 0.0f, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
            }
        }
        this.writer.Canvas().DrawText(text);
    }

    public override void BeginPath(PathElement path)
    {
        if (this.IsTopDown())
        {
            // An identity transform is created first so the page flip has a matrix to append to.
            if (path.Transform() == null)
            {
                path.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }
            path.Transform().Multiply(new TransformMatrix(1f, 0f, 0f, -1.0f, 0.0f, this.pageHeight), System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        this.writer.Canvas().BeginPath(path);
    }

    public override void EndPath(PathElement path)
    {
        this.writer.Canvas().EndPath();
    }

    public override void DrawImage(ImageElement image)
    {
        // Resolve may return null, in which case nothing is drawn.
        image = image.Resolve(this, imageResolver);
        if (image != null)
        {
            // In top-down mode, an image with negative height gets a y-flip concatenated onto its
            // parent group's transform.
            if (this.IsTopDown() && image.Size().Height < 0)
            {
                (image.Parent() as ElementGroup).Transform().Concat(new TransformMatrix(1f, 0f, 0f, -1.0f, 0.0f, 0.0f));
            }

            this.writer.Canvas().DrawImage(image);
        }
    }

    public override void DrawShape(ShapeElement shape)
    {
        this.writer.DrawShape(shape);
    }

    public override void DrawStream(StreamElement stream)
    {
        this.writer.DrawStream(stream);
    }

    /// <summary>
    /// The path data is rebuilt as a PathElement carrying the same transform and is dispatched
    /// through this visitor by Accept.
    /// </summary>
    public override void DrawPath(PathData data)
    {
        PathElement renderPath;
        renderPath = PathElement.Create(data.Points, data.PointTypes);
        renderPath.SetTransform(data.Transform);
        ((IRenderable)renderPath).Accept(this);
    }

}
