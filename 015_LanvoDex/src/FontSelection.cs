/*
 * Pairs a font with its metrics but owns only the font. Dispose releases the font once, while
 * metrics is neither disposed nor null-checked.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class FontSelection : IDisposable
{
	private Font font;
	private FontMetrics3 metrics;

	public FontSelection(Font font, FontMetrics3 metrics)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		this.font = font;
		this.metrics = metrics;
	}
	public Font GetFont()
	{
		return font;
	}
	public float GetDescent()
	{
		// Divides acks by 10 and negates the result; for example, 25 gives -2.5.
		return -(float)(metrics.acks / 10f);
	}
	public FontMetrics3 GetMetrics()
	{
		return metrics;
	}
	public void Dispose()
	{
		if (font != null)
		{
			font.Dispose();
			font = null;
		}
	}
}
