/// <summary>
/// Plain mutable holder for a segment's index, title, start and end, weight, and line and column
/// data. A new instance has an empty title, with Line, Column, StartLine and EndLine at -1 and
/// Index, Start, End and Weight at 0. Every property reads or writes its field directly, with no
/// validation.
/// </summary>
internal class Segment
{
	private int index;

	private string title;

	private int start;

	private int end;

	private int weight;

	private int line;

	private int column;

	private int startLine;

	private int endLine;

	public Segment()
	{
		title = string.Empty;
		line = -1;
		column = -1;
		startLine = -1;
		endLine = -1;
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public int Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public int End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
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

	public int Column
	{
		get
		{
			return column;
		}
		set
		{
			column = value;
		}
	}

	public int StartLine
	{
		get
		{
			return startLine;
		}
		set
		{
			startLine = value;
		}
	}

	public int EndLine
	{
		get
		{
			return endLine;
		}
		set
		{
			endLine = value;
		}
	}

	public int Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}
}
