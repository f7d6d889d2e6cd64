/*
 * Pulls back both ends of each polyline and curve in a path by any inset that the line format's
 * start and end arrow settings give. Round makes a new instance per call, and Build visits the
 * value of source.ᜇ() with it. VisitPathStart opens currentPath, VisitPolyline and VisitCurve trim
 * each piece and append it, and VisitPathEnd adds the finished path to result.
 */
using System;
using System.Drawing;

internal class CornerRounder : spr䟒
{
	public static spr䟞 Round(spr䟞 source, spr䎩 lineFormat)
	{
		// A null format returns source itself, without any visit.
		if (lineFormat == null)
		{
			return source;
		}
		CornerRounder rounder = new CornerRounder();
		return rounder.Build(source, lineFormat);
	}

	private spr䟞 Build(spr䟞 source,  spr䎩 format)
	{
		this.lineFormat = format;
		spr䟞 copy = source.ᜇ();
		result = new spr䟞(source.ᜀ());
		copy.ᜃ(this);
		return result;
	}

	public override void VisitPathStart(spr䟟 linearRing)
	{
		currentPath = new spr䟟();
		base.VisitPathStart(linearRing);
	}

	public override void VisitPathEnd(spr䟟 linearRing)
	{
		result.ᜀ(currentPath);
		base.VisitPathEnd(linearRing);
	}

	public override void VisitPolyline(spr䟡 lineString)
	{
		// Polylines with fewer than two points are dropped, since trimming needs an end point and
		// a neighbour.
		if (lineString.ᜁ().Count < 2)
		{
			return;
		}
		lineString = TrimPolyline(lineString, true);
		lineString = TrimPolyline(lineString, false);
		currentPath.ᜀ(lineString);
	}

	public override void VisitCurve(spr䟊 lineSegment)
	{
		lineSegment = TrimCurve(lineSegment, true);
		lineSegment = TrimCurve(lineSegment, false);
		currentPath.ᜀ(lineSegment);
	}

	/// <summary>
	/// Triangle and Stealth give 1.5 × lineFormat.ᜃ() × WidthFactors[width], so width index 2 with
	/// ᜃ() = 2 gives 5.04. Open gives ᜃ() × ArrowSizes[length][width].Height, then × 1.5 for Large
	/// width with Small length or × 1.3 otherwise; both indices 1 with ᜃ() = 2 give 2 × 1 × 1.3 =
	/// 2.6 in the 1.3 case. Other types give 0, so nothing is trimmed.
	/// </summary>
	private float GetArrowInset(bool atStart)
	{
		float num;
		switch (GetArrowType(atStart))
		{
			case spr䎭.Triangle:
			case spr䎭.Stealth:
				num = (1.5f * lineFormat.ᜃ()) * WidthFactors[(int)GetArrowWidth(atStart)];
				break;
			case spr䎭.Open:
			{
				SizeF size = ArrowSizes[(int)GetArrowLength(atStart)][(int)GetArrowWidth(atStart)];
				num = lineFormat.ᜃ() * size.Height;
				if ((GetArrowWidth(atStart) == spr䎫.Large) & (GetArrowLength(atStart) == spr䎫.Small))
				{
					num *= 1.5f;
				}
				else
				{
					num *= 1.3f;
				}
				break;
			}
			default:
				num = 0f;
				break;
		}
		return num;
	}

