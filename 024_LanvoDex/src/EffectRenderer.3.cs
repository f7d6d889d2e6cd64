/*
 * Replaces a rendered shape with a blurred raster copy. If global rendering is on and the shape's
 * bounds have area, the shape is rasterized, run through a blur filter, and encoded as PNG. The
 * PNG is then placed as a single image element centred over the original bounds. The blur filter
 * is built once per instance and holds every blur setting, so Enabled, Radius and Position all
 * read and write it.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class EffectRenderer : ShapeEffectBase, IShapeEffect
{
	internal EffectRenderer(IBrushProvider shape) : this(shape, PsUnits.Emu)
	{
	}

	internal EffectRenderer(IBrushProvider shape, PsUnits unit) : base(shape, unit)
	{
		this.imageBlur = new BlurFilter(shape.Color);
		this.imageBlur.StoreComponentOriginal(false);
	}

	public override bool SupportsBlur
	{
		get
		{
			return true;
		}
	}

	public override DmlShapeEffectType EffectType2
	{
		get
		{
			return DmlShapeEffectType.Blur;
		}
	}

	internal bool Enabled
	{
		get
		{
			return this.imageBlur.Enabled;
		}
		set
		{
			this.imageBlur.Enabled = value;
		}
	}

	internal double Radius
	{
		get
		{
			return this.imageBlur.Radius;
		}
		set
		{
			this.imageBlur.Radius = value;
		}
	}

	internal ActionValue Position
	{
		get
		{
			return this.imageBlur.Position;
		}
		set
		{
			this.imageBlur.Position = value;
		}
	}

	public override PdfAnnotation Apply2(PdfAnnotation image)
	{
		// When effects are switched off globally, the annotation passes through untouched.
		if (EffectOptions.Instance.RenderMode == EffectRenderMode.Disabled)
		{
			return image;
		}
		return this.ApplyEffect(image);
	}

	private PdfAnnotation ApplyEffect(PdfAnnotation image)
	{
		RectangleF renderBounds = this.BoundsCalculator.GetRenderBounds((PdfElement2)image);
		// A width or height close to zero leaves nothing to rasterize, so the input is returned as
		// is.
		if (AngleMath.IsClose((double)renderBounds.Width) || AngleMath.IsClose((double)renderBounds.Height))
		{
			return image;
		}
		byte[] buffer;
		using (RasterImage source = new RasterImage(this.CreateSourceImage(image)))
		{
			ImageWriter writer = new ImageWriter(source);
			this.imageBlur.Render(writer, LanvoDex.General.Paper.Base.FileFormat.Png, (ColorModifier)null);
			buffer = writer.ToArray();
		}
		BoxDimensions dimensions = PaperFormatLoader.LoadImageBytes(buffer);
		// The PNG's point size is divided by the unit scale to bring it back into this renderer's
		// units.
		SizeF size = new SizeF((float)dimensions.HorizontalPoints / this.GetUnitScale(), (float)dimensions.VerticalPoints / this.GetUnitScale());
		// Centres a possibly larger blurred image on the original bounds; e.g. bounds X=10, width
		// 100 and image width 120 give x = 10 - 20/2 = 0.
		float x = renderBounds.X - (size.Width - renderBounds.Width) / 2f;
		float y = renderBounds.Y - (size.Height - renderBounds.Height) / 2f;
		PdfAnnotation result = new PdfAnnotation();
		result.Add((PdfElement2)new ImageElement(new PointF(x, y), size, buffer));
		return result;
	}
}
