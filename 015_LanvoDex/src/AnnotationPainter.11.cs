/*
 * Converts arc attributes and SvgElementNode style tables into drawable output for
 * AnnotationPainter. BuildArcPath finds an ellipse center and radii from a start point and the end
 * attributes. It then splits the ellipse into four quadrant Bézier curves, trims the quadrants
 * that hold the endpoints, and returns the curves it keeps. CollectPathSegments packs four style
 * values into one path and hands it to the target DrawingElement. AppendLayoutEntry emits one
 * child node per character, advancing x by each measured width. Span with the page height is
 * applied to y values throughout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationPainter
  {
    internal ArrayList BuildArcPath(SvgElementNode A_0, ref AnnotationPainter.ArcParameters A_1, AnnotationPainter.ArcParameters A_2, SizeF A_3, bool A_4, float A_5, float A_6)
    {
      // Start y goes through Span with the page height before any use, so every distance and
      // quadrant test below uses the converted value.
      A_6 = this.Span(A_6, A_3.Height);
      ArrayList arrayList = new ArrayList();
      // Attributes 4 and 3 act as flags: nonzero values mirror the center below, and a nonzero
      // attribute 4 also rotates a three-piece result at the end.
      float num1 = (float) A_1.Attributes[(object) 4];
      float num2 = (float) A_1.Attributes[(object) 3];
      // Half the offset from start to end. num5 is the half-chord length, and it serves as both
      // radii when the declared radii are no larger, giving a circle centered on the chord
      // midpoint.
      float num3 = (float) ((double) (float) A_1.Attributes[(object) 5] - (double) A_5) / 2f;
      float num4 = (float) ((double) (float) A_1.Attributes[(object) 6] - (double) A_6) / 2f;
      float num5 = (float) System.Math.Sqrt((double) num3 * (double) num3 + (double) num4 * (double) num4);
      float num6 = num5;
      float num7 = A_5 + num3;
      float num8 = A_6 + num4;
      float x1 = num7;
      float y1 = num8;
      float num9 = num7;
      float num10 = num8;
      // When the half chord is shorter than radius attribute 0 or 1, the center moves off the
      // midpoint and the declared radii are used instead.
      if ((double) num5 < (double) (float) A_1.Attributes[(object) 0] || (double) num6 < (double) (float) A_1.Attributes[(object) 1])
      {
        float num11 = (float) A_1.Attributes[(object) 0];
        float num12 = (float) A_1.Attributes[(object) 1];
        float num13 = (float) ((double) A_5 + ((double) (float) A_1.Attributes[(object) 5] - (double) A_5) / 2.0);
        float num14 = (float) ((double) A_6 + ((double) (float) A_1.Attributes[(object) 6] - (double) A_6) / 2.0);
        float num15 = (float) System.Math.Sqrt(System.Math.Pow((double) num13 - (double) (float) A_1.Attributes[(object) 5], 2.0) + System.Math.Pow((double) num14 - (double) (float) A_1.Attributes[(object) 6], 2.0));
        // num16 is the distance from the midpoint to the center along the perpendicular, by
        // Pythagoras with radius attribute 0 as hypotenuse and the half chord as a leg; radius 5
        // and half chord 3 give 4.
        float num16 = (float) System.Math.Sqrt(System.Math.Pow((double) num11, 2.0) - System.Math.Pow((double) num15, 2.0));
        float num17 = (float) A_1.Attributes[(object) 5];
        float num18 = (float) A_1.Attributes[(object) 6];
        float num19 = num13;
        float num20 = num14;
        float num21 = num16;
        // num22 is dx/dy of the chord, so the perpendicular bisector is y = num23 - num22*x, which
        // passes through the midpoint.
        float num22 = (num17 - num19) / (num18 - num20);
        float num23 = num22 * num19 + num20;
        // These are the coefficients of the quadratic in x from substituting the bisector into a
        // circle of radius num16 around the midpoint; its two roots are the candidate centers on
        // either side of the chord.
        float num24 = num22 * num22 + 1f;
        float num25 = (float) (2.0 * (double) num14 * (double) num22 - 2.0 * (double) num19 - 2.0 * (double) num22 * (double) num23);
        float num26 = (float) ((double) num19 * (double) num19 - 2.0 * (double) num14 * (double) num23 + (double) num14 * (double) num14 + (double) num23 * (double) num23 - (double) num21 * (double) num21);
        float y3;
        // The + root is taken when the end y is at or above the midpoint y, the - root otherwise.
        if ((double) num18 >= (double) num20)
          y3 = ((float) ((double) num25 * -1.0 + (double) System.Math.Sqrt((double) num25 * (double) num25 - 4.0 * (double) num24 * (double) num26))) / (2f * num24);
        else
          y3 = ((float) ((double) num25 * -1.0 - (double) System.Math.Sqrt((double) num25 * (double) num25 - 4.0 * (double) num24 * (double) num26))) / (2f * num24);
        float num27 = num23 - num22 * y3;
        num7 = y3;
        num8 = num27;
        // A nonzero attribute 4 reflects the center through the chord midpoint, choosing the other
        // side of the chord.
        if ((double) num1 != 0.0)
        {
          num7 += (num9 - num7) * 2f;
          num8 += (num10 - num8) * 2f;
        }
        num5 = num11;
        num6 = num12;
      }
      // A nonzero attribute 3 reflects through the midpoint again. When both flags are set inside
      // the branch, the two reflections cancel; outside the branch the center is the midpoint
      // itself, so this changes nothing.
      if ((double) num2 != 0.0)
      {
        num7 -= (num7 - x1) * 2f;
        num8 -= (num8 - y1) * 2f;
      }
      // This sample count is used both for SampleBezierCurve and to turn a sample index into the
      // split parameter t = index / 10000.
      int num28 = 10000;
      // Curves over the ellipse's bounding box; the result is indexed 0 to 3 as float[], one per
      // quadrant rectangle below.
      ArrayList arrayList1 = ArcGeometry.hpd(num7 - num5, num8 - num6, num5 * 2f, num6 * 2f);
      // Quadrants around the center in order low-x/low-y, high-x/low-y, high-x/high-y,
      // low-x/high-y, so indices one apart (mod 4) are adjacent.
      TextMetrics.Rectangle2[] ezArray = new TextMetrics.Rectangle2[4]
      {
        new TextMetrics.Rectangle2(num7 - num5, num8 - num6, num5, num6),
        new TextMetrics.Rectangle2(num7, num8 - num6, num5, num6),
        new TextMetrics.Rectangle2(num7, num8, num5, num6),
        new TextMetrics.Rectangle2(num7 - num5, num8, num5, num6)
      };
      float x2 = (float) A_1.Attributes[(object) 5];
      float y2 = (float) A_1.Attributes[(object) 6];
      for (int index = 0; index < 4; ++index)
      {
        float[] numArray = (float[]) arrayList1[index];
        ezArray[index].Points = numArray;
        bool flag1 = this.IsPointInRectangle(A_5, A_6, ezArray[index]);
        bool flag2 = this.IsPointInRectangle(x2, y2, ezArray[index]);
        // IsHidden marks the quadrant containing the start point, IsFilled marks the one
        // containing the end point, and IsClosed marks a quadrant as kept.
        if (flag1 && flag2)
        {
          ezArray[index].IsFilled = true;
          ezArray[index].IsHidden = true;
          ezArray[index].IsClosed = true;
        }
        else if (flag1)
        {
          ezArray[index].IsHidden = true;
          ezArray[index].IsClosed = true;
        }
        else if (flag2)
        {
          ezArray[index].IsFilled = true;
          ezArray[index].IsClosed = true;
        }
      }
      // Keeps a quadrant lying between kept neighbours, unless the previous one is the end
      // quadrant or the next is the start quadrant. Updates happen in place, so index 3 sees index
      // 2's new state. Example: start in 0 and end in 2 keeps 1, while 3 is rejected because its
      // previous quadrant, 2, is IsFilled.
      for (int index = 0; index < 4; ++index)
      {
        int previous = index > 0 ? index - 1 : 3;
        int next = index < 3 ? index + 1 : 0;
        if (ezArray[previous].IsClosed && ezArray[next].IsClosed && !ezArray[previous].IsFilled && !ezArray[next].IsHidden)
          ezArray[index].IsClosed = true;
      }
      for (int index = 0; index < 4; ++index)
      {
        if (!ezArray[index].IsClosed)
          continue;
        PointF[] points = this.SampleBezierCurve(ezArray[index].Points, num28);
        bool flag = false;
        PointF pointF1;
        PointF pointF2;
        if (ezArray[index].IsHidden)
        {
          pointF1 = new PointF(A_5, A_6);
          pointF2 = new PointF(points[0].X, points[0].Y);
          int num30 = -1;
          for (int index2 = 1; index2 < points.Length; ++index2)
          {
            // A sample replaces the best only when both its x and its y offsets from the start are
            // strictly smaller.
            if ((double) System.Math.Abs(pointF2.X - pointF1.X) > (double) System.Math.Abs(points[index2].X - pointF1.X) && (double) System.Math.Abs(pointF2.Y - pointF1.Y) > (double) System.Math.Abs(points[index2].Y - pointF1.Y))
            {
              pointF2.X = points[index2].X;
              pointF2.Y = points[index2].Y;
              num30 = index2;
            }
          }
          // If no sample beats the first one, the quadrant is dropped entirely rather than left
          // untrimmed.
          if (num30 == -1)
            continue;
          // Splits at t = index / 10000. The start trim passes false and the end trim passes true.
          ezArray[index].Points = ArcGeometry.hpd(ezArray[index].Points, (float) num30 / (float) num28, flag);
          // Resampled so that the end-point search runs on the trimmed curve when one quadrant
          // holds both ends.
          points = this.SampleBezierCurve(ezArray[index].Points, num28);
        }
        flag = true;
        if (ezArray[index].IsFilled)
        {
          pointF1 = new PointF((float) A_1.Attributes[(object) 5], (float) A_1.Attributes[(object) 6]);
          pointF2 = new PointF(points[0].X, points[0].Y);
          int num31 = -1;
          for (int index2 = 1; index2 < points.Length; ++index2)
          {
            if ((double) System.Math.Abs(pointF2.X - pointF1.X) > (double) System.Math.Abs(points[index2].X - pointF1.X) && (double) System.Math.Abs(pointF2.Y - pointF1.Y) > (double) System.Math.Abs(points[index2].Y - pointF1.Y))
            {
              pointF2.X = points[index2].X;
              pointF2.Y = points[index2].Y;
              num31 = index2;
            }
          }
          if (num31 == -1)
            continue;
          ezArray[index].Points = ArcGeometry.hpd(ezArray[index].Points, (float) num31 / (float) num28, flag);
        }
        // The eight floats are four control points; the odd indices are y values and go through
        // Span with the same height as the start y.
        float[] hpd = ezArray[index].Points;
        hpd[1] = this.Span(hpd[1], A_3.Height);
        hpd[3] = this.Span(hpd[3], A_3.Height);
        hpd[5] = this.Span(hpd[5], A_3.Height);
        hpd[7] = this.Span(hpd[7], A_3.Height);
        // Always true here, since unkept quadrants were skipped above.
        if (ezArray[index].IsClosed)
          arrayList.Add((object) ezArray[index].Points);
      }
      // With attribute 4 set and three pieces, the list is rotated left, so [a, b, c] becomes [b,
      // c, a].
      if ((double) num1 != 0.0 && arrayList.Count == 3)
      {
        float[] numArray1 = (float[]) arrayList[0];
        arrayList[0] = arrayList[1];
        arrayList[1] = arrayList[2];
        arrayList[2] = (object) numArray1;
      }
      return arrayList;
    }

    /// <summary>
    /// Reflects A_0 through A_1: (1, 2) about (3, 3) gives (5, 4).
    /// </summary>
    private PointF ReflectPoint(PointF A_0, PointF A_1)
    {
      return new PointF()
      {
        X = A_1.X + (A_1.X - A_0.X),
        Y = A_1.Y + (A_1.Y - A_0.Y)
      };
    }

    /// <summary>
    /// Reads integer keys 0 to Count-1 in order. Each must hold a boxed float, because the cast
    /// unboxes, and any other key layout makes the cast fail.
    /// </summary>
    private PointSequence CreateFloatData(SvgElementNode A_0, Hashtable A_1, bool A_2)
    {
      float[] numArray = new float[A_1.Count];
      for (int index = 0; index < A_1.Count; ++index)
      {
        numArray[index] = (float) A_1[(object) index];
      }
      return new PointSequence(numArray);
    }

    internal void ReadDictionaryValue(SvgElementNode A_0)
    {
      string str;
      // Any exception from the style lookup is caught and ignored.
      try
      {
        str = "";
        if (A_0.Styles.ContainsKey((object) "BaseFont"))
          str = A_0.Styles[(object) "a"].ToString();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Builds one GraphicsPath2 from four style values and appends it to A_1. Exceptions are
    /// swallowed, and since A_1.hvf is the last step, nothing is appended when an earlier step
    /// throws.
    /// </summary>
    internal void CollectPathSegments(SvgElementNode A_0, DrawingElement A_1, SizeF A_2)
    {
      try
      {
        GraphicsPath2 graphicsPath2 = new GraphicsPath2();
        // Slots in order are D, US, InkList, RD, and a missing key leaves its slot at 0. US and
        // RD, slots 1 and 3, pass through Span with the height as y values.
        float[] a_0 = new float[4];
        IDictionaryEnumerator enumerator = A_0.Styles.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            string key = ((DictionaryEntry) enumerator.Current).Key.ToString();
            if (key == "D")
              a_0[0] = this.ConvertToPoints(A_0.Styles[(object) "D"].ToString(), "", A_0);
            else if (key == "US")
              a_0[1] = this.Span(this.ConvertToPoints(A_0.Styles[(object) "US"].ToString(), "", A_0), A_2.Height);
            else if (key == "InkList")
              a_0[2] = this.ConvertToPoints(A_0.Styles[(object) "InkList"].ToString(), "", A_0);
            else if (key == "RD")
              a_0[3] = this.Span(this.ConvertToPoints(A_0.Styles[(object) "RD"].ToString(), "", A_0), A_2.Height);
          }
        }
        finally
        {
          // The enumerator is disposed when it supports it, as a foreach would do.
          if (enumerator is IDisposable)
            (enumerator as IDisposable).Dispose();
        }
        // The four values are nested as sequence, then segment, then path.
        PointSequence pointSequence = new PointSequence(a_0);
        PathSegment3 pathSegment3 = new PathSegment3();
        pathSegment3.hvf((IDrawable) pointSequence);
        graphicsPath2.hvf((IDrawable) pathSegment3);
        // A Width style triggers the transform; a Height or W style attaches content built from
        // the size.
        if (A_0.Styles.ContainsKey((object) "Width"))
          this.ApplyTransformToElement(A_0, (IDrawable) graphicsPath2, A_2);
        if (A_0.Styles.ContainsKey((object) "Height") || A_0.Styles.ContainsKey((object) "W"))
          graphicsPath2.hvo(this.CreateContent(A_2, A_0));
        // Styles are applied before the path is handed to A_1.
        this.ApplyStyles(graphicsPath2, A_0, A_2, A_1);
        A_1.hvf((IDrawable) graphicsPath2);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Emits one child node named DF under A_0 for each character of A_2 and passes each to
    /// ApplyStyleAttributes; an empty string emits nothing.
    /// </summary>
    internal void AppendLayoutEntry(SvgElementNode A_0, DrawingElement A_1, string A_2, float A_3, float A_4, TextState A_5, SizeF A_6)
    {
      ActionRegistry actionRegistry = new DefaultComponent();
      ((DefaultComponent) actionRegistry).vpv();
      float num = 0.0f;
      foreach (char c in A_2)
      {
        SvgElementNode svgElementNode = new SvgElementNode("DF", new Hashtable(), A_0);
        // A character without a Lookup entry still gets a node, only without a DF style.
        if (actionRegistry.Lookup.ContainsKey((object) c.ToString()))
          svgElementNode.Styles.Add((object) "DF", (object) ((GlyphEntry) actionRegistry.Lookup[(object) c.ToString()]).xgt);
        string str = string.Concat((object) "", (object) 0.01f, (object) "") + "";
        // x is A_3 plus the widths of the preceding characters: with widths 5 and 6, the third
        // character sits at A_3 + 11, while y stays A_4.
        str = str + "" + (A_3 + num).ToString() + "" + A_4.ToString() + "";
        svgElementNode.Styles.Add((object) "", (object) str);
        this.ApplyStyleAttributes(svgElementNode, A_1, A_6, false);
        // The advance comes after the node is styled, so each character uses the x before its own
        // width is added.
        num += this.MeasureCharacterWidth(c, A_5);
      }
    }
  }
