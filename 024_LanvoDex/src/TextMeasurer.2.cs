/*
 * Measures text with GDI+ in points through one Graphics per instance. On Unix that Graphics comes
 * from a hidden shared Form, and elsewhere from a 1×1 image. The FontObject and single-character
 * overloads go through the plain overload, which uses a shared typographic StringFormat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex.General.Paper.Base;

internal class TextMeasurer : IDisposable
{
	protected Graphics graphics;

	internal ImageSource imageSource = new ImageSource(1, 1);

	protected static readonly StringFormat stringFormat;

	protected static readonly Form form;

	public TextMeasurer()
	{
		graphics = ((PlatformHelper.GetPlatform() == Platform.Unix) ? form.CreateGraphics() : MetafileLoader.CreateGraphicsFrom(imageSource.GetImage()));
		graphics.PageUnit = GraphicsUnit.Point;
	}

	/// <summary>
	/// The fields are set to null, so a second Dispose does nothing; measuring after Dispose fails
	/// because graphics is gone.
	/// </summary>
	public void Dispose()
	{
		if (imageSource != null)
		{
			imageSource.Dispose();
			imageSource = null;
		}
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
	}

	public SizeF MeasureString(string text, Font font)
	{
		return graphics.MeasureString(text, font, PointF.Empty, stringFormat);
	}

	internal SizeF MeasureString(string text, FontObject fontObject)
	{
		// The temporary Font and context are disposed after measuring, and the returned SizeF is a
		// value copy.
		using (FontContext2 context = new FontContext2())
		{
			using (Font font = FontLoader.CreateFont(fontObject, context))
			{
				return MeasureString(text, font);
			}
		}
	}

	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
	{
		return graphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
	}

	public float MeasureCharWidth(char character, Font font)
	{
		return MeasureString(character.ToString(), font).Width;
	}

	public static StringFormat DefaultStringFormat
	{
		get
		{
			return stringFormat;
		}
	}

	static TextMeasurer()
	{
		form = ((PlatformHelper.GetPlatform() == Platform.Unix) ? new Form() : null);
		stringFormat = new StringFormat(StringFormat.GenericTypographic);
		// Without this flag GDI+ ignores trailing spaces, so "a " would measure as wide as "a".
		stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}
}
