/*
 * Annotation with five plain integer size settings. The constructor sets a starting state from the
 * sheet: light grey when the sheet is enabled and its layout is not a border kind, nothing when it
 * is, and a default LockState otherwise.
 */
using System.Drawing;

internal class OutlineStyle : Annotation
{
	private int width;

	private int height;

	private int padding;

	private int spacing;

	private int offset;

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	public int Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	public int Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	public int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal OutlineStyle(Worksheet2 sheet)
		: base(sheet)
	{
		if (sheet.IsEnabled)
		{
			if (!SegmentCollection2.IsBorderKind(sheet.Layout))
			{
				muq(Color.FromArgb(192, 192, 192));
			}
			return;
		}
		muq(default(LockState));
	}
}
