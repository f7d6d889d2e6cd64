/*
 * Turns a field dictionary into a drawable path element and builds the cubic curve segments such
 * paths are made of. ApplyFieldLayout parses the path, may outline it with a text run, styles it
 * and adds it to the content stream. BuildPathSegments converts one curve command into a
 * four-point cubic Bézier and records the computed points in the command's Extras so that the next
 * smooth command can read them. IsWithinBounds is an inclusive rectangle test.
 */
using System;
using System.Collections;

using System.Drawing;


internal partial class AppearanceRenderer
{
    /// <summary>
    /// Works in a fixed order: record a translate string, parse, outline, style, then add. Any
    /// exception along the way is caught and discarded, so the element is left out of A_1 rather
    /// than added half-built.
    /// </summary>
    internal void ApplyFieldLayout(PdfDictionary A_0, ContentStream A_1, global::System.Drawing.SizeF A_2, bool A_3)
    {
        try
        {
            float num = 0f;
            float num2 = 0f;
            string text = "";
            // The translate offsets come from the "scale" and "rotate" entries even though the
            // trigger keys are "translation" or "offset". A missing entry leaves its offset at 0.
            if (A_0.Entries.ContainsKey("translation") || A_0.Entries.ContainsKey("offset"))
            {
                num = 0f;
                num2 = 0f;
                if (A_0.Entries.ContainsKey("scale"))
                {
                    num = ResolveLengthValue(A_0.Entries["scale"].ToString(), "scale", A_0);
                }
                if (A_0.Entries.ContainsKey("rotate"))
                {
                    num2 = ResolveLengthValue(A_0.Entries["rotate"].ToString(), "rotate", A_0);
                }
                // With scale resolving to 5 and rotate to 0, the text is "translate(5,0)". The
                // numbers are formatted with the current culture by float.ToString().
                text = "translate(" + num.ToString() + "," + num2.ToString() + ")";
                // A fresh "comment" entry is created. An existing one has the text appended
                // directly with no separator, so two passes give "translate(5,0)translate(5,0)".
                if (!A_0.Entries.ContainsKey("comment"))
                {
                    A_0.Entries.Add("comment", text);
                }
                else
                {
                    A_0.Entries["comment"] = string.Concat(A_0.Entries["comment"], text);
                }
            }
            ShapePath shapePath = ParsePath(A_0, A_2, A_3);
            if (A_0.Entries.ContainsKey("text") || A_0.Entries.ContainsKey("font"))
            {
                shapePath.Outline(BuildTextRun(A_2, A_0));
            }
            ApplyGraphicsStyle(shapePath, A_0, A_2, A_1);
            A_1.AddElement(shapePath);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds a matrix from the "mask" entry scaled against A_2 and applies it to the element.
    /// Element types other than ShapePath and PathFigure2 are left unchanged.
    /// </summary>
    private void ApplyTextStyle(PdfDictionary A_0, ContentElement A_1, global::System.Drawing.SizeF A_2)
    {
        TransformMatrix2 data = MatrixFormatter.FromMatrix(BuildTransformMatrix(A_0.Entries["mask"].ToString(), A_2));
        switch (A_1)
        {
            case ShapePath shapePath:
                // The matrix becomes the path's transform only when none is set yet. Otherwise it
                // is multiplied into the existing transform, so repeated calls compose.
                if (!TransformMatrix2.NotEquals(shapePath.Children(), null))
                {
                    shapePath.Children(data);
                }
                else
                {
                    shapePath.Children().Multiply(data);
                }
                break;
            case PathFigure2 figure:
                figure.ApplyTransform(data);
                break;
        }
    }

    /// <summary>
    /// A_4 and A_5 are the current point. The result array holds start, first control, second
    /// control and end as x,y pairs. A_2 is the previous command, consulted only by the smooth
    /// variants.
    /// </summary>
    private CurveSegment BuildPathSegments(PdfDictionary A_0, ref PathSegment2 A_1, PathSegment2 A_2, bool A_3, float A_4, float A_5)
    {
        float[] array = new float[8];
        // These are command codes compared as integers: 9 to 12 allow reflection for a smooth
        // cubic, and 13 to 16 for a smooth quadratic.
        ArrayList arrayList = new ArrayList(new int[4] { 9, 10, 11, 12 });
        ArrayList arrayList2 = new ArrayList(new int[4] { 13, 14, 15, 16 });
        PathCommand aCommand = A_1.Command;
        if (aCommand == PathCommand.CurveToAbsolute || aCommand == PathCommand.CurveToRelative)
        {
            array[0] = A_4;
            array[1] = A_5;
            // Relative offsets add to x but subtract from y. From the current point (10,20) with
            // parameters 5,5 the first control point becomes (15,15).
            if (aCommand == PathCommand.CurveToRelative)
            {
                array[2] = A_4 + (float)A_1.Parameters[0];
                array[3] = A_5 - (float)A_1.Parameters[1];
                array[4] = A_4 + (float)A_1.Parameters[2];
                array[5] = A_5 - (float)A_1.Parameters[3];
                array[6] = A_4 + (float)A_1.Parameters[4];
                array[7] = A_5 - (float)A_1.Parameters[5];
            }
            else
            {
                array[2] = (float)A_1.Parameters[0];
                array[3] = (float)A_1.Parameters[1];
                array[4] = (float)A_1.Parameters[2];
                array[5] = (float)A_1.Parameters[3];
                array[6] = (float)A_1.Parameters[4];
                array[7] = (float)A_1.Parameters[5];
            }
            // Values are appended to Extras keyed by their running index, so the last four keys of
            // a cubic hold its second control point and its end point.
            foreach (float value in array)
            {
                A_1.Extras.Add(A_1.Extras.Count, value);
            }
        }
        else if (aCommand == PathCommand.SmoothCurveToAbsolute || aCommand == PathCommand.SmoothCurveToRelative)
        {
            // When the previous command is in the reflect set, the previous segment's second
            // control point and end point go to Reflect, and the result becomes this curve's first
            // control point.
            if (arrayList.Contains((int)A_2.Command))
            {
                array[0] = A_4;
                array[1] = A_5;
                PointF pointF = Reflect(new PointF((float)A_2.Extras[A_2.Extras.Count - 4], (float)A_2.Extras[A_2.Extras.Count - 3]), new PointF((float)A_2.Extras[A_2.Extras.Count - 2], (float)A_2.Extras[A_2.Extras.Count - 1]));
                array[2] = pointF.X;
                array[3] = pointF.Y;
            }
            else
            {
                // With no usable previous curve, the first control point coincides with the
                // current point.
                array[0] = A_4;
                array[1] = A_5;
                array[2] = A_4;
                array[3] = A_5;
            }
            if (aCommand == PathCommand.SmoothCurveToRelative)
            {
                array[4] = A_4 + (float)A_1.Parameters[0];
                array[5] = A_5 - (float)A_1.Parameters[1];
                array[6] = A_4 + (float)A_1.Parameters[2];
                array[7] = A_5 - (float)A_1.Parameters[3];
            }
            else
            {
                array[4] = (float)A_1.Parameters[0];
                array[5] = (float)A_1.Parameters[1];
                array[6] = (float)A_1.Parameters[2];
                array[7] = (float)A_1.Parameters[3];
            }
            foreach (float value in array)
            {
                A_1.Extras.Add(A_1.Extras.Count, value);
            }
        }
        else if (aCommand == PathCommand.QuadraticCurveToAbsolute || aCommand == PathCommand.QuadraticCurveToRelative)
        {
            // A quadratic needs only start, control and end, so six values are used.
            float[] array2 = new float[6];
            array2[0] = A_4;
            array2[1] = A_5;
            if (aCommand == PathCommand.QuadraticCurveToRelative)
            {
                array2[2] = A_4 + (float)A_1.Parameters[0];
                array2[3] = A_5 - (float)A_1.Parameters[1];
                array2[4] = A_4 + (float)A_1.Parameters[2];
                array2[5] = A_5 - (float)A_1.Parameters[3];
            }
            else
            {
                array2[2] = (float)A_1.Parameters[0];
                array2[3] = (float)A_1.Parameters[1];
                array2[4] = (float)A_1.Parameters[2];
                array2[5] = (float)A_1.Parameters[3];
            }
            // The curve is built from the cubic conversion, but the quadratic's original six
            // values are what Extras receives. A later smooth quadratic therefore reads the
            // control point and end point from Extras.
            array = ArrayConverter.QuadraticToCubic(array2);
            foreach (float value in array2)
            {
                A_1.Extras.Add(A_1.Extras.Count, value);
            }
        }
        else if (aCommand == PathCommand.SmoothQuadraticCurveToAbsolute || aCommand == PathCommand.SmoothQuadraticCurveToRelative)
        {
            float[] array3 = new float[6];
            if (arrayList2.Contains((int)A_2.Command))
            {
                array3[0] = A_4;
                array3[1] = A_5;
                // Here Reflect receives the previous quadratic control point and the current
                // point, rather than the previous end point taken from Extras.
                PointF pointF2 = Reflect(new PointF((float)A_2.Extras[A_2.Extras.Count - 4], (float)A_2.Extras[A_2.Extras.Count - 3]), new PointF(A_4, A_5));
                array3[2] = pointF2.X;
                array3[3] = pointF2.Y;
            }
            else
            {
                array3[0] = A_4;
                array3[1] = A_5;
                array3[2] = A_4;
                array3[3] = A_5;
            }
            if (aCommand == PathCommand.SmoothQuadraticCurveToRelative)
            {
                array3[4] = A_4 + (float)A_1.Parameters[0];
                array3[5] = A_5 - (float)A_1.Parameters[1];
            }
            else
            {
                array3[4] = (float)A_1.Parameters[0];
                array3[5] = (float)A_1.Parameters[1];
            }
            array = ArrayConverter.QuadraticToCubic(array3);
            foreach (float value in array3)
            {
                A_1.Extras.Add(A_1.Extras.Count, value);
            }
        }
        // If the command matches none of the four groups, all eight values stay zero and the curve
        // collapses to the origin.
        BezierCurve curve = default(BezierCurve);
        curve.SetStartPoint(new PointF(array[0], array[1]));
        curve.SetFirstControlPoint(new PointF(array[2], array[3]));
        curve.SetSecondControlPoint(new PointF(array[4], array[5]));
        curve.SetEndPoint(new PointF(array[6], array[7]));
        return new CurveSegment(curve);
    }

    /// <summary>
    /// Inclusive test on both axes. With X=0 and Width=10, both x=0 and x=10 count as inside, while
    /// x=10.01 does not. The y check runs only when x passes.
    /// </summary>
    private static bool IsWithinBounds(float A_0, float A_1, ArcSegment2 A_2)
    {
        bool flag = A_0 >= A_2.X;
        bool flag2;
        if (flag)
        {
            flag = A_0 <= A_2.X + A_2.Width;
        }
        bool flag3 = flag;
        bool flag4;
        if (flag3)
        {
            flag = A_1 >= A_2.Y;
            if (flag)
            {
                flag = A_1 <= A_2.Y + A_2.Height;
            }
            flag2 = flag;
        }
        else
        {
            flag2 = false;
        }
        flag4 = flag2;
        return flag3 && flag4;
    }
}
