internal partial class BlurShapeEffect : EffectBase
{
	/// <param name="effect">Specifies the blur effect parent object</param>
	internal BlurShapeEffect(RenderContext effect)
		: this(effect, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	/// <param name="effect">Specifies the blur effect parent object</param>
	/// <param name="units">Specifies the value of effect drawing process units </param>
	internal BlurShapeEffect(RenderContext effect, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
		: base(effect, units)
	{
		// imageExporter holds the visibility, opacity and bounds that the accessors below forward
		// to, and the PNG encoding in ApplyBlur also uses it.
		this.imageExporter = new RenderSettings(effect.__ne7f6c011776e8db7cd330b54());
		this.imageExporter.__nc2356069e9d1e79ca9243781(false);
	}

	public override ShapeGroup ApplyEffect(ShapeGroup picture)
	{
		// When lku's value is 0, the blur is skipped and the original picture is returned without
		// rasterizing.
		if (this.lku.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == 0)
		{
			return picture;
		}

		return ApplyBlur(picture);
	}

	/// <summary>
	/// Draws a blur shadow in a raster image in image points.
	/// </summary>
	/// <param name="picture">Specifies the picture to which to apply blur effect</param>
	/// <returns>Picture with blur effect</returns>
	private ShapeGroup ApplyBlur(ShapeGroup picture)
	{
		// A source rectangle with zero width or height, as judged by MathHelper2.ajfw, cannot be
		// rasterized, so the picture is returned unchanged.
		System.Drawing.RectangleF srcRect = lkz().__nf5ca38f748a1d6eaf726b8a4((ShapeElement)picture);
		if (MathHelper2.ajfw((double)srcRect.Width) || MathHelper2.ajfw((double)srcRect.Height))
		{
			return picture;
		}

		// The canvas is disposed after encoding, and only the PNG bytes in data outlive the using
		// block.
		BitmapCanvas image = new BitmapCanvas(lkx(picture));
		byte[] data = null;
		using (BitmapCanvas bitmap = image)
		{
			AlphaMaskBuilder stream = new AlphaMaskBuilder(bitmap);
			imageExporter.__n6b86b273ff34fce19d6b804e(stream, LanvoDex.General.Paper.Base.FileFormat.Png, null);
			data = stream.wes();
		}

		// The encoded image's pixel size is divided by lky() to return to drawing units, for
		// example 200×100 pixels with lky() of 2 gives 100×50.
		ImageInfo size = ImageReader.iwn(data);
		System.Drawing.SizeF newSize = new System.Drawing.SizeF((float)size.ixz() / lky(), (float)size.iya() / lky());

		// The image, which may be larger than the source because of the blur spread, is centred on
		// it: X 10, width 80 and new width 100 give x = 0.
		float x = srcRect.X - (newSize.Width - srcRect.Width) / 2.0F;
		float y = srcRect.Y - (newSize.Height - srcRect.Height) / 2.0F;

		// The result holds only the raster image, so none of the original vector shapes are
		// carried over.
		ShapeGroup newPicture = new ShapeGroup();
		newPicture.imh((ShapeElement)new ImageShape(new System.Drawing.PointF(x, y), newSize, data));
		return newPicture;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsRasterization()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		return this.imageExporter.apxy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsVisible(bool value)
	{
		this.imageExporter.apxz(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Opacity()
	{
		return this.imageExporter.apya();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Opacity(double value)
	{
		this.imageExporter.__nc2356069e9d1e79ca9243781(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GradientStop Bounds()
	{
		return this.imageExporter.apxz();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Bounds(GradientStop value)
	{
		this.imageExporter.__nc2356069e9d1e79ca9243781(value);
	}
}
