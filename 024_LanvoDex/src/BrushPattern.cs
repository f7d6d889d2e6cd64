/*
 * Turns a texture or hatch brush into a pattern resource whose cell is one copy of the brush image
 * at its own pixel size. Both constructors set the image, but only the texture constructor sets
 * the transform. A hatch pattern leaves the transform null, so the base class falls back to a
 * plain pixel-to-point scale.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class BrushPattern : PatternResource
{
	// Fields
	private BitmapSourceBase image;
	private Matrix transform;

	// Constructors
	internal BrushPattern(PageContext context, TextureBrush2 brush)
	    : base(context)
	{
	    // The brush bytes are decoded through a stream as an encoded image; data that cannot be
	    // decoded makes the Bitmap constructor throw.
	    Bitmap bitmap = new Bitmap((Stream)new MemoryStream(brush.Data()));
	    image = new BitmapPixelSource(bitmap);
	    transform = brush.Transform().ToMatrix();
	}

	internal BrushPattern(PageContext context, HatchResource brush)
	    : base(context)
	{
	    HatchBrush hatchBrush = new HatchBrush(brush.GetStyle(), brush.GetForegroundColor().ToColor(), brush.GetBackgroundColor().ToColor());
	    image = new HatchWrapper(hatchBrush);
	}

	// Methods
	internal override void WriteContent(PdfWriter writer)
	{
	    int num = 4;
	    base.WriteContent(writer);
	    writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", num), 1);
	    writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", num), 2);
	    // The rectangle covers exactly one image, from (0,0) to its width by height, which is
	    // where WritePattern draws it.
	    writer.WriteRectangleEntry(LanvoDex.Actions.PdfNamedAction.b("", num), new RectangleF(0f, 0f, (float)image.GetWidth(), (float)image.GetHeight()));
	    writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", num), image.GetWidth());
	    writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", num), image.GetHeight());
	    writer.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", num));
	    writer.WriteSpace();
	    renderer.WriteResources(writer);
	    writer.WriteDelimiter();
	    WriteTransform(writer);
	}

	public override void WritePattern(PdfWriter writer)
	{
	    LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression = Context.GetSettings().GetImageCompression();
	    painter.DrawImage(image, PointF.Empty, new SizeF((float)image.GetWidth(), (float)image.GetHeight()));
	    base.WriteData(writer);
	    renderer.WriteStream(writer, false);
	    // Puts back the compression setting that was read before drawing, so the call leaves the
	    // setting as it found it.
	    Context.GetSettings().SetImageCompression(compression);
	}

	protected override int GetPaintType()
	{
	    return 1;
	}

	protected override System.Drawing.Drawing2D.Matrix GetPatternMatrix()
	{
	    return transform;
	}
}
