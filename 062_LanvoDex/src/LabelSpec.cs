/*
 * Holds a glyph label with an integer origin and extent, built from arguments or from a
 * space-separated line; both constructors reject a label whose first code point is zero.
 */
using System;

internal class LabelSpec
{
	private string label;

	private int xOrigin;

	private int yOrigin;

	private int xExtent;

	private int yExtent;

	public string Label
	{
		get
		{
			return label;
		}
		private set
		{
			label = value;
		}
	}

	public int XOrigin
	{
		get
		{
			return xOrigin;
		}
		private set
		{
			xOrigin = value;
		}
	}

	public int YOrigin
	{
		get
		{
			return yOrigin;
		}
		private set
		{
			yOrigin = value;
		}
	}

	public int XExtent
	{
		get
		{
			return xExtent;
		}
		private set
		{
			xExtent = value;
		}
	}

	public int YExtent
	{
		get
		{
			return yExtent;
		}
		private set
		{
			yExtent = value;
		}
	}

	public bool HasValues => Values.Length > 0;

	public int FirstValue => Values[0];

	/// <summary>
	/// Recomputed from GlyphNameTable on every read.
	/// </summary>
	public int[] Values
	{
		get
		{
			return GlyphNameTable.GetCodePointsByName(Label);
		}
	}

	public LabelSpec(string label, int xOrigin, int yOrigin, int xExtent, int yExtent)
	{
		Label = label;
		// Label is set first because FirstValue reads it.
		if (FirstValue == 0)
		{
			throw new ArgumentException("");
		}
		XOrigin = xOrigin;
		YOrigin = yOrigin;
		XExtent = xExtent;
		YExtent = yExtent;
	}

	public LabelSpec(string line)
	{
		string[] array = line.Split(' ');
		if (array.Length < 5)
		{
			throw new ArgumentException("");
		}
		Label = array[0];
		if (FirstValue == 0)
		{
			throw new ArgumentException(string.Format("", Label));
		}
		// An empty field, as from two spaces in a row, leaves that value at zero: A 10  5 7 splits
		// into A, 10, empty, 5, 7 and gives origin (10, 0) and extent (5, 7); fields past the
		// fifth are ignored.
		if (array[1] != "")
		{
			XOrigin = int.Parse(array[1]);
		}
		if (array[2] != "")
		{
			YOrigin = int.Parse(array[2]);
		}
		if (array[3] != "")
		{
			XExtent = int.Parse(array[3]);
		}
		if (array[4] != "")
		{
			YExtent = int.Parse(array[4]);
		}
	}
}
