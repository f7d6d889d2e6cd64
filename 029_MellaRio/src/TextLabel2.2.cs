/*
 * Holds a report label's text, font, color and mode, exposed through get and set method pairs and
 * a property. The label disposes of the font it was given.
 */
using System;
using System.Drawing;

internal class TextLabel2 : ReportElement
{
	internal LabelMode StyleMode;

	/// <summary>
	/// The bounds start as an empty rectangle at the origin.
	/// </summary>
	internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);

	internal SizeF MeasuredSize;

	private Font font;

	private string text = "";

	private Color color;

	private bool disposed;

	public LabelMode Mode()
	{
			return this.StyleMode;
		}

	public void Mode(LabelMode value)
	{
			this.StyleMode = value;
		}

	public string Text()
	{
			return this.text;
		}

	public void Text(string value)
	{
			this.text = value;
		}

	public Font LabelFont()
	{
			return this.font;
		}

	public void LabelFont(Font value)
	{
			this.font = value;
		}

	public Color TextColor
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}

	internal TextLabel2(string text, Font font, Color color, LabelMode mode)
	{
		this.text = text;
		this.font = font;
		this.color = color;
		this.StyleMode = mode;
		// A Text label with null or empty text falls back to None, so Text always carries
		// text.
		if (mode == LabelMode.Text && (text == null || text == ""))
		{
			this.Mode(LabelMode.None);
		}
	}

	/// <summary>
	/// The finalizer passes false, so the font is left alone during finalization.
	/// </summary>
	~TextLabel2()
	{
		this.Dispose(false);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The font is disposed only on the first explicit Dispose call. The disposed flag is set on
	/// every path, so later calls do nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!this.disposed && disposing && this.font != null)
		{
			this.font.Dispose();
		}
		this.disposed = true;
	}
}
