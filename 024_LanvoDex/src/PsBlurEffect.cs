/*
 * Blur effect that rasterizes a shape and lets its BlurSettings write the result as PNG. It
 * returns a new shape holding that image, centred on the original bounds. The radius, colour and
 * enabled properties forward to that settings object.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class PsBlurEffect : ShapeEffectBase
{
	internal PsBlurEffect(ParseContext context)
		: this(context, PsUnits.Emu)
	{
	}
	/// <summary>
	/// The one-argument constructor defaults units to EMU.
	/// </summary>
	internal PsBlurEffect(ParseContext context, PsUnits units)
		: base(context, units)
	{
		asrh = new BlurSettings(context.__ne7f6c011776e8db7cd330b54());
		asrh.__nc2356069e9d1e79ca9243781(false);
	}
	public override ShapeNode ApplyEffect(ShapeNode shape)
	{
		// A zero from ljp returns the shape untouched and skips rasterizing.
		if (ljp.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == 0)
		{
			return shape;
		}
		return RenderBlurred(shape);
	}
	private ShapeNode RenderBlurred(ShapeNode shape)
	{
		System.Drawing.RectangleF bounds = lju().__nf5ca38f748a1d6eaf726b8a4((ChartElement)shape);
		if (MathUtil.ajer((double)bounds.Width))
		{
			return shape;
		}
		if (MathUtil.ajer((double)bounds.Height))
		{
			return shape;
		}
		ImageStream stream = new ImageStream(ljs(shape));
		byte[] imageData;
		// The stream is disposed in finally, even when PNG writing throws.
		try
		{
			PngWriter writer = new PngWriter(stream);
			asrh.__n6b86b273ff34fce19d6b804e(writer, LanvoDex.General.Paper.Base.FileFormat.Png, (ExportOptions)null);
			imageData = writer.ToPngBytes();
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		ImageInfo info = BitmapFactory.ivo(imageData);
		// Pixel size divided by ljt() gives drawing units. A larger image shifts back by half its
		// growth, so bounds 100 wide with a 120-wide image start 10 further left.
		System.Drawing.SizeF size = new System.Drawing.SizeF((float)info.ixa() / ljt(), (float)info.ixb() / ljt());
		float x = bounds.X - (size.Width - bounds.Width) / 2;
		float y = bounds.Y - (size.Height - bounds.Height) / 2;
		ShapeNode result = new ShapeNode();
		result.ilk((ChartElement)new EmbeddedImage(new System.Drawing.PointF(x, y), size, imageData));
		return result;
	}
	public override bool IsEffectSupported
	{
		get
		{
			return true;
		}
	}
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur;
		}
	}
	internal bool Enabled
	{
		get
		{
			return asrh.apxg();
		}
		set
		{
			asrh.apxh(value);
		}
	}
	internal double Radius
	{
		get
		{
			return asrh.apxi();
		}
		set
		{
			asrh.__nc2356069e9d1e79ca9243781(value);
		}
	}
	internal Color2 Color
	{
		get
		{
			return asrh.apxh();
		}
		set
		{
			asrh.__nc2356069e9d1e79ca9243781(value);
		}
	}
}
