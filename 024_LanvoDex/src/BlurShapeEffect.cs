/*
 * Blurs a page object by rendering it to an image, running the BlurEngine over it as PNG bytes and
 * placing the result centred on the source's bounds. The remaining members forward the enabled
 * flag, radius and bounds color to that engine.
 */
using PsUnits = LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits;

internal class BlurShapeEffect : ShapeEffectBase
{
	private BlurEngine blurEngine;

	internal BlurShapeEffect(IComponentProvider provider)
		: this(provider, PsUnits.Emu)
	{
	}

	internal BlurShapeEffect(IComponentProvider provider, PsUnits units)
		: base(provider, units)
	{
		blurEngine = new BlurEngine(provider.__ne7f6c011776e8db7cd330b54());
		// The engine exposes one overloaded __nc2356069e9d1e79ca9243781 method; the argument type
		// selects what is set, with bool used here, double in SetRadius and ColorValue in
		// SetBounds.
		blurEngine.__nc2356069e9d1e79ca9243781(false);
	}

	public override PageObject Apply(PageObject source)
	{
		// The source is returned untouched when the integer read through lgb is zero.
		if ((int)lgb.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == 0)
		{
			return source;
		}
		return ApplyBlur(source);
	}

	private PageObject ApplyBlur(PageObject source)
	{
		System.Drawing.RectangleF rectangleF = lgg().__nf5ca38f748a1d6eaf726b8a4(source);
		// The source is returned untouched when aiza holds for the bounds' width or height.
		if (MathHelper2.aiza(rectangleF.Width) || MathHelper2.aiza(rectangleF.Height))
		{
			return source;
		}
		byte[] array;
		// The PNG bytes are taken from the builder inside the using block, before the wrapper is
		// disposed.
		using (ImageWrapper wrapper = new ImageWrapper(lge(source)))
		{
			PageBuilder builder = new PageBuilder(wrapper);
			blurEngine.__n6b86b273ff34fce19d6b804e(builder, LanvoDex.General.Paper.Base.FileFormat.Png, (ColorModifier)null);
			array = builder.wab();
		}
		ImageBounds image = ImageReader.irw(array);
		// The blurred image's scaled pixel size is divided by lgf() to get its size on the page.
		System.Drawing.SizeF size = new System.Drawing.SizeF((float)image.ScaledWidth() / lgf(), (float)image.ScaledHeight() / lgf());
		// The blurred image can be larger than the bounds, so half the excess is shifted off each
		// side: bounds at X 50 with width 100 and an image width of 120 give x = 40.
		float x = rectangleF.X - (size.Width - rectangleF.Width) / 2f;
		float y = rectangleF.Y - (size.Height - rectangleF.Height) / 2f;
		PageObject result = new PageObject();
		// The returned object holds only the blurred image, not the original content.
		result.iho(new PaperImage(new System.Drawing.PointF(x, y), size, array));
		return result;
	}

	public override bool IsSupported()
	{
		return true;
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur;
	}

	internal bool IsEnabled()
	{
		return blurEngine.apra();
	}

	internal void SetEnabled(bool value)
	{
		blurEngine.aprb(value);
	}

	internal double Radius()
	{
		return blurEngine.aprc();
	}

	internal void SetRadius(double value)
	{
		blurEngine.__nc2356069e9d1e79ca9243781(value);
	}

	internal ColorValue Bounds()
	{
		return blurEngine.aprb();
	}

	internal void SetBounds(ColorValue value)
	{
		blurEngine.__nc2356069e9d1e79ca9243781(value);
	}
}
