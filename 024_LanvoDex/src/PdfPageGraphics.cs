/*
 * Turns a tree of drawing elements (shapes, groups, paths, curves, meshes, images, links,
 * annotations and resources) into operators written to one page content stream. Most elements go
 * through a Prepare/Render pair. The GraphicsStateElement overloads push and pop the graphics
 * state and its transforms around each element's output. Shared fields link the calls:
 * `currentElement` is set by `Prepare(AttributeKey)` and read when `Render(AttributeKey)` builds
 * its paint operator. `hasPendingState` is set by `Prepare(LinkTarget)`, and it makes the next
 * path, curve or mesh start fresh instead of joining the previous point.
 */
#pragma warning disable
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal partial class PdfPageGraphics : PdfGraphicsBase
{
	/// <summary>
	/// The content stream is created first because both emitters receive it. The matrix
	/// (1,0,0,-1,0,pageHeight) maps y to pageHeight - y, so y=0 lands at pageHeight and
	/// y=pageHeight at 0, which flips the vertical axis for everything drawn later.
	/// </summary>
	public PdfPageGraphics(PageContext context, float width, float height)
		: base(context)
	{
		pageWidth = width;
		pageHeight = height;
		contentStream = new ContentStream2(nxv, false);
		shapeEmitter = new TextRenderer(nxv, contentStream);
		imageDrawer = new ImageDrawer(nxv, nxv.asox(), contentStream);
		nxv.aspc().aczo();
		nxv.aspc().aczp(new Matrix(1f, 0f, 0f, -1f, 0f, pageHeight), contentStream);
	}

	public void Finish()
	{
	}

	/// <summary>
	/// Casting to GraphicsStateElement sends the call to the private push overload. The matching
	/// pop happens in `Prepare(ShapeNode)`, which then renders the node's style if there is one.
	/// </summary>
	public void Render(ShapeNode node)
	{
		Prepare((GraphicsStateElement)node);
	}

	public void Prepare(ShapeNode node)
	{
		Render((GraphicsStateElement)node);
		if (node.Style() != null)
		{
			Render(node.Style());
		}
	}

	/// <summary>
	/// The state is pushed before the group is drawn and popped only after any nested `ing()`
	/// content is rendered, so nested output stays inside the group's saved state and transform.
	/// </summary>
	public void Render(ElementGroup group)
	{
		Prepare((GraphicsStateElement)group);
		shapeEmitter.DrawElement(group);
		if (group.ing() != null)
		{
			Render(group.ing());
		}
		Render((GraphicsStateElement)group);
	}

	/// <summary>
	/// Both values are read before the state is pushed, and each is passed to the other element's
	/// call: `ilu` is drawn with the alpha of `ilt`'s colour, and `ilt` with the pattern value of
	/// `ilu`. Storing `currentElement` is required, because `BuildPaintOperator` reads it in the
	/// matching Render.
	/// </summary>
	public void Prepare(AttributeKey element)
	{
		float patternValue = 0f;
		float strokeAlpha = 0f;
		ColorPattern pattern = element.ilu() as ColorPattern;
		if (pattern != null)
		{
			patternValue = pattern.aaor().aauv();
		}
		if (element.ilt() != null)
		{
			strokeAlpha = element.ilt().ymz().A;
		}
		Prepare((GraphicsStateElement)element);
		if (element.ilu() != null)
		{
			imageDrawer.oab(element.ilu(), false, strokeAlpha);
		}
		if (element.ilt() != null)
		{
			imageDrawer.oab(element.ilt(), nxv.asow().aoeb, patternValue);
		}
		currentElement = element;
	}

	/// <summary>
	/// The paint operator is built before `pendingAction` is cleared, because `BuildPaintOperator`
	/// checks `IsPendingActionActive`.
	/// </summary>
	public void Render(AttributeKey element)
	{
		contentStream.nyj(BuildPaintOperator());
		pendingAction = null;
		Render((GraphicsStateElement)element);
	}

	/// <summary>
	/// If an earlier action is still active, its key-8 operator is closed first. Setting
	/// `hasPendingState` makes the next path or curve begin with a MoveTo.
	/// </summary>
	public void Prepare(LinkTarget target)
	{
		int operatorKey = 8;
		if (IsPendingActionActive)
		{
			contentStream.nyj(PdfNamedAction.b(string.Empty, operatorKey));
		}
		contentStream.nyk(PdfNamedAction.b(string.Empty, operatorKey), PdfArrayWrapper.aczd(target.nxr()));
		pendingAction = target;
		hasPendingState = true;
	}

	public void Render(LinkTarget target)
	{
	}

	/// <summary>
	/// While a pending state is set, the start point is the link target's point if it is non-empty,
	/// otherwise the path's first point. Every point, the first included, is then written as a
	/// key-19 operand.
	/// </summary>
	public void Prepare(PathElement path)
	{
		int operatorKey = 19;
		if (hasPendingState)
		{
			LinkTarget target = path.ilg() as LinkTarget;
			if (target != null && !target.nxr().IsEmpty)
			{
				MoveTo(target.nxr());
			}
			else
			{
				MoveTo((PointF)path.acyp()[0]);
			}
			hasPendingState = false;
		}
		int index = 0;
		while (index < path.acyp().Count)
		{
			PointF point = (PointF)path.acyp()[index];
			contentStream.nyk(PdfNamedAction.b(string.Empty, operatorKey), PdfArrayWrapper.aczd(point));
			index++;
		}
	}

	/// <summary>
	/// With pending state and points p0, p1, p2, the first pass moves to p0 and clears the flag,
	/// and later passes draw lines to p1 and p2. Without pending state, lines are drawn to p0, p1
	/// and p2.
	/// </summary>
	public void Render(PathElement path)
	{
		if (path.acyp().Count <= 0)
		{
			return;
		}
		for (int index = 0; index < path.acyp().Count; index++)
		{
			if (hasPendingState)
			{
				MoveTo((PointF)path.acyp()[0]);
				hasPendingState = false;
			}
			else
			{
				LineTo((PointF)path.acyp()[index]);
			}
		}
	}

	/// <summary>
	/// The curve's start point either begins a new subpath or is joined to the current point by a
	/// line. The three control points then come from `apse()`.
	/// </summary>
	public void Render(CurveElement curve)
	{
		if (hasPendingState)
		{
			CurveSegment startSegment = curve.apse();
			MoveTo(startSegment.asnp());
			hasPendingState = false;
		}
		else
		{
			CurveSegment startSegment = curve.apse();
			LineTo(startSegment.asnp());
		}
		PointF[] points = new PointF[3];
		CurveSegment firstSegment = curve.apse();
		points[0] = firstSegment.asnr();
		CurveSegment secondSegment = curve.apse();
		points[1] = secondSegment.asns();
		CurveSegment thirdSegment = curve.apse();
		points[2] = thirdSegment.asnt();
		CurveTo(points);
	}

	private void MoveTo(PointF point)
	{
		int operatorKey = 13;
		contentStream.nyh(point);
		contentStream.nyi(PdfNamedAction.b(string.Empty, operatorKey));
	}

	/// <summary>
	/// For three points, the key-16 operator follows the first and second points inside the loop
	/// and the third after the loop.
	/// </summary>
	private void CurveTo(PointF[] points)
	{
		int operatorKey = 16;
		for (int i = 0; i < points.Length; i++)
		{
			contentStream.nyh(points[i]);
			if (i < points.Length - 1)
			{
				contentStream.nyi(PdfNamedAction.b(string.Empty, operatorKey));
			}
		}
		contentStream.nyi(PdfNamedAction.b(string.Empty, operatorKey));
	}

	/// <summary>
	/// A long line is split into `count` equal steps that are each written as the same relative
	/// offset. For (70000, 10), the count is 3 and each step is about (23333.33, 3.33).
	/// </summary>
	private void LineTo(PointF point)
	{
		int count = SegmentCount(point.X, point.Y);
		string x = NumberFormatter.asue(point.X / (float)count);
		string y = NumberFormatter.asue(point.Y / (float)count);
		for (int i = 0; i < count; i++)
		{
			contentStream.nyj(x);
			contentStream.nyj(y);
			contentStream.nyi(PdfNamedAction.b(string.Empty, 4));
		}
	}

	/// <summary>
	/// The result is one more than the whole number of 32767 units in the larger absolute
	/// coordinate, so each step's magnitude stays below 32767. Inputs 0 give 1, and 32767 gives 2.
	/// </summary>
	internal static int SegmentCount(float x, float y)
	{
		return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
	}

	/// <summary>
	/// Pending state is cleared without a MoveTo. Each vertex writes its three points as one key-3
	/// operand array.
	/// </summary>
	public void Render(TriangleMesh mesh)
	{
		if (hasPendingState)
		{
			hasPendingState = false;
		}
		PointF[] points = new PointF[3];
		if (mesh.aejp().Count > 0)
		{
			foreach (MeshVertex vertex in mesh.aejp())
			{
				points[0] = vertex.akhm();
				points[1] = vertex.akhn();
				points[2] = vertex.akho();
				contentStream.nyk(PdfNamedAction.b(string.Empty, 3), PdfArrayWrapper.aczd(points));
			}
		}
	}

	/// <summary>
	/// This works like the triangle mesh but reads vertices from the `tzw()` array and uses key 16.
	/// </summary>
	public void Render(PatchMesh mesh)
	{
		if (hasPendingState)
		{
			hasPendingState = false;
		}
		MeshVertex[] vertices = mesh.tzw();
		for (int i = 0; i < vertices.Length; i++)
		{
			PointF[] points = new PointF[3];
			points[0] = vertices[i].akhm();
			points[1] = vertices[i].akhn();
			points[2] = vertices[i].akho();
			contentStream.nyk(PdfNamedAction.b(string.Empty, 16), PdfArrayWrapper.aczd(points));
		}
	}

	/// <summary>
	/// JPEG bytes are passed through unchanged, and a format value of 0 draws nothing. EMF and WMF
	/// are decoded, saved as BMP and decoded again to get a raster Bitmap. Pixel formats other than
	/// 32bpp ARGB or RGB are converted by `BitmapFactory.ivk` before drawing.
	/// </summary>
	public void Render(EmbeddedImage image)
	{
		if (image.agsm() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
		{
			imageDrawer.oab(image.agsl(), image.agse(), image.agsi(), image.agsh());
			return;
		}
		if (image.agsm() == 0)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(image.agsl());
		Bitmap bitmap = null;
		if (image.agsm() == LanvoDex.General.Paper.Base.FileFormat.Emf || image.agsm() == LanvoDex.General.Paper.Base.FileFormat.Wmf)
		{
			MemoryStream converted = new MemoryStream();
			Image.FromStream(stream).Save(converted, ImageFormat.Bmp);
			bitmap = (Bitmap)Image.FromStream(converted);
		}
		else
		{
			bitmap = (Bitmap)Image.FromStream(stream);
		}
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb)
		{
			imageDrawer.oab(bitmap, image.agse(), image.agsi(), image.agsh());
		}
		else
		{
			bitmap = BitmapFactory.ivk(bitmap);
			stream.Position = 0L;
			imageDrawer.oab(bitmap, image.agse(), image.agsi(), image.agsh());
		}
		if (image.agso() != null)
		{
			Render(image.agso());
		}
	}

	/// <summary>
	/// The form's entries are written by `Prepare` before the form is handed to the content stream.
	/// </summary>
	public override void apst(FormXObject form)
	{
		Prepare(form);
		contentStream.__n4523540f1504cd17100c4835(form);
	}

	/// <summary>
	/// Entries are written between `aczi` and `aczj`. The rectangle covers the whole page from
	/// (0,0) to (pageWidth, pageHeight). The resource entry is only written after at least one
	/// resource has been rendered, because `resourceList` is created lazily.
	/// </summary>
	private void Prepare(FormXObject form)
	{
		int operatorKey = 8;
		form.akhw((PdfGraphicsBase)this);
		form.aczi();
		form.acze(PdfNamedAction.b(string.Empty, operatorKey), PdfNamedAction.b(string.Empty, operatorKey));
		form.acze(PdfNamedAction.b(string.Empty, operatorKey), nxv.asoy().nxz());
		form.acze(PdfNamedAction.b(string.Empty, operatorKey), contentStream.nxz());
		form.aczd(PdfNamedAction.b(string.Empty, operatorKey), new RectangleF(0f, 0f, pageWidth, pageHeight));
		if (resourceList != null)
		{
			form.aczg(PdfNamedAction.b(string.Empty, operatorKey));
			resourceList.aagl(form);
		}
		form.aczj();
		form.akhx();
	}

	/// <summary>
	/// Nothing happens unless `asni` holds, and `Render(GraphicsStateElement)` uses the same test
	/// so that every push has a pop. The inverse cancels the nested element's matrix that was
	/// applied just before it.
	/// </summary>
	private void Prepare(GraphicsStateElement element)
	{
		if (!MatrixUtils.asni(element))
		{
			return;
		}
		nxv.aspc().aczp(contentStream);
		if (MatrixUtils.asnj(element))
		{
			nxv.aspc().aczp(element.Fill().akvn(), contentStream);
		}
		if (MatrixUtils.asnk(element))
		{
			if (MatrixUtils.asnj(element.__n4e07408562bedb8b60ce05c1()))
			{
				nxv.aspc().aczp(element.__n4e07408562bedb8b60ce05c1().Fill().akvn(), contentStream);
			}
			nxv.aspc().aczp(element.__n4e07408562bedb8b60ce05c1(), contentStream);
			if (MatrixUtils.asnj(element.__n4e07408562bedb8b60ce05c1()))
			{
				Matrix inverse = element.__n4e07408562bedb8b60ce05c1().Fill().akvn();
				inverse.Invert();
				nxv.aspc().aczp(inverse, contentStream);
			}
		}
	}

	private void Render(GraphicsStateElement element)
	{
		if (MatrixUtils.asni(element))
		{
			nxv.aspc().aczo(contentStream);
		}
	}

	/// <summary>
	/// The output depends on which of `ilu` and `ilt` is set, and it is empty when neither is. An
	/// `ilw()` of 0 appends an extra part. Shading cases register the shading through `asox().nyx`
	/// and embed the returned name.
	/// </summary>
	private string BuildPaintOperator()
	{
		StringBuilder builder = new StringBuilder();
		if (currentElement.ilu() != null && currentElement.ilt() != null)
		{
			builder.Append(IsPendingActionActive ? PdfNamedAction.b(string.Empty, 5) : PdfNamedAction.b(string.Empty, 5));
			if (currentElement.ilw() == 0)
			{
				builder.Append(PdfNamedAction.b(string.Empty, 5));
			}
		}
		else if (currentElement.ilu() != null)
		{
			if (currentElement.ilu() is GradientShading)
			{
				builder.Append(PdfNamedAction.b(string.Empty, 5));
				TextElement shadingElement = nxv.asox().nyx(currentElement.ilu());
				builder.Append(PdfNamedAction.b(string.Empty, 5) + shadingElement.nyb() + PdfNamedAction.b(string.Empty, 5));
			}
			else if (currentElement.ilu() is PolygonElement)
			{
				PolygonElement polygon = currentElement.ilu() as PolygonElement;
				if (polygon.wfy().Length < 2)
				{
					builder.Append(PdfNamedAction.b(string.Empty, 5));
					if (currentElement.ilw() == 0)
					{
						builder.Append(PdfNamedAction.b(string.Empty, 5));
					}
				}
				else
				{
					builder.Append(PdfNamedAction.b(string.Empty, 5));
					// The gradient runs down the left edge of the bounds. For bounds
					// (10,20,100,50), it runs from (10,20) to (10,70), using the first and last
					// entries' colours.
					RectangleF bounds = polygon.adfy();
					PointF start = bounds.Location;
					bounds = polygon.adfy();
					float left = bounds.Left;
					bounds = polygon.adfy();
					GradientShading sides = new GradientShading(start, new PointF(left, bounds.Bottom), polygon.wfy()[0].rie().aavb(), polygon.wfy()[polygon.wfy().Length - 1].rie().aavb(), 1f);
					TextElement shadingElement = nxv.asox().nyx((ClipOptions)sides);
					builder.Append(PdfNamedAction.b(string.Empty, 5) + shadingElement.nyb() + PdfNamedAction.b(string.Empty, 5));
				}
			}
			else
			{
				builder.Append(PdfNamedAction.b(string.Empty, 5));
				if (currentElement.ilw() == 0)
				{
					builder.Append(PdfNamedAction.b(string.Empty, 5));
				}
			}
		}
		else if (currentElement.ilt() != null)
		{
			builder.Append(IsPendingActionActive ? PdfNamedAction.b(string.Empty, 5) : PdfNamedAction.b(string.Empty, 5));
		}
		return builder.ToString();
	}

	/// <summary>
	/// The item is added to the page list and also registered with `asoz`, both as an item and
	/// under its name.
	/// </summary>
	public void Render(ResourceElement resource)
	{
		if (resourceList == null)
		{
			resourceList = new ResourceList();
		}
		ResourceItem item = new ResourceItem(nxv, nxv.aspc().aczp(resource.vys()), resource.vyt(), resource.__n454f63ac30c8322997ef025e());
		resourceList.Add(item.nxz());
		nxv.asoz().aoff(item);
		nxv.asoz().aoff(resource.vyt(), item.__n4523540f1504cd17100c4835());
	}

	/// <summary>
	/// This works like `Render(ResourceElement)` but takes an explicit name and sets a destination
	/// of `pageIndex` plus the transformed location.
	/// </summary>
	internal void AddResource(string name, RectangleF bounds, int pageIndex, RectangleF destination)
	{
		if (resourceList == null)
		{
			resourceList = new ResourceList();
		}
		ResourceItem item = new ResourceItem(nxv, nxv.aspc().aczp(bounds), name, true);
		item.__n4523540f1504cd17100c4835(new TransformValue(pageIndex, nxv.aspc().aczp(destination.Location)));
		resourceList.Add(item.nxz());
		nxv.asoz().aoff(item);
		nxv.asoz().aoff(name, item.__n4523540f1504cd17100c4835());
	}

	/// <summary>
	/// The page index is `aodh()` minus one, and the point passes through the same transform as
	/// other coordinates.
	/// </summary>
	public void Render(LinkElement link)
	{
		TransformValue target = new TransformValue(nxv.asoy().aodh() - 1, nxv.aspc().aczp(link.yfp()));
		nxv.asoz().aoff(link.yfr(), target);
	}

	public void Render(AnnotationElement annotation)
	{
		this.Render(annotation, nxv.asoy().aodh() - 1);
	}

	/// <summary>
	/// `amoy` and `amox` are set on the returned record after it is created.
	/// </summary>
	public void Render(AnnotationElement annotation, int pageIndex)
	{
		TransformValue target = new TransformValue(pageIndex, nxv.aspc().aczp(annotation.aocz()));
		AnnotationRecord record = nxv.aspa().nzd(annotation.aoda(), annotation.aodb(), target, annotation.aodc());
		record.amoy = annotation.aode();
		record.amox = annotation.aodd();
	}

	private bool IsPendingActionActive
	{
		get
		{
			if (pendingAction != null)
			{
				return pendingAction.nxp();
			}
			return false;
		}
	}

	/// <summary>
	/// The state is pushed and popped around this operator block so that whatever `nzz` sets does
	/// not leak into later content.
	/// </summary>
	internal void Render(PathTransformElement element)
	{
		int operatorKey = 12;
		nxv.aspc().aczp(contentStream);
		imageDrawer.nzz(element.vzg);
		contentStream.nyk(PdfNamedAction.b(string.Empty, operatorKey), PdfArrayWrapper.aczd(element.vze));
		contentStream.nyk(PdfNamedAction.b(string.Empty, operatorKey), PdfArrayWrapper.aczd(element.vzf));
		contentStream.nyj(PdfNamedAction.b(string.Empty, operatorKey));
		nxv.aspc().aczo(contentStream);
	}
}
