/*
 * Holds one parsed run's tag, text, font and start position, each set and read through a get and
 * set pair. The parser fills them in stages: tag first, then font and text, then position.
 */
using System.Drawing;
using LanvoDex.HtmlToPdf;
using LanvoDex.Graphics;

#pragma warning disable CS0612, CS0618

internal class HtmlTextNode
{
	internal void SetTag(Tags_Type value)
	{
		this.tag = value;
	}

	internal Tags_Type GetTag()
	{
		return this.tag;
	}

	internal void SetText(string value)
	{
		this.text = value;
	}

	internal string GetText()
	{
		return this.text;
	}

	internal void SetFont(PdfFontBase value)
	{
		this.font = value;
	}

	internal PdfFontBase GetFont()
	{
		return this.font;
	}

	internal void SetPosition(PointF value)
	{
		this.position = value;
	}

	internal PointF GetPosition()
	{
		return this.position;
	}

	private Tags_Type tag;

	private string text;

	private PdfFontBase font;

	private PointF position;
}
