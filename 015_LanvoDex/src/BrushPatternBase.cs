/*
 * Turns a texture brush or a hatch brush into a PDF tiling pattern object. CreateFromSource picks
 * the BrushPattern constructor by brush type, and each constructor prepares one image tile. On
 * output, WriteTo first draws that tile through the graphics writer into the pattern's own
 * content, then writes the pattern dictionary and its resources. The pattern matrix combines the
 * brush transform with the drawing transform captured when the pattern was created.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal abstract partial class BrushPatternBase : PdfContentWriter
{
    protected ResourceRegistry2 resources;
    protected GraphicsContentWriter graphicsWriter;
    protected Matrix baseTransform;

    /// <summary>
    /// The render context is shared with the resource registry and the graphics writer, and the
    /// pattern passes itself to the writer as the content target. The transform is cloned here, so
    /// later changes to the adapter's state do not alter patterns already created.
    /// </summary>
    internal BrushPatternBase(RenderContext renderContext) : base(renderContext, false) {
        resources = new ResourceRegistry2(renderContext);
        graphicsWriter = new GraphicsContentWriter(this.context, resources, this);
        baseTransform = this.context.Adapter.GetState().GetTransform().Clone();
    }

    internal override void WriteContent2(XrefWriter writer)
    {
        writer.WriteNamedValue("Matrix", "");
        writer.WriteNamedInt("", this.PatternType);
    }

    /// <summary>
    /// Returns null for any brush that is neither a texture nor a hatch brush, so callers must
    /// check the result.
    /// </summary>
    internal static BrushPatternBase CreateFromSource(PsBrush brush, RenderContext renderContext) {
        if (brush is PsTextureBrush)
            return new BrushPattern(renderContext, (PsTextureBrush)brush);
        else if (brush is HatchBrush2)
            return new BrushPattern(renderContext, (HatchBrush2)brush);
        return null;
    }

    protected void WritePatternMatrix(XrefWriter writer) {
        Matrix matrix;
        // With no brush transform, the matrix only scales pixel units to points; e.g. if the
        // converter returns 0.75, the matrix is [0.75 0 0 0.75 0 0].
        if (PatternMatrix == null)
        {
            float scale = (float)UnitConverter.PixelsToPoints(1.0);
            matrix = new Matrix(scale, 0.0f, 0.0f, scale, 0.0f, 0.0f);
        }
        else {
            // The clone keeps the append from modifying the brush's own matrix. Append applies the
            // brush transform first and the captured base transform after it.
            matrix = this.PatternMatrix.Clone();
            matrix.Multiply(baseTransform, MatrixOrder.Append);
        }
        writer.WriteFormatted("Matrix", PdfContentWriter2.FormatFloats(matrix.Elements));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern;
    }
}

internal class BrushPattern : BrushPatternBase
{
    private ImageData2 image;
    private Matrix patternMatrix;

    internal BrushPattern(RenderContext renderContext, PsTextureBrush brush) : base(renderContext) {
        // The brush's image bytes are decoded into a bitmap that becomes the tile, and the brush
        // transform feeds the pattern matrix.
        Bitmap bitmap = new Bitmap(new MemoryStream(brush.ImageBytes()));
        image = new PageCache(bitmap);
        patternMatrix = brush.Transform().ToMatrix();
    }

    internal BrushPattern(RenderContext renderContext, HatchBrush2 brush) : base(renderContext) {
        // The hatch path leaves patternMatrix null, so WritePatternMatrix falls back to the plain
        // pixel-to-point scale.
        HatchBrush hatchBrush = new HatchBrush(brush.Style(), brush.ForegroundBrush().ToColor(), brush.BackgroundBrush().ToColor());
        image = new HatchBrushPattern(hatchBrush);
    }

    internal override void WriteContent2(XrefWriter writer) 
    {
        base.WriteContent2(writer);
        // PaintType 1 marks a coloured tiling pattern and TilingType 2 asks for the tile to be
        // placed without distortion. Setting the steps equal to the box size places the tiles edge
        // to edge.
        writer.WriteNamedInt("PaintType", 1);
        writer.WriteNamedInt("TilingType", 2);
        writer.WriteRectangle("BBox", new RectangleF(0.0f, 0.0f, (float)image.GetWidth(), (float)image.GetHeight()));
        writer.WriteNamedInt("XStep", image.GetWidth());
        writer.WriteNamedInt("YStep", image.GetHeight());
        writer.WriteRaw("stream");
        writer.WriteStartObject();
        this.resources.WriteAllDictionaries(writer);
        writer.WriteEndObject();
        this.WritePatternMatrix(writer);
    }

    public override void WriteTo(XrefWriter writer) {
        // The compression setting is read before drawing and restored at the end, so the setting
        // after this call matches the one before it.
        LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression = this.context.Primary.GetImageCompression();
        // The tile is drawn at the origin at its natural pixel size before the pattern object and
        // its resources are written.
        this.graphicsWriter.WriteImageSource(this.image, PointF.Empty, new SizeF((float)this.image.GetWidth(), (float)this.image.GetHeight()));
        this.Write(writer);
        this.resources.WriteAllEntries(writer);
        this.context.Primary.SetImageCompression(compression);
    }

    protected override int PatternType {
        get {
            // In PDF, pattern type 1 denotes a tiling pattern, which matches the tiling entries
            // written in WriteContent2.
            return 1;
        }
    }

    protected override Matrix PatternMatrix {
        get {
            return this.patternMatrix;
        }
    }
}
