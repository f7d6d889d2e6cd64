/*
 * Paints a box's background as a graphics group with the stage's destination pushed for the
 * duration. Metafile sources (EMF, WMF) become clipped image nodes, and other sources become a
 * background polygon brushed by the measure service. A polygon with a clamped texture brush
 * becomes a clipped image instead. Draw later folds the state transform into a lone image node.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Drawing;

internal class PaperBrushPainter : PaintStage
{
	private MeasureService measurer;

	public MeasureService Measurer
	{
		get
		{
			return measurer;
		}
		set
		{
			measurer = value;
		}
	}

	public override GraphicsNode Render(PaintContext context)
	{
		GraphicsState group = null;
		GraphicsNode result = null;
		GraphicsNode content = null;
		// Popped in the finally block so the destination stack stays balanced even if building the
		// group throws.
		context.GetState().PushDestination(GetDestination());
		try
		{
			PaintBox box = CreateBox(context);
			box.SetActive(true);
			group = GetNodeFactory().CreateGroup(box);
			content = CreateContentNode(box);
			if (content is AxisPolygon polygon)
			{
				content = ApplyClampedTexture(box, polygon);
			}
			// Index 0 places the content before any children the factory already put in the group;
			// a null background adds nothing.
			if (content != null)
			{
				((GraphicsContainer)group).Insert(0, content);
			}
			ApplyState(context.GetState(), group);
			result = GetCompositor().Compose((GraphicsContainer)group, context.GetCanvas());
		}
		finally
		{
			context.GetState().PopDestination();
		}
		return result;
	}

	protected override void Draw(GraphicsNode node, GraphicsState2 state)
	{
		if (node is GraphicsState)
		{
			GraphicsState group = (GraphicsState)node;
			// Only a group wrapping exactly one nested state is handled, and anything else is left
			// untouched.
			if (group.GetCount() != 1 || !(group.GetChild(0) is GraphicsState))
			{
				return;
			}
			if (group.GetClip() != null)
			{
				Draw(group.GetClip(), state);
			}
			GraphicsState inner = (GraphicsState)group.GetChild(0);
			if (inner.GetCount() == 1 && inner.GetChild(0) is ImageNode)
			{
				// Append mutates the inner transform in place, so the state transform applies
				// after the image's own mapping.
				inner.GetTransform().Multiply(state.GetTransform(), MatrixOrder.Append);
			}
		}
	}

	private GraphicsNode CreateContentNode(PaintBox box)
	{
		BoxStyle style = box.GetStyle();
		switch (Measurer.GetImageStore().GetFormat(style.GetImageSource()))
		{
		case FileFormat.Emf:
		case FileFormat.Wmf:
			return CreateMetafileNode(box);
		default:
			return CreateBackgroundNode(box);
		}
	}

	private GraphicsNode CreateMetafileNode(PaintBox box)
	{
		BoxStyle style = box.GetStyle();
		byte[] data = Measurer.GetImageStore().GetData(style.GetImageSource());
		DestinationAction destination = GetDestination();
		RectangleF rectangleF = destination.GetBounds();
		ImageNode image = new ImageNode(new PointF(0f, 0f), rectangleF.Size, data);
		ImageNodeLoader.Load(image, Measurer.GetImageStore().GetResolver(), box.GetStyle());
		return CreateImageGroup(image, rectangleF, AxisPolygon.FromBounds(image.GetBounds()));
	}

	private GraphicsState CreateImageGroup(ImageNode image, RectangleF bounds, AxisPolygon clip)
	{
		GraphicsState imageGroup = new GraphicsState();
		imageGroup.Add(image);
		imageGroup.SetTransform(new AxisTransform());
		GraphicsState clipGroup = new GraphicsState();
		clipGroup.SetClip(clip);
		clipGroup.Add(imageGroup);
		RectangleF rectangleF = Measurer.MeasureImage(image.GetSize().Width, image.GetSize().Height);
		// A zero-by-zero measurement skips scaling; otherwise the measured rectangle is mapped
		// onto an origin-anchored rectangle of the bounds' size.
		if (rectangleF.Width != 0f || rectangleF.Height != 0f)
		{
			AxisTransform obj = AxisTransform.FromRectangles(rectangleF, new RectangleF(new PointF(0f, 0f), bounds.Size));
			imageGroup.GetTransform().Multiply(obj, MatrixOrder.Append);
		}
		return clipGroup;
	}

	private GraphicsNode ApplyClampedTexture(PaintBox box, AxisPolygon polygon)
	{
		if (polygon.GetBrush() == null)
		{
			return polygon;
		}
		if (polygon.GetBrush().GetBrushType() != PsBrushType.Texture)
		{
			return polygon;
		}
		TextureBrush brush = (TextureBrush)polygon.GetBrush();
		// Only a clamped texture is converted; a tiling brush stays on the polygon.
		if (brush.GetWrapMode() != WrapMode.Clamp)
		{
			return polygon;
		}
		RectangleF bounds = box.GetStyle().GetBounds();
		ImageNode image = new ImageNode(new PointF(0f, 0f), bounds.Size, brush.GetImageData(), (ImageMetadata)null);
		// With the brush cleared, the polygon serves only as the clip around the image group.
		polygon.SetBrush((BrushOptions)null);
		return CreateImageGroup(image, bounds, polygon);
	}

	private AxisPolygon CreateBackgroundNode(PaintBox box)
	{
		BoxStyle style = box.GetStyle();
		AxisPolygon background = GetNodeFactory().CreateBackground(box);
		if (background != null)
		{
			bool previous = Measurer.IsResolvingImages();
			try
			{
				// The previous flag is restored in finally, so the caller's setting survives even
				// if CreateBrush throws.
				Measurer.SetResolvingImages(true);
				background.SetBrush(Measurer.CreateBrush(style));
			}
			finally
			{
				Measurer.SetResolvingImages(previous);
			}
			return background;
		}
		return null;
	}
}