	private spr䟊 TrimCurve(spr䟊 curve, bool atStart)
	{
		float num = GetArrowInset(atStart);
		if (num <= 0f)
		{
			return curve;
		}
		PointF point;
		PointF point2;
		// The start pairs the curve's first value with its second, and the end pairs the fourth
		// with the third.
		if (atStart)
		{
			point = curve.ᜀ().ᜀ();
			point2 = curve.ᜀ().ᜁ();
		}
		else
		{
			point = curve.ᜀ().ᜃ();
			point2 = curve.ᜀ().ᜂ();
		}
		return MoveCurveEnd(num, curve, point, point2, atStart);
	}
	private spr䟡 TrimPolyline(spr䟡 polyline, bool atStart)
	{
		float num = GetArrowInset(atStart);
		if (num <= 0f)
		{
			return polyline;
		}
		// An index of -1 leaves the polyline untouched.
		int num2 = StrokeOutlineBuilder.smethod_3(polyline, atStart);
		if (num2 == -1)
		{
			return polyline;
		}
		PointF pointF = (PointF)polyline.ᜁ()[num2];
		PointF pointF2 = (PointF)polyline.ᜁ()[num2 + (atStart ? 1 : -1)];
		if (atStart)
		{
			// Points beyond the chosen index toward this end are removed, so at the start num2
			// counts down to 0 and ShortenPolyline receives index 0.
			while (num2 > 0)
			{
				polyline.ᜁ().RemoveAt(0);
				num2--;
			}
		}
		else
		{
			for (int i = polyline.ᜁ().Count - 1; i > num2; i--)
			{
				polyline.ᜁ().RemoveAt(i);
			}
		}
		return ShortenPolyline(num, polyline, num2, pointF, pointF2, atStart);
	}
	private spr䟡 ShortenPolyline(float inset, spr䟡 polyline, int index, PointF endPoint, PointF nextPoint, bool atStart)
	{
		PointF newEnd = PointAlong(endPoint, nextPoint, inset);
		VectorLine lineSegment = new VectorLine(nextPoint, newEnd).method_4(newEnd, false);
		// Both flags start from endPoint, so the first pass always removes the old end point.
		// Further points are then removed while method_1 gives the same answer as for endPoint,
		// until one point is left, and at the end i steps back to the new last index.
		bool leftOf_ = lineSegment.method_1(endPoint);
		bool leftOf_2 = lineSegment.method_1(endPoint);
		for (int i = index; leftOf_ == leftOf_2; leftOf_2 = lineSegment.method_1((PointF)polyline.ᜁ()[i]))
		{
			if (polyline.ᜁ().Count == 1)
			{
				break;
			}
			polyline.ᜁ().RemoveAt(i);
			i += (atStart ? 0 : -1);
		}
		if (atStart)
		{
			polyline.ᜁ().Insert(0, newEnd);
		}
		else
		{
			polyline.ᜁ().Add(newEnd);
		}
		return polyline;
	}

	private spr䟊 MoveCurveEnd(float inset, spr䟊 curve, PointF endPoint, PointF controlPoint, bool atStart)
	{
		spr䟉 coordinate;
		coordinate = new spr䟉();
		// Only the first value (start) or the fourth (end) is moved by inset toward its neighbour,
		// and the inner two are copied as they are.
		coordinate.ᜀ(atStart ? PointAlong(endPoint, controlPoint, inset) : curve.ᜀ().ᜀ());
		coordinate.ᜁ(curve.ᜀ().ᜁ());
		coordinate.ᜂ(curve.ᜀ().ᜂ());
		coordinate.ᜃ(atStart ? curve.ᜀ().ᜃ() : PointAlong(endPoint, controlPoint, inset));
		curve.ᜀ(coordinate);
		return curve;
	}
	private spr䎭 GetArrowType(bool atStart)
	{
		if (!atStart)
		{
			return lineFormat.ᜁ().ᜂ();
		}
		return lineFormat.ᜀ().ᜂ();
	}
	private spr䎫 GetArrowWidth(bool atStart)
	{
		if (!atStart)
		{
			return lineFormat.ᜁ().ᜀ();
		}
		return lineFormat.ᜀ().ᜀ();
	}
	private spr䎫 GetArrowLength(bool atStart)
	{
		if (!atStart)
		{
			return lineFormat.ᜁ().ᜁ();
		}
		return lineFormat.ᜀ().ᜁ();
	}

        /// <summary>
        /// From (0,0) toward (3,4) with distance 2, the length is 5 and the ratio 0.4, giving
        /// (1.2,1.6). Coincident points return from.
        /// </summary>
        private static PointF PointAlong(PointF from, PointF to, float distance)
        {
            double num = (double)to.X - (double)from.X;
            double num2 = (double)to.Y - (double)from.Y;
            double num3 = Math.Sqrt(Square(num) + Square(num2));
            double num4 = 0.0;
            if (num3 != 0.0)
            {
                num4 = (double)distance / num3;
            }
            return new PointF((float)((double)from.X + num * num4), (float)((double)from.Y + num2 * num4));
        }

        private static double Square(double value)
        {
            return value * value;
        }

	private spr䟞 result;
	private spr䟟 currentPath;
	private spr䎩 lineFormat;

        private static readonly float[] WidthFactors = new float[]
	{
		0.65f,
		1f,
		1.68f
	};
	/// <summary>
	/// Indexed [length][width], and only Height is read.
	/// </summary>
	private static readonly SizeF[][] ArrowSizes = new SizeF[][]
	{
		new SizeF[]
		{
			new SizeF(0.7f, 0.75f),
			new SizeF(0.7f, 1.1f),
			new SizeF(0.7f, 1.63f)
		},
		new SizeF[]
		{
			new SizeF(1f, 0.67f),
			new SizeF(0.97f, 1f),
			new SizeF(1f, 1.5f)
		},
		new SizeF[]
		{
			new SizeF(1.4f, 0.65f),
			new SizeF(1.4f, 0.97f),
			new SizeF(1.4f, 1.4f)
		}
	};
}
