/*
 * Renders a blur effect by rasterizing the shape graph through an ImageWriter and encoding it as
 * PNG. The result is a new graph holding only that image, centered on the original bounds.
 * Compressed, Radius and Origin pass straight through to the writer. If the render mode is None,
 * or the bounds have zero width or height, the graph is returned unchanged.
 */
using System.Drawing;

using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Blur shape effect, rendered through a rasterized image.
/// </summary>
internal class BlurShapeEffect : ShapeEffectBase
{
    internal BlurShapeEffect(ActionContext context)
        : this(context, PsUnits.Emu)
    {
    }

    internal BlurShapeEffect(ActionContext context, PsUnits unit)
        : base(context, unit)
    {
        imageExporter = new ImageWriter(context.EffectNode);
        // The writer starts disabled. The properties below only forward settings into it.
        imageExporter.Enabled = false;
    }

    public override GraphicItemNode Draw(GraphicItemNode graph)
    {
        if (mGraphicsConfig.EffectOptions.RenderMode == EffectRenderMode.None)
        {
            return graph;
        }
        return DrawEffect(graph);
    }

    private GraphicItemNode DrawEffect(GraphicItemNode graph)
    {
        RectangleF outLine = GetMeasurer().GetBounds(graph);
        if (MathHelper.IsZero(outLine.Width) || MathHelper.IsZero(outLine.Height))
        {
            return graph;
        }

        byte[] imageData;
        // The canvas is disposed once the PNG bytes are taken from the page image.
        using (BitmapCanvas canvas = new BitmapCanvas(RenderImage(graph)))
        {
            PageImage image = new PageImage(canvas);
            imageExporter.Write(image, FileFormat.Png, (ICloneableEffect)null);
            imageData = image.ToPngBytes();
        }

        IDrawState bmpData = ImageFormatHelper.LoadFromBytes(imageData);
        // Dividing pixel size by the picture scale turns the bitmap back into drawing units.
        SizeF po = new SizeF((float)bmpData.Width / GetPictureScale(), (float)bmpData.Height / GetPictureScale());

        // Centers the image over the outline, since the blurred bitmap can be larger. An outline
        // of width 100 with an image of width 120 shifts x left by 10.
        float newX = outLine.X - (po.Width - outLine.Width) / 2f;
        float newY = outLine.Y - (po.Height - outLine.Height) / 2f;

        // The original graph is not carried into the result; the embedded image replaces it.
        GraphicItemNode rnGraph = new GraphicItemNode();
        rnGraph.AddItem(new EmbeddedImage(new PointF(newX, newY), po, imageData));

        return rnGraph;
    }

    /// <summary>
    /// is the shape effect rendered as an image
    /// </summary>
    public override bool IsRasterized
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get
        {
            return DmlShapeEffectType.Blur;
        }
    }

    internal bool Compressed
    {
        get
        {
            return imageExporter.Compressed;
        }
        set
        {
            imageExporter.Compressed = value;
        }
    }

    internal double Radius
    {
        get
        {
            return imageExporter.Radius;
        }
        set
        {
            imageExporter.Radius = value;
        }
    }

    internal ArgbColor Origin
    {
        get
        {
            return imageExporter.Origin;
        }
        set
        {
            imageExporter.Origin = value;
        }
    }

    private ImageWriter imageExporter;
}
