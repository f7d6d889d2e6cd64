/*
 * Builds an image brush from encoded image data. CreateBrush decodes the data with the element's
 * palette and falls back to a solid predefined colour when decoding yields null. Otherwise it runs
 * the effects, then sets the source rectangle and the fill mode, then appends the rotation and
 * flip transforms, in that order. The getters for image data, crop, mode and effects create
 * defaults on first use, so callers never see null from them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlipFill : FillBase, IPaintSink
{
	public EncodedStreamData ImageData()
	{
		if (this.imageData == null)
		{
			this.imageData = new EncodedStreamData();
		}
		return this.imageData;
	}

	public void ImageData(EncodedStreamData value)
	{
		this.imageData = value;
	}

	public uint Dpi()
	{
		return this.dpi;
	}

	public void Dpi(uint value)
	{
		this.dpi = value;
	}

	public bool RotateWithShape()
	{
		return this.rotateWithShape;
	}

	public void RotateWithShape(bool value)
	{
		this.rotateWithShape = value;
	}

	public SourceRectangle Crop()
	{
		if (this.crop == null)
		{
			this.crop = new SourceRectangle();
		}
		return this.crop;
	}

	public void Crop(SourceRectangle value)
	{
		this.crop = value;
	}

	public BlipFillMode Mode()
	{
		if (this.mode == null)
		{
			this.mode = new StretchMode();
		}
		return this.mode;
	}

	public void Mode(BlipFillMode value)
	{
		this.mode = value;
	}

	internal EffectStyle Effects()
	{
		if (this.effects == null)
		{
			this.effects = new AnnotationWriter();
		}
		return this.effects;
	}

	internal void Effects(EffectStyle value)
	{
		this.effects = value;
	}

	public override PsBrush CreateBrush(ChartElement element)
	{
		// A null result means there is no usable image, and the fallback brush returned below has
		// no image transforms at all.
		byte[] data = this.ImageData().Decode(element.Palette());
		if (data == null)
		{
			return new SolidBrush2(ArgbColor.PredefinedColor142);
		}
		ImageBrush brush = new ImageBrush(data);
		// Effects are applied to the brush before any bounds or transforms are set.
		this.Effects().Dispatch(brush, element, this.ImageData().get_Filters());
		this.ApplyImage(brush, element, data);
		this.ApplyRotation(brush, element);
		this.ApplyFlip(brush, element);
		return brush;
	}

	public override void Paint(IHierarchy hierarchy)
	{
	}

	/// <summary>
	/// Routes the interface call through the class's virtual Paint, which resolves to the empty
	/// override above.
	/// </summary>
	void IPaintSink.Paint(IHierarchy hierarchy)
	{
		((FillBase)this).Paint(hierarchy);
	}

	public override FillBase Clone()
	{
		// The clone copies dpi, rotation, crop, mode and image data. It does not copy effects, so
		// it creates default effects on first use.
		BlipFill clone = new BlipFill();
		clone.Dpi(this.Dpi());
		clone.RotateWithShape(this.RotateWithShape());
		if (this.crop != null)
		{
			clone.Crop(this.crop.Clone());
		}
		if (this.mode != null)
		{
			clone.Mode(this.mode.Clone());
		}
		if (this.imageData != null)
		{
			clone.ImageData(this.imageData.Clone());
		}
		return clone;
	}

	public override ArgbColor GetColor(ChartElement element)
	{
		// Returns the same predefined colour whatever the element is.
		return ArgbColor.PredefinedColor008;
	}

	/// <summary>
	/// The crop result is intersected with the full image so it never reaches past the image. For
	/// example, a crop of (-10, 0, 120, 50) on a 100×50 image becomes (0, 0, 100, 50).
	/// </summary>
	internal RectangleF GetSourceRect(float width, float height)
	{
		RectangleF full = new RectangleF(0f, 0f, width, height);
		RectangleF result = this.Crop().Apply(full);
		result = RectangleF.Intersect(result, full);
		return result;
	}

	private void ApplyImage(ImageBrush brush, ChartElement element, byte[] data)
	{
		ImageBounds bounds = ImageLoader.LoadFromBytes(data);
		bounds = this.ApplyDpi(bounds);
		brush.SetBounds(this.GetSourceRect((float)bounds.Width(), (float)bounds.Height()));
		this.Mode().Execute(brush, element, bounds);
	}

	private ImageBounds ApplyDpi(ImageBounds bounds)
	{
		// A dpi of 0 means the loaded bounds are kept unchanged.
		if (this.Dpi() == 0U)
		{
			return bounds;
		}
		// Rebuilds the bounds from the same corners, using the stored dpi for both axes.
		return ImageBounds.FromCorners(bounds.Left(), bounds.Top(), bounds.Right(), bounds.Bottom(), (double)this.Dpi(), (double)this.Dpi());
	}

	private void ApplyRotation(ImageBrush brush, ChartElement element)
	{
		if (!this.RotateWithShape())
		{
			return;
		}
		RectangleF rect = element.Bounds();
		// The pivot is the centre of the element's bounds, measured from the element's own origin.
		PointF center = new PointF(rect.Width / 2f, element.Bounds().Height / 2f);
		TransformMatrix matrix = LabelPositionFactory.CreateOffsetAt(element, center);
		brush.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	private void ApplyFlip(ImageBrush brush, ChartElement element)
	{
		// A negative scale mirrors the brush, and the offset shifts it back into view. For
		// example, a Spacing of -1 maps x to -x + width, so x = 0 lands at the right edge.
		float offsetX = element.Spacing() < 0.0 ? element.Bounds().Width : 0f;
		float offsetY = element.Padding() < 0.0 ? element.Bounds().Height : 0f;
		TransformMatrix matrix = new TransformMatrix((float)element.Spacing(), 0f, 0f, (float)element.Padding(), offsetX, offsetY);
		brush.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	private EncodedStreamData imageData;

	private BlipFillMode mode;

	private EffectStyle effects;

	private uint dpi;

	private bool rotateWithShape;

	/// <summary>
	/// The crop starts out non-null, so Clone copies a crop unless one was set to null.
	/// </summary>
	private SourceRectangle crop = new SourceRectangle();
}
