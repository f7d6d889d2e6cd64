/*
 * Measures text in points with GDI+, using a typographic format that also counts trailing spaces.
 * On Unix the Graphics comes from one hidden Form, created in the static constructor and shared by
 * all instances. Elsewhere each instance draws on its own 1×1 image buffer. Dispose releases the
 * buffer and the Graphics and sets both to null, so measuring afterwards fails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using LanvoDex.General.Paper.Base;

internal class TextMeasurer : IDisposable
{
	protected Graphics graphics;

	internal ImageBuffer imageBuffer;

	protected static readonly StringFormat typographicFormat;

	protected static readonly Form hiddenForm;

	static TextMeasurer()
	{
		hiddenForm = ((PlatformDetector.GetPlatform() != Platform.Unix) ? null : new Form());
		typographicFormat = new StringFormat(StringFormat.GenericTypographic);
		// GenericTypographic alone leaves trailing spaces out of the measured width, so "a " would
		// measure the same as "a".
		typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}

	public TextMeasurer()
	{
		imageBuffer = new ImageBuffer(1, 1);
		graphics = ((PlatformDetector.GetPlatform() == Platform.Unix) ? hiddenForm.CreateGraphics() : GraphicsFactory.FromImage(imageBuffer.GetImage()));
		// With the page unit set to points, every size returned below is in points rather than
		// pixels.
		graphics.PageUnit = GraphicsUnit.Point;
	}

	public void Dispose()
	{
		if (imageBuffer != null)
		{
			imageBuffer.Dispose();
			imageBuffer = null;
		}
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
	}

	public SizeF MeasureString(string text, Font font)
	{
		return graphics.MeasureString(text, font, PointF.Empty, typographicFormat);
	}

	internal SizeF MeasureString(string text, FontSpec fontSpec)
	{
		// The font exists only for this one measurement. The using disposes it before the finally
		// disposes the resolver, so the resolver outlives every use of the font.
		FontResolver fontResolver = new FontResolver();
		try
		{
			using Font font = SystemFontFactory.Create(fontSpec, fontResolver);
			return MeasureString(text, font);
		}
		finally
		{
			fontResolver?.Dispose();
		}
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
	{
		return graphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
	}

	/// <summary>
	/// Width of a single character, measured as a one-character string with the same typographic
	/// format.
	/// </summary>
	public float MeasureWidth(char character, Font font)
	{
		return MeasureString(character.ToString(), font).Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static StringFormat GetTypographicFormat()
	{
		return typographicFormat;
	}
}
