/*
 * Holds one styled run of text with its font, colour and alignment style, exposed through getter
 * and setter methods, and releases its font when disposed.
 */
using System;

internal partial class TextItem : ISeriesFormat
{
	internal VerticalAlignment2 Style;
	internal System.Drawing.SizeF Size;
	private System.Drawing.Font font;
	private System.Drawing.Color color;
	private bool disposed;
	internal System.Drawing.RectangleF Bounds = new System.Drawing.RectangleF(0.0f, 0.0f, 0.0f, 0.0f);

	private string text = "";
	internal TextItem(string text, System.Drawing.Font font, System.Drawing.Color color, VerticalAlignment2 style)
	{
		this.text = text;
		this.font = font;
		this.color = color;
		this.Style = style;
		// A symbol style with null or empty text is switched to plain text style at construction.
		if (style == VerticalAlignment2.symbol && (text == null || text == ""))
		{
			this.SetStyle(VerticalAlignment2.text);
		}
	}

	public VerticalAlignment2 GetStyle()
	{

		return this.Style;
	}
	public void SetStyle(VerticalAlignment2 style)
	{
		this.Style = style;
	}
	public string Text()
	{

		return this.text;
	}
	public void SetText(string text)
	{
		this.text = text;
	}
	public System.Drawing.Font Font()
	{
		return this.font;
	}
	public void SetFont(System.Drawing.Font font)
	{
		this.font = font;
	}
	public System.Drawing.Color Color()
	{
		return this.color;
	}
	public void SetColor(System.Drawing.Color color)
	{
		this.color = color;
	}
	#region IDisposable 成员
	/// <summary>
	/// The finalizer passes false, so the font is left alone when the item is collected without
	/// Dispose.
	/// </summary>
	~TextItem()
	{
		this.Dispose(false);
	}
	public void Dispose()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	/// <summary>
	/// The font is disposed only on an explicit Dispose, so a font shared with other items is
	/// disposed for them as well; SetFont swaps the font without disposing the old one.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing && this.font != null)
			{
				this.font.Dispose();
			}
			this.disposed = true;
		}
	}
	#endregion
}
