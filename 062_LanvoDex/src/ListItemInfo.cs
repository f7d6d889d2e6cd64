/// <summary>
/// Holds one list item's drawing state: nesting level, owning list, text, and optional brush, pen,
/// font and string format, each behind a getter and setter method pair. Constructors set only list,
/// level and text; the other four stay null until set.
/// </summary>
internal class ListItemInfo
{
	private int level;

	private LanvoDex.Lists.PdfListBase list;

	private string text;

	private LanvoDex.Graphics.PdfBrush brush;

	private LanvoDex.Graphics.PdfPen pen;

	private LanvoDex.Graphics.PdfFontBase font;

	private LanvoDex.Graphics.PdfStringFormat stringFormat;

	/// <summary>
	/// Has no accessor pair and no constructor sets it, so it starts at 0.
	/// </summary>
	internal float Indent;

	internal int Level()
	{
		return level;
	}

	internal void SetLevel(int value)
	{
		level = value;
	}

	internal LanvoDex.Lists.PdfListBase List()
	{
		return list;
	}

	internal void SetList(LanvoDex.Lists.PdfListBase value)
	{
		list = value;
	}

	internal string Text()
	{
		return text;
	}

	internal void SetText(string value)
	{
		text = value;
	}

	internal LanvoDex.Graphics.PdfBrush Brush()
	{
		return brush;
	}

	internal void SetBrush(LanvoDex.Graphics.PdfBrush value)
	{
		brush = value;
	}

	internal LanvoDex.Graphics.PdfPen Pen()
	{
		return pen;
	}

	internal void SetPen(LanvoDex.Graphics.PdfPen value)
	{
		pen = value;
	}

	internal LanvoDex.Graphics.PdfFontBase Font()
	{
		return font;
	}

	internal void SetFont(LanvoDex.Graphics.PdfFontBase value)
	{
		font = value;
	}

	internal LanvoDex.Graphics.PdfStringFormat StringFormat()
	{
		return stringFormat;
	}

	internal void SetStringFormat(LanvoDex.Graphics.PdfStringFormat value)
	{
		stringFormat = value;
	}

	internal ListItemInfo(LanvoDex.Lists.PdfListBase list, int level, string text)
	{
		this.list = list;
		this.level = level;
		this.text = text;
	}

	/// <summary>
	/// Passes string.Empty, so Text() returns an empty string rather than null.
	/// </summary>
	internal ListItemInfo(LanvoDex.Lists.PdfListBase list, int level)
		: this(list, level, string.Empty)
	{
	}
}
