/*
 * Mutable record for one laid-out piece of text: its frame and clip rectangles, the start and end
 * indices of the range it covers, its text, font name, line number, language and highlight flag.
 */
using System.Drawing;

internal class LayoutEntry
{
	private RectangleF frame;

	private RectangleF clipBounds;

	private int startIndex;

	private int endIndex;

	private string text;

	private string fontName;

	private int line;

	private string language;

	private bool isHighlighted;

	public RectangleF Frame
	{
		get
		{
			return frame;
		}
		set
		{
			frame = value;
		}
	}

	public RectangleF ClipBounds
	{
		get
		{
			return clipBounds;
		}
		set
		{
			clipBounds = value;
		}
	}

	public int StartIndex
	{
		get
		{
			return startIndex;
		}
		set
		{
			startIndex = value;
		}
	}

	public int EndIndex
	{
		get
		{
			return endIndex;
		}
		set
		{
			endIndex = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public string FontName
	{
		get
		{
			return fontName;
		}
		set
		{
			fontName = value;
		}
	}

	public int Line
	{
		get
		{
			return line;
		}
		set
		{
			line = value;
		}
	}

	public string Language
	{
		get
		{
			return language;
		}
		set
		{
			language = value;
		}
	}

	public bool IsHighlighted
	{
		get
		{
			return isHighlighted;
		}
		set
		{
			isHighlighted = value;
		}
	}

	/// <summary>
	/// Text and FontName start empty rather than null; Line and Language are not set here and keep
	/// 0 and null.
	/// </summary>
	public LayoutEntry()
	{
		Frame = default(RectangleF);
		ClipBounds = default(RectangleF);
		StartIndex = 0;
		EndIndex = 0;
		Text = string.Empty;
		FontName = string.Empty;
		IsHighlighted = false;
	}
}
