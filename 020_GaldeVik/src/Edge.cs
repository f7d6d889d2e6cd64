/*
 * Builds one edge from a Document2 segment and a run of values from a sprᤸ: it sums those values,
 * derives a slope, and places an anchor on the segment line at the middle of the run. The
 * segment's larger extent decides which axis the anchor is stepped along and which is
 * interpolated; that choice is kept in horizontal. Callers later set the end point, number, order
 * and side, and edges sort by slope.
 */
#region Using

using System;
using System.Collections;
using System.Drawing;

#endregion

internal class Edge : IComparable
{
	internal enum EdgeSide
	{
		Left,
		Right
	}

	private Document2 segment;

	private int columnSum;

	private int rowSum;

	private float presetX = -1f;

	private float presetY = -1f;

	private float endY = -1f;

	private float endX = -1f;

	private bool ready;

	private int span;

	private Point anchor;

	private float slope;

	private ArrayList crossings = new ArrayList();

	private int number = -1;

	private bool horizontal;

	private int order;

	private EdgeSide side;

	internal int GetNumber()
	{
		return this.number;
	}

	internal void SetNumber(int A_0)
	{
		this.number = A_0;
	}

	/// <summary>
	/// A non-negative preset wins; otherwise the value from SetEndPoint is used, rounded by adding
	/// 0.5 before truncating.
	/// </summary>
	internal int RoundedX
	{
		get
		{
			if (this.presetX >= 0f)
			{
				return (int)(this.presetX + 0.5f);
			}
			else
			{
				return (int)(this.endX + 0.5f);
			}

		}
	}

	internal int RoundedY
	{
		get
		{
			if (this.presetY >= 0f)
			{
				return (int)(this.presetY + 0.5f);
			}
			else
			{
				return (int)(this.endY + 0.5f);
			}

		}
	}

	internal bool GetReady()
	{
		return this.ready;
	}

	internal void SetReady(bool A_0)
	{
		this.ready = A_0;
	}

	internal int GetColumnSum()
	{
		return this.columnSum;
	}

	internal int GetRowSum()
	{
		return this.rowSum;
	}

	internal void SetRowSum(int A_0)
	{
		this.rowSum = A_0;
	}

	internal int GetSpan()
	{
		return this.span;
	}

	internal void SetSpan(int A_0)
	{
		this.span = A_0;
	}

	internal int GetOrder()
	{
		return this.order;
	}

	internal void SetOrder(int A_0)
	{
		this.order = A_0;
	}

	internal Point GetAnchor()
	{
		return this.anchor;
	}

	internal void SetAnchor(Point A_0)
	{
		this.anchor = A_0;
	}

	internal float GetSlope()
	{
		return this.slope;
	}

	internal void SetSlope(float A_0)
	{
		this.slope = A_0;
	}

	internal Document2 GetSegment()
	{
		return this.segment;
	}

	/// <summary>
	/// columnSum is the sum of A_0.ᜀ over indices below A_1; rowSum adds indices A_1 through A_2
	/// inclusive, so span is the total of that inclusive run.
	/// </summary>
	internal Edge(sprᤸ A_0, int A_1, int A_2, Document2 A_3)
	{
		this.segment = A_3;
		this.columnSum = 0;
		int i = 0;
		while (i < A_1)
		{
			this.columnSum += A_0.ᜀ(i);
			i++;
		}
		this.rowSum = this.columnSum;
		int j = A_1;
		while (j <= A_2)
		{
			this.rowSum += A_0.ᜀ(j);
			j++;
		}
		this.span = this.rowSum - this.columnSum;
		// Integer division drops the fraction before the result becomes a float, and A_2 equal to
		// A_1 throws DivideByZeroException.
		this.slope = this.span / (A_2 - A_1);
		Point point = A_3.Margin();
		int num = Math.Abs((point.X - A_3.Position().X)) + 1;
		Point margin = A_3.Margin();
		int num1 = Math.Abs((margin.Y - A_3.Position().Y)) + 1;
		// Example: columnSum 10 and rowSum 30 give start 20; with Margin (0,0) and Position
		// (10,40) the Y extent is larger, so the anchor becomes (5,20).
		float start = (this.GetRowSum() + this.GetColumnSum()) / 2f;
		if (num <= num1)
		{
			this.horizontal = false;
			Point margin1 = A_3.Margin();
			int y = (int)(margin1.Y + start);
			int x = this.InterpolateX(A_3.Margin().X, A_3.Margin().Y, A_3.Position().X, A_3.Position().Y, start, true);
			this.anchor = new Point(x, y);
			this.ready = true;
			return;
		}
		else
		{
			this.horizontal = true;
			Point point1 = A_3.Margin();
			int x1 = (int)(point1.X + start);
			Point margin2 = A_3.Margin();
			int x2 = margin2.X;
			Point point2 = A_3.Margin();
			int y1 = point2.Y;
			Point position = A_3.Position();
			int x3 = position.X;
			Point point3 = A_3.Position();
			int y2 = this.InterpolateY(x2, y1, x3, point3.Y, start, true);
			this.anchor = new Point(x1, y2);
			this.ready = true;
			return;
		}
	}

