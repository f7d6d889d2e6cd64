/*
 * Turns a brush into a tiling pattern that can later be written out and drawn. A texture brush
 * supplies encoded image bytes and a transform matrix; a hatch brush supplies a style and two
 * colors. Both are held as an IPatternImage, whose width and height drive the written entries and
 * the drawn size. ApplyState writes the definition and its content stream, and Draw paints the
 * image into that content.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Resources;
using LanvoDex.General.Paper.General;
using LanvoDex.General.Paper.Graphics;

internal class TilingPattern : PatternBase
{
	internal TilingPattern(DocumentContext4 document, BrushSource brush) : base(document)
	{
		Bitmap bitmap = new Bitmap(new MemoryStream(brush.ImageData));
		this.patternImage = new BitmapImage2(bitmap);
		this.patternMatrix = brush.Transform.ToMatrix();
	}

	/// <summary>
	/// Leaves patternMatrix null, so PatternMatrix returns null for hatch patterns.
	/// </summary>
	internal TilingPattern(DocumentContext4 document, HatchBrush2 brush) : base(document)
	{
		HatchStyle hatchstyle = brush.Style;
		HatchBrush hatchBrush = new HatchBrush(hatchstyle, brush.BackColor.ToColor(), brush.ForeColor.ToColor());
		this.patternImage = new HatchPattern(hatchBrush);
	}

	internal override void ApplyState(ContentWriter2 writer)
	{
		// Base entries go first; the stream must open after all entries and before
		// CompleteDefinition.
		base.ApplyState(writer);
		writer.WriteEntry(PdfNamedAction.b("䕙쿛", 18), 1);
		writer.WriteEntry(PdfNamedAction.b("䕙쿛", 18), 2);
		// The tile rectangle starts at the origin and takes the image's own size, for example (0,
		// 0, 16, 16) for a 16×16 image.
		writer.WriteEntry(PdfNamedAction.b("䕙쿛", 18), new RectangleF(0f, 0f, (float)this.patternImage.Width, (float)this.patternImage.Height));
		writer.WriteEntry(PdfNamedAction.b("昚暜摞映", 18), this.patternImage.Width);
		writer.WriteEntry(PdfNamedAction.b("昚暜摞映", 18), this.patternImage.Height);
		writer.WriteName(PdfNamedAction.b("῜῞῾⁀", 18));
		writer.BeginStream();
		PatternContent.WriteBody(writer);
		writer.EndStream();
		this.CompleteDefinition(writer);
	}

	public override void Draw(ContentWriter2 writer)
	{
		// Saves the current compression setting so that any change made while drawing is undone at
		// the end.
		LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression = RenderContext.Current.ImageCompression;
		PatternImageWriter.Write(this.patternImage, PointF.Empty, new SizeF((float)this.patternImage.Width, (float)this.patternImage.Height));
		base.Draw(writer);
		PatternContent.Finish(writer);
		RenderContext.Current.ImageCompression = compression;
	}

	protected override int PaintType
	{
		get
		{
			return 1;
		}
	}

	protected override Matrix PatternMatrix
	{
		get
		{
			return this.patternMatrix;
		}
	}

	private readonly IPatternImage patternImage;

	private readonly Matrix patternMatrix;
}
