/*
 * Represents a two-dimensional cubic Bézier segment by four points and evaluates it in Bernstein
 * form. GetPoint and Tangent give the position and the derivative at a parameter t. The Min/Max
 * methods and GetBounds find a tight box by adding interior extrema from GetRange to the
 * endpoints. The Split overloads and Subcurve build pieces whose control points come from
 * midpoints or from GetPoint and Tangent. Length depends on these: ApproximateLength fixes one
 * threshold from the control polygon, then ComputeLength keeps halving the curve with the
 * parameterless Split until each piece's polygon nearly equals its chord.
 */
using System.Drawing;
using System;

internal class CubicBezier2 : BezierGeometry
{
    /// <summary>
    /// Start and End lie on the curve at t = 0 and t = 1, while the two controls only shape it.
    /// Because these are fields rather than properties, Split can assign their X and Y in place.
    /// </summary>
    public PointF Start;

    public PointF Control1;

    public PointF Control2;

    public PointF End;

    /// <summary>
    /// Counts every ComputeLength call, recursive ones included, across all instances.
    /// </summary>
    private static int lengthComputations;

    public CubicBezier2(PointF start, PointF control1, PointF control2, PointF end)
    {
        Start = start;
        Control1 = control1;
        Control2 = control2;
        End = end;
    }

    public virtual object Clone()
    {
        // The result holds its own copies of the four points, so later Split writes into either
        // curve leave the other unchanged.
        return new CubicBezier2(new PointF(Start.X, Start.Y), new PointF(Control1.X, Control1.Y), new PointF(Control2.X, Control2.Y), new PointF(End.X, End.Y));
    }

    public virtual IRunMeasurer Reverse()
    {
        // The reversed point order traces the same shape backward: the result's GetPoint(t) equals
        // this curve's GetPoint(1 - t).
        return new CubicBezier2(new PointF(End.X, End.Y), new PointF(Control2.X, Control2.Y), new PointF(Control1.X, Control1.Y), new PointF(Start.X, Start.Y));
    }

    /// <summary>
    /// Writes the minimum and maximum of a one-coordinate cubic over t in [0, 1] into range[0] and
    /// range[1]. It starts from the endpoints, which the curve passes through, and widens the range
    /// with the value at any interior zero of the derivative. The caller must supply an array of
    /// length at least 2.
    /// </summary>
    private static void GetRange(float p0, float p1, float p2, float p3, float[] range)
    {
        if (p3 > p0)
        {
            range[0] = p0;
            range[1] = p3;
        }
        else
        {
            range[0] = p3;
            range[1] = p0;
        }
        // a t² + b t + c is the derivative divided by 3, so its roots are the interior extrema.
        // Example: p = 0, 1, 1, 0 gives a = 0, b = -2, c = 1, a single root t = 0.5 and v = 0.75,
        // so the range is [0, 0.75] rather than the control maximum of 1.
        float a = p3 - 3f * p2 + 3f * p1 - p0;
        float b = 2f * (p2 - 2f * p1 + p0);
        float c = p1 - p0;
        float[] roots = new float[2];
        int count = 0;
        // With a = 0 the derivative is linear; if b is also 0 the derivative is the constant c,
        // the coordinate is monotone, and the endpoints alone give the range.
        if (a == 0f)
        {
            if (b != 0f)
            {
                roots[count++] = -c / b;
            }
        }
        else
        {
            float disc = b * b - 4f * a * c;
            // A negative discriminant means the derivative never changes sign. A zero discriminant
            // stores the same root twice, which is harmless.
            if (disc >= 0f)
            {
                float sq = (float)Math.Sqrt(disc);
                roots[count++] = (-b + sq) / (2f * a);
                roots[count++] = (-b - sq) / (2f * a);
            }
        }
        for (int i = 0; i < count; i++)
        {
            float t = roots[i];
            // Roots at 0 or 1 are already covered by the endpoints, and roots outside that
            // interval are not on the segment.
            if (t > 0f && t < 1f)
            {
                float u = 1f - t;
                float v = u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
                range[0] = Math.Min(range[0], v);
                range[1] = Math.Max(range[1], v);
            }
        }
    }

