/*
 * Renders a shape on a page as a label node, optionally preceded by a fill, and hands it to the
 * output builder. CreateFill turns EMF and WMF sources into a nested image label, and turns other
 * sources into a brush FillSpec from the shape cache. A texture brush with clamp wrapping is
 * swapped for the same nested label. Draw acts only on that two-level layout.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

internal partial class BrushRenderer : PageRendererBase
{
	/// <summary>
	/// Every Render reaches this through CreateFill, so it must be set before rendering.
	/// </summary>
	public Scaler Transform
	{
		get
		{
			return transform;
		}
		set
		{
			transform = value;
		}
	}

	public override RenderNode Render(RenderContext context)
	{
		context.GetPageStack().Push(GetPageBounds());
		RenderNode result;
		try
		{
			ShapeNode shape = CreateShape(context);
			shape.SetRendered(true);
			AxisLabel label = GetShapeCache().GetLabel(shape);
			RenderNode fill = CreateFill(shape);
			// Metafile labels are not FillSpec, so only brush fills go through texture
			// replacement.
			if (fill is FillSpec)
			{
				fill = ReplaceTextureFill(shape, (FillSpec)fill);
			}
			// A null fill, meaning a cache miss in CreateBrushFill, adds nothing; otherwise the
			// fill goes ahead of the label's existing children.
			if (fill != null)
			{
				((NodeContainer)label).Insert(0, fill);
			}
			ApplyState(context.GetPageStack(), label);
			result = GetOutput().Build(label, context.GetTarget());
		}
		finally
		{
			// Popping in finally keeps the page stack balanced when any step above throws.
			context.GetPageStack().Pop();
		}
		return result;
	}

	protected override void Draw(RenderNode node, GraphicsTarget target)
	{
		// Nodes not shaped like CreateImageLabel output, an outer label with exactly one inner
		// label, are ignored.
		if (!(node is AxisLabel))
		{
			return;
		}
		AxisLabel outer = (AxisLabel)node;
		if (outer.GetChildCount() != 1 || !(outer.GetChild(0) is AxisLabel))
		{
			return;
		}
		if (outer.GetFill() != null)
		{
			Draw(outer.GetFill(), target);
		}
		AxisLabel inner = (AxisLabel)outer.GetChild(0);
		if (inner.GetChildCount() == 1 && inner.GetChild(0) is EmbeddedImage)
		{
			inner.GetTransform().Multiply(target.GetTransform(), MatrixOrder.Append);
		}
	}

	private RenderNode CreateFill(ShapeNode shape)
	{
		switch (Transform.GetResources().GetFormat(shape.GetSource().GetKey()))
		{
		case FileFormat.Emf:
		case FileFormat.Wmf:
			return CreateMetafileLabel(shape);
		}
		return CreateBrushFill(shape);
	}

	private RenderNode CreateMetafileLabel(ShapeNode shape)
	{
		byte[] data = Transform.GetResources().GetData(shape.GetSource().GetKey());
		PageBounds pageBounds = GetPageBounds();
		RectangleF layoutRegion = pageBounds.GetRectangle();
		EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), layoutRegion.Size, data);
		MetafileLoader.Load(image, Transform.GetResources().GetSettings(), shape.GetSource());
		return CreateImageLabel(image, layoutRegion, FillSpec.Create(image.GetBackground()));
	}

	private AxisLabel CreateImageLabel(EmbeddedImage image, RectangleF region, FillSpec fill)
	{
		AxisLabel shape = new AxisLabel();
		shape.AddChild(image);
		shape.SetTransform(new IPaint());
		AxisLabel container = new AxisLabel();
		container.SetFill(fill);
		container.AddChild(shape);
		RectangleF rectangleF = Transform.GetSourceRect(image.GetSize().Width, image.GetSize().Height);
		// The mapping is skipped only when both sides are zero; a 0 by 50 rectangle still builds a
		// matrix.
		if (rectangleF.Width != 0f || rectangleF.Height != 0f)
		{
			IPaint matrix = IPaint.FromRects(rectangleF, new RectangleF(new PointF(0f, 0f), region.Size));
			shape.GetTransform().Multiply(matrix, MatrixOrder.Append);
		}
		return container;
	}

	private RenderNode ReplaceTextureFill(ShapeNode shape, FillSpec fill)
	{
		if (fill.GetBrush() == null)
		{
			return fill;
		}
		if (fill.GetBrush().GetBrushType() != PsBrushType.Texture)
		{
			return fill;
		}
		IShading shading = (IShading)fill.GetBrush();
		// Only a texture brush with clamp wrapping is replaced, by an image sized to the shape's
		// source bounds.
		if (shading.GetWrapMode() != WrapMode.Clamp)
		{
			return fill;
		}
		RectangleF bounds = shape.GetSource().GetBounds();
		EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), bounds.Size, shading.GetImage(), (ImageOptions)null);
		fill.SetBrush((FillOptions)null);
		return CreateImageLabel(image, bounds, fill);
	}

	private FillSpec CreateBrushFill(ShapeNode shape)
	{
		ShapeSource source = shape.GetSource();
		FillSpec fill = GetShapeCache().GetFill(shape);
		if (fill == null)
		{
			return null;
		}
		// Printing is forced on only while the brush is created, and the previous value is
		// restored in finally even when CreateBrush throws.
		bool print = Transform.IsPrinting();
		try
		{
			Transform.SetPrinting(true);
			fill.SetBrush(Transform.CreateBrush(source));
		}
		finally
		{
			Transform.SetPrinting(print);
		}
		return fill;
	}
}
