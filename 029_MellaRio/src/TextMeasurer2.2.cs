/*
 * Measures text, fonts and regions with GDI+ on an off-screen bitmap the size of the renderer's
 * output. No drawing is done. The constructor stores the renderer in the inherited gld field and
 * makes a Graphics from the bitmap. Before each measurement, the page unit and page scale are
 * copied from the renderer, so results come out in the renderer's current units. Only
 * GetRegionBounds also copies the renderer's transform. The MeasureString and
 * MeasureCharacterRanges calls use whatever Transform was last set, either through the property or
 * by an earlier GetRegionBounds call. Release must be called last.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextMeasurer2 : ConverterBackend
{
	private Graphics graphics;

	private Bitmap bitmap;

	internal TextMeasurer2(EmfRenderer2 renderer)
	{
		gld = renderer;
		// The bitmap only gives the Graphics a surface to work on. Its size is taken from the
		// renderer's pixel dimensions.
		bitmap = new Bitmap(renderer.GetWidthPixels(), renderer.GetHeightPixels());
		graphics = Graphics.FromImage(bitmap);
	}

	public GraphicsUnit PageUnit
	{
		get
		{
			return graphics.PageUnit;
		}
		set
		{
			graphics.PageUnit = value;
		}
	}

	public Matrix Transform
	{
		get
		{
			return graphics.Transform;
		}
		set
		{
			graphics.Transform = value;
		}
	}

	public RectangleF GetRegionBounds(Region region)
	{
		// Bounds depend on the world transform, so the renderer's transform, unit and scale are
		// all applied before GetBounds.
		graphics.Transform = gld.GetTransform();
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return region.GetBounds(graphics);
	}

	public float GetFontHeight(Font font)
	{
		return font.GetHeight(graphics);
	}

	public bool IsRegionEmpty(Region region)
	{
		return region.IsEmpty(graphics);
	}

	public Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureCharacterRanges(text, font, layoutRect, format);
	}

	public SizeF MeasureString(string text, Font font)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, layoutArea);
	}

	public SizeF MeasureString(string text, Font font, int width)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, width);
	}

	public SizeF MeasureString(string text, Font font, PointF origin, StringFormat format)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, origin, format);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, layoutArea, format);
	}

	public SizeF MeasureString(string text, Font font, int width, StringFormat format)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, width, format);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
	{
		graphics.PageUnit = gld.GetPageUnit();
		graphics.PageScale = gld.GetPageScale();
		return graphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
	}

	/// <summary>
	/// Both fallbacks always return 0, whatever font they are given.
	/// </summary>
	public float FontAscentFallback(Font font)
	{
		return 0f;
	}

	public float FontHeightFallback(Font font)
	{
		return 0f;
	}

	public void Release()
	{
		// The Graphics is disposed before the bitmap it was made from. No other member should be
		// used after this call.
		graphics.Dispose();
		bitmap.Dispose();
	}
}
