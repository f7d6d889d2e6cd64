/*
 * Holds one fill choice at a time (gradient, hatch, texture or picture), recorded in brushKind by
 * the Set methods, and hands out a matching brush through several GetBrush overloads. Each Set
 * method changes brushKind and the field for its own kind only, so brushes stored for other kinds
 * stay in place but go unused. Gradients come from two sources: the path and format overloads call
 * brushBuilder, while the bounds overloads call gradientFactory. Until a Set method runs, every
 * overload returns a new white SolidBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BrushFactory2
{
	public BrushFactory2()
	{
	}

	/// <summary>
	/// Creates the BrushBuilder on first call and returns that same instance afterwards; the two
	/// GetBrush overloads that take a path read this field, so it must be created before they see a
	/// Gradient kind.
	/// </summary>
	internal BrushBuilder GetGradientFill()
	{
		if (this.brushBuilder == null)
		{
			this.brushBuilder = new BrushBuilder();
		}
		return this.brushBuilder;
	}

	/// <summary>
	/// Lazily creates one shared TextureSettings; SetCroppedImage reads this field directly, so
	/// this must be called before it.
	/// </summary>
	internal TextureSettings GetTextureBuilder()
	{
		if (this.textureSettings == null)
		{
			this.textureSettings = new TextureSettings();
		}
		return this.textureSettings;
	}

	internal SheetProtectionMode GetBrushKind()
	{
		return this.brushKind;
	}

	internal void SetGradient(Color color1, Color color2, BlendDirection2 direction, PrintMode mode, ColorBlend colorBlend)
	{
		this.brushKind = SheetProtectionMode.Gradient;
		// Only the RectangleF-based GetBrush overloads read gradientFactory; the path and format
		// overloads use brushBuilder instead.
		this.gradientFactory = new ColorBlendBrushFactory(color1, color2, direction, mode, colorBlend);
	}

	internal void SetAngledGradient(Color color1, Color color2, int angle, float focus, float scale, ColorBlend colorBlend)
	{
		this.brushKind = SheetProtectionMode.Gradient;
		this.gradientFactory = new ColorBlendBrushFactory(color1, color2, angle, focus, scale, colorBlend);
	}

	internal void SetHatch(Color foreColor, Color backColor, HatchStyle hatchStyle)
	{
		this.brushKind = SheetProtectionMode.Hatch;
		this.hatchBrush = new HatchBrush(hatchStyle, foreColor, backColor);
	}

	internal void SetImage(Image image)
	{
		this.brushKind = SheetProtectionMode.Texture;
		// SetImage and SetCroppedImage both write textureBrush and set the Texture kind, so
		// whichever ran last wins.
		this.textureBrush = new TextureBrush(image);
	}

	internal void SetWrappedImage(Image image)
	{
		this.brushKind = SheetProtectionMode.Picture;
		this.wrappedTextureBrush = new TextureBrush(image);
	}

	public Brush GetBrush(GraphicsPath path, Pen pen, bool flag, float value)
	{
		// Texture, hatch and picture kinds return the stored brush object itself, so repeated
		// calls hand back the same instance until a Set method replaces it.
		switch (this.brushKind)
		{
			case SheetProtectionMode.Gradient:
				return this.brushBuilder.CreateGradientBrush(path, pen, flag, value);
			case SheetProtectionMode.Texture:
				return this.textureBrush;
			case SheetProtectionMode.Hatch:
				return this.hatchBrush;
			case SheetProtectionMode.Picture:
				return this.wrappedTextureBrush;
		}
		return new SolidBrush(Color.White);
	}

	public Brush GetBrush(ShapeFormat3 format, GraphicsPath path, float width, float height)
	{
		switch (this.brushKind)
		{
			case SheetProtectionMode.Gradient:
				return this.brushBuilder.CreateFillBrush(format, path, width, height);
			case SheetProtectionMode.Texture:
				return this.textureBrush;
			case SheetProtectionMode.Hatch:
				return this.hatchBrush;
			case SheetProtectionMode.Picture:
				return this.wrappedTextureBrush;
		}
		return new SolidBrush(Color.White);
	}

	public Brush GetBrush(RectangleF bounds)
	{
		switch (this.brushKind)
		{
			case SheetProtectionMode.Gradient:
				// This overload always passes false for the gradient flag; the overload below
				// passes the caller's flag through.
				return this.gradientFactory.CreateBrush(bounds, false);
			case SheetProtectionMode.Texture:
				// Texture and picture fills are redrawn at the size of bounds here, unlike the
				// path and format overloads, which return the stored brush unscaled.
				return CreateScaledTextureBrush(this.textureBrush.Image, bounds);
			case SheetProtectionMode.Hatch:
				return this.hatchBrush;
			case SheetProtectionMode.Picture:
				return CreateScaledTextureBrush(this.wrappedTextureBrush.Image, bounds);
		}
		return new SolidBrush(Color.White);
	}

	public Brush GetBrush(RectangleF bounds, bool flag)
	{
		switch (this.brushKind)
		{
			case SheetProtectionMode.Gradient:
				return this.gradientFactory.CreateBrush(bounds, flag);
			case SheetProtectionMode.Texture:
				return CreateScaledTextureBrush(this.textureBrush.Image, bounds);
			case SheetProtectionMode.Hatch:
				return this.hatchBrush;
			case SheetProtectionMode.Picture:
				return CreateScaledTextureBrush(this.wrappedTextureBrush.Image, bounds);
		}
		return new SolidBrush(Color.White);
	}

	internal void SetCroppedImage(Image image, RectangleF bounds)
	{
		this.brushKind = SheetProtectionMode.Texture;
		// The cast holds because every path of TextureSettings.CreateBrush builds a TextureBrush.
		this.textureBrush = (TextureBrush)this.textureSettings.CreateBrush(image, bounds);
	}

	public Brush GetBrush(RectangleF bounds, float factor)
	{
		switch (this.brushKind)
		{
			case SheetProtectionMode.Gradient:
				return this.gradientFactory.CreateBrush(bounds, factor);
			case SheetProtectionMode.Texture:
				return this.textureBrush;
			case SheetProtectionMode.Hatch:
			{
				// Each channel is multiplied by factor and truncated, e.g. R 200 with factor 0.5
				// gives 100; the three-argument FromArgb makes both colours fully opaque.
				Color color = Color.FromArgb((int)((float)this.hatchBrush.ForegroundColor.R * factor), (int)((float)this.hatchBrush.ForegroundColor.G * factor), (int)((float)this.hatchBrush.ForegroundColor.B * factor));
				Color color2 = Color.FromArgb((int)((float)this.hatchBrush.BackgroundColor.R * factor), (int)((float)this.hatchBrush.BackgroundColor.G * factor), (int)((float)this.hatchBrush.BackgroundColor.B * factor));
				return new HatchBrush(this.hatchBrush.HatchStyle, color, color2);
			}
			case SheetProtectionMode.Picture:
				return this.wrappedTextureBrush;
		}
		return new SolidBrush(Color.White);
	}

	private static TextureBrush CreateScaledTextureBrush(Image image, RectangleF bounds)
	{
		// The image is resized to the truncated bounds size, e.g. 120.7 by 40.2 becomes 120 by 40;
		// bounds under one pixel in either direction give a zero size, which Bitmap rejects.
		using (Bitmap bitmap = new Bitmap(image, new Size((int)bounds.Width, (int)bounds.Height)))
		{
			return new TextureBrush(bitmap);
		}
	}

	/// <summary>
	/// Starts at None, so every GetBrush call falls through to the white brush until a Set method
	/// chooses a kind.
	/// </summary>
	private SheetProtectionMode brushKind = SheetProtectionMode.None;

	private ColorBlendBrushFactory gradientFactory;

	private HatchBrush hatchBrush;

	private TextureBrush textureBrush;

	private TextureBrush wrappedTextureBrush;

	private BrushBuilder brushBuilder;

	private TextureSettings textureSettings;
}
