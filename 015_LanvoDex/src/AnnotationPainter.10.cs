/*
 * Turns element nodes into drawable objects for an annotation painter. ApplyStyleAttributes
 * rewrites a style entry from converted coordinates, builds a path with ParsePath, may give it a
 * matrix from CreateContent, styles it and hands it to the drawing element. ParsePathSegments
 * expands one curve command into eight cubic coordinates. It also appends that command's
 * coordinates to the command's Children so the next smooth command can read them, which means
 * commands must be processed in path order. ApplyTransformToElement and IsPointInRectangle are
 * small geometric helpers.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationPainter
{
    // Methods

    internal void ApplyStyleAttributes(SvgElementNode A_0, DrawingElement A_1, SizeF A_2, bool A_3)
    {
        string str;
        float x;
        float y;
        GraphicsPath2 pr;

        // Any exception from conversion, parsing or styling is swallowed. A failing element then
        // never reaches A_1 through hvf, while style changes already written to A_0 remain.
        try
        {
            str = "";
            if (A_0.Styles.ContainsKey("BBox") || A_0.Styles.ContainsKey("BBox"))
            {
                // Both coordinates start at zero, so an absent entry contributes 0 to the built
                // string. The result is appended to an existing entry's text or added as a new
                // entry, which changes A_0.Styles in place.
                x = 0f;
                y = 0f;
                if (A_0.Styles.ContainsKey("BBox"))
                {
                    x = this.ConvertToPoints(A_0.Styles["BBox"].ToString(), "BBox", A_0);
                }
                if (A_0.Styles.ContainsKey("BBox"))
                {
                    y = this.ConvertToPoints(A_0.Styles["BBox"].ToString(), "BBox", A_0);
                }
                str = string.Concat(new object[] { "BBox", x, "BBox", y, "BBox" });
                if (A_0.Styles.ContainsKey("BBox"))
                {
                    A_0.Styles["BBox"] = A_0.Styles["BBox"] + str;
                }
                else
                {
                    A_0.Styles.Add("BBox", str);
                }
            }

            pr = this.ParsePath(A_0, A_2, A_3);
            if (A_0.Styles.ContainsKey("BBox") || A_0.Styles.ContainsKey("BBox"))
            {
                pr.hvo(this.CreateContent(A_2, A_0));
            }
            this.ApplyStyles(pr, A_0, A_2, A_1);
            A_1.hvf(pr);
        }
        catch (Exception)
        {
        }
    }

    private void ApplyTransformToElement(SvgElementNode A_0, IDrawable A_1, SizeF A_2)
    {
        // The style text goes through xdw, which also receives the size A_2, and then through
        // MatrixConverter.uax to produce the matrix.
        TransformMatrix matrix = MatrixConverter.uax(this.xdw(A_0.Styles["BBox"].ToString(), A_2));
        GraphicsPath2 pr = A_1 as GraphicsPath2;
        if (pr != null)
        {
            // When agyn holds for the path's Source and null, the matrix goes to that source
            // through agyp; otherwise it goes to the path itself through hvo. Either way the
            // method returns here, so a path is never also handled as a segment.
            if (TransformMatrix.agyn(pr.Source(), null))
            {
                pr.Source().agyp(matrix);
            }
            else
            {
                pr.hvo(matrix);
            }
            return;
        }

        // Objects that are neither GraphicsPath2 nor PathSegment3 are left unchanged.
        PathSegment3 segment = A_1 as PathSegment3;
        if (segment != null)
        {
            segment.Visit(matrix);
        }
    }

    private BezierSegment ParsePathSegments(SvgElementNode A_0, ref ArcParameters A_1, ArcParameters A_2, bool A_3, float A_4, float A_5)
    {
        // numArray4 holds start, first control, second control and end as x,y pairs, with the
        // start always at the current point (A_4, A_5). Values are appended to A_1.Children under
        // keys equal to the running count, so Children reads back as an ordered list. The previous
        // command A_2 is read that way at Count-4 to Count-1. A command matching no branch leaves
        // all eight values at zero and appends nothing.
        float[] numArray4 = new float[8];
        ArrayList list = new ArrayList(new int[] { 9, 10, 11, 12 });
        ArrayList list2 = new ArrayList(new int[] { 13, 14, 15, 16 });

        if (A_1.Command == PathCommand.CurveToAbsolute || A_1.Command == PathCommand.CurveToRelative)
        {
            numArray4[0] = A_4;
            numArray4[1] = A_5;
            if (A_1.Command != PathCommand.CurveToRelative)
            {
                numArray4[2] = (float) A_1.Attributes[0];
                numArray4[3] = (float) A_1.Attributes[1];
                numArray4[4] = (float) A_1.Attributes[2];
                numArray4[5] = (float) A_1.Attributes[3];
                numArray4[6] = (float) A_1.Attributes[4];
                numArray4[7] = (float) A_1.Attributes[5];
            }
            else
            {
                // Relative offsets are added to x but subtracted from y. For example, with current
                // point (50, 100) and offsets (10, 20) the control point is (60, 80).
                numArray4[2] = A_4 + ((float) A_1.Attributes[0]);
                numArray4[3] = A_5 - ((float) A_1.Attributes[1]);
                numArray4[4] = A_4 + ((float) A_1.Attributes[2]);
                numArray4[5] = A_5 - ((float) A_1.Attributes[3]);
                numArray4[6] = A_4 + ((float) A_1.Attributes[4]);
                numArray4[7] = A_5 - ((float) A_1.Attributes[5]);
            }
            for (int index = 0; index < numArray4.Length; index++)
            {
                float num = numArray4[index];
                A_1.Children.Add(A_1.Children.Count, num);
            }
        }
        else if (A_1.Command == PathCommand.SmoothCurveToAbsolute || A_1.Command == PathCommand.SmoothCurveToRelative)
        {
            // Only a previous command whose integer code is 9 to 12 supplies a control point. Its
            // last four Children values, its second control point and end, go to ReflectPoint,
            // whose result becomes this segment's first control point. Any other previous command
            // makes the first control point equal the current point.
            if (list.Contains((int) A_2.Command))
            {
                numArray4[0] = A_4;
                numArray4[1] = A_5;
                PointF ef = this.ReflectPoint(new PointF((float) A_2.Children[A_2.Children.Count - 4], (float) A_2.Children[A_2.Children.Count - 3]), new PointF((float) A_2.Children[A_2.Children.Count - 2], (float) A_2.Children[A_2.Children.Count - 1]));
                numArray4[2] = ef.X;
                numArray4[3] = ef.Y;
            }
            else
            {
                numArray4[0] = A_4;
                numArray4[1] = A_5;
                numArray4[2] = A_4;
                numArray4[3] = A_5;
            }
            if (A_1.Command != PathCommand.SmoothCurveToRelative)
            {
                numArray4[4] = (float) A_1.Attributes[0];
                numArray4[5] = (float) A_1.Attributes[1];
                numArray4[6] = (float) A_1.Attributes[2];
                numArray4[7] = (float) A_1.Attributes[3];
            }
            else
            {
                numArray4[4] = A_4 + ((float) A_1.Attributes[0]);
                numArray4[5] = A_5 - ((float) A_1.Attributes[1]);
                numArray4[6] = A_4 + ((float) A_1.Attributes[2]);
                numArray4[7] = A_5 - ((float) A_1.Attributes[3]);
            }
            for (int index = 0; index < numArray4.Length; index++)
            {
                float num = numArray4[index];
                A_1.Children.Add(A_1.Children.Count, num);
            }
        }
        else if (A_1.Command == PathCommand.QuadraticCurveToAbsolute || A_1.Command == PathCommand.QuadraticCurveToRelative)
        {
            // Quadratic commands fill a six-value array of start, control and end. ArcGeometry.hpd
            // turns it into the eight values read at the end, while Children receives the six
            // original values, so a following smooth quadratic finds this control point at Count-4
            // and Count-3.
            float[] numArray2 = new float[6];
            numArray2[0] = A_4;
            numArray2[1] = A_5;
            if (A_1.Command != PathCommand.QuadraticCurveToRelative)
            {
                numArray2[2] = (float) A_1.Attributes[0];
                numArray2[3] = (float) A_1.Attributes[1];
                numArray2[4] = (float) A_1.Attributes[2];
                numArray2[5] = (float) A_1.Attributes[3];
            }
            else
            {
                numArray2[2] = A_4 + ((float) A_1.Attributes[0]);
                numArray2[3] = A_5 - ((float) A_1.Attributes[1]);
                numArray2[4] = A_4 + ((float) A_1.Attributes[2]);
                numArray2[5] = A_5 - ((float) A_1.Attributes[3]);
            }
            numArray4 = ArcGeometry.hpd(numArray2);
            for (int index = 0; index < numArray2.Length; index++)
            {
                float num = numArray2[index];
                A_1.Children.Add(A_1.Children.Count, num);
            }
        }
        else if (A_1.Command == PathCommand.SmoothQuadraticCurveToAbsolute || A_1.Command == PathCommand.SmoothQuadraticCurveToRelative)
        {
            float[] numArray3 = new float[6];
            // With a previous command coded 13 to 16, its stored control point and the current
            // point go to ReflectPoint. Otherwise the control point collapses onto the current
            // point, so (50, 100) stays (50, 100).
            if (list2.Contains((int) A_2.Command))
            {
                numArray3[0] = A_4;
                numArray3[1] = A_5;
                PointF ef = this.ReflectPoint(new PointF((float) A_2.Children[A_2.Children.Count - 4], (float) A_2.Children[A_2.Children.Count - 3]), new PointF(A_4, A_5));
                numArray3[2] = ef.X;
                numArray3[3] = ef.Y;
            }
            else
            {
                numArray3[0] = A_4;
                numArray3[1] = A_5;
                numArray3[2] = A_4;
                numArray3[3] = A_5;
            }
            if (A_1.Command != PathCommand.SmoothQuadraticCurveToRelative)
            {
                numArray3[4] = (float) A_1.Attributes[0];
                numArray3[5] = (float) A_1.Attributes[1];
            }
            else
            {
                numArray3[4] = A_4 + ((float) A_1.Attributes[0]);
                numArray3[5] = A_5 - ((float) A_1.Attributes[1]);
            }
            numArray4 = ArcGeometry.hpd(numArray3);
            for (int index = 0; index < numArray3.Length; index++)
            {
                float num = numArray3[index];
                A_1.Children.Add(A_1.Children.Count, num);
            }
        }

        // The four pairs go to anse, ansg, ansd and ansh in array order before being wrapped in a
        // BezierSegment.
        BezierSegment2 ef2 = new BezierSegment2();
        ef2.anse(new PointF(numArray4[0], numArray4[1]));
        ef2.ansg(new PointF(numArray4[2], numArray4[3]));
        ef2.ansd(new PointF(numArray4[4], numArray4[5]));
        ef2.ansh(new PointF(numArray4[6], numArray4[7]));
        return new BezierSegment(ef2);
    }

    private static bool IsPointInRectangle(float A_0, float A_1, TextMetrics.Rectangle2 A_2)
    {
        // Right and Bottom are added to Left and Top as extents, and both edges are inclusive.
        // With Left 10 and Right 5, x from 10 to 15 passes and 15.1 fails.
        bool flag2 = (A_0 >= A_2.Left) && (A_0 <= (A_2.Left + A_2.Right));
        bool flag3 = (A_1 >= A_2.Top) && (A_1 <= (A_2.Top + A_2.Bottom));
        return flag2 && flag3;
    }
}
