/*
 * Holds start, end, top and bottom margins and start and end padding in a mutable struct, so
 * setters called on a copy leave the original unchanged. TotalPadding, unlike GetTotalMargin,
 * takes the larger of padding and margin on each side.
 */
using System;

internal struct Spacing
{
	private double startMargin;

	private double endMargin;

	private double topMargin;

	private double bottomMargin;

	private double startPadding;

	private double endPadding;

	public double GetStartMargin()
	{
		return startMargin;
	}

	public void SetStartMargin(double value)
	{
		startMargin = value;
	}

	public double GetEndMargin()
	{
		return endMargin;
	}

	public void SetEndMargin(double value)
	{
		endMargin = value;
	}

	public double GetTotalMargin()
	{
		return startMargin + endMargin;
	}

	public double GetTopMargin()
	{
		return topMargin;
	}

	public void SetTopMargin(double value)
	{
		topMargin = value;
	}

	public double GetBottomMargin()
	{
		return bottomMargin;
	}

	public void SetBottomMargin(double value)
	{
		bottomMargin = value;
	}

	public double GetStartPadding()
	{
		return startPadding;
	}

	public void SetStartPadding(double value)
	{
		startPadding = value;
	}

	public double GetEndPadding()
	{
		return endPadding;
	}

	public void SetEndPadding(double value)
	{
		endPadding = value;
	}

	public double TotalPadding()
	{
		return CombineMarginsAndPadding();
	}

	/// <summary>
	/// Start padding 4 and margin 6, with end padding 3 and margin 2, give 6 + 3 = 9. Top and
	/// bottom margins are not included.
	/// </summary>
	private double CombineMarginsAndPadding()
	{
		double num = Math.Max(startPadding, startMargin);
		double num2 = Math.Max(endPadding, endMargin);
		return num + num2;
	}
}
