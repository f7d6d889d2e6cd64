/*
 * Builds a single PDF page by writing path, text, image and line commands into one content stream
 * and registering links, script actions and form fields with the shared resourceOwner. Path output
 * depends on call order. RenderLinkAnnotation stores the current path and sets up its hvp and hvo
 * values. WriteActionItem starts a figure, the point and curve writers extend it, using
 * needsMoveTo so that the first point becomes a move, and ClearLinkAction paints and ends it.
 * ApplyTransform and RestoreTransform push and pop state around each element. RenderWithContext
 * writes the page dictionary followed by the content stream.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal partial class PdfPageCanvas : PdfResource
{
	public PdfPageCanvas(PdfPageContext context, float width, float height)
		: base(context)
	{
		pageWidth = width;
		pageHeight = height;
		// The content stream is created first because the text renderer and image drawer both
		// write into it.
		contentStream = new ContentStream(resourceOwner, false);
		textRenderer = new TextElementRenderer(resourceOwner, contentStream);
		imageDrawer = new PdfImageDrawer(resourceOwner, resourceOwner.antk(), contentStream);
		resourceOwner.antp().aabn();
		// The matrix (1, 0, 0, -1, 0, height) maps y to height minus y, so y = 0 lands on the top
		// edge: y = 10 on a 792-high page becomes 782.
		resourceOwner.antp().aabo(new Matrix(1f, 0f, 0f, -1f, 0f, pageHeight), contentStream);
	}

	public void ResetDrawState()
	{
	}

	public void RenderVisual(DrawingElement element)
	{
		ApplyTransform(element);
	}

	/// <summary>
	/// Undoes the push made by RenderVisual for the same element, then adds the element's owner as
	/// a link if it has one.
	/// </summary>
	public void RenderVisualChain(DrawingElement element)
	{
		RestoreTransform(element);
		if (element.Owner() != null)
		{
			AddResource(element.Owner());
		}
	}

	public void RenderNestedItem(TextRun5 textRun)
	{
		// The text is written between the push and the pop, so it is drawn under the element's
		// matrix; any attached link is added before the pop.
		ApplyTransform(textRun);
		textRenderer.WriteTextElement(textRun);
		if (textRun.hww() != null)
		{
			AddResource(textRun.hww());
		}
		RestoreTransform(textRun);
	}

	/// <summary>
	/// Leaves the graphics state pushed until ClearLinkAction. currentPath must be set here before
	/// GetPaintOperator reads it.
	/// </summary>
	public void RenderLinkAnnotation(GraphicsPath2 path)
	{
		ApplyTransform(path);
		if (path.hvp() != null)
		{
			imageDrawer.naz(path.hvp(), false);
		}
		if (path.hvo() != null)
		{
			imageDrawer.nay(path.hvo(), resourceOwner.antj().ajtb);
		}
		currentPath = path;
	}

	public void ClearLinkAction(GraphicsPath2 path)
	{
		// The paint operator is built before currentFigure is cleared, because GetPaintOperator
		// reads IsFigureClosed. Clearing it afterwards makes the next path start as open.
		contentStream.WriteRaw(GetPaintOperator());
		currentFigure = null;
		RestoreTransform(path);
	}

	public void WriteActionItem(PathSegment3 figure)
	{
		// Closes the previous figure if it was closed, writes the new start point, and sets
		// needsMoveTo so that the next writer emits a move.
		int num = 18;
		if (IsFigureClosed)
		{
			contentStream.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(figure.StartPoint()));
		currentFigure = figure;
		needsMoveTo = true;
	}

	public void ValidateAction(PathSegment3 figure)
	{
	}

	public void WritePointPath(PointSequence points)
	{
		int num = 18;
		// A pending move uses the figure's non-empty start point and otherwise falls back to the
		// first point. Every point, including the first, is then written with the same operator.
		if (needsMoveTo)
		{
			PathSegment3 figure = points.hvb() as PathSegment3;
			if (figure != null && !figure.StartPoint().IsEmpty)
			{
				MoveTo(figure.StartPoint());
			}
			else
			{
				MoveTo((PointF)points.aaao()[0]);
			}
			needsMoveTo = false;
		}
		foreach (PointF item in points.aaao())
		{
			contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(item));
		}
	}

	public void WritePointList(PointSequence points)
	{
		// When a move is pending, index 0 becomes the move and the lines start at index 1;
		// otherwise every point becomes a line. For [A, B, C] after a new figure the output is
		// move A, line B, line C.
		for (int i = 0; i < points.aaao().Count; i++)
		{
			if (needsMoveTo)
			{
				MoveTo((PointF)points.aaao()[0]);
				needsMoveTo = false;
			}
			else
			{
				LineTo((PointF)points.aaao()[i]);
			}
		}
	}

	public void WritePathSegments(BezierSegment segment)
	{
		BezierSegment2 curve;
		// The curve's first point joins the path with a line, or with a move if the figure has
		// just started. The other three points become the curve operands.
		if (!needsMoveTo)
		{
			curve = segment.albd();
			LineTo(curve.ansd());
		}
		else
		{
			curve = segment.albd();
			MoveTo(curve.ansd());
			needsMoveTo = false;
		}
		PointF[] array = new PointF[3]
		{
			segment.albd().ansf(),
			segment.albd().ansg(),
			segment.albd().ansh()
		};
		WriteCurve(array);
	}

	private void MoveTo(PointF point)
	{
		int num = 10;
		contentStream.WritePoint(point);
		contentStream.WriteText(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	private void WriteCurve(PointF[] points)
	{
		int num = 17;
		// The looked-up text follows every point except the last, and is written once more after
		// the final point.
		for (int i = 0; i < points.Length; i++)
		{
			contentStream.WritePoint(points[i]);
			if (i < points.Length - 1)
			{
				contentStream.WriteText(LanvoDex.Actions.PdfNamedAction.b("", num));
			}
		}
		contentStream.WriteText(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	private void LineTo(PointF point)
	{
		int num = 1;
		// Coordinates of magnitude 32767 or more are split up: the point divided by scale is
		// written scale times. For (70000, 10) the scale is 3, so (23333.33, 3.33) is written
		// three times.
		int scale = ComputeScaleFactor(point.X, point.Y);
		string value = NumberFormatter.anxf(point.X / scale);
		string value2 = NumberFormatter.anxf(point.Y / scale);
		int num2 = 0;
		while (num2 < scale)
		{
			contentStream.WriteRaw(value);
			contentStream.WriteRaw(value2);
			contentStream.WriteText(LanvoDex.Actions.PdfNamedAction.b("", num));
			num2++;
		}
	}

	internal static int ComputeScaleFactor(float x, float y)
	{
		// Values below 32767 in magnitude give 1, and each further full 32767 adds 1. So 32767
		// gives 2 and 70000 gives 3.
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
	}

	public void WriteTriangles(ItemCollection3 collection)
	{
		int num = 14;
		// Each curve is written as its own three-point command, so no move is left pending.
		needsMoveTo = false;
		PointF[] array = new PointF[3];
		foreach (BezierCurve current in collection.Items())
		{
			array[0] = current.agng();
			array[1] = current.agnh();
			array[2] = current.agni();
			contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(array));
		}
	}

	public void WriteMeshPatches(ArcShape2 shape)
	{
		int num = 9;
		// Same pattern as WriteTriangles, but the curves come from shape.BuildCurves.
		needsMoveTo = false;
		BezierCurve[] curves = shape.BuildCurves();
		for (int i = 0; i < curves.Length; i++)
		{
			PointF[] array = new PointF[3]
			{
				curves[i].agng(),
				curves[i].agnh(),
				curves[i].agni()
			};
			contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(array));
		}
	}

	public void WriteImage(ImageElement element)
	{
		// JPEG bytes go straight to the drawer, and unknown formats are skipped with no output.
		// EMF and WMF images are re-encoded through the BMP encoder. Bitmaps not in a 32-bit pixel
		// format pass through ImageLoader.icq before drawing.
		if (element.adht() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
		{
			imageDrawer.naz(element.adhs(), element.adhm(), element.adhp(), element.adho());
			return;
		}
		if (element.adht() == LanvoDex.General.Paper.Base.FileFormat.Unknown)
		{
			return;
		}
		MemoryStream memoryStream = new MemoryStream(element.adhs());
		Bitmap bitmap = null;
		if (element.adht() == LanvoDex.General.Paper.Base.FileFormat.Emf || element.adht() == LanvoDex.General.Paper.Base.FileFormat.Wmf)
		{
			MemoryStream memoryStream2 = new MemoryStream();
			using Image image = Image.FromStream(memoryStream);
			image.Save(memoryStream2, ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(memoryStream2);
		}
		else
		{
			bitmap = (Bitmap)Image.FromStream(memoryStream);
		}
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb)
		{
			imageDrawer.naz(bitmap, element.adhm(), element.adhp(), element.adho());
		}
		else
		{
			bitmap = ImageLoader.icq(bitmap);
			memoryStream.Position = 0L;
			imageDrawer.naz(bitmap, element.adhm(), element.adhp(), element.adho());
		}
		if (element.adhv() != null)
		{
			AddResource(element.adhv());
		}
	}

	public override void RenderWithContext(PdfWriter writer)
	{
		// The dictionary goes first because it references the content stream by id.
		WritePageDictionary(writer);
		contentStream.WriteTo(writer);
	}

	private void WritePageDictionary(PdfWriter writer)
	{
		int num = 16;
		writer.agnq(this);
		writer.aabh();
		// The object is bracketed by agnq and agnr, and its entries by aabh and aabi. The media
		// box spans (0, 0) to the page size, and the annotation list is written only if
		// AddResource created it.
		writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", num), resourceOwner.antl().IdText());
		writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", num), contentStream.IdText());
		writer.aabc(LanvoDex.Actions.PdfNamedAction.b("", num), new RectangleF(0f, 0f, pageWidth, pageHeight));
		if (annotations != null)
		{
			writer.aabf(LanvoDex.Actions.PdfNamedAction.b("", num));
			annotations.WriteEntries(writer);
		}
		writer.aabi();
		writer.agnr();
	}

	private void ApplyTransform(IHasSource element)
	{
		// Elements rejected by ClipHelper.anrw get no push here, and RestoreTransform applies the
		// same test, so pushes and pops stay balanced.
		if (!ClipHelper.anrw(element))
		{
			return;
		}
		resourceOwner.antp().aabo(contentStream);
		if (ClipHelper.anrx(element))
		{
			resourceOwner.antp().aabo(element.Source().agyy(), contentStream);
		}
		// For a chained element, its matrix is applied, then the element itself, then the inverse
		// of that matrix, so the net matrix returns to the outer element's.
		if (ClipHelper.anry(element))
		{
			if (ClipHelper.anrx(element.__n4e07408562bedb8b60ce05c1()))
			{
				resourceOwner.antp().aabo(element.__n4e07408562bedb8b60ce05c1().Source().agyy(), contentStream);
			}
			resourceOwner.antp().aabo(element.__n4e07408562bedb8b60ce05c1(), contentStream);
			if (ClipHelper.anrx(element.__n4e07408562bedb8b60ce05c1()))
			{
				Matrix matrix = element.__n4e07408562bedb8b60ce05c1().Source().agyy();
				matrix.Invert();
				resourceOwner.antp().aabo(matrix, contentStream);
			}
		}
	}

	private void RestoreTransform(IHasSource element)
	{
		if (ClipHelper.anrw(element))
		{
			resourceOwner.antp().aabn(contentStream);
		}
	}

	private string GetPaintOperator()
	{
		int num = 3;
		StringBuilder stringBuilder = new StringBuilder();
		// The text is chosen by which of hvp and hvo are set, whether the figure is closed, and
		// the fill mode. A GradientBrush2 hvp adds its registered resource name; if neither is set
		// the result is empty.
		if (currentPath.hvp() != null && currentPath.hvo() != null)
		{
			stringBuilder.Append(IsFigureClosed ? LanvoDex.Actions.PdfNamedAction.b("", num) : LanvoDex.Actions.PdfNamedAction.b("", num));
			if (currentPath.hvr() == FillMode.Alternate)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
			}
		}
		else if (currentPath.hvp() != null)
		{
			if (currentPath.hvp() is GradientBrush2)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
				PdfResourceRecord record = resourceOwner.antk().mzv(currentPath.hvp());
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num) + record.Name() + LanvoDex.Actions.PdfNamedAction.b("", num));
			}
			else
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
				if (currentPath.hvr() == FillMode.Alternate)
				{
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
			}
		}
		else if (currentPath.hvo() != null)
		{
			stringBuilder.Append(IsFigureClosed ? LanvoDex.Actions.PdfNamedAction.b("", num) : LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		return stringBuilder.ToString();
	}

	public void AddResource(PsHyperlink link)
	{
		// The annotation list is created on first use. The link bounds are mapped through the
		// current transform, and the entry is registered together with its destination point.
		if (annotations == null)
		{
			annotations = new StringListWriter();
		}
		RegionEntry entry = new RegionEntry(resourceOwner, resourceOwner.antp().aabo(link.Bounds()), link.Destination(), link.IsInternal());
		annotations.Add(entry.IdText());
		resourceOwner.antm().ajuf(entry);
		resourceOwner.antm().ajuf(link.Destination(), entry.Point());
	}

	public void AddBookmark(ScriptAction action)
	{
		// The index is ajsh() minus one, and the origin is mapped through the current transform at
		// the time of the call.
		IndexedPoint point = new IndexedPoint(resourceOwner.antl().ajsh() - 1, resourceOwner.antp().aabo(action.Origin()));
		resourceOwner.antm().ajuf(action.Script(), point);
	}

	public void AddFormField(ElementNode node)
	{
		IndexedPoint point = new IndexedPoint(resourceOwner.antl().ajsh() - 1, resourceOwner.antp().aabo(node.ajsb()));
		resourceOwner.antn().nab(node.ajsc(), node.ajsd(), point, node.ajse());
	}

	private bool IsFigureClosed
	{
		get
		{
			// Reads false when no figure has started or after ClearLinkAction.
			if (currentFigure != null)
			{
				return currentFigure.IsClosed();
			}
			return false;
		}
	}

	internal void DrawFrame(LineSegment4 line)
	{
		int num = 6;
		// Self-contained: it pushes state, sets the style, writes both endpoints and the operator,
		// then pops, leaving currentPath and currentFigure untouched.
		resourceOwner.antp().aabo(contentStream);
		imageDrawer.nax(line.Style);
		contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(line.Start));
		contentStream.WriteRawWithOperand(LanvoDex.Actions.PdfNamedAction.b("", num), DataWriter2.aabc(line.End));
		contentStream.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", num));
		resourceOwner.antp().aabn(contentStream);
	}
}
