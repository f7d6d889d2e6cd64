/*
 * Describes one piece of text: two rectangles, a start index and length, the text, a label, a
 * level and a tag. All of these are plain properties with no checks, so a negative start or length
 * is stored as given.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class TextRegion
{
	private RectangleF bounds;

	private RectangleF layoutBounds;

	private int startIndex;

	private int length;

	private string text;

	private string label;

	private int level;

	private string tag;

	public RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	public RectangleF LayoutBounds
	{
		get
		{
			return this.layoutBounds;
		}
		set
		{
			this.layoutBounds = value;
		}
	}

	public int StartIndex
	{
		get
		{
			return this.startIndex;
		}
		set
		{
			this.startIndex = value;
		}
	}

	public int Length
	{
		get
		{
			return this.length;
		}
		set
		{
			this.length = value;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	/// <summary>
	/// Text and Label start as empty strings, not null. Level and Tag are not set here, so they
	/// keep their defaults of 0 and null.
	/// </summary>
	public TextRegion()
	{
		Bounds = default(RectangleF);
		LayoutBounds = default(RectangleF);
		StartIndex = 0;
		Length = 0;
		Text = string.Empty;
		Label = string.Empty;
	}

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public string Tag
	{
		get
		{
			return this.tag;
		}
		set
		{
			this.tag = value;
		}
	}
}
