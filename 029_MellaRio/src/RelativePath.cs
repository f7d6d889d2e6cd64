/*
 * Turns relative moves into Segments. Each move is scaled, converted with PointsToTwentieths and
 * added to a running position, and both the delta and the new absolute position are stored.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class RelativePath
{
	private int currentX;

	private int currentY;

	private readonly ArrayList segments;

	private readonly float scale;

	public Segment this[int A_0]
	{
		get
		{
			// An index outside the list gives null instead of throwing.
			if (A_0 >= 0 && A_0 < segments.Count)
			{
				return (Segment)segments[A_0];
			}
			return null;
		}
	}

	public int PointCount => segments.Count;

	public RelativePath(float A_0)
	{
		segments = new ArrayList();
		scale = A_0;
	}

	public void AddPoint(int A_0, int A_1, bool A_2, bool A_3)
	{
		int num = UnitConverter2.PointsToTwentieths(A_0 * scale);
		int num2 = UnitConverter2.PointsToTwentieths(A_1 * scale);
		// The position starts at (0, 0), so each absolute point is the sum of all converted deltas
		// so far.
		currentX += num;
		currentY += num2;
		Segment value = new Segment(num, num2, currentX, currentY, A_2, A_3);
		segments.Add(value);
	}
}
