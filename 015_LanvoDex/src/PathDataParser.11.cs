/*
 * Turns parsed path and shape data into drawable output. BuildArcRoute approximates an arc by
 * cutting a circle or ellipse into four cubic Bézier quadrants, keeping and trimming the ones
 * between the start and end points, and returning the kept pieces. ExportEntries gathers four
 * lengths from a node's attributes into a rectangle, wraps it in a geometry, applies style and
 * border, and adds it to the chart target. WriteEntryRows emits one child node per character,
 * advancing x by each measured glyph width. Y values pass through GetSpan with size.Height: in
 * BuildArcRoute, once on input and again on output.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PathDataParser
{
    /// <summary>
    /// Reads radii from Attributes[0] and [1], the flags from [4] and [3], and the end point from
    /// [5] and [6]. By default it uses the circle whose diameter is the chord: start (0,0) and end
    /// (10,0) give halfDx 5, radius 5 and center (5,0).
    /// </summary>
    internal ArrayList BuildArcRoute(SvgNode node, ref PathSegment segment, PathSegment previous, SizeF size, bool relative, float startX, float startY)
    {
        // Only startY is converted here; the end point in Attributes[6] is used as stored.
        startY = GetSpan(startY, size.Height);
        ArrayList curve = new ArrayList();

        float sweepFlag = (float)segment.Attributes[4];
        float largeArcFlag = (float)segment.Attributes[3];
        float halfDx = ((float)segment.Attributes[5] - startX) / 2f;
        float halfDy = ((float)segment.Attributes[6] - startY) / 2f;
        float radiusX = (float)Math.Sqrt(halfDx * halfDx + halfDy * halfDy);
        float radiusY = radiusX;
        float centerX = startX + halfDx;
        float centerY = startY + halfDy;
        // midX/midY keep the chord midpoint so that either flag can later reflect the center
        // through it.
        float midX = centerX;
        float midY = centerY;

        // The center leaves the chord midpoint only when a supplied radius exceeds the half-chord
        // circle; otherwise that circle is used and the supplied radii are not applied.
        if (radiusX < (float)segment.Attributes[0] || radiusY < (float)segment.Attributes[1])
        {
            float rx = (float)segment.Attributes[0];
            float ry = (float)segment.Attributes[1];
            float chordMidX = startX + ((float)segment.Attributes[5] - startX) / 2f;
            float chordMidY = startY + ((float)segment.Attributes[6] - startY) / 2f;
            float halfChord = (float)Math.Sqrt(Math.Pow(chordMidX - (float)segment.Attributes[5], 2d) + Math.Pow(chordMidY - (float)segment.Attributes[6], 2d));
            // Distance from chord midpoint to center by Pythagoras, using rx alone: rx 13 and
            // halfChord 5 give 12.
            float centerDistance = (float)Math.Sqrt(Math.Pow(rx, 2d) - Math.Pow(halfChord, 2d));
            float endX = (float)segment.Attributes[5];
            float endY = (float)segment.Attributes[6];

            // Intersect the chord's perpendicular with the circle around the chord midpoint
            float slope = (endX - chordMidX) / (endY - chordMidY);
            // The perpendicular through the midpoint is y = intercept - slope·x; substituting it
            // into (x - chordMidX)² + (y - chordMidY)² = centerDistance² gives the quadratic qa·x²
            // + qb·x + qc = 0.
            float intercept = slope * chordMidX + chordMidY;
            float qa = slope * slope + 1f;
            float qb = 2f * chordMidY * slope - 2f * chordMidX - 2f * slope * intercept;
            float qc = chordMidX * chordMidX - 2f * chordMidY * intercept + chordMidY * chordMidY + intercept * intercept - centerDistance * centerDistance;

            float root;
            if (endY >= chordMidY)
            {
                root = (qb * -1f + (float)Math.Sqrt(qb * qb - 4f * qa * qc)) / (2f * qa);
            }
            else
            {
                root = (qb * -1f - (float)Math.Sqrt(qb * qb - 4f * qa * qc)) / (2f * qa);
            }

            centerX = root;
            centerY = intercept - slope * root;

            // Adding twice (mid - center) reflects the center through the chord midpoint, e.g.
            // (5,12) about (5,0) becomes (5,-12).
            if (sweepFlag != 0f)
            {
                centerX += (midX - centerX) * 2f;
                centerY += (midY - centerY) * 2f;
            }

            radiusX = rx;
            radiusY = ry;
        }

        // The same reflection again, so with both flags set the two cancel; when the center is
        // still the midpoint this is a no-op.
        if (largeArcFlag != 0f)
        {
            centerX -= (centerX - midX) * 2f;
            centerY -= (centerY - midY) * 2f;
        }

        // Sampling resolution: a sample index i maps to the curve parameter i / 10000 when
        // splitting.
        int steps = 10000;
        // The four boxes below are paired with the returned segments by index and are each one
        // radius square, tiling the ellipse's bounding box around the center.
        ArrayList segments = BezierGeometry.EllipseBezierSegments(centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f);
        UnitConverter3.LengthSpec[] quadrants = new UnitConverter3.LengthSpec[4];
        quadrants[0] = new UnitConverter3.LengthSpec(centerX - radiusX, centerY - radiusY, radiusX, radiusY);
        quadrants[1] = new UnitConverter3.LengthSpec(centerX, centerY - radiusY, radiusX, radiusY);
        quadrants[2] = new UnitConverter3.LengthSpec(centerX, centerY, radiusX, radiusY);
        quadrants[3] = new UnitConverter3.LengthSpec(centerX - radiusX, centerY, radiusX, radiusY);

        for (int index = 0; index < 4; index++)
        {
            float[] values = (float[])segments[index];
            quadrants[index].Values = values;

            // Flag meanings here: IsLocked marks the quadrant holding the start, IsRepeated the
            // one holding the end, and IsInverted marks a quadrant to be kept.
            if (IsInsideBounds(startX, startY, quadrants[index])
                && IsInsideBounds((float)segment.Attributes[5], (float)segment.Attributes[6], quadrants[index]))
            {
                quadrants[index].IsRepeated = true;
                quadrants[index].IsLocked = true;
                quadrants[index].IsInverted = true;
            }
            else if (IsInsideBounds(startX, startY, quadrants[index]))
            {
                quadrants[index].IsLocked = true;
                quadrants[index].IsInverted = true;
            }
            else if (IsInsideBounds((float)segment.Attributes[5], (float)segment.Attributes[6], quadrants[index]))
            {
                quadrants[index].IsRepeated = true;
                quadrants[index].IsInverted = true;
            }
        }

        // Include quadrants lying between the start and end quadrants
        for (int index = 0; index < 4; index++)
        {
            // Neighbours wrap cyclically, so quadrant 0 sees 3 and 1, and quadrant 3 sees 2 and 0.
            int previousIndex = 3;
            if (index > 0)
            {
                previousIndex = index - 1;
            }
            int nextIndex = 0;
            if (index < 3)
            {
                nextIndex = index + 1;
            }

            // A quadrant is kept when both neighbours are kept, the previous one does not hold the
            // end, and the next one does not hold the start. Example: start in 0, end in 2 keeps
            // 1, but not 3 because its previous (2) holds the end. Updates apply in order within
            // the loop.
            if (quadrants[previousIndex].IsInverted && quadrants[nextIndex].IsInverted
                && !quadrants[previousIndex].IsRepeated && !quadrants[nextIndex].IsLocked)
            {
                quadrants[index].IsInverted = true;
            }
        }

        for (int index = 0; index < 4; index++)
        {
            if (!quadrants[index].IsInverted)
            {
                continue;
            }

            // Quadrants not marked as kept were skipped above, so only these are sampled, trimmed
            // and emitted.
            PointF[] samples = InterpolateCurve(quadrants[index].Values, steps);
            bool fromEnd = false;

            if (quadrants[index].IsLocked)
            {
                PointF start = new PointF(startX, startY);
                PointF closest = new PointF(samples[0].X, samples[0].Y);
                int closestIndex = -1;
                // A sample replaces the best only if it is strictly closer on both axes at once.
                // If sample 0 stays best, closestIndex remains -1 and the whole quadrant is
                // dropped, not added.
                for (int sample = 1; sample < samples.Length; sample++)
                {
                    if (Math.Abs(closest.X - start.X) > Math.Abs(samples[sample].X - start.X)
                        && Math.Abs(closest.Y - start.Y) > Math.Abs(samples[sample].Y - start.Y))
                    {
                        closest.X = samples[sample].X;
                        closest.Y = samples[sample].Y;
                        closestIndex = sample;
                    }
                }

                if (closestIndex == -1)
                {
                    continue;
                }

                // Cuts the quadrant at the sample nearest the start, then resamples the trimmed
                // curve so the end search below works on the remaining piece.
                quadrants[index].Values = BezierGeometry.SplitCubicAt(quadrants[index].Values, (float)closestIndex / (float)steps, fromEnd);
                samples = InterpolateCurve(quadrants[index].Values, steps);
            }

            fromEnd = true;

            if (quadrants[index].IsRepeated)
            {
                PointF end = new PointF((float)segment.Attributes[5], (float)segment.Attributes[6]);
                PointF closest = new PointF(samples[0].X, samples[0].Y);
                int closestIndex = -1;
                for (int sample = 1; sample < samples.Length; sample++)
                {
                    if (Math.Abs(closest.X - end.X) > Math.Abs(samples[sample].X - end.X)
                        && Math.Abs(closest.Y - end.Y) > Math.Abs(samples[sample].Y - end.Y))
                    {
                        closest.X = samples[sample].X;
                        closest.Y = samples[sample].Y;
                        closestIndex = sample;
                    }
                }

                if (closestIndex == -1)
                {
                    continue;
                }

                // The second cut uses fromEnd true, trimming at the sample nearest the end point.
                quadrants[index].Values = BezierGeometry.SplitCubicAt(quadrants[index].Values, (float)closestIndex / (float)steps, fromEnd);
            }

            // The odd indices of the eight-value segment are its y coordinates; they are converted
            // back with the same height.
            quadrants[index].Values[1] = GetSpan(quadrants[index].Values[1], size.Height);
            quadrants[index].Values[3] = GetSpan(quadrants[index].Values[3], size.Height);
            quadrants[index].Values[5] = GetSpan(quadrants[index].Values[5], size.Height);
            quadrants[index].Values[7] = GetSpan(quadrants[index].Values[7], size.Height);

            curve.Add(quadrants[index].Values);
        }

        // With the sweep flag and exactly three pieces, the list is rotated left by one: [a,b,c]
        // becomes [b,c,a].
        if (sweepFlag != 0f && curve.Count == 3)
        {
            float[] first = (float[])curve[0];
            curve[0] = curve[1];
            curve[1] = curve[2];
            curve[2] = first;
        }

        return curve;
    }

    /// <summary>
    /// Mirrors a point through center: (2,3) about (5,5) gives (8,7).
    /// </summary>
    private System.Drawing.PointF ReflectPoint(System.Drawing.PointF point, System.Drawing.PointF center)
    {
        return new System.Drawing.PointF
        {
            X = center.X + (center.X - point.X),
            Y = center.Y + (center.Y - point.Y)
        };
    }

    /// <summary>
    /// Reads the Hashtable by integer keys 0 to Count-1; each value must be a boxed float or the
    /// cast throws.
    /// </summary>
    private PointListElement ToFloatArray(SvgNode node, System.Collections.Hashtable values, bool flag)
    {
        float[] arr = new float[values.Count];
        for (int i = 0; i < values.Count; i++)
            arr[i] = (float)values[i];

        return new PointListElement(arr);
    }

    /// <summary>
    /// Any exception from the lookup or ToString is caught and discarded, so callers never see one.
    /// </summary>
    internal void TryReadEntry(SvgNode node)
    {
        try
        {
            string tempString = "";
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                tempString = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 1)].ToString();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Each bbox slot stays 0 unless its attribute is found; slots 1 and 3 are converted with
    /// GetSpan. Any exception from parsing, styling or adding is swallowed, and target is changed
    /// only by the final hvi call.
    /// </summary>
    internal void ExportEntries(SvgNode node, ChartSeriesElement target, System.Drawing.SizeF size)
    {
        try
        {
            PathGeometry2 stream = new PathGeometry2();
            float[] bbox = new float[4];

            string key;
            System.Collections.IDictionaryEnumerator enumerator = node.Attributes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                    key = entry.Key.ToString();

                    if (key == LanvoDex.Actions.PdfNamedAction.b("", 11))
                    {
                        bbox[0] = ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 11)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 11), node);
                    }
                    else if (key == LanvoDex.Actions.PdfNamedAction.b("", 11))
                    {
                        bbox[1] = GetSpan(ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 11)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 11), node), size.Height);
                    }
                    else if (key == LanvoDex.Actions.PdfNamedAction.b("", 11))
                    {
                        bbox[2] = ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 11)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 11), node);
                    }
                    else if (key == LanvoDex.Actions.PdfNamedAction.b("", 11))
                    {
                        bbox[3] = GetSpan(ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 11)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 11), node), size.Height);
                    }
                }
            }
            finally
            {
                // Disposes the enumerator if it supports it, as a foreach loop would, even when a
                // parse throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // The rectangle goes in three layers: values into a PointListElement, that into a
            // PathBuilder4, that into the geometry.
            PointListElement rect = new PointListElement(bbox);
            PathBuilder4 array = new PathBuilder4();
            array.hvi(rect);
            stream.hvi(array);

            // The path is applied only when its attribute is present, and style is built only when
            // either of the two style attributes exists.
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11)))
            {
                ApplyPathToTarget(node, stream, size);
            }

            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11))
                || node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 11)))
            {
                stream.Style(BuildStyleNode(size, node));
            }

            // Border styling runs after fill style, and the geometry is added to target last, so a
            // failure before this point adds nothing.
            ApplyBorderStyle(stream, node, size, target);
            target.hvi(stream);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Each character gets its own child node of parent, positioned at x plus the widths of the
    /// characters before it: x 10 with widths 4 and 6 places the first three characters at 10, 14
    /// and 20. An empty text emits nothing.
    /// </summary>
    internal void WriteEntryRows(SvgNode parent, ChartSeriesElement target, string text, float x, float y, TextState2 state, System.Drawing.SizeF size)
    {
        NameRegistry font = new SimpleDerivedComponent();
        ((SimpleDerivedComponent)font).vuz();
        float tempX = 0;
        string temp = text;
        for (int i = 0; i < temp.Length; i++)
        {
            char ch = temp[i];
            SvgNode res = new SvgNode(LanvoDex.Actions.PdfNamedAction.b("", 1), new System.Collections.Hashtable(), parent);

            // A glyph name is added only when the font table has an entry for this character;
            // otherwise the node carries only the position attribute.
            if (font.Tables.ContainsKey(ch.ToString()))
            {
                res.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), ((GlyphRun)font.Tables[ch.ToString()]).Name);
            }

            string sHeight = LanvoDex.Actions.PdfNamedAction.b("", 1) + 0.01f + LanvoDex.Actions.PdfNamedAction.b("", 1);
            sHeight += LanvoDex.Actions.PdfNamedAction.b("", 1);

            // The position string embeds the current x offset and the fixed y, built on top of the
            // sHeight prefix.
            string drawFont = sHeight +
                LanvoDex.Actions.PdfNamedAction.b("", 1) + (x + tempX).ToString() +
                LanvoDex.Actions.PdfNamedAction.b("", 1) + y.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 1);

            res.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), drawFont);
            ProcessContentEntry(res, target, size, false);

            // Advancing after processing means each character is placed at the running offset
            // before its own width is added.
            tempX += MeasureGlyphWidth(ch, state);
        }
    }
}
