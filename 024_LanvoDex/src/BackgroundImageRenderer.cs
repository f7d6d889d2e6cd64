/*
 * Paints an image shape by building its content group: Paint pushes the current element on the
 * context's element stack, creates the shape and its group, renders the image, and pops the
 * element in a finally block. EMF and WMF sources become an embedded page placed in a clipped
 * group whose inner transform maps the page viewport onto the element size. Other formats become a
 * filled path, and a path whose brush is a clamped texture is rebuilt as the same kind of group,
 * clipped to that path. ApplyBrush later appends a chain's first transform to the inner group of
 * such a structure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

/// <summary>
/// Paints an image shape. Metafile images are embedded as a page, and clamped texture fills are turned into image groups.
/// </summary>
internal class BackgroundImageRenderer : PaintVisitorBase
{
	private TransformMatrix2 imageTransform;

	/// <summary>
	/// Paint reads the image loader, viewport and brushes from this value, so it has to be set
	/// before Paint runs.
	/// </summary>
	public TransformMatrix2 ImageTransform
	{
		get { return imageTransform; }
		set { imageTransform = value; }
	}

	public override ContentElement Paint(FontMetrics2 context)
	{
		ContentElement result;
		// The pop in the finally block keeps the stack balanced even when shape creation or
		// rendering throws.
		context.GetElementStack().Push(GetCurrentElement());
		try
		{
			PaintShape shape = CreateShape(context);
			shape.SetVisible(true);
			ShapeGroup2 group = GetShapeFactory().CreateGroup(shape);
			ContentElement content = RenderImage(shape);
			PdfPath2 path = content as PdfPath2;
			if (path != null)
			{
				// Only path results are checked for a clamped texture; metafile groups pass
				// through unchanged.
				content = UnwrapTexture(shape, path);
			}
			// CreateImagePath returns null when no path can be made, and the group then holds only
			// the shape.
			if (content != null)
			{
				// The image content becomes the group's first item, ahead of the shape.
				group.Insert(0, content);
			}
			ApplyTransformStack(context.GetElementStack(), group);
			result = GetResultBuilder().Build(group, context.GetOptions());
		}
		finally
		{
			context.GetElementStack().Pop();
		}
		return result;
	}

	protected override void ApplyBrush(ContentElement element, TransformChain chain)
	{
		ShapeGroup2 outer = element as ShapeGroup2;
		// Only the outer-group-with-one-inner-group layout that CreateImageGroup builds is
		// handled; any other element is left untouched.
		if (outer == null || outer.Count != 1 || !(outer.GetItem(0) is ShapeGroup2))
		{
			return;
		}
		if (outer.Clip != null)
		{
			ApplyBrush(outer.Clip, chain);
		}
		ShapeGroup2 inner = (ShapeGroup2)outer.GetItem(0);
		// The chain's first transform is appended only when the inner group holds nothing but an
		// embedded page.
		if (inner.Count == 1 && inner.GetItem(0) is EmbeddedPage)
		{
			inner.Transform.Multiply(chain.First, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Renders metafile images as embedded pages and all other images as filled paths.
	/// </summary>
	private ContentElement RenderImage(PaintShape shape)
	{
		Context info = shape.ShapeInfo;
		FileFormat format = ImageTransform.GetImageLoader().DetectFormat(info.GetSource());
		switch (format)
		{
			case FileFormat.Emf:
			case FileFormat.Wmf:
				return RenderMetafile(shape);
		}
		return CreateImagePath(shape);
	}

	private ContentElement RenderMetafile(PaintShape shape)
	{
		Context info = shape.ShapeInfo;
		byte[] data = ImageTransform.GetImageLoader().LoadData(info.GetSource());
		Element2 element = GetCurrentElement();
		RectangleF bounds = element.Bounds;
		// The page starts at the origin and takes the element's size, and its own bounds become
		// the clip rectangle.
		EmbeddedPage page = new EmbeddedPage(new PointF(0f, 0f), bounds.Size, data);
		ElementCollector.CollectElements(page, ImageTransform.GetImageLoader().GetResources(), shape.ShapeInfo);
		return CreateImageGroup(page, bounds, PdfPath2.FromRectangle(page.GetBounds()));
	}

	/// <summary>
	/// Wraps the page in a clipped group and maps its viewport onto the target bounds.
	/// </summary>
	private ShapeGroup2 CreateImageGroup(EmbeddedPage page, RectangleF bounds, PdfPath2 clip)
	{
		ShapeGroup2 inner = new ShapeGroup2();
		inner.Add(page);
		// The inner group starts with a fresh matrix so the viewport mapping is applied to it
		// alone.
		inner.Transform = new TransformMatrix3();
		ShapeGroup2 outer = new ShapeGroup2();
		outer.Clip = clip;
		outer.Add(inner);
		TransformMatrix2 transform = ImageTransform;
		SizeF pageSize = page.GetSize();
		float pageWidth = pageSize.Width;
		pageSize = page.GetSize();
		RectangleF viewport = transform.GetViewport(pageWidth, pageSize.Height);
		// When both viewport sides are zero, no mapping is added and the inner transform keeps its
		// starting value; a single zero side still reaches FromRectangles.
		if (viewport.Width == 0f && viewport.Height == 0f)
		{
			return outer;
		}
		// For example, a 200 by 100 viewport mapped onto 400 by 300 bounds scales by 2
		// horizontally and 3 vertically.
		TransformMatrix3 mapping = TransformMatrix3.FromRectangles(viewport, new RectangleF(new PointF(0f, 0f), bounds.Size));
		inner.Transform.Multiply(mapping, MatrixOrder.Append);
		return outer;
	}

	/// <summary>
	/// Replaces a clamped texture fill of the path by an embedded image group clipped to the path.
	/// </summary>
	private ContentElement UnwrapTexture(PaintShape shape, PdfPath2 path)
	{
		if (path.Brush == null)
		{
			return path;
		}
		// Only texture brushes with clamp wrapping are unwrapped; any other brush, or none, keeps
		// the path as it is.
		if (path.Brush.BrushType != PsBrushType.Texture)
		{
			return path;
		}
		TextureBrush2 texture = (TextureBrush2)path.Brush;
		if (texture.GetWrap() != WrapMode.Clamp)
		{
			return path;
		}
		RectangleF bounds = shape.ShapeInfo.GetBounds();
		EmbeddedPage page = new EmbeddedPage(new PointF(0f, 0f), bounds.Size, texture.GetImageData(), null);
		// The brush is cleared so the path serves only as the clip and does not paint the texture
		// a second time.
		path.Brush = null;
		return CreateImageGroup(page, bounds, path);
	}

	private PdfPath2 CreateImagePath(PaintShape shape)
	{
		Context info = shape.ShapeInfo;
		PdfPath2 path = GetShapeFactory().CreatePath(shape);
		if (path == null)
		{
			return null;
		}
		// The previous flag is saved and restored in the finally block, so IsNested stays true
		// only while CreateBrush runs, even if it throws.
		bool nested = ImageTransform.IsNested;
		try
		{
			ImageTransform.IsNested = true;
			path.Brush = ImageTransform.CreateBrush(info);
		}
		finally
		{
			ImageTransform.IsNested = nested;
		}
		return path;
	}
}
