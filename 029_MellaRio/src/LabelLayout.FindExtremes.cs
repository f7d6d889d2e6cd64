/*
 * Works on arc points stored in a Hashtable keyed by whole-degree angle: FindExtremes finds the
 * points with the largest and smallest X and their keys, ToPointArray copies a list in order or
 * reversed, and DrawCurve draws a smooth path through one span of angles.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout
{
    /// <summary>
    /// An empty table leaves both points Empty and both indexes 0; when X values are equal, the
    /// first point met is kept.
    /// </summary>
    private static void FindExtremes(Hashtable arcDataPoints, out PointF maxPoint, out PointF minPoint, out int maxIndex, out int minIndex)
    {
        maxPoint = PointF.Empty;
        minPoint = PointF.Empty;
        maxIndex = 0;
        minIndex = 0;
        IDictionaryEnumerator enumerator = arcDataPoints.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PointF point = (PointF)enumerator.Value;
            if (maxPoint == PointF.Empty || point.X > maxPoint.X)
            {
                maxPoint = point;
                maxIndex = (int)enumerator.Key;
            }
            if (minPoint == PointF.Empty || point.X < minPoint.X)
            {
                minPoint = point;
                minIndex = (int)enumerator.Key;
            }
        }
    }

    internal static PointF[] ToPointArray(ArrayList arcPointList, bool isClockwise)
    {
        PointF[] localArray = new PointF[arcPointList.Count];
        int index = 0;
        while (index < arcPointList.Count)
        {
            // Clockwise lists are written back to front.
            if (isClockwise)
            {
                localArray[arcPointList.Count - 1 - index] = (PointF)arcPointList[index];
            }
            else
            {
                localArray[index] = (PointF)arcPointList[index];
            }
            index++;
        }
        return localArray;
    }

    internal static void DrawCurve(Canvas graph, int endAngle, int startAngle, Hashtable arcDataPoints, Pen arcPen)
    {
        // A span that crosses 0 is unwrapped: start 350 and end 10 become 350..370, giving 21
        // points read from keys 350..359, then 0..10, through the modulo below.
        if (startAngle > endAngle)
        {
            endAngle += 360;
        }
        PointF[] tfArray = new PointF[Math.Abs(endAngle - startAngle + 1)];
        int num = 0;
        int num2 = startAngle;
        while (num2 <= endAngle)
        {
            tfArray[num] = (PointF)arcDataPoints[(num2 % 360)];
            num++;
            num2++;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddCurve(tfArray);
        graph.DrawPath(arcPen, path);
    }
}
