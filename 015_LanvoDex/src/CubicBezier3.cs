/*
 * Represents a cubic Bezier curve and converts it to quadratic segments. The three-point
 * constructor raises a quadratic curve to cubic form. Flatten splits the curve recursively at its
 * midpoint through Subdivide and Split, then turns each cubic piece into a BezierSegment2 that
 * keeps the piece's endpoints and uses the midpoint of its two controls. With the depth of 4 used
 * here, the recursion yields four pieces, so Flatten returns four segments.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Drawing.Drawing2D;

struct CubicBezier3 
{
      // fields
      private PointF control1;
      private PointF control2;
      private PointF end;
      private PointF start;
      public PointF End 
      {
            get { return this.end; }
            set { this.end = value; }
      }
      public PointF Start 
      {
            get { return this.start; }
            set { this.start = value; }
      }
      public PointF Control1 
      {
            get { return this.control1; }
            set { this.control1 = value; }
      }
      public PointF Control2 
      {
            get { return this.control2; }
            set { this.control2 = value; }
      }
      /// <summary>
      /// Degree elevation gives each cubic control as (endpoint + 2*quadratic control)/3. For
      /// example, endpoint 0 and control 3 give 2.
      /// </summary>
      private static float ToCubicControl(float endValue, float controlValue) 
      {
            return ((endValue + (2.0f * controlValue)) / 3f);
      }

      public BezierSegment2[] Flatten() 
      { return CubicBezier3.Flatten(this); }

      private static BezierSegment2[] Flatten(CubicBezier3 curve) 
      {
            ArrayList parts = new ArrayList();
            // Depth 4 splits once, then splits each half again at depth 2, which gives four cubic
            // pieces in order from start to end.
            CubicBezier3.Subdivide(curve, 4, parts);
            BezierSegment2[] segments = new BezierSegment2[parts.Count];
            for (int i = 0; i < parts.Count; i++) 
            {
                  segments[i] =
CubicBezier3.ToQuadratic((CubicBezier3)parts[i]);
            }
            return segments;
      }

      private static BezierSegment2 ToQuadratic(CubicBezier3 curve) 
      {
            BezierSegment2 segment = new BezierSegment2();
            segment.SetStart(curve.Start);
            // The quadratic control is the average of the piece's two cubic controls, so the
            // segment is an approximation of that piece.
            segment.SetControl(
CubicBezier3.Midpoint(curve.Control1, curve.Control2));
            segment.SetEnd(curve.End);
            return segment;
      }

      private static void Subdivide(CubicBezier3 curve, int depth, ArrayList result) 
      {
            CubicBezier3[] halves = CubicBezier3.Split(curve);
            // At depth 2 or less both halves are emitted. Otherwise the depth is halved and each
            // half is recursed, so depth 8 would give eight pieces.
            if (depth <= 2) 
            {
                  foreach (CubicBezier3 half in halves) 
                  {
                        result.Add(half);
                  }
                  return;
            }
            int nextDepth = depth / 2;
            foreach (CubicBezier3 half in halves) 
            {
                  CubicBezier3.Subdivide(half, nextDepth, result);
            }
      }

      /// <summary>
      /// De Casteljau split at t=0.5: the repeated midpoints produce the shared point on the curve
      /// and the new controls. For example, x values 0,0,1,1 give midpoints 0,0.5,1, then
      /// 0.25,0.75, then middle 0.5.
      /// </summary>
      private static CubicBezier3[] Split(CubicBezier3 curve) 
      {
            CubicBezier3[] halves = new CubicBezier3[2];
            PointF startControl1 =
CubicBezier3.Midpoint(curve.Start, curve.Control1);
            PointF control1Control2 =
CubicBezier3.Midpoint(curve.Control1, curve.Control2);
            PointF control2End =
CubicBezier3.Midpoint(curve.Control2, curve.End);
            PointF leftControl2 =
CubicBezier3.Midpoint(startControl1, control1Control2);
            PointF rightControl1 =
CubicBezier3.Midpoint(control1Control2, control2End);
            PointF middle =
CubicBezier3.Midpoint(leftControl2, rightControl1);
            halves[0] = new CubicBezier3();
            halves[0].Start = curve.Start;
            halves[0].Control1 = startControl1;
            halves[0].Control2 = leftControl2;
            halves[0].End = middle;
            halves[1] = new CubicBezier3();
            halves[1].Start = middle;
            halves[1].Control1 = rightControl1;
            halves[1].Control2 = control2End;
            halves[1].End = curve.End;
            return halves;
      }

      private static PointF Midpoint(PointF first, PointF second) 
      {
            return new PointF((first.X + second.X) / 2f, (first.Y + second.Y) /
2f);
      }

      // Constructors
      public CubicBezier3(PointF start, PointF control, PointF end) 
      {
            // For start (0,0), control (3,3) and end (6,0), the cubic controls become (2,2) and
            // (4,2), which trace the same curve as the quadratic.
            this.start = start;
            this.control1 = new PointF(CubicBezier3.ToCubicControl(start.X, control.X),
CubicBezier3.ToCubicControl(start.Y, control.Y));
            this.control2 = new PointF(CubicBezier3.ToCubicControl(end.X, control.X),
CubicBezier3.ToCubicControl(end.Y, control.Y));
            this.end = end;
      }
}