	/// <summary>
	/// Returns the x on the line from (A_0,A_1) to (A_2,A_3) at y = A_1 + A_4: an A_4 of 0 gives
	/// A_0, and an A_4 of A_3 - A_1 gives A_2. A_5 adds 0.5 so the cast rounds non-negative
	/// results.
	/// </summary>
	private int InterpolateX(int A_0, int A_1, int A_2, int A_3, float A_4, bool A_5)
	{
		int result;
		if (A_5)
		{
			result = (int)(0.5 + ((double)A_2 - (double)(A_3 - A_1 - A_4) * (double)(A_2 - A_0) / (double)(A_3 - A_1)));
		}
		else
		{
			result = (int)((double)A_2 - (double)(A_3 - A_1 - A_4) * (double)(A_2 - A_0) / (double)(A_3 - A_1));
		}
		return result;
	}

	/// <summary>
	/// The mirror of InterpolateX: returns the y at x = A_0 + A_4 on the line.
	/// </summary>
	private int InterpolateY(int A_0, int A_1, int A_2, int A_3, float A_4, bool A_5)
	{
		int num;
		if (A_5)
		{
			num = (int)(0.5 + (double)(A_0 + A_4 - A_0) * (double)(A_3 - A_1) / (double)(A_2 - A_0) + (double)A_1);
		}
		else
		{
			num = (int)((double)(A_0 + A_4 - A_0) * (double)(A_3 - A_1) / (double)(A_2 - A_0) + (double)A_1);
		}
		return num;
	}

	/// <summary>
	/// Takes Y first, then X.
	/// </summary>
	internal void SetEndPoint(float A_0, float A_1)
	{
		this.endY = A_0;
		this.endX = A_1;
	}

	/// <summary>
	/// Returns a PointF whose X is the middle y of the run found in both directions and whose Y is
	/// the run length, counting both ends.
	/// </summary>
	private PointF MeasureExtent(sprᤠ A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		Point point = this.FindBoundary(A_0, A_1, A_2, A_3, A_4, A_5, -1);
		Point other = this.FindBoundary(A_0, A_1, A_2, A_3, A_4, A_5, 1);
		float single = (point.Y + other.Y) / 2f;
		int num = Math.Abs((point.Y - other.Y)) + 1;
		return new PointF(single, num);
	}

	/// <summary>
	/// Steps y by A_6 until the threshold test flips or the point leaves the bitmap's interior,
	/// then backs y off one step so the result keeps the starting state.
	/// </summary>
	private Point FindBoundary(sprᤠ A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6)
	{
		bool initial = this.IsBelowThreshold(A_0, A_1, A_2, A_3);
		bool current = initial;
		int x = A_1;
		int y = A_2;
		while (current == initial)
		{
			y += A_6;
			if (A_1 != A_4)
			{
				x = this.InterpolateX(A_1, A_2, A_4, A_5, A_6, true);
			}
			if (x <= 0 || y <= 0 || x >= A_0.ᜋ().Width || y >= A_0.ᜋ().Height)
			{
				current = !initial;
			}
			else
			{
				current = this.IsBelowThreshold(A_0, x, y, A_3);
			}
		}
		y -= A_6;
		return new Point(x, y);
	}

	/// <summary>
	/// 判断位图上一个点是否满足条件
	/// </summary>
	private bool IsBelowThreshold(sprᤠ A_0, int A_1, int A_2, int A_3)
	{
		return A_0.ᜀ(A_1, A_2) < A_3;
	}

	#region IComparable 成员
	/// <summary>
	/// The slope difference is truncated to int, so slopes less than 1 apart (2.7 and 2.1) compare
	/// equal; a non-Edge argument always gives -1.
	/// </summary>
	public int CompareTo(object obj)
	{
		if (obj is Edge)
		{
			Edge item = (Edge)obj;
			return (int)(this.GetSlope() - item.GetSlope());
		}
		return -1;
	}

	#endregion

	internal float GetY()
	{
		return this.RoundedY;
	}

	internal float GetX()
	{
		return this.RoundedX;
	}

	internal ArrayList GetCrossings()
	{
		return this.crossings;
	}

	internal bool GetHorizontal()
	{
		return this.horizontal;
	}

	internal EdgeSide GetSide()
	{
		return this.side;
	}

	internal void SetSide(EdgeSide A_0)
	{
		this.side = A_0;
	}
}
