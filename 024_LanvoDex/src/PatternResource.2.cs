/*
 * Base for pattern resources: the constructor wires a renderer and an image painter to this stream
 * and keeps a clone of the page's current graphics transform. Subclasses supply the paint type and
 * an optional pattern matrix. Create picks the subclass from the brush type and returns null for
 * any other brush.
 */
using System.Drawing.Drawing2D;

internal abstract class PatternResource : ContentStream
{
	// Fields
	protected PatternRenderer renderer;
	protected ImageWriter painter;
	protected Matrix matrix;

	// Constructors
	internal PatternResource(PageContext context)
	    : base(context, false)
	{
	    renderer = new PatternRenderer(context);
	    painter = new ImageWriter(Context, renderer, (ContentStream)this);
	    // Cloned so that later changes to the page transform do not move this pattern.
	    matrix = Context.GetPage().GetGraphics().GetTransform()
	        .Clone();
	}

	// Methods
	internal override void WriteContent(PdfWriter writer)
	{
	    int num = 5;
	    writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
	    writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", num), GetPaintType());
	}

	internal static PatternResource Create(Brush2 brush, PageContext context)
	{
	    TextureBrush2 textureBrush = (object)brush as TextureBrush2;
	    if (textureBrush != null)
	    {
	        return new BrushPattern(context, textureBrush);
	    }
	    HatchResource hatchResource = (object)brush as HatchResource;
	    if (hatchResource != null)
	    {
	        return new BrushPattern(context, hatchResource);
	    }
	    return null;
	}

	protected void WriteTransform(PdfWriter writer)
	{
	    System.Drawing.Drawing2D.Matrix matrix = default(System.Drawing.Drawing2D.Matrix);
	    int num = 4;
	    // With no subclass matrix, the page transform is ignored and one pixel is scaled to its
	    // size in points on both axes.
	    if (this.GetPatternMatrix() == null)
	    {
	        float num2 = (float)UnitConverter.PixelsToPoints(1.0);
	        matrix = new System.Drawing.Drawing2D.Matrix(num2, 0f, 0f, num2, 0f, 0f);
	    }
	    else
	    {
	        // Cloned so that Multiply does not change the subclass's matrix; Append applies the
	        // pattern matrix first and then the saved page transform.
	        matrix = this.GetPatternMatrix().Clone();
	        matrix.Multiply(this.matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
	    }
	    writer.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", num), (object)PdfStreamWriter.FormatFloats(matrix.Elements));
	}

	internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType GetResourceType()
	{
	    return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern;
	}
}
