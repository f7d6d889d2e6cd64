/*
 * Static drawing helpers that work out the size of encoded image bytes at a target DPI, wrap
 * GraphicsPath and Matrix members, copy or widen System.Drawing structs, and measure text with
 * TextMetrics obtained from FontRegistry.aoci.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ImageUtil
{
	internal static int[] GetImageDimensions(bool usePixels, byte[] imageData, int dpi)
	{
		// Image.FromStream throws ArgumentException when the bytes are not a decodable image.
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageData);
		var image = System.Drawing.Image.FromStream(memoryStream);
		int[] array = new int[2];
		bool flag = (image.Flags & 4096) == 4096;
		Single num = 96f;
		Single num2 = 96f;
		if (flag)
		{
			num = image.HorizontalResolution;
			num2 = image.VerticalResolution;
		}
		// Raw pixel sizes are returned only when pixels are requested and the flag bit is clear;
		// otherwise each side is scaled by dpi over the resolution, which is 96 unless the image's
		// own values were taken above.
		if (usePixels && !flag)
		{
			array[0] = image.Width;
			array[1] = image.Height;
		}
		else
		{
			// Adding .5 before truncation rounds positive results to the nearest integer, e.g.
			// width 101 at resolution 96 with dpi 72 gives 75.75 + .5, which becomes 76.
			array[0] = (int)((double)image.Width * (double)dpi / (double)num + .5);
			array[1] = (int)((double)image.Height * (double)dpi / (double)num2 + .5);
		}
		image.Dispose();
		memoryStream.Close();
		return array;
	}

	internal static RectangleF GetBounds(GraphicsPath path)
	{
		return path.GetBounds();
	}

    internal static Size CopySize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CopySizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CopyRectangleF(RectangleF rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static Rectangle CopyRectangle(Rectangle rectangle)
    {
        return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static RectangleF ToRectangleF(Rectangle rectangle)
    {
        // Relies on the implicit Rectangle-to-RectangleF conversion; ToSizeF does the same for
        // Size.
        return rectangle;
    }

    internal static SizeF ToSizeF(Size size)
    {
        return size;
    }

	internal static Single[] GetMatrixElements(Matrix matrix)
	{
		// Matrix.Elements returns the six values m11, m12, m21, m22, dx and dy.
		return matrix.Elements;
	}

	internal static TextMetrics GetFont(string fontName, FontStyle style)
	{
		return FontRegistry.aoci(fontName, style, false);
	}

	internal static int MeasureStringWidth(string text, TextMetrics metrics, int size)
	{
		return metrics.MeasureStringInt(text, size);
	}

	internal static int MeasureString(string text, string fontName, int size, FontStyle style)
	{
		// The font is looked up on every call; the overloads that take a TextMetrics skip this
		// when one font measures many strings.
		TextMetrics metrics = FontRegistry.aoci(fontName, style, false);
		return metrics.MeasureStringInt(text, size);
	}

	internal static float MeasureCharWidth(char character, TextMetrics metrics, int size)
	{
		return metrics.MeasureChar(character, size);
	}

	internal static float MeasureChar(char character, string fontName, int size, FontStyle style)
	{
		TextMetrics metrics = FontRegistry.aoci(fontName, style, false);
		return metrics.MeasureChar(character, size);
	}

}
