partial class ContentRenderer : RendererBase
{
	/// <summary>
	/// Surface used by the image helpers below for codec detection, device bounds and image
	/// loading; it must be set before any of them run.
	/// </summary>
	public Surface Canvas
	{
		get
		{
			return canvas;
		}
		set
		{
			canvas = value;
		}
	}

	/// <summary>
	/// Acts only on one nesting: an AxisLabel with exactly one AxisLabel child, which itself has
	/// exactly one BoundsShape child, as CreateImageGroup builds. Any other element returns without
	/// effect.
	/// </summary>
	protected override void Render(IElement element, RenderContext context)
	{
		if (!(element is AxisLabel))
		{
			return;
		}

		AxisLabel outer = (AxisLabel)element;
		if (outer.ChildCount != 1)
		{
			return;
		}

		if (!(outer.GetChild(0) is AxisLabel))
		{
			return;
		}

		if (outer.ClipPath != null)
		{
			// The clip path is passed back through this same method, so it changes only if it has
			// the same nesting.
			Render(outer.ClipPath, context);
		}

		AxisLabel inner = (AxisLabel)outer.GetChild(0);
		if (inner.ChildCount != 1)
		{
			return;
		}

		if (!(inner.GetChild(0) is BoundsShape))
		{
			return;
		}

		// Append applies the context transform after the inner group's own transform, changing
		// that transform in place.
		inner.Transform.Multiply(context.Transform, System.Drawing.Drawing2D.MatrixOrder.Append);
	}

	/// <summary>
	/// EMF and WMF data, detected from the image bytes, become a metafile element; every other
	/// format becomes a brush.
	/// </summary>
	private IElement CreateImageElement(PaperElement element)
	{
		ImageInfo image = element.Image;
		LanvoDex.General.Paper.Base.FileFormat format = Canvas.ImageCodecs.GetFormat(image.Data);
		switch (format)
		{
		case LanvoDex.General.Paper.Base.FileFormat.Emf:
		case LanvoDex.General.Paper.Base.FileFormat.Wmf:
			return CreateMetafileElement(element);
		}

		return CreateImageBrush(element);
	}

	/// <summary>
	/// Builds group (holding the brush) → content (starting from a new TransformMatrix) → shape,
	/// then fits the shape's device-size rectangle to a rectangle at the origin with the target
	/// bounds' size.
	/// </summary>
	private AxisLabel CreateImageGroup(BoundsShape shape, System.Drawing.RectangleF bounds, Brush brush)
	{
		AxisLabel content = new AxisLabel();
		content.AddChild((IElement)shape);
		content.Transform = new TransformMatrix();
		AxisLabel group = new AxisLabel();
		group.Brush = brush;
		group.AddChild((IElement)content);
		System.Drawing.RectangleF source = Canvas.ToDeviceBounds(shape.Size.Width, shape.Size.Height);
		// The fit is skipped only when both dimensions are zero; a rectangle with one zero side
		// still goes to FromRectangles.
		if (source.Width == 0f && source.Height == 0f)
		{
			return group;
		}

		TransformMatrix fit = TransformMatrix.FromRectangles(source, new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), bounds.Size));
		content.Transform.Multiply(fit, System.Drawing.Drawing2D.MatrixOrder.Append);
		return group;
	}

	/// <summary>
	/// Only a texture pattern with Clamp wrapping is replaced; a null pattern, another brush type
	/// or another wrap mode returns the brush unchanged.
	/// </summary>
	private IElement CreateTextureElement(PaperElement element, Brush brush)
	{
		if (brush.Pattern == null)
		{
			return brush;
		}

		if (brush.Pattern.BrushType != LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
		{
			return brush;
		}

		PathEffect texture = (PathEffect)brush.Pattern;
		if (texture.WrapMode != System.Drawing.Drawing2D.WrapMode.Clamp)
		{
			return brush;
		}

		System.Drawing.RectangleF bounds = element.Image.Bounds;
		BoundsShape shape = new BoundsShape(new System.Drawing.PointF(0f, 0f), bounds.Size, texture.Image, (ImageFilter)null);
		// Clearing the pattern leaves the texture image only in the new shape, which is sized to
		// the element's image bounds.
		brush.Pattern = null;
		return CreateImageGroup(shape, bounds, brush);
	}

	private Brush CreateImageBrush(PaperElement element)
	{
		ImageInfo image = element.Image;
		Brush brush = BrushFactory.CreateBrush((IDrawable)element);
		if (brush == null)
		{
			// A null from the factory reaches the caller unchanged.
			return null;
		}

		// The earlier flag value is restored in finally, so it comes back even if LoadImage
		// throws, and an outer load already in progress keeps its flag set.
		bool wasLoading = Canvas.IsLoadingImage;
		try
		{
			Canvas.IsLoadingImage = true;
			brush.Image = Canvas.LoadImage(image);
		}
		finally
		{
			Canvas.IsLoadingImage = wasLoading;
		}

		return brush;
	}

	public ContentRenderer()
	{ }
}
