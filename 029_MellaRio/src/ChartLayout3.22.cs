/*
 * Builds and draws a 3D-looking arc band for a chart point. CollectArcSegments samples each whole
 * degree from 0 to 180 and mirrors it, which gives a front table and a back table keyed 0 through
 * 360. Back points are offset in Y by depth, and both tables then go to DrawArcOutline.
 * DrawArcOutline uses FindExtremePoints to find the leftmost and rightmost entries of each table.
 * When depth is non-zero it builds shaded side quads across a 180-degree span shifted by
 * view.Padding(), then draws outlines and, depending on the signs of view.Gap() and the offset, a
 * partial arc via DrawArcRange. GetArcPoint computes one point with the same key-to-corner-code
 * mapping.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Each degree from 0 to 180 yields two keys, angle and 360 - angle, so both tables end up
    /// holding all keys 0 through 360 (361 entries each); DrawArcOutline and DrawArcRange read keys
    /// by index and depend on every one being present.
    /// </summary>
    private static void CollectArcSegments(Canvas context, DataPoint point, PageRenderer2 view, float left, float width, float height, float top, float depth, float backScale, float frontScale)
    {
        float lenX = 0f;
        double angleP180 = 0d;
        float y = 0f;
        float x = 0f;

        // x is compared against this value from view.HeaderStyle().aeew(), and lenX is twice the
        // distance between them, so lenX is never negative.
        float radius = view.HeaderStyle().aeew();
        Hashtable valueRoutes = new Hashtable();
        Hashtable polarRoutes = new Hashtable();
        // halfSize is the horizontal centre of the span; cosine moves x from halfSize +
        // width*scale/2 at 0 degrees to halfSize - width*scale/2 at 180.
        float halfSize = left + width / 2f;

        for (int angle = 0; angle <= 180; angle++)
        {
            angleP180 = angle * Math.PI / 180d;
            y = (float)(height * Math.Sin(angleP180));

            x = (float)(halfSize + width * frontScale / 2f * Math.Cos(angleP180));
            // The corner code depends on the side of radius that x falls on: 0 or 3 at or before
            // it, 1 or 2 after it. Keys above 180 take 0 or 1, and keys up to 180 take 3 or 2.
            if (x <= radius)
            {
                lenX = 2f * (radius - x);
                // At angle 180 both keys are 180: the 360 - angle entry is stored first with code
                // 0 or 1, and the ContainsKey test below then skips the second add, which
                // Hashtable.Add would reject as a duplicate. At angle 0 the keys 360 and 0 differ,
                // so both are stored.
                if (!valueRoutes.ContainsKey(360 - angle))
                {
                    valueRoutes.Add(360 - angle, GetCornerPoint(view, top, lenX, y * frontScale, 0));
                }
                if (!valueRoutes.ContainsKey(angle))
                {
                    valueRoutes.Add(angle, GetCornerPoint(view, top, lenX, y * frontScale, 3));
                }
            }
            else
            {
                lenX = 2f * (x - radius);
                if (!valueRoutes.ContainsKey(360 - angle))
                {
                    valueRoutes.Add(360 - angle, GetCornerPoint(view, top, lenX, y * frontScale, 1));
                }
                if (!valueRoutes.ContainsKey(angle))
                {
                    valueRoutes.Add(angle, GetCornerPoint(view, top, lenX, y * frontScale, 2));
                }
            }

            // The back table repeats the front computation with backScale in place of frontScale,
            // then adds depth to each Y.
            x = (float)(halfSize + width * backScale / 2f * Math.Cos(angleP180));
            if (x <= radius)
            {
                lenX = 2f * (radius - x);
                if (!polarRoutes.ContainsKey(360 - angle))
                {
                    PointF pf = GetCornerPoint(view, top, lenX, y * backScale, 0);
                    pf.Y += depth;
                    polarRoutes.Add(360 - angle, pf);
                }
                if (!polarRoutes.ContainsKey(angle))
                {
                    PointF pf = GetCornerPoint(view, top, lenX, y * backScale, 3);
                    pf.Y += depth;
                    polarRoutes.Add(angle, pf);
                }
            }
            else
            {
                lenX = 2f * (x - radius);
                if (!polarRoutes.ContainsKey(360 - angle))
                {
                    PointF pf = GetCornerPoint(view, top, lenX, y * backScale, 1);
                    pf.Y += depth;
                    polarRoutes.Add(360 - angle, pf);
                }
                if (!polarRoutes.ContainsKey(angle))
                {
                    PointF pf = GetCornerPoint(view, top, lenX, y * backScale, 2);
                    pf.Y += depth;
                    polarRoutes.Add(angle, pf);
                }
            }
        }
        DrawArcOutline(context, point, valueRoutes, polarRoutes, depth);
    }

    /// <summary>
    /// Maps one angle in degrees to a point using the same corner codes that CollectArcSegments
    /// stores for that key. The height argument is replaced by width / 2 * sin(angle), and only
    /// frontScale is applied. Example: angle 270 gives sin -1, so height becomes -width/2, and the
    /// code is 0 or 1 because 270 lies in 180..360.
    /// </summary>
    private static PointF GetArcPoint(Canvas context, DataPoint point, PageRenderer2 view, float left, float width, float height, float top, float depth, float backScale, float frontScale, double angle)
    {
        float lenX;
        float radius = view.HeaderStyle().aeew();
        float halfSize = left + width / 2f;
        double angleP180 = angle * Math.PI / 180d;
        height = (float)(width / 2f * Math.Sin(angleP180));
        float x = (float)(halfSize + width / 2f * Math.Cos(angleP180));

        if (x <= radius)
        {
            lenX = 2f * (radius - x);
            if (angle >= 180d && angle <= 360d)
            {
                return GetCornerPoint(view, top, lenX, height * frontScale, 0);
            }
            return GetCornerPoint(view, top, lenX, height * frontScale, 3);
        }

        lenX = 2f * (x - radius);
        if (angle >= 180d && angle <= 360d)
        {
            return GetCornerPoint(view, top, lenX, height * frontScale, 1);
        }
        return GetCornerPoint(view, top, lenX, height * frontScale, 2);
    }

    /// <summary>
    /// Expects both tables to hold every key from 0 to 360, as CollectArcSegments builds them;
    /// offsetY is the depth that separated back points from front points.
    /// </summary>
    private static void DrawArcOutline(Canvas context, DataPoint point, Hashtable valueRoutes, Hashtable polarRoutes, float offsetY)
    {
        point.aouu().fxb();
        PageRenderer2 view = point.aouv();
        BrushFactory pen = point.aouw();
        int padding = view.Padding();
        PointF frontMax;
        PointF frontMin;
        PointF backMax;
        PointF backMin;
        int frontMaxKey;
        int frontMinKey;
        int backMaxKey;
        int backMinKey;
        // The min points open the first side quad and the max points close the last one;
        // frontMaxKey and frontMinKey bound the span passed to DrawArcRange.
        FindExtremePoints(valueRoutes, out frontMax, out frontMin, out frontMaxKey, out frontMinKey);
        FindExtremePoints(polarRoutes, out backMax, out backMin, out backMaxKey, out backMinKey);

        // With zero depth the front and back coincide, so no side quads are built.
        if (offsetY != 0f)
        {
            int start = 180;
            int end = 360;
            float shade = 0.5f;
            float tick = 7.5f;

            // Walks the 180-degree span starting at 180 + padding in 7.5-degree ticks, with index
            // wrapping modulo 360. For example, padding 100 covers i 280..460, reading keys
            // 280..359 and then 0..100; the cast truncates, so i = 187.5 reads key 187.
            for (float i = start + padding; i <= end + padding; i += tick)
            {
                int index = (int)(i % 360f);
                PointF frontStart = (PointF)valueRoutes[index];
                PointF backStart = (PointF)polarRoutes[index];
                // The first quad starts at the exact minimum points rather than the table entries
                // at index.
                if (i == start + padding)
                {
                    frontStart = frontMin;
                    backStart = backMin;
                }

                float step = tick;
                float offset = i - start;
                // These offsets merge two ticks into one 15-degree quad, and several apply only in
                // a given padding range; offset 45, for example, counts only when padding is at
                // most 30.
                if ((offset == 45f && padding <= 30)
                    || (offset == 135f && padding > 30)
                    || offset == 90f
                    || offset == 180f
                    || (offset == 225f && padding > 120)
                    || offset == 270f
                    || (offset == 315f && padding > 210)
                    || offset == 360f
                    || (offset == 405f && padding > 300)
                    || offset == 450f)
                {
                    step = 2f * tick;
                }
                // The first step aligns i onto the 7.5 grid. With padding 10 the step is 7.5 - 2.5
                // = 5, so the first quad runs from key 190 to 195. Later offsets are then 15,
                // 22.5, 30 and so on, which lets the exact float comparisons above match.
                if (i == start + padding)
                {
                    step = tick - padding % tick;
                }

                int endIndex;
                // The last step is clamped to 360 + padding, and its far edge is replaced by the
                // max points, so the band ends exactly at the extremes.
                if (i + step > end + padding)
                {
                    endIndex = (end + padding) % 360;
                }
                else
                {
                    endIndex = (int)((i + step) % 360f);
                }
                PointF frontEnd = (PointF)valueRoutes[endIndex];
                PointF backEnd = (PointF)polarRoutes[endIndex];
                if (i + step >= end + padding)
                {
                    frontEnd = frontMax;
                    backEnd = backMax;
                }

                GraphicsPath path = new GraphicsPath();
                path.AddLine(frontStart, frontEnd);
                path.AddLine(frontEnd, backEnd);
                path.AddLine(backEnd, backStart);
                path.AddLine(backStart, frontStart);

                // Shade rises linearly to a peak and then falls, with the peak position set by the
                // padding range. Example: for padding 0, offset 30 gives 0.75 + 0.5 * 30/90 ≈
                // 0.917, and offset 90 gives 1.125 - 0.25 = 0.875. For padding outside 0..360,
                // shade keeps its previous value, which is 0.5 on the first quad.
                if (padding >= 0 && padding <= 30)
                {
                    shade = offset < 45f ? 0.75f + 0.5f * (offset / 90f) : 1.125f - 0.5f * (offset / 180f);
                }
                else if (padding > 30 && padding <= 120)
                {
                    shade = offset < 135f ? 0.625f + 0.5f * (offset / 180f) : 1.375f - 0.5f * (offset / 180f);
                }
                else if (padding > 120 && padding <= 210)
                {
                    shade = offset < 225f ? 0.625f + 0.5f * ((offset - 90f) / 180f) : 1.375f - 0.5f * ((offset - 90f) / 180f);
                }
                else if (padding > 210 && padding <= 300)
                {
                    shade = offset < 315f ? 0.625f + 0.5f * ((offset - 180f) / 180f) : 1.375f - 0.5f * ((offset - 180f) / 180f);
                }
                else if (padding > 300 && padding <= 360)
                {
                    shade = offset < 405f ? 0.625f + 0.5f * ((offset - 270f) / 180f) : 1.375f - 0.5f * ((offset - 270f) / 180f);
                }

                // Exactly 1 does occur: padding 60 at offset 135 gives 1.375 - 0.375. It is
                // lowered to about 0.98889, so the factor passed to pen is never exactly 1.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }
                pen.__n5feceb66ffc86f38d952786c(path, shade);
                path.Dispose();
                // The loop header adds tick, so together with this line i advances by exactly
                // step.
                i += step - tick;
            }
        }

        // Both arrays hold 361 points in key order 0..360. The back array takes its size from
        // valueRoutes.Count, which matches because both tables receive the same keys.
        GraphicsPath frontPath = new GraphicsPath();
        GraphicsPath backPath = new GraphicsPath();
        PointF[] frontPoints = new PointF[valueRoutes.Count];
        PointF[] backPoints = new PointF[valueRoutes.Count];
        for (int key = 0; key <= 360; key++)
        {
            frontPoints[key] = (PointF)valueRoutes[key];
            backPoints[key] = (PointF)polarRoutes[key];
        }
        frontPath.AddCurve(frontPoints);
        backPath.AddCurve(backPoints);

        // The signs of view.Gap() and offsetY decide which outline goes to pen, with which factor,
        // and which table DrawArcRange traces. A Gap of exactly zero draws only the min-to-max
        // lines of the front and back.
        if (view.Gap() > 0)
        {
            if (offsetY < 0f)
            {
                pen.__n5feceb66ffc86f38d952786c(backPath, 0.7f);
                point.aoux().aeiu(backPath);
                DrawArcRange(context, point, frontMaxKey, frontMinKey, valueRoutes);
            }
            else if (offsetY > 0f)
            {
                pen.__n5feceb66ffc86f38d952786c(frontPath, 0.7f);
                point.aoux().aeiu(frontPath);
                DrawArcRange(context, point, frontMaxKey, frontMinKey, polarRoutes);
            }
            else
            {
                pen.__n5feceb66ffc86f38d952786c(frontPath, 0.7f);
                point.aoux().aeiu(frontPath);
            }
        }
        else if (view.Gap() >= 0)
        {
            GraphicsPath edges = new GraphicsPath();
            edges.AddLine(frontMin.X, frontMin.Y, frontMax.X, frontMax.Y);
            edges.AddLine(backMin.X, backMin.Y, backMax.X, backMax.Y);
            point.aoux().aeiu(edges);
            edges.Dispose();
        }
        else
        {
            if (offsetY < 0f)
            {
                pen.__n5feceb66ffc86f38d952786c(frontPath, 0.33333334f);
                point.aoux().aeiu(frontPath);
                DrawArcRange(context, point, frontMaxKey, frontMinKey, polarRoutes);
            }
            else if (offsetY > 0f)
            {
                pen.__n5feceb66ffc86f38d952786c(backPath, 0.33333334f);
                point.aoux().aeiu(backPath);
                DrawArcRange(context, point, frontMaxKey, frontMinKey, valueRoutes);
            }
            else
            {
                pen.__n5feceb66ffc86f38d952786c(frontPath, 0.33333334f);
                point.aoux().aeiu(frontPath);
            }
        }

        // Non-zero depth also joins each front extreme to its back counterpart; StartFigure keeps
        // the two lines as separate figures rather than one connected path.
        if (offsetY != 0f)
        {
            GraphicsPath sides = new GraphicsPath();
            sides.StartFigure();
            sides.AddLine(frontMin.X, frontMin.Y, backMin.X, backMin.Y);
            sides.StartFigure();
            sides.AddLine(frontMax.X, frontMax.Y, backMax.X, backMax.Y);
            point.aoux().aeiu(sides);
            sides.Dispose();
        }
        frontPath.Dispose();
        backPath.Dispose();
    }

    /// <summary>
    /// Scans every entry once and keeps the smallest-X and largest-X points with their keys;
    /// PointF.Empty marks a slot not yet set. Because the comparisons are strict, a tie keeps the
    /// entry seen first. An empty table leaves both points Empty and both keys 0.
    /// </summary>
    private static void FindExtremePoints(Hashtable routes, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
        maxPoint = PointF.Empty;
        minPoint = PointF.Empty;
        maxKey = 0;
        minKey = 0;

        IDictionaryEnumerator en = routes.GetEnumerator();
        while (en.MoveNext())
        {
            PointF current = (PointF)en.Value;

            if (maxPoint == PointF.Empty || current.X > maxPoint.X)
            {
                maxPoint = current;
                maxKey = (int)en.Key;
            }

            if (minPoint == PointF.Empty || current.X < minPoint.X)
            {
                minPoint = current;
                minKey = (int)en.Key;
            }
        }
    }

    /// <summary>
    /// With reverse set, item i goes to index Count - 1 - i, so points a, b, c become c, b, a; an
    /// empty list gives an empty array.
    /// </summary>
    internal static PointF[] ToPointArray(ArrayList points, bool reverse)
    {
        PointF[] arr = new PointF[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            if (!reverse)
                arr[i] = (PointF)points[i];
            else
                arr[points.Count - 1 - i] = (PointF)points[i];
        }
        return arr;
    }

    /// <summary>
    /// Traces keys from startAngle up to endAngle inclusive, wrapping through 0 when start exceeds
    /// end. Example: start 350 and end 10 becomes 350..370, giving 21 points read from keys
    /// 350..359 and then 0..10. Every key in the span must exist in routes.
    /// </summary>
    internal static void DrawArcRange(Canvas context, DataPoint point, int endAngle, int startAngle, Hashtable routes)
    {
        PointF[] ptfs;
        int start = 0, x = 0;
        if (startAngle > endAngle)
        {
            endAngle += 360;
        }

        ptfs = new PointF[Math.Abs(endAngle - startAngle + 1)];

        start = 0;
        x = startAngle;

        while (x <= endAngle)
        {
            ptfs[start++] = (PointF)routes[(x % 360)];
            x++;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddCurve(ptfs);
        point.aoux().aeiu(path);
        path.Dispose();
    }
}