    private static float Distance(PointF from, PointF to)
    {
        float dx = to.X - from.X;
        float dy = to.Y - from.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    public CubicBezier2()
    {
        Start = default(PointF);
        Control1 = default(PointF);
        Control2 = default(PointF);
        End = default(PointF);
    }

    public CubicBezier2(float startX, float startY, float control1X, float control1Y, float control2X, float control2Y, float endX, float endY)
    {
        Start = new PointF(startX, startY);
        Control1 = new PointF(control1X, control1Y);
        Control2 = new PointF(control2X, control2Y);
        End = new PointF(endX, endY);
    }

    public virtual float MinX()
    {
        float[] range;
        GetRange(Start.X, Control1.X, Control2.X, End.X, range = new float[2]);
        return range[0];
    }

    public virtual float MaxX()
    {
        float[] range;
        GetRange(Start.X, Control1.X, Control2.X, End.X, range = new float[2]);
        return range[1];
    }

    public virtual float MinY()
    {
        float[] range;
        GetRange(Start.Y, Control1.Y, Control2.Y, End.Y, range = new float[2]);
        return range[0];
    }

    public virtual float MaxY()
    {
        float[] range;
        GetRange(Start.Y, Control1.Y, Control2.Y, End.Y, range = new float[2]);
        return range[1];
    }

    /// <summary>
    /// Can be smaller than the box around the control points; its width or height is 0 when the
    /// curve is flat along that axis.
    /// </summary>
    public virtual RectangleF GetBounds()
    {
        float[] rangeX;
        GetRange(Start.X, Control1.X, Control2.X, End.X, rangeX = new float[2]);
        float[] rangeY;
        GetRange(Start.Y, Control1.Y, Control2.Y, End.Y, rangeY = new float[2]);
        return new RectangleF(rangeX[0], rangeY[0], rangeX[1] - rangeX[0], rangeY[1] - rangeY[0]);
    }

    /// <summary>
    /// Returns the raw derivative dB/dt, not a unit vector. For example, Tangent(0) = 3(Control1 -
    /// Start), which is zero when Control1 coincides with Start.
    /// </summary>
    public virtual PointF Tangent(float t)
    {
        float x = 3f * ((Control1.X - Start.X) * (1f - t) * (1f - t) + 2f * (Control2.X - Control1.X) * (1f - t) * t + (End.X - Control2.X) * t * t);
        float y = 3f * ((Control1.Y - Start.Y) * (1f - t) * (1f - t) + 2f * (Control2.Y - Control1.Y) * (1f - t) * t + (End.Y - Control2.Y) * t * t);
        return new PointF(x, y);
    }

    public virtual PointF GetPoint(float t)
    {
        float x = (1f - t) * (1f - t) * (1f - t) * Start.X + 3f * (t * (1f - t) * (1f - t) * Control1.X + t * t * (1f - t) * Control2.X) + t * t * t * End.X;
        float y = (1f - t) * (1f - t) * (1f - t) * Start.Y + 3f * (t * (1f - t) * (1f - t) * Control1.Y + t * t * (1f - t) * Control2.Y) + t * t * t * End.Y;
        return new PointF(x, y);
    }

    public virtual void Split(IRunMeasurer first, IRunMeasurer second)
    {
        // The as cast yields null for any other IRunMeasurer type, and the typed overload then
        // leaves that output untouched.
        CubicBezier2 firstCurve = first as CubicBezier2;
        CubicBezier2 secondCurve = second as CubicBezier2;
        Split(firstCurve, secondCurve);
    }

    public virtual void Split(float t, IRunMeasurer first, IRunMeasurer second)
    {
        CubicBezier2 firstCurve = first as CubicBezier2;
        CubicBezier2 secondCurve = second as CubicBezier2;
        Split(t, firstCurve, secondCurve);
    }

    /// <summary>
    /// Halves the curve at t = 0.5 by de Casteljau subdivision, writing into whichever output
    /// curves are non-null.
    /// </summary>
    public virtual void Split(CubicBezier2 first, CubicBezier2 second)
    {
        if (first == null && second == null)
        {
            return;
        }
        // midX is B(0.5) = (S + 3C1 + 3C2 + E) / 8. tangentX is B'(0.5) / 6, which is the offset
        // from the midpoint to the inner control of each half.
        float midX = (Start.X + 3f * (Control1.X + Control2.X) + End.X) * 0.125f;
        float midY = (Start.Y + 3f * (Control1.Y + Control2.Y) + End.Y) * 0.125f;
        float tangentX = (Control1.X - Start.X + 2f * (Control2.X - Control1.X) + (End.X - Control2.X)) * 0.125f;
        float tangentY = (Control1.Y - Start.Y + 2f * (Control2.Y - Control1.Y) + (End.Y - Control2.Y)) * 0.125f;
        if (first != null)
        {
            first.Start.X = Start.X;
            first.Start.Y = Start.Y;
            first.Control1.X = (Control1.X + Start.X) * 0.5f;
            first.Control1.Y = (Control1.Y + Start.Y) * 0.5f;
            first.Control2.X = midX - tangentX;
            first.Control2.Y = midY - tangentY;
            first.End.X = midX;
            first.End.Y = midY;
        }
        if (second != null)
        {
            second.Start.X = midX;
            second.Start.Y = midY;
            second.Control1.X = midX + tangentX;
            second.Control1.Y = midY + tangentY;
            second.Control2.X = (End.X + Control2.X) * 0.5f;
            second.Control2.Y = (End.Y + Control2.Y) * 0.5f;
            second.End.X = End.X;
            second.End.Y = End.Y;
        }
    }

    /// <summary>
    /// Exact subdivision at any t; at t = 0.5 it gives the same halves as the parameterless
    /// overload.
    /// </summary>
    public virtual void Split(float t, CubicBezier2 first, CubicBezier2 second)
    {
        if (first == null && second == null)
        {
            return;
        }
        PointF point = GetPoint(t);
        PointF tangent = Tangent(t);
        if (first != null)
        {
            first.Start.X = Start.X;
            first.Start.Y = Start.Y;
            // The left piece covers a parameter span of t, so its first control interpolates along
            // the first leg by t and its second control steps back from the split point by t/3 of
            // the derivative. The right piece uses 1 - t the same way.
            first.Control1.X = Start.X + (Control1.X - Start.X) * t;
            first.Control1.Y = Start.Y + (Control1.Y - Start.Y) * t;
            first.Control2.X = point.X - tangent.X * t / 3f;
            first.Control2.Y = point.Y - tangent.Y * t / 3f;
            first.End.X = point.X;
            first.End.Y = point.Y;
        }
        if (second != null)
        {
            second.Start.X = point.X;
            second.Start.Y = point.Y;
            second.Control1.X = point.X + tangent.X * (1f - t) / 3f;
            second.Control1.Y = point.Y + tangent.Y * (1f - t) / 3f;
            second.Control2.X = End.X + (Control2.X - End.X) * (1f - t);
            second.Control2.Y = End.Y + (Control2.Y - End.Y) * (1f - t);
            second.End.X = End.X;
            second.End.Y = End.Y;
        }
    }

    /// <summary>
    /// Uses the chain rule: over [from, to] the derivative scales by span, so each inner control
    /// lies span/3 of the tangent from its endpoint. Example: Subcurve(0, 1) returns the original
    /// points, since Tangent(0)/3 = Control1 - Start. With from greater than to, the result runs
    /// backward.
    /// </summary>
    public virtual IRunMeasurer Subcurve(float from, float to)
    {
        float span = to - from;
        PointF point = GetPoint(from);
        PointF startTangent = Tangent(from);
        PointF pointF = new PointF(point.X + span * startTangent.X / 3f, point.Y + span * startTangent.Y / 3f);
        PointF point2 = GetPoint(to);
        PointF endTangent = Tangent(to);
        PointF endingControl = new PointF(point2.X - span * endTangent.X / 3f, point2.Y - span * endTangent.Y / 3f);
        return new CubicBezier2(point, pointF, endingControl, point2);
    }

    public virtual float Length()
    {
        // The tolerance is relative: 1e-6 of the control polygon length.
        return ApproximateLength(1e-06f);
    }

    public virtual float ApproximateLength(float tolerance)
    {
        float dx = Control1.X - Start.X;
        float dy = Control1.Y - Start.Y;
        float firstLeg = (float)Math.Sqrt(dx * dx + dy * dy);
        dx = End.X - Control2.X;
        dy = End.Y - Control2.Y;
        float lastLeg = (float)Math.Sqrt(dx * dx + dy * dy);
        dx = Control2.X - Control1.X;
        dy = Control2.Y - Control1.Y;
        float middleLeg = (float)Math.Sqrt(dx * dx + dy * dy);
        // The threshold is absolute. It is computed once from this curve's polygon and passed
        // unchanged to every recursion level.
        float threshold = tolerance * (firstLeg + lastLeg + middleLeg);
        return ComputeLength(firstLeg, lastLeg, threshold);
    }

    /// <summary>
    /// The arc length lies between the chord and the control-polygon length, so their average is
    /// used once the two are close. firstLeg and lastLeg come from the caller, and the middle leg
    /// is recomputed here.
    /// </summary>
    internal virtual float ComputeLength(float firstLeg, float lastLeg, float threshold)
    {
        lengthComputations++;
        float middleX = Control2.X - Control1.X;
        float middleY = Control2.Y - Control1.Y;
        float middleLeg = (float)Math.Sqrt(middleX * middleX + middleY * middleY);
        float chordX = End.X - Start.X;
        float chordY = End.Y - Start.Y;
        float chord = (float)Math.Sqrt(chordX * chordX + chordY * chordY);
        float polygon = firstLeg + lastLeg + middleLeg;
        // A piece whose whole polygon is below the threshold is too small to subdivide further.
        if (polygon < threshold)
        {
            return (polygon + chord) / 2f;
        }
        // Example: for the points (0,0), (1,0), (2,0), (3,0) the polygon is 3 and the chord is 3.
        // The difference of 0 is below the threshold of 3e-6, so the result is 3.
        if (polygon - chord < threshold)
        {
            return (polygon + chord) / 2f;
        }
        // Scratch halves start at the origin and are filled by the parameterless Split. Each half
        // then recurses with its own end legs until it passes one of the tests above.
        CubicBezier2 left = new CubicBezier2();
        CubicBezier2 right = new CubicBezier2();
        Split(left, right);
        float leftLength = left.ComputeLength(Distance(left.Start, left.Control1), Distance(left.Control2, left.End), threshold);
        float rightLength = right.ComputeLength(Distance(right.Start, right.Control1), Distance(right.Control2, right.End), threshold);
        return leftLength + rightLength;
    }
}
