/*
 * Models a line as y = slope·x + intercept, plus flags that mark it horizontal or vertical along
 * with the fixed coordinate for each case. Project and ProjectInverse use that fixed coordinate
 * instead of slope and intercept when a flag is set. PerpendicularThrough returns a flagged line
 * for NaN or zero slopes.
 */
using System.Drawing;

internal class Line {
	private float slope;
	private float intercept;
	/// <summary>
	/// When either flag is set, verticalX or horizontalY replaces slope and intercept; the
	/// constructor sets neither flag.
	/// </summary>
	private bool isHorizontal;
	private bool isVertical;
	private int verticalX;
	private int horizontalY;

	internal bool IsVertical {
		get { return this.isVertical; }
		set { this.isVertical = value; }
	}

	internal int VerticalX {
		get { return this.verticalX; }
		set { this.verticalX = value; }
	}

	internal int HorizontalY {
		get { return this.horizontalY; }
		set { this.horizontalY = value; }
	}

	internal bool IsHorizontal {
		get { return this.isHorizontal; }
		set { this.isHorizontal = value; }
	}

	internal Line(float slope, float intercept)
	{
		this.slope = slope;
		this.intercept = intercept;
	}

	internal float Slope {
		get { return this.slope; }
	}

	internal float Intercept {
		get { return this.intercept; }
	}

	/// <summary>
	/// Keeps the point's X and computes Y on the line; adding 0.5 before the int cast rounds
	/// non-negative values, e.g. slope 0.5, intercept 0, X 3 gives 1.5 + 0.5 = 2.
	/// </summary>
	internal Point Project(Point point) {
		if (this.IsVertical)
		{
			return new Point(this.VerticalX, point.Y);
		}
		if (this.IsHorizontal)
		{
			return new Point(point.X, this.HorizontalY);
		}
		return new Point(point.X, (int)(this.slope * point.X + this.intercept + 0.5f));
	}

	/// <summary>
	/// Keeps Y instead and solves x = (Y - intercept) / slope, rounded the same way.
	/// </summary>
	internal Point ProjectInverse(Point point) {
		if (this.IsVertical)
		{
			return new Point(this.VerticalX, point.Y);
		}
		if (this.IsHorizontal)
		{
			return new Point(point.X, this.HorizontalY);
		}
		int y = point.Y;
		int x = (int)((point.Y - this.intercept) / this.slope + 0.5);
		return new Point(x, y);
	}

	internal Line PerpendicularThrough(Point point) {
		// A NaN slope is handled as a vertical line, so the perpendicular is a horizontal line
		// through the point.
		if (float.IsNaN(this.slope))
		{
			Line horizontal = new Line(0f, point.Y);
			horizontal.IsHorizontal = true;
			horizontal.HorizontalY = point.Y;
			return horizontal;
		}
		if (this.slope != 0f)
		{
			// Example: slope 2 through (4,3) gives slope -0.5 and intercept 3 + 2 = 5.
			float perpendicularSlope = -1f / this.slope;
			float perpendicularIntercept = point.Y - perpendicularSlope * point.X;
			return new Line(perpendicularSlope, perpendicularIntercept);
		}
		if (this.IsVertical)
		{
			Line horizontal = new Line(0f, point.Y);
			horizontal.IsHorizontal = true;
			horizontal.HorizontalY = point.Y;
			return horizontal;
		}
		if (this.IsHorizontal)
		{
			Line vertical = new Line(0f, point.X);
			vertical.IsVertical = true;
			vertical.VerticalX = point.X;
			return vertical;
		}
		// An unflagged zero-slope line is horizontal, so its perpendicular is vertical.
		Line perpendicular = new Line(0f, point.X);
		perpendicular.IsVertical = true;
		perpendicular.VerticalX = point.X;
		return perpendicular;
	}
}
