/*
 * Holds one run of text with its font, color and kind, plus Size and Bounds for layout. A Text run
 * built with null or empty text becomes Empty. The element owns its font: an explicit Dispose
 * releases it once, while the finalizer only marks the element disposed.
 */
using System;
using System.Drawing;

internal class TextElement : BaseElement
{
	internal RunKind3 kind;
	internal SizeF Size;
	internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);
	private Font font;
	private string text = "";
	private Color color;
	private bool disposed;

	internal TextElement(string text, Font font, Color color, RunKind3 kind)
	{
		this.text = text;
		this.font = font;
		this.color = color;
		this.kind = kind;
		if (kind == RunKind3.Text)
			if (text == null || text == "")
				SetKind(RunKind3.Empty);
	}

	public RunKind3 Kind()
	{
		return kind;
	}

	public void SetKind(RunKind3 value)
	{
		kind = value;
	}

	public string Text()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public Font Font()
	{
		return font;
	}

	public void SetFont(Font value)
	{
		font = value;
	}

	public Color Color()
	{
		return color;
	}

	public void SetColor(Color value)
	{
		color = value;
	}

	~TextElement()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The font is released only when disposing is true, and later calls return at the disposed
	/// check.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
			return;
		if (disposing && font != null)
			font.Dispose();
		disposed = true;
	}
}
