/*
 * Rewrites a polygon in place by finding runs of consecutive vertices whose connection to a
 * reference line is crossed by the polygon's own edges, then replacing each run with at most one
 * new vertex. Render makes the polygon clockwise and splits it at its lowest and highest vertices
 * into an ascending and a descending chain. It then walks the edges forward from the lowest
 * vertex, testing each vertex only against the chain it lies on and grouping blocked vertices into
 * LineRun objects. Once the walk ends, the runs are applied in order, and each run's index is
 * first corrected for vertices that earlier runs removed.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LineLayout
{
	private Polygon polygon;

	private int bottomIndex;

	private int topIndex;

	private int count;

	/// <summary>
	/// True while the walk is on the chain from the lowest vertex up to the highest; EndRun clears
	/// it, which switches the tests to downSegments and rightmostLine.
	/// </summary>
	private bool ascending;

	/// <summary>
	/// Run being grown from consecutive blocked vertices, or null between runs.
	/// </summary>
	private LineRun currentRun;

	private ArrayList runs;

	/// <summary>
	/// Edges from the lowest to the highest vertex; entry k joins the k-th and (k+1)-th vertex
	/// after the lowest.
	/// </summary>
	private Segment2[] upSegments;

	private Segment2[] downSegments;

	private PointF bottomLeft;

	private PointF rightmost;

	/// <summary>
	/// Reference line through the vertex with minimum X, used for the ascending chain.
	/// </summary>
	private Line2 bottomLeftLine;

	private Line2 rightmostLine;

	internal static void Render(Polygon A_0)
	{
		// With fewer than four vertices the polygon is left unchanged.
		if (A_0 == null || A_0.Count < 4)
		{
			return;
		}
		LineLayout result = new LineLayout();
		result.polygon = A_0;
		result.Run();
	}

	private void Run()
	{
		this.Initialize();
		this.ScanEdges();
		this.AdjustRuns();
	}

	private void Initialize()
	{
		// Orientation is fixed before any index is read, because the min/max indices and both
		// segment arrays refer to the vertex order after this call.
		this.polygon.SetClockwise(true);
		this.bottomIndex = this.polygon.MinYIndex;
		this.topIndex = this.polygon.MaxYIndex;
		this.count = this.polygon.Count;
		this.upSegments = this.BuildSegments(this.bottomIndex, this.topIndex);
		this.downSegments = this.BuildSegments(this.topIndex, this.bottomIndex);
		this.ascending = true;
		this.currentRun = null;
		this.runs = new ArrayList();
		this.bottomLeft = this.polygon.GetVertex(this.polygon.MinXIndex).GetPoint();
		this.rightmost = this.polygon.GetVertex(this.polygon.MaxXIndex).GetPoint();
		this.bottomLeftLine = Line2.CreateUnitStep(this.bottomLeft, false);
		this.rightmostLine = Line2.CreateUnitStep(this.rightmost, false);
	}

	private void ScanEdges()
	{
		// The count-1 edges starting at the lowest vertex end at every other vertex exactly once;
		// the edge back into the lowest vertex is not walked.
		for (int i = 0; i < this.count - 1; i++)
		{
			int num = this.WrapIndex(this.bottomIndex + i);
			int num2 = this.WrapIndex(num + 1);
			PointF pointF = this.polygon.GetVertex(num).GetPoint();
			PointF pointF2 = this.polygon.GetVertex(num2).GetPoint();
			// The highest vertex is never tested; it closes any open run and flips the walk to the
			// descending chain.
			if (num2 == this.topIndex)
			{
				this.EndRun(pointF2);
				continue;
			}
			// The last flag marks the edge that ends just before the lowest vertex, so a run still
			// open there gets closed.
			this.ProcessEdge(pointF2, pointF, num, num2, i == this.count - 2);
		}
	}

	private int WrapIndex(int A_0)
	{
		return this.polygon.WrapIndex(A_0);
	}

	private void EndRun(PointF A_0)
	{
		if (this.currentRun != null)
		{
			this.currentRun.SetEnd(A_0);
			this.runs.Add(this.currentRun);
			this.currentRun = null;
		}
		this.ascending = false;
	}

	private void ProcessEdge(PointF A_0, PointF A_1, int A_2, int A_3, bool A_4)
	{
		// The position passed is the number of edges from the chain start to A_3. For example,
		// with the lowest vertex 0 and A_3 = 3, CountBetween gives 2, so the position is 3.
		if (!LineLayout.IsBlocked(A_0, this.ascending ? this.CountBetween(this.bottomIndex, A_3) + 1 : this.CountBetween(this.topIndex, A_3) + 1, this.ascending ? this.upSegments : this.downSegments, this.ascending ? this.bottomLeftLine : this.rightmostLine))
		{
			// An unblocked vertex closes the open run, using itself as the end point.
			if (this.currentRun != null)
			{
				this.FinishRun(A_0);
			}
			return;
		}
		if (this.currentRun != null)
		{
			this.ContinueRun(A_0, A_3, A_4);
			return;
		}
		this.StartRun(A_0, A_1, A_3, A_2, A_4);
	}

	private void StartRun(PointF A_0, PointF A_1, int A_2, int A_3, bool A_4)
	{
		this.currentRun = new LineRun();
		this.currentRun.SetIsActive(this.ascending);
		// OffsetX is the index of the vertex before the first blocked one, and ApplyRun starts
		// removing just after it.
		this.currentRun.SetOffsetX(A_3);
		this.currentRun.SetPrevious(A_1);
		this.currentRun.SetFirst(A_0);
		this.currentRun.SetLast(A_0);
		LineRun lineRun;
		(lineRun = this.currentRun).SetOffsetY(lineRun.OffsetY() + 1);
		// A run that starts on the last edge is closed at once at the next vertex, which is the
		// lowest vertex.
		if (A_4)
		{
			this.FinishRun(this.polygon.GetVertex(this.WrapIndex(A_2 + 1)).GetPoint());
		}
	}

	private void ContinueRun(PointF A_0, int A_1, bool A_2)
	{
		this.currentRun.SetLast(A_0);
		LineRun lineRun;
		(lineRun = this.currentRun).SetOffsetY(lineRun.OffsetY() + 1);
		if (A_2)
		{
			this.FinishRun(this.polygon.GetVertex(this.WrapIndex(A_1 + 1)).GetPoint());
		}
	}

	private void FinishRun(PointF A_0)
	{
		this.currentRun.SetEnd(A_0);
		this.runs.Add(this.currentRun);
		this.currentRun = null;
	}

	/// <summary>
	/// Returns the edges walked forward from A_0 to A_1. For example, in a six-vertex polygon from
	/// 0 to 3, CountBetween yields 2, so three segments are built: 0-1, 1-2 and 2-3.
	/// </summary>
	private Segment2[] BuildSegments(int A_0, int A_1)
	{
		int num = this.CountBetween(A_0, A_1);
		num++;
		Segment2[] array = new Segment2[num];
		for (int i = 0; i < num; i++)
		{
			int num2 = this.WrapIndex(A_0 + i);
			int num3 = this.WrapIndex(A_0 + i + 1);
			Segment2 segment = new Segment2(this.polygon.GetVertex(num2).GetPoint(), this.polygon.GetVertex(num3).GetPoint());
			array[i] = segment;
		}
		return array;
	}

	/// <summary>
	/// Counts the vertices strictly between A_0 and A_1 going forward with wrap-around; adjacent
	/// indices give 0.
	/// </summary>
	private int CountBetween(int A_0, int A_1)
	{
		int num = 0;
		int num2 = this.WrapIndex(A_0 + 1);
		while (num2 != A_1)
		{
			num++;
			num2 = this.WrapIndex(num2 + 1);
		}
		return num;
	}

	/// <summary>
	/// Intersects a line through A_0 with the reference line A_3, then checks whether the segment
	/// from A_0 to that point crosses a chain edge. If the lines do not intersect, the vertex is
	/// not blocked.
	/// </summary>
	private static bool IsBlocked(PointF A_0, int A_1, Segment2[] A_2, Line2 A_3)
	{
		Line2 a = Line2.CreateUnitStep(A_0, true);
		PointF[] array = new PointF[1]
		{
			PointF.Empty
		};
		PointF[] array2 = array;
		if (!Line2.TryGetIntersection(A_3, a, array2, true))
		{
			return false;
		}
		Segment2 a2 = new Segment2(A_0, array2[0]);
		return LineLayout.IntersectsOthers(a2, A_1, A_2);
	}

	private static bool IntersectsOthers(Segment2 A_0, int A_1, Segment2[] A_2)
	{
		PointF[] array = new PointF[1]
		{
			PointF.Empty
		};
		PointF[] array2 = array;
		int num = 0;
		while (num < A_2.Length)
		{
			// Segments A_1-1 and A_1 both end at the tested vertex, so they would always touch the
			// segment drawn from it.
			if (num != A_1 - 1 && num != A_1)
			{
				if (Segment2.Intersects(A_2[num], A_0, array2, true))
				{
					return true;
				}
			}
			num++;
		}
		return false;
	}

	private void AdjustRuns()
	{
		// Holds the runs already applied, so that each next run's index can be corrected against
		// them.
		ArrayList arrayList = new ArrayList();
		IEnumerator enumerator = this.runs.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LineRun lineRun = (LineRun)enumerator.Current;
				LineLayout.ShiftOffset(lineRun, arrayList);
				this.ApplyRun(lineRun);
				arrayList.Add(lineRun);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private static void ShiftOffset(LineRun A_0, ArrayList A_1)
	{
		IEnumerator enumerator = A_1.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LineRun lineRun = (LineRun)enumerator.Current;
				if (lineRun.OffsetX() < A_0.OffsetX())
				{
					// Each earlier run at a lower index removed a net OffsetY-1 vertices. For
					// example, a run at OffsetX 2 with OffsetY 3 removes three vertices and
					// inserts one, so a later run at OffsetX 7 moves to 5.
					A_0.SetOffsetX(A_0.OffsetX() - (lineRun.OffsetY() - 1));
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void ApplyRun(LineRun A_0)
	{
		int num = this.WrapIndex(A_0.OffsetX() + 1);
		// Removing at the same index repeatedly, wrapping to zero past the end, drops OffsetY
		// consecutive vertices after the run start.
		for (int num2 = 0; num2 < A_0.OffsetY(); num2++)
		{
			if (num >= this.polygon.Count())
			{
				num = 0;
			}
			this.polygon.RemoveAt(num);
		}
		PointF pointF3 = A_0.TopLeft();
		PointF pointF4 = A_0.BottomRight();
		// Corners with equal Y insert no vertex; incrementing OffsetY keeps ShiftOffset's
		// OffsetY-1 equal to the number of vertices actually removed.
		if (GeometryHelper2.AreEqual(pointF3.Y, pointF4.Y))
		{
			A_0.SetOffsetY(A_0.OffsetY() + 1);
			return;
		}
		// The choice depends on whether TopLeft lies left of BottomRight and on the chain the run
		// came from; the two cases mirror each other.
		bool flag = (A_0.TopLeft().X < A_0.BottomRight().X) ? A_0.IsActive() : (!A_0.IsActive());
		PointF pointF = flag ? A_0.TopLeft() : A_0.BottomRight();
		Line2 a3 = Line2.CreateUnitStep(pointF, true);
		PointF pointF5 = flag ? A_0.BottomLeft() : A_0.TopRight();
		PointF point = flag ? A_0.BottomRight() : A_0.TopLeft();
		Line2 a = new Line2(pointF5, point);
		PointF[] array = new PointF[1]
		{
			PointF.Empty
		};
		PointF[] array2 = array;
		Line2.GetIntersectionPoint(a3, a, array2);
		// The new vertex goes where the removed vertices began.
		this.polygon.Insert(num, new WrapVertex(array2[0]));
	}
}
