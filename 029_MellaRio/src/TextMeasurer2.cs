/*
 * Implements IGraphicsContext on an off-screen bitmap sized from an EmfPageConverter, so text and
 * regions can be measured without a screen. Before measuring, the calls copy the converter's page
 * unit and scale onto the one shared Graphics, and GetRegionBounds also applies the converter's
 * transform. ReleaseResources disposes the Graphics and then the bitmap, after which the
 * Graphics-backed members can no longer be used.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Matrix = System.Drawing.Drawing2D.Matrix;
using RectangleF = System.Drawing.RectangleF;

internal class TextMeasurer2 : IGraphicsContext
{
	private Graphics graphics;
	private Bitmap bitmap;
	private EmfPageConverter aayp;

	internal TextMeasurer2(EmfPageConverter converter)
	{
		aayp = converter;
		// The bitmap only backs the Graphics, and its pixel size comes from the converter.
		bitmap = new Bitmap(converter.PixelWidth(), converter.PixelHeight());
		graphics = Graphics.FromImage(bitmap);
	}

	/// <summary>
	/// Values set through this property and Transform last only until the next call resets them:
	/// GetRegionBounds overwrites the transform, unit and scale, and every measuring call
	/// overwrites the page unit and scale.
	/// </summary>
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
		graphics.Transform = aayp.Transform();
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return region.GetBounds(graphics);
	}

	/// <summary>
	/// Unlike the measuring calls, this method and IsRegionEmpty use whatever unit, scale and
	/// transform the previous call or setter left behind, so their results depend on call order.
	/// </summary>
	public float GetFontHeight(Font font)
	{
		return font.GetHeight(graphics);
	}

	public bool IsRegionEmpty(Region region)
	{
		return region.IsEmpty(graphics);
	}

	public Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
	}

	public SizeF MeasureString(string text, Font font)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, layoutArea);
	}

	public SizeF MeasureString(string text, Font font, int width)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, width);
	}

	public SizeF MeasureString(string text, Font font, PointF point, StringFormat stringFormat)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, point, stringFormat);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, layoutArea, stringFormat);
	}

	public SizeF MeasureString(string text, Font font, int width, StringFormat format)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, width, format);
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled)
	{
		graphics.PageUnit = aayp.PageUnit();
		graphics.PageScale = aayp.PageScaleFactor();
		return graphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
	}

	public float GetFontAscent(Font font)
	{
		return 0f;
	}

	public float GetFontDescent(Font font)
	{
		return 0f;
	}

	/// <summary>
	/// The Graphics is disposed before the bitmap it was created from.
	/// </summary>
	public void ReleaseResources()
	{
		graphics.Dispose();
		bitmap.Dispose();
	}
}
