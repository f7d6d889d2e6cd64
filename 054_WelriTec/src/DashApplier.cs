/*
 * Cuts each polyline of a path into dash pieces and appends every piece to the caller's list as
 * its own path. Run builds a fresh applier, takes the pen from the path and passes the applier to
 * the path's ᜃ. VisitContainer records the closed flag, and VisitPolyline measures the points,
 * walks the dash pattern along them and emits the pieces. points, cumulativeLengths and
 * totalLength hold the state of one polyline and are cleared by Reset after it.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

internal class DashApplier : spr䟒
{
	private System.Drawing.PointF[] points;

	private double[] cumulativeLengths;

	private double totalLength;

	private DashStyle dashStyle;

	private DashCap dashCap;

	private float[] dashPattern;

	private ArrayList output;

	private bool isClosed;

	private spr䎰 pen;

	internal static void Run(ArrayList target, spr䟞 path, DashStyle style, DashCap cap, float[] pattern)
	{
		DashApplier applier = new DashApplier();
		applier.Initialize(target, path, style, cap, pattern);
	}

	private void Initialize(ArrayList target, spr䟞 path, DashStyle style, DashCap cap, float[] pattern)
	{
		dashStyle = style;
		dashCap = cap;
		dashPattern = pattern;
		pen = ((path.ᜀ() != null) ? path.ᜀ() : new spr䎰(spr䎛.ប));
		output = target;
		((spr䟛)path).ᜃ(this);
	}

	public override void VisitContainer(spr䟟 container)
	{
		// PreparePoints reads this flag, and it stays set until another container overwrites it.
		isClosed = container.ᜀ();
		base.ᜂ(container);
	}

	public override void VisitPolyline(spr䟡 polyline)
	{
		PreparePoints(polyline.ᜁ().ToArray(typeof(PointF)) as PointF[]);
		double start = 0.0;
		double end = 0.0;
		int patternIndex = 0;
		// Even pattern indices are dashes and odd ones are gaps, each scaled by pen.ᜁ(), and the
		// last piece is clamped to totalLength. For example, pen.ᜁ() 2, pattern {3, 1} and
		// totalLength 10 give a dash 0–6, a gap 6–8 and a dash 8–10 cut short from 14.
		while (end < totalLength)
		{
			float dashLength = pen.ᜁ() * dashPattern[patternIndex];
			end = start + (double)dashLength;
			if (end > totalLength)
			{
				end = totalLength;
			}
			if (patternIndex % 2 == 0)
			{
				spr䟟 container = new spr䟟();
				spr䟞 dashPath;
				// A round-capped dot becomes a CreateDot shape of size pen.ᜁ() by pen.ᜁ(), centred
				// pen.ᜁ() past the dash start, instead of a sub-path.
				if (dashCap == DashCap.Round && dashStyle == DashStyle.Dot)
				{
					container = CreateDot(new SizeF(pen.ᜁ(), pen.ᜁ()), GetPointAt((double)pen.ᜁ() + start));
				}
				else
				{
					// Any cap other than Flat ends the loop here, so such a polyline yields no
					// further pieces.
					if (dashCap != DashCap.Flat)
					{
						break;
					}
					List<PointF> subPath = GetSubPath(start, end);
					spr䟡 piece = new spr䟡();
					piece.ᜁ().Add(subPath);
					container.ᜀ(piece);
				}
				dashPath = new spr䟞(pen);
				dashPath.ᜀ(container);
				// Each piece goes through BezierFlattener and then receives pen.ᜆ(). With Flat
				// caps it also goes through ClosePathFixer before it is added.
				dashPath = BezierFlattener.smethod_0(dashPath, false);
				dashPath.ᜀ(pen.ᜆ());
				if (dashCap == DashCap.Flat)
				{
					dashPath = ClosePathFixer.smethod_0(dashPath);
				}
				output.Add(dashPath);
			}
			start = end;
			if (patternIndex == dashPattern.Length - 1)
			{
				patternIndex = 0;
			}
			else
			{
				patternIndex++;
			}
		}
		// Reset must run before the next polyline, because PreparePoints adds onto totalLength
		// with += instead of assigning it.
		Reset();
		base.ᜂ(polyline);
	}

	private spr䟟 CreateDot(SizeF size, System.Drawing.PointF center)
	{
		spr䟄 arc = new spr䟄();
		arc.ᜂ(0.0);
		arc.ᜃ(360.0);
		arc.ᜀ(size);
		arc.ᜀ(new System.Drawing.PointF(center.X - size.Width / 2f, center.Y - size.Height / 2f));
		spr䟉[] curves = arc.ᜉ();
		spr䟟 container = new spr䟟();
		container.ᜀ(true);
		for (int i = 0; i < curves.Length; i++)
		{
			container.ᜀ(new spr䟊(curves[i]));
		}
		return container;
	}

	private void PreparePoints(System.Drawing.PointF[] source)
	{
		// A closed polyline gets its first point repeated at the end, so the closing segment is
		// measured like any other.
		points = ((!isClosed) ? new System.Drawing.PointF[source.Length] : new System.Drawing.PointF[source.Length + 1]);
		source.CopyTo(points, 0);
		if (isClosed && source.Length > 0)
		{
			points[points.Length - 1] = source[0];
		}
		cumulativeLengths = new double[points.Length];
		cumulativeLengths[0] = 0.0;
		// cumulativeLengths[i] is the running sum of spr㾆.ᜁ over consecutive pairs up to point i,
		// so pair values 10, 10, 10 give {0, 10, 20, 30}.
		for (int i = 1; i <= source.Length; i++)
		{
			if (!isClosed && i == source.Length)
			{
				break;
			}
			int next = ((i == source.Length) ? 0 : i);
			int previous = i - 1;
			totalLength += spr㾆.ᜁ(source[previous], source[next]);
			cumulativeLengths[i] = totalLength;
		}
	}

	/// <summary>
	/// Returns the point at startDistance, every vertex strictly between the two distances, then
	/// the point at endDistance. With {0, 10, 20, 30}, the range 5 to 25 gives a point inside
	/// segment one, then points[1], points[2], and a point inside segment three.
	/// </summary>
	private List<System.Drawing.PointF> GetSubPath(double startDistance, double endDistance)
	{
		List<System.Drawing.PointF> result = new List<System.Drawing.PointF>();
		double segmentEnd = 0.0;
		System.Drawing.PointF previous;
		System.Drawing.PointF current = (previous = points[0]);
		bool atEnd = false;
		for (int i = 0; i < 2; i++)
		{
			double distance = (atEnd ? endDistance : startDistance);
			int j;
			for (j = 0; j < points.Length && distance > cumulativeLengths[j]; j++)
			{
				if (atEnd && startDistance < cumulativeLengths[j])
				{
					result.Add(points[j]);
				}
			}
			if (j < points.Length)
			{
				if (distance == cumulativeLengths[j])
				{
					current = (previous = points[j]);
					segmentEnd = cumulativeLengths[j];
				}
				else
				{
					current = points[j];
					previous = points[j - 1];
					segmentEnd = cumulativeLengths[j];
				}
			}
			// When spr㾆.ᜀ holds for current and previous, current is used as it is. Otherwise the
			// point comes from line.method_7, given current and segmentEnd − distance, signed by
			// the X direction of the segment, or by its Y direction when X is unchanged.
			if (spr㾆.ᜀ(current, previous))
			{
				result.Add(current);
			}
			else
			{
				VectorLine line = new VectorLine(previous, current);
				System.Drawing.PointF[] found = new System.Drawing.PointF[1];
				int direction = Math.Sign(current.X - previous.X);
				direction = ((direction == 0) ? Math.Sign(current.Y - previous.Y) : direction);
				line.method_7(current, -direction * (float)(segmentEnd - distance), found);
				result.Add(found[0]);
			}
			atEnd = true;
		}
		return result;
	}

	private void Reset()
	{
		points = null;
		cumulativeLengths = null;
		totalLength = 0.0;
	}

	private System.Drawing.PointF GetPointAt(double distance)
	{
		double segmentEnd = 0.0;
		System.Drawing.PointF current;
		System.Drawing.PointF previous = (current = points[0]);
		int i;
		for (i = 0; i < points.Length && distance > cumulativeLengths[i]; i++)
		{
		}
		if (i < points.Length)
		{
			if (distance == cumulativeLengths[i])
			{
				previous = (current = points[i]);
				segmentEnd = cumulativeLengths[i];
			}
			else
			{
				current = points[i];
				previous = points[i - 1];
				segmentEnd = cumulativeLengths[i];
			}
		}
		if (spr㾆.ᜀ(current, previous))
		{
			return current;
		}
		VectorLine line = new VectorLine(previous, current);
		System.Drawing.PointF[] found = new System.Drawing.PointF[1];
		int direction = Math.Sign(current.X - previous.X);
		direction = ((direction == 0) ? Math.Sign(current.Y - previous.Y) : direction);
		line.method_7(current, (float)(0.0 - segmentEnd + distance) * (float)(0 - direction), found);
		return found[0];
	}
}
