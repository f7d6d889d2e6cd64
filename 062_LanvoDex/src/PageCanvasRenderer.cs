/*
 * Builds one page's content stream and page dictionary. Element draw calls save graphics state and
 * apply transforms and clips, path calls append move, line and curve operators, and a finish call
 * writes the paint operator chosen from the element's fill and stroke. An image element is opened
 * with DrawImageElement, given its path through BeginAction and the point and curve methods, then
 * closed with FinishImageElement, which reads the element and figure saved along the way. Links
 * and destinations are mapped through the current transform and registered with the owner's page
 * and name tables.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using com.spire.asphtmlpdf;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class PageCanvasRenderer : PdfObject2
{
	public PageCanvasRenderer(FontContext2 context, float width, float height) : base(context)
	{
		this.pageWidth = width;
		this.pageHeight = height;
		this.contentStream = new ContentStream(this.owner, false);
		this.textRenderer = new TextRenderer(this.owner, this.contentStream);
		this.graphicsWriter = new GraphicsWriter(this.owner, this.owner.Resources(), this.contentStream);
		// The font cache is reset first so no state from an earlier page carries into this stream.
		this.owner.FontCache().Reset();
		// Maps (x, y) to (x, pageHeight - y), flipping the y axis so callers use top-down
		// coordinates; on a 792-high page, y = 0 lands at 792.
		this.owner.FontCache().Concat(new Matrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), this.contentStream);
	}

	public void ResetState()
	{
	}

	public void DrawElement(DocumentNode node)
	{
		this.BeginElement(node);
	}

	/// <summary>
	/// Pairs with an earlier DrawElement on the same node, keeping saves and restores balanced,
	/// then attaches the node's annotation if it has settings.
	/// </summary>
	public void DrawElementContent(DocumentNode node)
	{
		this.EndElement(node);
		if (node.GetSettings() != null)
		{
			this.AddAnnotation(node.GetSettings());
		}
	}

	/// <summary>
	/// The link is added before EndElement, while the element's transform and clip are still in
	/// place.
	/// </summary>
	public void DrawClipElement(TextElement2 element)
	{
		this.BeginElement(element);
		this.textRenderer.DrawElement(element);
		if (element.Link() != null)
		{
			this.AddAnnotation(element.Link());
		}
		this.EndElement(element);
	}

	/// <summary>
	/// Leaves the element's state open and keeps the element for FinishImageElement, which must
	/// follow once the path has been written.
	/// </summary>
	public void DrawImageElement(sprḖ element)
	{
		this.BeginElement(element);
		if (element.Style() != null)
		{
			this.graphicsWriter.WriteElement(element.Style(), false);
		}
		if (element.Options() != null)
		{
			this.graphicsWriter.WriteStrokeStyle(element.Options(), this.owner.Catalog().StrokeAdjustment);
		}
		this.currentElement = element;
	}

	public void FinishImageElement(sprḖ element)
	{
		// The paint operator reads currentElement, so DrawImageElement must come first; clearing
		// currentFigure stops the next BeginAction from treating this figure as closed.
		this.contentStream.Write(this.GetPaintOperator());
		this.currentFigure = null;
		this.EndElement(element);
	}

	public void BeginAction(PathFigure2 figure)
	{
		// When the previous figure was closed, an extra operator is written before the new start
		// point.
		if (this.IsFigureClosed)
		{
			this.contentStream.Write(PdfNamedAction.DecryptString("", 6));
		}
		this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 6), PdfStreamWriter.FormatPoint(figure.StartPoint));
		this.currentFigure = figure;
		// Makes the next DrawPathPoints or DrawPath begin with a move rather than a line.
		this.needsMoveTo = true;
	}

	public void CloseAction(PathFigure2 figure)
	{
	}

	public void WritePointSequence(Polyline polyline)
	{
		for (int i = 0; i < polyline.Points.Count; i++)
		{
			PointF point = (PointF)polyline.Points[i];
			// Clearing the flag here means a following DrawPath connects with a line instead of a
			// move.
			this.needsMoveTo = false;
			this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 8), PdfStreamWriter.FormatPoint(point));
		}
	}

	public void DrawPathPoints(Polyline polyline)
	{
		for (int i = 0; i < polyline.Points.Count; i++)
		{
			// When needsMoveTo is set, the first iteration moves to the first point and uses up
			// that iteration; each later iteration lines to its own point.
			if (this.needsMoveTo)
			{
				this.MoveTo((PointF)polyline.Points[0]);
				this.needsMoveTo = false;
			}
			else
			{
				this.LineTo((PointF)polyline.Points[i]);
			}
		}
	}

	public void DrawPath(CurveSegment segment)
	{
		// A figure that has just begun reaches the curve start with a move, otherwise with a line;
		// then both control points and the end point are written as one curve.
		if (this.needsMoveTo)
		{
			CubicBezier start = segment.Quad();
			this.MoveTo(start.StartPoint());
			this.needsMoveTo = false;
		}
		else
		{
			CubicBezier start = segment.Quad();
			this.LineTo(start.StartPoint());
		}
		PointF[] array = new PointF[3];
		CubicBezier first = segment.Quad();
		array[0] = first.FirstControl();
		CubicBezier second = segment.Quad();
		array[1] = second.SecondControl();
		CubicBezier end = segment.Quad();
		array[2] = end.EndPoint();
		this.CurveTo(array);
	}

	private void MoveTo(PointF point)
	{
		this.contentStream.WritePoint(point);
		this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 6));
	}

	private void CurveTo(PointF[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			this.contentStream.WritePoint(points[i]);
			if (i < points.Length - 1)
			{
				this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 18));
			}
		}
		this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 18));
	}

	private void LineTo(PointF point)
	{
		// For (40000, 100), chunks is 2 and (20000, 50) is written twice with the line operator.
		int chunks = ComputeScaleChunks(point.X, point.Y);
		string x = InvariantConvert.FormatFloatWithDigits(point.X / chunks);
		string y = InvariantConvert.FormatFloatWithDigits(point.Y / chunks);
		for (int i = 0; i < chunks; i++)
		{
			this.contentStream.Write(x);
			this.contentStream.Write(y);
			this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 14));
		}
	}

	internal static int ComputeScaleChunks(float x, float y)
	{
		// Gives 1 while both magnitudes stay below CoordinateLimit: max(40000, 100) / 32767 is
		// 1.22, truncated to 1, plus 1 gives 2; exactly 32767 already gives 2.
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / CoordinateLimit) + 1;
	}

	public void DrawTriangles(ElementList4 list)
	{
		// An empty list writes nothing; each quad contributes its second to fourth points as one
		// three-point curve.
		if (list.Items().Count > 0)
		{
			PointF[] array = new PointF[3];
			foreach (QuadPoints quad in list.Items())
			{
				array[0] = quad.GetSecondPoint();
				array[1] = quad.GetThirdPoint();
				array[2] = quad.GetFourthPoint();
				this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 10), PdfStreamWriter.FormatPoints(array));
			}
		}
	}

	public void DrawTriangleList(EllipticArc arc)
	{
		// Each segment built from the arc writes only its second, third and fourth points.
		QuadPoints[] segments = arc.BuildBezierSegments();
		for (int i = 0; i < segments.Length; i++)
		{
			PointF[] array = new PointF[3];
			array[0] = segments[i].GetSecondPoint();
			array[1] = segments[i].GetThirdPoint();
			array[2] = segments[i].GetFourthPoint();
			this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoints(array));
		}
	}

	public void DrawImage(ImageElement image)
	{
		// JPEG data goes to the writer unchanged; an undefined format draws nothing and adds no
		// annotation.
		if (image.Format() == FileFormat.Jpeg)
		{
			this.graphicsWriter.DrawJpegObject(image.Data(), image.Location(), image.Size(), image.Checksum());
			return;
		}
		if (image.Format() == FileFormat.Undefined)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(image.Data());
		Bitmap bitmap = null;
		// Metafiles are rasterized by saving them as BMP and reloading the result as a Bitmap.
		if (image.Format() == FileFormat.Emf || image.Format() == FileFormat.Wmf)
		{
			MemoryStream memoryStream = new MemoryStream();
			Image metafile = Image.FromStream(stream);
			metafile.Save(memoryStream, ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(memoryStream);
		}
		else
		{
			bitmap = (Bitmap)Image.FromStream(stream);
		}
		// Only 32-bit RGB and ARGB bitmaps are passed directly; any other pixel format goes
		// through ImageHelper.CloneBitmap first.
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb)
		{
			this.graphicsWriter.DrawBitmapObject(bitmap, image.Location(), image.Size(), image.Checksum());
		}
		else
		{
			bitmap = ImageHelper.CloneBitmap(bitmap);
			stream.Position = 0L;
			this.graphicsWriter.DrawBitmapObject(bitmap, image.Location(), image.Size(), image.Checksum());
		}
		if (image.Context() != null)
		{
			this.AddAnnotation(image.Context());
		}
	}

	public override void Write(CrossReferenceWriter writer)
	{
		this.WriteDictionary(writer);
		this.contentStream.Write(writer);
	}

	private void WriteDictionary(CrossReferenceWriter writer)
	{
		// The offset is recorded before anything is written, so the cross-reference entry points
		// at the start of this object.
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", 3), PdfNamedAction.DecryptString("", 3));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", 3), this.owner.Objects().ResourceKey);
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", 3), this.contentStream.ResourceKey);
		// The page box starts at the origin and uses the width and height given to the
		// constructor.
		writer.WriteRectangle(PdfNamedAction.DecryptString("", 3), new RectangleF(0f, 0f, this.pageWidth, this.pageHeight));
		// The annotation array is written only when at least one annotation was added.
		if (this.annotationRefs != null)
		{
			writer.WriteRaw(PdfNamedAction.DecryptString("", 3));
			this.annotationRefs.WriteItems(writer);
		}
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}

	private void BeginElement(RenderElement element)
	{
		// Rejected elements change nothing, just as EndElement restores only for accepted ones.
		if (!ElementTraits.IsAccepted(element))
		{
			return;
		}
		this.owner.FontCache().Save(this.contentStream);
		if (ElementTraits.IsTerminal(element))
		{
			this.owner.FontCache().Concat(element.Transform().ToMatrix(), this.contentStream);
		}
		// An element without content keeps only its saved state and its own transform, with no
		// clip.
		if (!ElementTraits.HasContent(element))
		{
			return;
		}
		// The clip's transform is in effect only while the clip is applied and is then undone with
		// its inverse, so the element's drawing is not affected by it.
		if (ElementTraits.IsTerminal(element.Clip()))
		{
			this.owner.FontCache().Concat(element.Clip().Transform().ToMatrix(), this.contentStream);
		}
		this.owner.FontCache().ApplyClip(element.Clip(), this.contentStream);
		if (ElementTraits.IsTerminal(element.Clip()))
		{
			Matrix matrix = element.Clip().Transform().ToMatrix();
			matrix.Invert();
			this.owner.FontCache().Concat(matrix, this.contentStream);
			matrix = null;
		}
	}

	private void EndElement(RenderElement element)
	{
		if (ElementTraits.IsAccepted(element))
		{
			this.owner.FontCache().Restore(this.contentStream);
		}
	}

	/// <summary>
	/// Picks the operator from what the element has: fill and stroke together, fill only (a
	/// gradient brush paints through its shading resource by name instead), or stroke only; with
	/// neither the result is empty. The figure's closed state and the alternate fill mode are also
	/// checked.
	/// </summary>
	private string GetPaintOperator()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (this.currentElement.Style() != null && this.currentElement.Options() != null)
		{
			stringBuilder.Append(this.IsFigureClosed ? PdfNamedAction.DecryptString("", 18) : PdfNamedAction.DecryptString("", 18));
			if (this.currentElement.FillMode() == FillMode.Alternate)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 18));
			}
		}
		else if (this.currentElement.Style() != null)
		{
			if (this.currentElement.Style() is GradientBrush)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 18));
				ShadingResource shading = this.owner.Resources().GetShading(this.currentElement.Style());
				stringBuilder.Append(PdfNamedAction.DecryptString("", 18) + shading.ResourceName + PdfNamedAction.DecryptString("", 18));
			}
			else
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 18));
				if (this.currentElement.FillMode() == FillMode.Alternate)
				{
					stringBuilder.Append(PdfNamedAction.DecryptString("", 18));
				}
			}
		}
		else if (this.currentElement.Options() != null)
		{
			stringBuilder.Append(this.IsFigureClosed ? PdfNamedAction.DecryptString("", 18) : PdfNamedAction.DecryptString("", 18));
		}
		return stringBuilder.ToString();
	}

	public void AddAnnotation(LinkInfo link)
	{
		// Created on first use, so a null list tells WriteDictionary the page has no annotations.
		if (this.annotationRefs == null)
		{
			this.annotationRefs = new StringListWriter();
		}
		// Link bounds are mapped through the font cache's transform, and the annotation is
		// registered in the page list and against its target.
		LinkAnnotation annotation = new LinkAnnotation(this.owner, this.owner.FontCache().Transform(link.Bounds()), link.Target(), link.Appearance());
		this.annotationRefs.Add(annotation.ResourceKey);
		this.owner.Pages().AddAnnotation(annotation);
		this.owner.Pages().Register(link.Target(), annotation.Destination());
	}

	public void AddLink(PositionedText text)
	{
		// The page index is the last entry of the owner's objects, so this must run while this
		// page is the most recently added one.
		int pageIndex = this.owner.Objects().Count() - 1;
		IndexedPoint point = new IndexedPoint(pageIndex, this.owner.FontCache().Transform(text.Location()));
		this.owner.Pages().Register(text.Text(), point);
	}

	public void AddDestination(DestinationInfo destination)
	{
		// Uses the same page index rule as AddLink; the name table also gets the destination's
		// title and level.
		int pageIndex = this.owner.Objects().Count() - 1;
		IndexedPoint point = new IndexedPoint(pageIndex, this.owner.FontCache().Transform(destination.Location()));
		this.owner.Names().AddDestination(destination.Name(), destination.Title(), point, destination.Level());
	}

	private bool IsFigureClosed
	{
		get
		{
			return this.currentFigure != null && this.currentFigure.IsClosed;
		}
	}

	internal void WriteTextState(TextDecoration decoration)
	{
		// The decoration line is drawn with its pen inside its own saved state, so the pen
		// settings do not carry over to later content.
		this.owner.FontCache().Save(this.contentStream);
		this.graphicsWriter.WriteStyle(decoration.Pen);
		this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoint(decoration.Start));
		this.contentStream.WriteFormat(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoint(decoration.End));
		this.contentStream.Write(PdfNamedAction.DecryptString("", 7));
		this.owner.FontCache().Restore(this.contentStream);
	}

	/// <summary>
	/// A coordinate whose magnitude reaches this value makes LineTo split the step into several.
	/// </summary>
	internal const float CoordinateLimit = 32767f;

	/// <summary>
	/// Set by BeginAction and cleared by the first point written, so only the first segment of a
	/// figure starts with a move.
	/// </summary>
	private bool needsMoveTo;

	private float pageWidth;

	private float pageHeight;

	private ContentStream contentStream;

	/// <summary>
	/// Set by DrawImageElement and read by GetPaintOperator; null until the first image element.
	/// </summary>
	private sprḖ currentElement;

	/// <summary>
	/// Its closed flag drives BeginAction and the paint operator; FinishImageElement clears it.
	/// </summary>
	private PathFigure2 currentFigure;

	private TextRenderer textRenderer;

	private GraphicsWriter graphicsWriter;

	private StringListWriter annotationRefs;
}
