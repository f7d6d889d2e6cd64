/*
 * Holds one piece of text along with the tag kind, font and position it is drawn with. Each
 * property only reads or writes its own backing field.
 */
using LanvoDex.HtmlToPdf;
using LanvoDex.Graphics;
using System.Drawing;
internal class HtmlTagState
{
	private Tags_Type tagType;
	private string text;
	private PdfFontBase font;
	private PointF location;
	internal Tags_Type TagType
	{
		get { return tagType; }
		set { tagType = value; }
	}
	internal string Text
	{
		get { return text; }
		set { text = value; }
	}
	internal PdfFontBase Font
	{
		get { return font; }
		set { font = value; }
	}
	internal PointF Location
	{
		get { return location; }
		set { location = value; }
	}
}
