/*
 * Pairs a required Font with a LogFont record and disposes the font when the holder is disposed.
 */
using System;
using System.Drawing;

internal class FontHolder : IDisposable
{
	private Font font;

	private LogFont logFont;

	public FontHolder(Font font, LogFont logFont)
	{
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		this.font = font;
		this.logFont = logFont;
	}

	public Font Font
	{
		get
		{
			return this.font;
		}
	}

	public float Ascent
	{
		get
		{
			// Negates a tenth of Escapement, so an Escapement of 900 gives -90.
			return -(float)(this.logFont.Escapement / 10f);
		}
	}

	public LogFont Metrics
	{
		get
		{
			return this.logFont;
		}
	}

	public void Dispose()
	{
		if (this.font != null)
		{
			this.font.Dispose();
			// Clearing the field makes a second Dispose call skip disposal; Font and Metrics then
			// return null.
			this.font = null;
		}
		this.logFont = null;
	}
}
