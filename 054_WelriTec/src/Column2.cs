/*
 * Column element that stores a single integer width and returns the fixed text "Column" from
 * ToString.
 */
using System;
using WelriTec;

[Serializable]
internal class Column2 : ElementBase2
{
	private int width;

	public Column2()
	{
	}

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

	public override string ToString()
	{
		return "Column";
	}
}
