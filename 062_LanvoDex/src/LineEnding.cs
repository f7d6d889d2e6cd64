/*
 * Holds a line's start and end styles, cap type and width. Clone builds a new LineEnding from
 * StartPart.Clone() and EndPart.Clone() plus the same cap type and width.
 */
using LanvoDex.General.Paper.Drawing;


internal class LineEnding
{
	private LineEndStyle startPart;

	private LineEndStyle endPart;

	private PsLineEndingCapType capType;

	private float width;

	public LineEndStyle StartPart
	{
		get
		{
			return startPart;
		}
		set
		{
			startPart = value;
		}
	}

	public LineEndStyle EndPart
	{
		get
		{
			return endPart;
		}
		set
		{
			endPart = value;
		}
	}

	public PsLineEndingCapType CapType
	{
		get
		{
			return capType;
		}
		set
		{
			capType = value;
		}
	}

	public float Width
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

	/// <summary>
	/// Both parts must be non-null here, or the Clone calls throw NullReferenceException.
	/// </summary>
	public LineEnding Clone()
	{
		return new LineEnding(StartPart.Clone(), EndPart.Clone(), CapType, Width);
	}

	/// <summary>
	/// Defaults are two new end styles, a flat cap and a width of 0.75.
	/// </summary>
	public LineEnding()
		: this(new LineEndStyle(), new LineEndStyle(), PsLineEndingCapType.FlatLineCap, 0.75f)
	{
	}

	public LineEnding(LineEndStyle startPart, LineEndStyle endPart, PsLineEndingCapType capType, float width)
	{
		StartPart = startPart;
		EndPart = endPart;
		CapType = capType;
		Width = width;
	}
}
