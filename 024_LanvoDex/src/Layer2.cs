/*
 * Turns a sequence of layout calls into one page's content stream and its page dictionary. The
 * constructor sets up a content stream with a shape writer and an image drawer that share it, then
 * pushes a matrix that flips the y axis. Graphics follow a fixed order: EmitGraphic pushes the
 * transform and sets the brushes, the path methods add geometry, and FinishElement appends the
 * paint operator and pops. The pendingAction and hasPendingTransform fields carry subpath state
 * between these calls. Link, destination and bookmark methods register objects with the host, and
 * RenderVisual writes the dictionary first and then the stream.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base;
using LanvoDex.Actions;

internal partial class Layer2 : ResourceObject
{
	public Layer2(HostAdapterOwner host, float width, float height) : base(host)
	{
		this.pageWidth = width;
		this.pageHeight = height;
		this.contentStream = new ContentStream(this.owner, false);
		this.shapeWriter = new PageContentWriter(this.owner, this.contentStream);
		this.imageDrawer = new ImageWriter(this.owner, this.owner.HostResources(), this.contentStream);
		this.owner.Adapter().adlv();
		// The matrix (1, 0, 0, -1, 0, pageHeight) maps a point (x, y) to (x, pageHeight - y), so y
		// grows downward from the top edge for every later drawing call.
		this.owner.Adapter().adlw(new Matrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), this.contentStream);
	}

	public void Flush()
	{
	}

	public void EmitElement(LayoutElement2 element)
	{
		// The transform pushed here stays open until WriteElement pops it, so calls for one
		// element must come in pairs.
		this.PushTransform((IPageSource)element);
	}

	public void WriteElement(LayoutElement2 element)
	{
		this.PopTransform((IPageSource)element);
		if (element.GetPageContext() != null)
		{
			this.RegisterAnnotation(element.GetPageContext());
		}
	}

	public void WriteText(TextElement2 text)
	{
		this.PushTransform((IPageSource)text);
		this.shapeWriter.WriteItem(text);
		if (text.jba() != null)
		{
			this.RegisterAnnotation(text.jba());
		}
		this.PopTransform((IPageSource)text);
	}

	public void EmitGraphic(LineShape shape)
	{
		// The width from ChildInfo goes with the izq brush, and the alpha of izq's colour (0 to
		// 255) goes with the izs brush; each stays 0 when its source is missing.
		ChildInfo childInfo = shape.izs() as ChildInfo;
		float brushstrok = 0f;
		float enterTime = 0f;
		if (childInfo != null)
		{
			brushstrok = childInfo.abaz().abhd();
		}
		if (shape.izq() != null)
		{
			Color primColor = shape.izq().yzm();
			enterTime = (float)primColor.A;
		}
		this.PushTransform((IPageSource)shape);
		if (shape.izs() != null)
		{
			this.imageDrawer.onr(shape.izs(), false, enterTime);
		}
		if (shape.izq() != null)
		{
			this.imageDrawer.onr(shape.izq(), this.owner.HostService().aopo, brushstrok);
		}
		// FinishElement's BuildPaintOperator reads this field, so FinishElement must follow
		// EmitGraphic for the same shape.
		this.lastElement = shape;
	}

	public void FinishElement(LineShape shape)
	{
		this.contentStream.olx(this.BuildPaintOperator());
		// Clearing this ensures a closed path from this shape does not affect the operator chosen
		// for the next shape's first subpath.
		this.pendingAction = null;
		this.PopTransform((IPageSource)shape);
	}

	public void SetPendingAction(PdfPath2 path)
	{
		int action = 6;
		// When the previous pending path was closed, an extra operator is written before the new
		// path's origin.
		if (this.IsPendingPathClosed())
		{
			this.contentStream.olx(PdfNamedAction.b("", action));
		}
		this.contentStream.olx(PdfNamedAction.b("", action), PdfNumberFormat.adlm(path.Origin()));
		this.pendingAction = path;
		// The flag tells the next path call to start with a MoveTo instead of joining the previous
		// point.
		this.hasPendingTransform = true;
	}

	public void EmitAction(PdfPath2 path)
	{
	}

	public void EmitPath(PointPath path)
	{
		int action = 2;
		if (this.hasPendingTransform)
		{
			PdfPath2 parentPath = path.Parent() as PdfPath2;
			PointF origin = PointF.Empty;
			if (parentPath != null)
			{
				origin = parentPath.Origin();
			}
			// A parent with an empty origin, or no PdfPath2 parent, makes the first point the
			// start instead.
			if (origin.IsEmpty)
			{
				this.MoveTo((PointF)path.Points()[0]);
			}
			else
			{
				this.MoveTo(parentPath.Origin());
			}
			this.hasPendingTransform = false;
		}
		for (int i = 0; i < path.Points().Count; i++)
		{
			PointF point = (PointF)path.Points()[i];
			this.contentStream.olx(PdfNamedAction.b("", action), PdfNumberFormat.adlm(point));
		}
	}

	public void WritePath(PointPath path)
	{
		if (path.Points().Count <= 0)
		{
			return;
		}
		// With the flag set, the first pass moves to Points[0] and clears the flag, and the
		// remaining points become lines. Without it, every point, including the first, is written
		// as a line.
		for (int i = 0; i < path.Points().Count; i++)
		{
			if (!this.hasPendingTransform)
			{
				this.LineTo((PointF)path.Points()[i]);
			}
			else
			{
				this.MoveTo((PointF)path.Points()[0]);
				this.hasPendingTransform = false;
			}
		}
	}

	public void WriteBezier(BezierSegment segment)
	{
		PointF[] iXY = new PointF[3];
		// A pending start moves to the segment's start point, and otherwise a line joins the
		// current point to it, so the curve always begins at StartPoint.
		if (this.hasPendingTransform)
		{
			BezierSegment2 startSegment = segment.aqdr();
			this.MoveTo(startSegment.StartPoint());
			this.hasPendingTransform = false;
		}
		else
		{
			BezierSegment2 currentSegment = segment.aqdr();
			this.LineTo(currentSegment.StartPoint());
		}
		iXY[0] = segment.aqdr().FirstControl();
		iXY[1] = segment.aqdr().SecondControl();
		iXY[2] = segment.aqdr().EndPoint();
		this.CurveTo(iXY);
	}

	private void MoveTo(PointF point)
	{
		int action = 13;
		this.contentStream.olx(point);
		this.contentStream.oly(PdfNamedAction.b("", action));
	}

	private void CurveTo(PointF[] points)
	{
		int action = 10;
		// The operator follows every point: twice inside the loop for three points, then once more
		// after it.
		for (int i = 0; i < points.Length; i++)
		{
			this.contentStream.olx(points[i]);
			if (i < points.Length - 1)
			{
				this.contentStream.oly(PdfNamedAction.b("", action));
			}
		}
		this.contentStream.oly(PdfNamedAction.b("", action));
	}

	private void LineTo(PointF point)
	{
		int action = 11;
		// Large coordinates are split into equal parts written in repeated passes. For example,
		// (70000, 10) gives a factor of 3, so 23333.33 and 3.33 are written three times, each
		// followed by the operator.
		int num = ComputeScale(point.X, point.Y);
		string str = NumberFormatter2.atft(point.X / (float)num);
		string str2 = NumberFormatter2.atft(point.Y / (float)num);
		for (int i = 0; i < num; i++)
		{
			this.contentStream.olx(str);
			this.contentStream.olx(str2);
			this.contentStream.oly(PdfNamedAction.b("", action));
		}
	}

	internal static int ComputeScale(float x, float y)
	{
		// The factor is 1 while both magnitudes are below 32767, and it grows by one for each
		// further 32767.
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
	}

	public void WriteTriangles(ActionCollection collection)
	{
		PointF[] point;
		int action = 8;
		// These calls only clear the flag, so a later path call will not move to a new start
		// point.
		if (this.hasPendingTransform)
		{
			this.hasPendingTransform = false;
		}
		point = new PointF[3];
		// An empty collection returns after the flag is cleared and writes nothing.
		if (collection.get_Items().Count <= 0)
		{
			return;
		}
		foreach (BezierPoint content in collection.get_Items())
		{
			point[0] = content.akto();
			point[1] = content.aktp();
			point[2] = content.aktq();
			this.contentStream.olx(PdfNamedAction.b("", action), PdfNumberFormat.adlm(point));
		}
	}

	public void WriteMesh(BezierElement mesh)
	{
		int action = 0;
		if (this.hasPendingTransform)
		{
			this.hasPendingTransform = false;
		}
		BezierPoint[] patches = mesh.uok();
		for (int i = 0; i < patches.Length; i++)
		{
			PointF[] point = new PointF[] { patches[i].akto(), patches[i].aktp(), patches[i].aktq() };
			this.contentStream.olx(PdfNamedAction.b("", action), PdfNumberFormat.adlm(point));
		}
	}

	public void WriteImage(PaperImage image)
	{
		Bitmap bitmap;
		// JPEG bytes go straight to the drawer without decoding, and this early return also skips
		// Style registration.
		if (image.Format() == FileFormat.Jpeg)
		{
			this.imageDrawer.onr(image.ImageData(), image.Position(), image.Size(), image.DataLength());
			return;
		}
		if (image.Format() == FileFormat.Unknown)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(image.ImageData());
		// EMF and WMF data is rasterised by saving it as BMP and reloading it, because the drawer
		// takes a Bitmap.
		if ((image.Format() != FileFormat.Emf) && (image.Format() != FileFormat.Wmf))
		{
			bitmap = (Bitmap)Image.FromStream(stream);
		}
		else
		{
			MemoryStream stream2 = new MemoryStream();
			Image.FromStream(stream).Save(stream2, ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(stream2);
		}
		// Only 32-bit ARGB and RGB bitmaps pass through unchanged. Any other pixel format is first
		// copied onto a white background.
		if ((bitmap.PixelFormat != PixelFormat.Format32bppArgb) && (bitmap.PixelFormat != PixelFormat.Format32bppRgb))
		{
			bitmap = ImageFormatHelper.CopyBitmapOnWhite(bitmap);
			stream.Position = 0L;
		}
		this.imageDrawer.onr(bitmap, image.Position(), image.Size(), image.DataLength());
		if (image.Style() != null)
		{
			this.RegisterAnnotation(image.Style());
		}
	}

	public override void RenderVisual(ContentWriter writer)
	{
		// The dictionary holds the content stream's index key, so it is written before the stream
		// itself.
		this.WritePageDictionary(writer);
		this.contentStream.Emit(writer);
	}

	private void WritePageDictionary(ContentWriter writer)
	{
		int action = 10;
		writer.akty(this);
		writer.adlq();
		writer.adlp(PdfNamedAction.b("", action), PdfNamedAction.b("", action));
		writer.adlp(PdfNamedAction.b("", action), this.owner.HostOptions().IndexKey());
		writer.adlp(PdfNamedAction.b("", action), this.contentStream.IndexKey());
		writer.adlm(PdfNamedAction.b("", action), new RectangleF(0f, 0f, this.pageWidth, this.pageHeight));
		// The annotation entry is written only after at least one link has been registered.
		if (this.annotations != null)
		{
			writer.adlk(PdfNamedAction.b("", action));
			this.annotations.WriteTo(writer);
		}
		writer.adlo();
		writer.aktz();
	}

	private void PushTransform(IPageSource source)
	{
		// Nothing is pushed unless IsEmptyAction returns true. PopTransform checks the same
		// condition, so each push has a matching pop.
		if (!ActionHelper.IsEmptyAction(source))
		{
			return;
		}
		this.owner.Adapter().adlw(this.contentStream);
		if (ActionHelper.IsUnresolvedReference(source))
		{
			this.owner.Adapter().adlw(source.Page().alhp(), this.contentStream);
		}
		if (ActionHelper.HasNonEmptyEntries(source))
		{
			// For an unresolved reference, the entry is wrapped between its page matrix and that
			// matrix's inverse, so it applies in the page's coordinate frame.
			if (ActionHelper.IsUnresolvedReference(source.__n4e07408562bedb8b60ce05c1()))
			{
				Matrix matrix = source.__n4e07408562bedb8b60ce05c1().Page().alhp();
				this.owner.Adapter().adlw(matrix, this.contentStream);
			}
			this.owner.Adapter().adlw(source.__n4e07408562bedb8b60ce05c1(), this.contentStream);
			if (ActionHelper.IsUnresolvedReference(source.__n4e07408562bedb8b60ce05c1()))
			{
				Matrix matrix2 = source.__n4e07408562bedb8b60ce05c1().Page().alhp();
				matrix2.Invert();
				this.owner.Adapter().adlw(matrix2, this.contentStream);
				matrix2 = null;
			}
		}
	}

	private void PopTransform(IPageSource source)
	{
		if (ActionHelper.IsEmptyAction(source))
		{
			this.owner.Adapter().adlv(this.contentStream);
		}
	}

	private string BuildPaintOperator()
	{
		StringBuilder builder = new StringBuilder();
		// The branch depends on which brushes the last shape had. With neither brush set, the
		// result is an empty string.
		if ((this.lastElement.izs() != null) && (this.lastElement.izq() != null))
		{
			builder.Append(this.IsPendingPathClosed() ? PdfNamedAction.b("", 1) : PdfNamedAction.b("", 1));
			// Alternate fill mode adds one more token after the base operator.
			if (this.lastElement.izt() == FillMode.Alternate)
			{
				builder.Append(PdfNamedAction.b("", 1));
			}
		}
		else if (this.lastElement.izs() != null)
		{
			if (this.lastElement.izs() is IRectangularGradientDescriptor)
			{
				builder.Append(PdfNamedAction.b("", 1));
				ShadingResource2 shading = this.owner.HostResources().omn(this.lastElement.izs());
				builder.Append(PdfNamedAction.b("", 1) + shading.ResourceName() + PdfNamedAction.b("", 1));
			}
			else if (this.lastElement.izs() is LinearGradientBrush2)
			{
				LinearGradientBrush2 gradient = this.lastElement.izs() as LinearGradientBrush2;
				// A gradient with fewer than two stops is painted like a plain brush.
				if (gradient.wuh().Length < 2)
				{
					builder.Append(PdfNamedAction.b("", 1));
					if (this.lastElement.izt() == FillMode.Alternate)
					{
						builder.Append(PdfNamedAction.b("", 1));
					}
				}
				else
				{
					builder.Append(PdfNamedAction.b("", 1));
					RectangleF bounds = gradient.Bounds();
					PointF location = bounds.Location;
					// The axis runs from the bounds' Location to (Left, Bottom), using the colours
					// of the first and last stops.
					PointF innerColor = new PointF(bounds.Left, bounds.Bottom);
					Color requestColor = gradient.wuh()[0].rwp().abhj();
					Color orginalSourceColor = gradient.wuh()[gradient.wuh().Length - 1].rwp().abhj();
					ShadingResource2 gradientShading = this.owner.HostResources().omn(new IRectangularGradientDescriptor(location, innerColor, requestColor, orginalSourceColor, 1f));
					builder.Append(PdfNamedAction.b("", 1) + gradientShading.ResourceName() + PdfNamedAction.b("", 1));
				}
			}
			else
			{
				builder.Append(PdfNamedAction.b("", 1));
				if (this.lastElement.izt() == FillMode.Alternate)
				{
					builder.Append(PdfNamedAction.b("", 1));
				}
			}
		}
		else if (this.lastElement.izq() != null)
		{
			builder.Append(this.IsPendingPathClosed() ? PdfNamedAction.b("", 1) : PdfNamedAction.b("", 1));
		}
		return builder.ToString();
	}

	public void RegisterAnnotation(PsHyperlink link)
	{
		// The list is created on first use, so a page without links writes no annotation entry.
		if (this.annotations == null)
		{
			this.annotations = new SerializableStringList();
		}
		spr7447 content = new spr7447(this.owner, this.owner.Adapter().adlw(link.Bounds()), link.Target(), link.IsNamedDestination());
		this.annotations.Add(content.IndexKey());
		this.owner.HostContext().aoqs(content);
		// The target is also mapped to the annotation's aoqx() value, so it can be looked up later
		// by name.
		this.owner.HostContext().aoqs(link.Target(), content.aoqx());
	}

	internal void RegisterLink(string name, RectangleF bounds, int pageIndex, RectangleF destination)
	{
		if (this.annotations == null)
		{
			this.annotations = new SerializableStringList();
		}
		spr7447 link = new spr7447(this.owner, this.owner.Adapter().adlw(bounds), name, true);
		// Both the link rectangle and the destination location pass through the adapter's adlw
		// conversion.
		link.__nb17ef6d19c7a5b1ee83b907c(new ChainOptions(pageIndex, this.owner.Adapter().adlw(destination.Location)));
		this.annotations.Add(link.IndexKey());
		this.owner.HostContext().aoqs(link);
		this.owner.HostContext().aoqs(name, link.aoqx());
	}

	public void AddDestination(ClippedShape shape)
	{
		// The page index is one less than aoou(), so aoou() = 3 gives index 2.
		ChainOptions content = new ChainOptions(this.owner.HostOptions().aoou() - 1, this.owner.Adapter().adlw(shape.ysc()));
		this.owner.HostContext().aoqs(shape.ysd(), content);
	}

	public void AddBookmark(ContentControlPart part)
	{
		this.AddBookmarkAt(part, this.owner.HostOptions().aoou() - 1);
	}

	public void AddBookmarkAt(ContentControlPart part, int pageIndex)
	{
		ChainOptions root = new ChainOptions(pageIndex, this.owner.Adapter().adlw(part.aoom()));
		PdfOutlineItem dest = this.owner.HostState().omt(part.aoop(), part.aooo(), root, part.aooq());
		// After omt creates the outline item, its anas and anar fields are set from the part.
		dest.anas = part.aoor();
		dest.anar = part.aoon();
	}

	private bool IsPendingPathClosed()
	{
		return ((this.pendingAction != null) && this.pendingAction.IsClosed());
	}

	internal void EmitTemplate(LineElement line)
	{
		int actionType = 7;
		// The template is bracketed by adlw and adlv, so its drawing state does not reach later
		// content.
		this.owner.Adapter().adlw(this.contentStream);
		this.imageDrawer.onp(line.wnp);
		this.contentStream.olx(PdfNamedAction.b("", actionType), PdfNumberFormat.adlm(line.wnn));
		this.contentStream.olx(PdfNamedAction.b("", actionType), PdfNumberFormat.adlm(line.wno));
		this.contentStream.olx(PdfNamedAction.b("", actionType));
		this.owner.Adapter().adlv(this.contentStream);
	}
}
