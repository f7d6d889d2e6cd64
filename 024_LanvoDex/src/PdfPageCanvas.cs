/*
 * Writes one page's drawing content into a content stream and builds the page's form entries. The
 * constructor creates the stream, a text renderer and an image drawer that share it, then pushes a
 * matrix that flips the y axis. Each Visit overload turns one kind of tree element into stream
 * output, usually between ApplyTransform and RestoreTransform. Path output shares isDrawingPending
 * and pendingAction: BeginPath sets them, and the first visit that emits points consumes the flag
 * with a move-to. BeginElement records currentElement, which Visit(Annotation) later reads to
 * choose the paint operator. Annotations gathered on the way are written into the form by apld.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal partial class PdfPageCanvas : PdfCanvasBase
{
	public PdfPageCanvas(PageWriter writer, float width, float height) : base(writer)
	{
		this.pageWidth = width;
		this.pageHeight = height;
		this.contentStream = new ContentStream(this.nsy, false);
		this.resourceWriter = new TextLineRenderer(this.nsy, this.contentStream);
		this.imageDrawer = new PdfImageDrawer(this.nsy, this.nsy.ashg(), this.contentStream);
		this.nsy.ashl().acsp();
		// The matrix maps (x, y) to (x, pageHeight - y), so with a height of 792 a point at y = 0
		// lands at y = 792. Top-left coordinates therefore reach the bottom-left page space.
		this.nsy.ashl().acsq(new Matrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), this.contentStream);
	}

	public void ResetState()
	{
	}

	public void Visit(TreeNode node)
	{
		this.ApplyTransform((PdfTransformElement)node);
	}

	/// <summary>
	/// Undoes the node's transform first and then visits its Owner, so the owner is drawn outside
	/// this node's transform.
	/// </summary>
	public void EndNode(TreeNode node)
	{
		this.RestoreTransform((PdfTransformElement)node);
		if (node.Owner() != null)
		{
			this.Visit(node.Owner());
		}
	}

	public void Visit(PdfTextElement text)
	{
		this.ApplyTransform((PdfTransformElement)text);
		this.resourceWriter.RenderLine(text);
		// Any element returned by iib is drawn after the line but before the text's transform is
		// undone, so it shares that transform.
		if (text.iib() != null)
		{
			this.Visit(text.iib());
		}
		this.RestoreTransform((PdfTransformElement)text);
	}

	/// <summary>
	/// Must run before Visit(Annotation), because GetPaintOperator reads currentElement. Line width
	/// and alpha stay 0 when igs is not a PdfPathState or igr is null. Color.A runs from 0 to 255
	/// and is passed on without scaling.
	/// </summary>
	public void BeginElement(Annotation element)
	{
		PdfPathState pathState = element.igs() as PdfPathState;
		float lineWidth = 0f;
		float alpha = 0f;
		if (pathState != null)
		{
			lineWidth = pathState.aahu().aany();
		}
		if (element.igr() != null)
		{
			Color color = element.igr().ygg();
			alpha = (float)color.A;
		}
		this.ApplyTransform((PdfTransformElement)element);
		if (element.igs() != null)
		{
			this.imageDrawer.nvf(element.igs(), false, alpha);
		}
		if (element.igr() != null)
		{
			this.imageDrawer.nvf(element.igr(), this.nsy.ashf().anwl, lineWidth);
		}
		this.currentElement = element;
	}

	public void Visit(Annotation element)
	{
		this.contentStream.ntm(this.GetPaintOperator());
		// Clearing pendingAction makes IsPathClosed false until the next BeginPath.
		this.pendingAction = null;
		this.RestoreTransform((PdfTransformElement)element);
	}

	/// <summary>
	/// If the previous pending path is closed, an extra operator is written before this path's
	/// start point. The flag set here makes the next point-emitting visit begin with a move-to.
	/// </summary>
	public void BeginPath(CurrentPath path)
	{
		int num = 2;
		if (this.IsPathClosed)
		{
			this.contentStream.ntm(PdfNamedAction.b("", num));
		}
		this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(path.nsu()));
		this.pendingAction = path;
		this.isDrawingPending = true;
	}

	public void Visit(CurrentPath path)
	{
	}

	public void AppendPoints(PdfPathElement element)
	{
		int num = 14;
		if (this.isDrawingPending)
		{
			// When the element belongs to a path with a non-empty start point, the move-to uses
			// that point. Otherwise it uses the element's first point, so the list must hold at
			// least one point.
			CurrentPath path = element.ige() as CurrentPath;
			if (path != null && !path.nsu().IsEmpty)
			{
				this.MoveTo(path.nsu());
			}
			else
			{
				this.MoveTo((PointF)element.acrq()[0]);
			}
			this.isDrawingPending = false;
		}
		// Every point is written, including the first, even right after the move-to.
		for (int i = 0; i < element.acrq().Count; i++)
		{
			PointF pointF = (PointF)element.acrq()[i];
			this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(pointF));
		}
	}

	public void Visit(PdfPathElement element)
	{
		if (element.acrq().Count > 0)
		{
			// While a path is pending, index 0 becomes the move-to and is not also drawn as a
			// line. Later indexes, or all of them when nothing is pending, go through LineTo.
			for (int i = 0; i < element.acrq().Count; i++)
			{
				if (this.isDrawingPending)
				{
					this.MoveTo((PointF)element.acrq()[0]);
					this.isDrawingPending = false;
				}
				else
				{
					this.LineTo((PointF)element.acrq()[i]);
				}
			}
		}
	}

	public void Visit(PdfCurveElement curve)
	{
		if (this.isDrawingPending)
		{
			PdfPointSource start = curve.apko();
			this.MoveTo(start.asfz());
			this.isDrawingPending = false;
		}
		else
		{
			PdfPointSource start = curve.apko();
			this.LineTo(start.asfz());
		}
		// The three curve points come from asgb, asgc and asgd of the same point source, after its
		// asfz point has opened or continued the path.
		PointF[] array = new PointF[3];
		PdfPointSource points = curve.apko();
		array[0] = points.asgb();
		points = curve.apko();
		array[1] = points.asgc();
		points = curve.apko();
		array[2] = points.asgd();
		this.WriteCurve(array);
	}

	private void MoveTo(PointF point)
	{
		int num = 2;
		this.contentStream.ntk(point);
		this.contentStream.ntl(PdfNamedAction.b("", num));
	}

	/// <summary>
	/// Each point is followed by the same operator; for three points the output is p0 op p1 op p2
	/// op.
	/// </summary>
	private void WriteCurve(PointF[] points)
	{
		int num = 12;
		int i = 0;
		while (i < points.Length)
		{
			this.contentStream.ntk(points[i]);
			if (i < points.Length - 1)
			{
				this.contentStream.ntl(PdfNamedAction.b("", num));
			}
			i++;
		}
		this.contentStream.ntl(PdfNamedAction.b("", num));
	}

	/// <summary>
	/// Splits the point into equal pieces and writes each piece with its own operator. For (40000,
	/// 10), GetSegmentCount gives 2, so "20000 5 op" is written twice.
	/// </summary>
	private void LineTo(PointF point)
	{
		int segments = GetSegmentCount(point.X, point.Y);
		string x = NumberFormatter.asmn(point.X / (float)segments);
		string y = NumberFormatter.asmn(point.Y / (float)segments);
		int i = 0;
		for (;;)
		{
			if (i >= segments)
			{
				break;
			}
			this.contentStream.ntm(x);
			this.contentStream.ntm(y);
			int op = 3;
			this.contentStream.ntl(PdfNamedAction.b("", op));
			i++;
		}
	}

	/// <summary>
	/// The result is floor(max(|x|, |y|) / 32767) + 1, so each component divided by it is strictly
	/// below 32767. Zero gives 1; 32767 gives 2, since an exact multiple still adds a segment.
	/// </summary>
	internal static int GetSegmentCount(float x, float y)
	{
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
	}

	public void Visit(PdfSegmentCollection segments)
	{
		int num = 1;
		// The flag is cleared without writing a move-to, so these segments continue from the
		// current point.
		if (this.isDrawingPending)
		{
			this.isDrawingPending = false;
		}
		// One array is reused for every segment, and each segment's three points go out with a
		// single operator call.
		PointF[] array = new PointF[3];
		if (segments.aecq().Count > 0)
		{
			IEnumerator enumerator = segments.aecq().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PdfBezierSegment segment = (PdfBezierSegment)enumerator.Current;
					array[0] = segment.akah();
					array[1] = segment.akai();
					array[2] = segment.akaj();
					this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(array));
				}
			}
			finally
			{
				// Disposes the enumerator when it supports IDisposable, as a foreach loop would.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	public void Visit(PdfBezierElement bezier)
	{
		int num = 17;
		if (this.isDrawingPending)
		{
			this.isDrawingPending = false;
		}
		// Unlike the segment-collection visit, a new three-point array is built for each segment.
		PdfBezierSegment[] array = bezier.tvd();
		for (int i = 0; i < array.Length; i++)
		{
			PointF[] array2 = new PointF[3];
			array2[0] = array[i].akah();
			array2[1] = array[i].akai();
			array2[2] = array[i].akaj();
			this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(array2));
		}
	}

	public void Visit(ElementSource source)
	{
		// JPEG bytes go to the image drawer undecoded; the default format draws nothing and also
		// skips the agls visit below.
		if (source.aglq() == FileFormat.Jpeg)
		{
			this.imageDrawer.nvf(source.aglp(), source.agli(), source.aglm(), source.agll());
			return;
		}
		if (source.aglq() == default(FileFormat))
		{
			return;
		}
		// The streams are not disposed here, because GDI+ needs an image's source stream to stay
		// open for the image's lifetime.
		MemoryStream memoryStream = new MemoryStream(source.aglp());
		Bitmap bitmap;
		if (source.aglq() != FileFormat.Wmf && source.aglq() != FileFormat.Emf)
		{
			bitmap = (Bitmap)Image.FromStream(memoryStream);
		}
		else
		{
			// WMF and EMF data is drawn into a BMP in memory and read back, so the drawer always
			// gets a raster Bitmap.
			MemoryStream memoryStream2 = new MemoryStream();
			Image image = Image.FromStream(memoryStream);
			image.Save(memoryStream2, System.Drawing.Imaging.ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(memoryStream2);
		}
		if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
		{
			this.imageDrawer.nvf(bitmap, source.agli(), source.aglm(), source.agll());
		}
		else
		{
			// Formats other than 32bpp ARGB or RGB are converted by BitmapFactory.iqk before
			// drawing.
			bitmap = BitmapFactory.iqk(bitmap);
			memoryStream.Position = 0L;
			this.imageDrawer.nvf(bitmap, source.agli(), source.aglm(), source.agll());
		}
		if (source.agls() != null)
		{
			this.Visit(source.agls());
		}
	}

	/// <summary>
	/// The form is filled by PrepareForm before it is handed to the content stream.
	/// </summary>
	public override void apld(PdfFormElement form)
	{
		this.PrepareForm(form);
		this.contentStream.__n4523540f1504cd17100c4835(form);
	}

	/// <summary>
	/// The form's entries sit between acsj and acsk, and the calls to akar(this) and akas come
	/// before and after them. The rectangle covers the whole page from (0, 0) to pageWidth by
	/// pageHeight.
	/// </summary>
	private void PrepareForm(PdfFormElement form)
	{
		int num = 11;
		form.akar(this);
		form.acsj();
		form.acsf(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		form.acsf(PdfNamedAction.b("", num), this.nsy.ashh().ntc());
		form.acsf(PdfNamedAction.b("", num), this.contentStream.ntc());
		form.acse(PdfNamedAction.b("", num), new RectangleF(0f, 0f, this.pageWidth, this.pageHeight));
		// The annotation entry is written only after at least one annotation has been added.
		if (this.annotationList != null)
		{
			form.acsh(PdfNamedAction.b("", num));
			this.annotationList.zzr(form);
		}
		form.acsk();
		form.akas();
	}

	/// <summary>
	/// Does nothing when asfs is false; RestoreTransform uses the same test, so each state push has
	/// one pop. When asfu holds, the related element's matrix is applied between its parent matrix
	/// and that parent's inverse.
	/// </summary>
	private void ApplyTransform(PdfTransformElement element)
	{
		if (!PdfTransformHelper.asfs(element))
		{
			return;
		}
		this.nsy.ashl().acsq(this.contentStream);
		if (PdfTransformHelper.asft(element))
		{
			this.nsy.ashl().acsq(element.Parent().akoi(), this.contentStream);
		}
		if (PdfTransformHelper.asfu(element))
		{
			if (PdfTransformHelper.asft(element.__n4e07408562bedb8b60ce05c1()))
			{
				this.nsy.ashl().acsq(element.__n4e07408562bedb8b60ce05c1().Parent().akoi(), this.contentStream);
			}
			this.nsy.ashl().acsq(element.__n4e07408562bedb8b60ce05c1(), this.contentStream);
			if (PdfTransformHelper.asft(element.__n4e07408562bedb8b60ce05c1()))
			{
				Matrix matrix = element.__n4e07408562bedb8b60ce05c1().Parent().akoi();
				matrix.Invert();
				this.nsy.ashl().acsq(matrix, this.contentStream);
			}
		}
	}

	private void RestoreTransform(PdfTransformElement element)
	{
		if (PdfTransformHelper.asfs(element))
		{
			this.nsy.ashl().acsp(this.contentStream);
		}
	}

	/// <summary>
	/// Chooses operators from currentElement: both igs and igr set, only igs (a curve path, a
	/// linear gradient or other), or only igr. Whenever igu returns 0 in the solid cases, an extra
	/// operator is appended.
	/// </summary>
	private string GetPaintOperator()
	{
		int num = 19;
		StringBuilder stringBuilder = new StringBuilder();
		if (this.currentElement.igs() != null && this.currentElement.igr() != null)
		{
			stringBuilder.Append(this.IsPathClosed ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
			if (this.currentElement.igu() == 0)
			{
				stringBuilder.Append(PdfNamedAction.b("", num));
			}
		}
		else if (this.currentElement.igs() != null)
		{
			if (this.currentElement.igs() is PdfCurvePath)
			{
				stringBuilder.Append(PdfNamedAction.b("", num));
				PdfStyleElement style = this.nsy.ashg().nub(this.currentElement.igs());
				stringBuilder.Append(string.Concat(PdfNamedAction.b("", num), style.nte(), PdfNamedAction.b("", num)));
			}
			else if (this.currentElement.igs() is LinearGradientSpec)
			{
				LinearGradientSpec gradient = this.currentElement.igs() as LinearGradientSpec;
				// A gradient with two or more stops becomes a PdfCurvePath from the rectangle's
				// top-left to its bottom-left, coloured by the first and last stops. With fewer
				// stops it takes the plain branch.
				if (gradient.wbe().Length >= 2)
				{
					stringBuilder.Append(PdfNamedAction.b("", num));
					RectangleF rectangleF = gradient.acyz();
					PointF location = rectangleF.Location;
					RectangleF rectangleF2 = gradient.acyz();
					float left = rectangleF2.Left;
					RectangleF rectangleF3 = gradient.acyz();
					BrushSpec brush = new PdfCurvePath(location, new PointF(left, rectangleF3.Bottom), gradient.wbe()[0].rdh().aaoe(), gradient.wbe()[gradient.wbe().Length - 1].rdh().aaoe(), 1f);
					PdfStyleElement style = this.nsy.ashg().nub(brush);
					stringBuilder.Append(string.Concat(PdfNamedAction.b("", num), style.nte(), PdfNamedAction.b("", num)));
				}
				else
				{
					stringBuilder.Append(PdfNamedAction.b("", num));
					if (this.currentElement.igu() == 0)
					{
						stringBuilder.Append(PdfNamedAction.b("", num));
					}
				}
			}
			else
			{
				stringBuilder.Append(PdfNamedAction.b("", num));
				if (this.currentElement.igu() == 0)
				{
					stringBuilder.Append(PdfNamedAction.b("", num));
				}
			}
		}
		else if (this.currentElement.igr() != null)
		{
			stringBuilder.Append(this.IsPathClosed ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
		}
		return stringBuilder.ToString();
	}

	public void Visit(PdfAnnotationElement element)
	{
		// The annotation list is created on first use, so it stays null on pages without
		// annotations and PrepareForm omits its entry.
		if (this.annotationList == null)
		{
			this.annotationList = new PdfAnnotationList();
		}
		// The bounds are mapped through ashl().acsq before use, and the annotation is registered
		// with ashi both by itself and under the element's vua name.
		PdfAnnotation annotation = new PdfAnnotation(this.nsy, this.nsy.ashl().acsq(element.vtz()), element.vua(), element.__n454f63ac30c8322997ef025e());
		this.annotationList.Add(annotation.ntc());
		this.nsy.ashi().anxp(annotation);
		this.nsy.ashi().anxp(element.vua(), annotation.__n4523540f1504cd17100c4835());
	}

	internal void AddLinkAnnotation(string name, RectangleF bounds, int pageIndex, RectangleF target)
	{
		if (this.annotationList == null)
		{
			this.annotationList = new PdfAnnotationList();
		}
		PdfAnnotation annotation = new PdfAnnotation(this.nsy, this.nsy.ashl().acsq(bounds), name, true);
		// The target location is mapped through the same matrix as the bounds, and the destination
		// keeps the given page index.
		annotation.__n4523540f1504cd17100c4835(new PdfDestination(pageIndex, this.nsy.ashl().acsq(target.Location)));
		this.annotationList.Add(annotation.ntc());
		this.nsy.ashi().anxp(annotation);
		this.nsy.ashi().anxp(name, annotation.__n4523540f1504cd17100c4835());
	}

	public void Visit(PdfLinkElement link)
	{
		// The page index is ashh().anvr() minus one, and the destination is registered under the
		// link's xyy value.
		PdfDestination destination = new PdfDestination(this.nsy.ashh().anvr() - 1, this.nsy.ashl().acsq(link.xyw()));
		this.nsy.ashi().anxp(link.xyy(), destination);
	}

	public void Visit(PdfDestinationElement element)
	{
		this.Visit(element, this.nsy.ashh().anvr() - 1);
	}

	/// <summary>
	/// The bookmark is created by ashj().nuh, and its amhp and amho values are copied from the
	/// element afterwards.
	/// </summary>
	public void Visit(PdfDestinationElement element, int pageIndex)
	{
		PdfDestination destination = new PdfDestination(pageIndex, this.nsy.ashl().acsq(element.anvj()));
		PdfBookmark bookmark = this.nsy.ashj().nuh(element.anvk(), element.anvl(), destination, element.anvm());
		bookmark.amhp = element.anvo();
		bookmark.amho = element.anvn();
	}

	private bool IsPathClosed
	{
		get
		{
			if (this.pendingAction != null)
			{
				return this.pendingAction.nss();
			}
			return false;
		}
	}

	internal void Visit(PdfClipElement clip)
	{
		int num = 3;
		// The clip output sits between its own push and pop, so it does not stay on the saved
		// state.
		this.nsy.ashl().acsq(this.contentStream);
		this.imageDrawer.nvd(clip.vun);
		this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(clip.vul));
		this.contentStream.ntn(PdfNamedAction.b("", num), NumberFormatter2.acse(clip.vum));
		this.contentStream.ntm(PdfNamedAction.b("", num));
		this.nsy.ashl().acsp(this.contentStream);
	}
}
