/*
 * Renders a picture page element. The image bytes fetched for the layout context's resource key
 * become an ImageNode, which then receives the effect, the crop clip, the sizing mode, the mirror
 * flip and the scale transform, in that order. Missing data yields a transparent colour fill
 * instead. The source, crop, sizing and effect getters create a default on first read, so they
 * never return null. Colour schemes are ignored, and cloning copies resolution, the mirror flag,
 * crop, sizing and source, but not the effect.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PictureElement : PageElement
{
	public PictureElement()
	{
		crop = new CropRegion();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ImageSource Source()
	{
		if (source == null)
		{
			source = new ImageSource();
		}
		return source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSource(ImageSource value)
	{
		source = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Resolution()
	{
		return resolution;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetResolution(uint value)
	{
		resolution = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Mirrored()
	{
		return mirrored;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMirrored(bool value)
	{
		mirrored = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CropRegion Crop()
	{
		if (crop == null)
		{
			crop = new CropRegion();
		}
		return crop;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCrop(CropRegion value)
	{
		crop = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SizingMode Sizing()
	{
		if (sizing == null)
		{
			sizing = new StretchSizing();
		}
		return sizing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSizing(SizingMode value)
	{
		sizing = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ImageEffect Effect()
	{
		if (effect == null)
		{
			effect = new DefaultImageEffect();
		}
		return effect;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEffect(ImageEffect value)
	{
		effect = value;
	}

	public override RenderNode Render(LayoutContext context)
	{
		byte[] array = Source().GetData(context.ResourceKey());
		// Without data there is nothing to draw, so a transparent fill node is returned before any
		// effect, sizing or transform runs.
		if (array == null)
		{
			return new ColorFillNode(RgbColor.Transparent);
		}
		ImageNode imageNode = new ImageNode(array);
		Effect().Apply(imageNode, context, Source().Options());
		ApplySizing(imageNode, context, array);
		// Mirror and then scale are appended after whatever transform the effect and sizing set
		// up, so the scale acts last; swapping these calls changes the result.
		ApplyMirror(imageNode, context);
		ApplyScale(imageNode, context);
		return imageNode;
	}

	public override void ApplyColorScheme(ColorScheme scheme)
	{
		return;
	}

	public override PageElement Clone()
	{
		PictureElement clone = new PictureElement();
		clone.SetResolution(Resolution());
		clone.SetMirrored(Mirrored());
		if (crop != null)
		{
			clone.SetCrop(crop.Clone());
		}
		if (sizing != null)
		{
			clone.SetSizing(sizing.Clone());
		}
		if (source != null)
		{
			clone.SetSource(source.Clone());
		}
		return clone;
	}

	public override RgbColor GetBackgroundColor(LayoutContext context)
	{
		return RgbColor.Default;
	}

	internal RectangleF GetVisibleArea(float width, float height)
	{
		// For a 100×50 image this rectangle is (0,0,100,50); intersecting the crop's transformed
		// area with it trims any crop reaching past the image edges.
		RectangleF rectangleF = new RectangleF(0f, 0f, width, height);
		RectangleF area = Crop().Transform(rectangleF);
		area = RectangleF.Intersect(area, rectangleF);
		return area;
	}

	private void ApplySizing(ImageNode node, LayoutContext context, byte[] data)
	{
		// The clip is computed in the image's own width and height after any resolution override,
		// before the sizing mode maps the image into the context.
		ImageInfo info = ImageInfoReader.Read(data);
		info = ApplyResolution(info);
		node.SetClip(GetVisibleArea((float)info.Width(), (float)info.Height()));
		Sizing().Apply(node, context, info);
	}

	private ImageInfo ApplyResolution(ImageInfo info)
	{
		// Zero keeps the resolution read from the image; any other value replaces both horizontal
		// and vertical resolution, while format, pixel size and bit depth stay the same.
		if (Resolution() == 0)
		{
			return info;
		}
		return ImageInfo.Create(info.Format(), info.PixelWidth(), info.PixelHeight(), info.BitDepth(), Resolution(), Resolution());
	}

	private void ApplyMirror(ImageNode node, LayoutContext context)
	{
		if (!Mirrored())
		{
			return;
		}
		RectangleF rectangleF = context.Bounds();
		// The flip centre is the middle of the layout bounds, measured from their origin, not from
		// the image's own size.
		PointF center = new PointF(rectangleF.Width / 2f, context.Bounds().Height / 2f);
		Matrix2D value = TransformHelper.CreateFlip(context, center);
		node.Transform().Multiply(value, MatrixOrder.Append);
	}

	private void ApplyScale(ImageNode node, LayoutContext context)
	{
		float num = 0f;
		RectangleF rectangleF;
		// A negative scale flips about the origin, so the bound's width or height is added as an
		// offset to bring the image back into place; with ScaleX -1 and width 200, x=0 maps to 200
		// and x=200 maps to 0.
		if (context.ScaleX() < 0.0)
		{
			rectangleF = context.Bounds();
			float width = rectangleF.Width;
			num = width;
		}
		RectangleF rectangleF2;
		float height;
		if (context.ScaleY() < 0.0)
		{
			rectangleF2 = context.Bounds();
			height = rectangleF2.Height;
		}
		else
		{
			height = 0f;
		}
		float offsetY = height;
		Matrix2D value = new Matrix2D((float)context.ScaleX(), 0f, 0f, (float)context.ScaleY(), num, offsetY);
		node.Transform().Multiply(value, MatrixOrder.Append);
	}
}
