/*
 * Emits one page's content stream and page dictionary, starting with a vertical flip so callers'
 * top-down coordinates land correctly. Callers walk an element tree and call matching Begin/End
 * pairs: PushState and PopState bracket groups, text and paths. Inside a path, BeginFigure and the
 * segment writers share isDirty, so only the first segment after a figure starts emits its own
 * move. BeginPath stores currentAnnotation, which EndPath's paint operator depends on. Hyperlinks
 * collect lazily into annotationList, which WritePageDictionary emits when WriteTo runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal partial class PageContentWriter : NamedResource
{
	public PageContentWriter(RenderContext renderContext, float width, float height) : base(renderContext)
	{
		this.pageWidth = width;
		this.pageHeight = height;

		this.contentStream = new PdfContentWriter(this.context, false);

		this.shapeWriter = new PageWriter(this.context, this.contentStream);

		this.imageWriter = new GraphicsContentWriter(this.context, this.context.Secondary, this.contentStream);

		// The flip is issued only after the adapter is reset.
		this.context.Adapter.Reset();

		// Maps (x, y) to (x, height - y); with height 792, y = 0 becomes 792 and y = 792 becomes
		// 0.
		this.context.Adapter.Transform(new Matrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), this.contentStream);
	}

	public void Begin()
	{
	}

	/// <summary>
	/// Starts a group of elements.
	/// </summary>
	public void BeginGroup(ChartSeriesElement group)
	{
		this.PushState(group);
	}

	/// <summary>
	/// Ends a group of elements and writes its hyperlink.
	/// </summary>
	public void EndGroup(ChartSeriesElement group)
	{
		// State is popped before the hyperlink is written, unlike WriteText, which writes the link
		// while its state is still pushed.
		this.PopState(group);

		if (group.Format() != null)
		{
			this.WriteHyperlink(group.Format());
		}
	}

	/// <summary>
	/// Writes a text run and its hyperlink.
	/// </summary>
	public void WriteText(TextElement5 text)
	{
		this.PushState(text);

		this.shapeWriter.WriteTextRun(text);

		if (text.Font() != null)
		{
			this.WriteHyperlink(text.Font());
		}

		this.PopState(text);
	}

	/// <summary>
	/// Starts a path.
	/// </summary>
	public void BeginPath(PathGeometry2 path)
	{
		// Style and Matrix are each written only when present; BuildPaintOperator later picks its
		// operator from the same two values.
		this.PushState(path);

		if (path.Style() != null)
		{
			this.imageWriter.WriteResource(path.Style(), false);
		}

		if (path.Matrix() != null)
		{
			this.imageWriter.WriteElement(path.Matrix(), this.context.Primary.AdjustStrokes);
		}

		// EndPath needs this: BuildPaintOperator dereferences currentAnnotation, so EndPath
		// without a prior BeginPath throws.
		this.currentAnnotation = path;
	}

	/// <summary>
	/// Ends a path with its painting operator.
	/// </summary>
	public void EndPath(PathGeometry2 path)
	{
		this.contentStream.WriteRawOperator(this.BuildPaintOperator());

		// Clearing the figure makes IsFigureClosed false, so the next BeginFigure of a new path
		// emits no leading operator.
		this.currentAction = null;

		this.PopState(path);
	}

	/// <summary>
	/// Starts a figure at its start point.
	/// </summary>
	public void BeginFigure(PathBuilder4 figure)
	{
		// An extra operator is written only when the previous figure of this path reports itself
		// closed.
		if (this.IsFigureClosed)
		{
			this.contentStream.WriteRawOperator(PdfNamedAction.Create("", 17));
		}

		this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 17), PdfContentWriter2.FormatPoint(figure.StartPoint()));

		this.currentAction = figure;

		// Tells the next segment writer to emit its own move before drawing.
		this.isDirty = true;
	}

	public void EndFigure(PathBuilder4 figure)
	{
	}

	/// <summary>
	/// Writes a poly line segment.
	/// </summary>
	public void WritePolyLine(PointListElement segment)
	{
		if (this.isDirty)
		{
			// The move goes to the parent figure's start point; if the parent is not a
			// PathBuilder4 or its start is empty, it falls back to the first listed point, which
			// then requires at least one point.
			PathBuilder4 figure = segment.GetParent() as PathBuilder4;

			if (figure != null && !figure.StartPoint().IsEmpty)
			{
				this.MoveTo(figure.StartPoint());
			}
			else
			{
				this.MoveTo((PointF)segment.Points()[0]);
			}

			this.isDirty = false;
		}

		// Every point, including one just used for the move, is written with the segment operator.
		for (int i = 0; i < segment.Points().Count; i++)
		{
			PointF point = (PointF)segment.Points()[i];

			this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 6), PdfContentWriter2.FormatPoint(point));
		}
	}

	/// <summary>
	/// Writes a poly line segment point by point.
	/// </summary>
	public void WritePolyLineSegments(PointListElement segment)
	{
		for (int i = 0; i < segment.Points().Count; i++)
		{
			// Only the first pass can be dirty, so point 0 gets a move and every later point a
			// LineTo; when not dirty on entry, point 0 gets a LineTo as well.
			if (this.isDirty)
			{
				this.MoveTo((PointF)segment.Points()[0]);

				this.isDirty = false;
			}
			else
			{
				this.LineTo((PointF)segment.Points()[i]);
			}
		}
	}

	/// <summary>
	/// Writes a cubic bezier segment.
	/// </summary>
	public void WriteBezier(QuadrilateralShape segment)
	{
		if (this.isDirty)
		{
			CubicBezier3 first = segment.Points();

			this.MoveTo(first.Start);

			this.isDirty = false;
		}
		else
		{
			// Without a move, a line to the curve's start joins it to the current point.
			CubicBezier3 start = segment.Points();

			this.LineTo(start.Start);
		}

		PointF[] points = new PointF[3];

		points[0] = segment.Points().Control1;
		points[1] = segment.Points().Control2;
		points[2] = segment.Points().End;

		this.CurveTo(points);
	}

	/// <summary>
	/// Writes a poly bezier segment.
	/// </summary>
	public void WritePolyBezier(ObjectList segment)
	{
		// No move is written here; the quads' points continue from the current point.
		this.isDirty = false;

		PointF[] points = new PointF[3];

		foreach (PointQuad item in segment.GetItems())
		{
			// Only three corners of each quad are used; TopLeft is not read.
			points[0] = item.TopRight();
			points[1] = item.BottomLeft();
			points[2] = item.BottomRight();

			this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 19), PdfContentWriter2.FormatPoints(points));
		}
	}

	/// <summary>
	/// Writes an arc segment as bezier curves.
	/// </summary>
	public void WriteArc(ArcPathBuilder arc)
	{
		this.isDirty = false;

		// An empty segment array writes nothing but still clears isDirty.
		PointQuad[] segments = arc.ToBezierSegments();

		for (int i = 0; i < segments.Length; i++)
		{
			PointF[] points = new PointF[3];

			points[0] = segments[i].TopRight();
			points[1] = segments[i].BottomLeft();
			points[2] = segments[i].BottomRight();

			this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 1), PdfContentWriter2.FormatPoints(points));
		}
	}

	/// <summary>
	/// Writes an embedded image and its hyperlink.
	/// </summary>
	public void WriteImage(EmbeddedImage image)
	{
		if (image.GetFormat() == FileFormat.Jpeg)
		{
			// JPEG bytes go to the writer as-is, with no decoding.
			this.imageWriter.WriteJpegBytesWithId(image.GetData(), image.GetLocation(), image.GetSize(), image.GetChecksum());
			return;
		}

		// Unknown formats produce no output at all.
		if (image.GetFormat() == FileFormat.Unknown)
		{
			return;
		}

		// The streams stay open here, which Image.FromStream needs while the resulting image is in
		// use.
		MemoryStream memoryStream = new MemoryStream(image.GetData());
		Bitmap bitmap = null;

		if (image.GetFormat() == FileFormat.Emf || image.GetFormat() == FileFormat.Wmf)
		{
			// Metafiles are rendered into an in-memory BMP and decoded again, so a Bitmap reaches
			// the writer in every case.
			MemoryStream bitmapStream = new MemoryStream();
			Image metafile = Image.FromStream(memoryStream);
			metafile.Save(bitmapStream, ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(bitmapStream);
		}
		else
		{
			bitmap = (Bitmap)Image.FromStream(memoryStream);
		}

		// Any pixel format other than 32bpp ARGB or RGB is converted through CloneBitmap before
		// writing.
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			bitmap = ImageFileHelper.CloneBitmap(bitmap);
			memoryStream.Position = 0L;
		}

		this.imageWriter.WriteBitmapWithId(bitmap, image.GetLocation(), image.GetSize(), image.GetChecksum());

		if (image.GetLink() != null)
		{
			this.WriteHyperlink(image.GetLink());
		}
	}

	/// <summary>
	/// Writes the page dictionary and its content stream.
	/// </summary>
	public override void WriteTo(XrefWriter writer)
	{
		// The page dictionary is written before its content stream.
		this.WritePageDictionary(writer);
		this.contentStream.WriteTo(writer);
	}

	private void WritePageDictionary(XrefWriter writer)
	{
		// This object is registered with the writer before its dictionary starts.
		writer.RecordObject(this);
		writer.WriteStartObject();
		writer.WriteNamedValue(PdfNamedAction.Create("", 11), PdfNamedAction.Create("", 11));
		writer.WriteNamedValue(PdfNamedAction.Create("", 11), this.context.Tertiary.Key());
		writer.WriteNamedValue(PdfNamedAction.Create("", 11), this.contentStream.Key());
		// The page rectangle starts at the origin and uses the size passed to the constructor.
		writer.WriteRectangle(PdfNamedAction.Create("", 11), new RectangleF(0f, 0f, this.pageWidth, this.pageHeight));

		// annotationList exists only after WriteHyperlink has run, so pages without links get no
		// annotation entry.
		if (this.annotationList != null)
		{
			writer.WriteRaw(PdfNamedAction.Create("", 11));
			this.annotationList.WriteStrings(writer);
		}

		writer.WriteEndObject();
		writer.WriteEnd();
	}

	/// <summary>
	/// Saves the graphics state and applies the element's transform and clip.
	/// </summary>
	private void PushState(IProviderFactory element)
	{
		// Nothing is saved unless IsEmpty is true; PopState restores under the same test, so saves
		// and restores stay paired.
		if (!EmptyChecks.IsEmpty(element))
		{
			return;
		}

		this.context.Adapter.SaveState(this.contentStream);

		if (EmptyChecks.IsZeroSize(element))
		{
			this.context.Adapter.Transform(element.Effect().ToMatrix(), this.contentStream);
		}

		// Without a clip, only the element's own transform applies.
		if (!EmptyChecks.HasContent(element))
		{
			return;
		}

		if (EmptyChecks.IsZeroSize(element.Clip()))
		{
			this.context.Adapter.Transform(element.Clip().Effect().ToMatrix(), this.contentStream);
		}

		this.context.Adapter.SetClip(element.Clip(), this.contentStream);

		// Undoes the clip's transform after the clip is set. For example, a clip translated by
		// (10, 0) is followed by (-10, 0), so later drawing keeps only the element's transform.
		if (EmptyChecks.IsZeroSize(element.Clip()))
		{
			Matrix inverse = element.Clip().Effect().ToMatrix();
			inverse.Invert();
			this.context.Adapter.Transform(inverse, this.contentStream);
		}
	}

	/// <summary>
	/// Restores the graphics state saved by PushState.
	/// </summary>
	private void PopState(IProviderFactory element)
	{
		if (EmptyChecks.IsEmpty(element))
		{
			this.context.Adapter.RestoreState(this.contentStream);
		}
	}

	/// <summary>
	/// Builds the operator that paints the current path.
	/// </summary>
	private string BuildPaintOperator()
	{
		StringBuilder builder = new StringBuilder();

		// There are four cases: both Style and Matrix, Style only, Matrix only, or neither, which
		// returns an empty string.
		if (this.currentAnnotation.Style() != null && this.currentAnnotation.Matrix() != null)
		{
			builder.Append(this.IsFigureClosed ? PdfNamedAction.Create("", 17) : PdfNamedAction.Create("", 17));

			// The Alternate fill rule appends one more token.
			if (this.currentAnnotation.FillRule() == FillMode.Alternate)
			{
				builder.Append(PdfNamedAction.Create("", 17));
			}
		}
		else if (this.currentAnnotation.Style() != null)
		{
			if (this.currentAnnotation.Style() is LinearGradientBrush2)
			{
				builder.Append(PdfNamedAction.Create("", 17));

				// The gradient is registered as a shading resource, and its name is placed between
				// two tokens.
				ShadingResource shading = this.context.Secondary.RegisterShading(this.currentAnnotation.Style());

				builder.Append(string.Concat(PdfNamedAction.Create("", 17), shading.Name(), PdfNamedAction.Create("", 17)));
			}
			else if (this.currentAnnotation.Style() is PsLinearGradientBrush)
			{
				PsLinearGradientBrush gradient = this.currentAnnotation.Style() as PsLinearGradientBrush;

				// With fewer than two stops, the brush is painted like a plain fill.
				if (gradient.Stops.Length < 2)
				{
					builder.Append(PdfNamedAction.Create("", 17));

					if (this.currentAnnotation.FillRule() == FillMode.Alternate)
					{
						builder.Append(PdfNamedAction.Create("", 17));
					}
				}
				else
				{
					builder.Append(PdfNamedAction.Create("", 17));

					// The gradient runs from the bounds' top-left to bottom-left, using only the
					// first and last stops; with three stops, indices 0 and 2 are used and index 1
					// is dropped.
					RectangleF bounds = gradient.Bounds2();

					LinearGradientBrush2 brush = new LinearGradientBrush2(bounds.Location, new PointF(bounds.Left, bounds.Bottom), gradient.Stops[0].GetColor().ToColor(), gradient.Stops[gradient.Stops.Length - 1].GetColor().ToColor(), 1f);

					ShadingResource shading = this.context.Secondary.RegisterShading(brush);

					builder.Append(string.Concat(PdfNamedAction.Create("", 17), shading.Name(), PdfNamedAction.Create("", 17)));
				}
			}
			else
			{
				// Any other brush type takes the plain fill path.
				builder.Append(PdfNamedAction.Create("", 17));

				if (this.currentAnnotation.FillRule() == FillMode.Alternate)
				{
					builder.Append(PdfNamedAction.Create("", 17));
				}
			}
		}
		else if (this.currentAnnotation.Matrix() != null)
		{
			builder.Append(this.IsFigureClosed ? PdfNamedAction.Create("", 17) : PdfNamedAction.Create("", 17));
		}

		return builder.ToString();
	}

	/// <summary>
	/// Writes a link annotation for a hyperlink.
	/// </summary>
	public void WriteHyperlink(PsHyperlink hyperlink)
	{
		// The list is created on first use.
		if (this.annotationList == null)
		{
			this.annotationList = new StringListWriter();
		}

		// The link rectangle uses the adapter's transform at the moment of the call, so it depends
		// on which states are pushed.
		PdfLinkAnnotation link = new PdfLinkAnnotation(this.context, this.context.Adapter.TransformRect(hyperlink.Bounds()), hyperlink.Destination(), hyperlink.IsJump());

		this.annotationList.Add(link.Key());

		this.context.Quaternary.RegisterLink(link);

		// The hyperlink's destination is registered against the link's own destination.
		this.context.Quaternary.RegisterDestination(hyperlink.Destination(), link.Destination());
	}

	/// <summary>
	/// Registers a named destination on the current page.
	/// </summary>
	public void WriteNamedDestination(LocatedText target)
	{
		// The page index is Tertiary's count minus one, so this page must already be counted; with
		// a count of zero the index would be -1.
		AnnotationPoint point = new AnnotationPoint(this.context.Tertiary.GetCount() - 1, this.context.Adapter.TransformPoint(target.Location()));

		this.context.Quaternary.RegisterDestination(target.Text(), point);
	}

	/// <summary>
	/// Adds an outline entry pointing to the current page.
	/// </summary>
	public void WriteOutline(TextMarker marker)
	{
		// Uses the same page index rule as WriteNamedDestination.
		AnnotationPoint point = new AnnotationPoint(this.context.Tertiary.GetCount() - 1, this.context.Adapter.TransformPoint(marker.GetLocation()));

		this.context.Quinary.AddOutline(marker.GetLabel(), marker.GetPriority(), point, marker.IsVisible());
	}

	private bool IsFigureClosed
	{
		get
		{
			// With no current figure, the result is false.
			if (this.currentAction != null)
			{
				return this.currentAction.IsClosed();
			}

			return false;
		}
	}

	/// <summary>
	/// Writes a stroked line.
	/// </summary>
	internal void WriteLine(PsLine line)
	{
		// The line is drawn inside its own save/restore, so the pen settings don't carry over to
		// later output.
		this.context.Adapter.SaveState(this.contentStream);

		this.imageWriter.Write(line.Pen);

		this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 10), PdfContentWriter2.FormatPoint(line.Start));
		this.contentStream.WriteOperandPair(PdfNamedAction.Create("", 10), PdfContentWriter2.FormatPoint(line.End));
		this.contentStream.WriteRawOperator(PdfNamedAction.Create("", 10));

		this.context.Adapter.RestoreState(this.contentStream);
	}

	private void MoveTo(PointF point)
	{
		this.contentStream.WritePoint(point);
		this.contentStream.WriteOperator(PdfNamedAction.Create("", 9));
	}

	private void CurveTo(PointF[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			this.contentStream.WritePoint(points[i]);

			// Inside the loop the operator is skipped after the last point; the write after the
			// loop supplies it, so each of the three points is followed by exactly one operator.
			if (i < points.Length - 1)
			{
				this.contentStream.WriteOperator(PdfNamedAction.Create("", 8));
			}
		}

		this.contentStream.WriteOperator(PdfNamedAction.Create("", 8));
	}

	private void LineTo(PointF point)
	{
		// Large coordinates are split into equal steps. For (40000, 10), 40000 / 32767 ≈ 1.22
		// gives count 2, so "20000 5" plus the operator is written twice.
		int count = GetCommandStringDivideCount(point.X, point.Y);
		string x = InvariantConvert.FormatFloatPatternB(point.X / count);
		string y = InvariantConvert.FormatFloatPatternB(point.Y / count);

		for (int i = 0; i < count; i++)
		{
			this.contentStream.WriteRawOperator(x);
			this.contentStream.WriteRawOperator(y);
			this.contentStream.WriteOperator(PdfNamedAction.Create("", 12));
		}
	}

	internal static int GetCommandStringDivideCount(float x, float y)
	{
		// Uses the larger absolute coordinate, so (-40000, 0) also gives 2; any value of 32767 or
		// less gives 1.
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
	}
}
