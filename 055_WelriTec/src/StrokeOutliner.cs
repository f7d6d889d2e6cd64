/*
 * Builds offset copies of a shape's path geometry. OutlineAll checks shape.ᜀ(), turns its ᜊ()
 * values into bands, and builds one ShapeNode per band. Each band is built by OutlineAtOffset,
 * which stores a fresh StrokeContext in gft and lets the shape walk this visitor. VisitPointChain
 * and VisitPath then offset each element by the context's distance and join it to the element
 * before it, and ProcessPath can close a figure through CloseFigure. All callbacks share gft, so
 * they only work after OutlineAtOffset has set it, and one instance handles one band at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class StrokeOutliner : ElementVisitor
{
    /// <summary>
    /// A new instance per call keeps gft and gfu from being shared between shapes.
    /// </summary>
    internal static ShapeNode[] Outline(ShapeNode shape)
    {
        return new StrokeOutliner().OutlineAll(shape);
    }

    /// <summary>
    /// Builds a single outline from OffsetVector(1f, width) instead of the bands TrySplitCompound
    /// derives, skipping every check in OutlineAll.
    /// </summary>
    internal static ShapeNode OutlineWithWidth(ShapeNode shape, float width)
    {
        return new StrokeOutliner().OutlineAtOffset(shape, new OffsetVector(1f, width));
    }

    private ShapeNode[] OutlineAll(ShapeNode shape)
    {
        // Each early return below hands back the input shape unchanged as a one-element array.
        if (shape.ᜀ() == null)
        {
            return new ShapeNode[1] { shape };
        }
        if (shape.ᜀ().ᜆ() == PenAlignment.Inset)
        {
            return new ShapeNode[1] { shape };
        }
        if (shape.ᜀ().ᜊ() == null)
        {
            return new ShapeNode[1] { shape };
        }
        if (shape.ᜀ().ᜊ().Length == 0)
        {
            return new ShapeNode[1] { shape };
        }
        // This is a reference comparison with the shared array from the static constructor; any
        // other empty array was already caught by the Length check above.
        if (shape.ᜀ().ᜊ() == gfv)
        {
            return new ShapeNode[1] { shape };
        }
        // The values 0 and 1 form a single band covering the full width, so the shape is kept as
        // it is.
        if (shape.ᜀ().ᜊ().Length == 2 && shape.ᜀ().ᜊ()[0] == 0f && shape.ᜀ().ᜊ()[1] == 1f)
        {
            return new ShapeNode[1] { shape };
        }
        if (shape.ᜀ().ᜍ() == DashStyle.Dot && shape.ᜀ().ᜇ() == DashCap.Round)
        {
            return new ShapeNode[1] { shape };
        }
        // An invalid ᜊ() list makes TrySplitCompound return false and the shape is kept. A list
        // with a single value passes but yields no bands, which gives an empty result array.
        System.Collections.ArrayList offsets = new System.Collections.ArrayList();
        if (!TrySplitCompound(shape.ᜀ(), offsets))
        {
            return new ShapeNode[1] { shape };
        }
        // The result array is kept in gfu. Each band gets its own OutlineAtOffset run, and each
        // run replaces gft, so the bands are built one after another.
        gfu = new ShapeNode[offsets.Count];
        int i = 0;
        while (i < offsets.Count)
        {
            gfu[i] = OutlineAtOffset(shape, (OffsetVector)offsets[i]);
            i++;
        }
        return gfu;
    }

    private ShapeNode OutlineAtOffset(ShapeNode shape, OffsetVector offset)
    {
        ShapeNode result;
        // Any exception while visiting yields an empty ShapeNode instead of propagating, so a
        // failing band does not stop the remaining ones in OutlineAll.
        try
        {
            // gft must be set before the visit starts, since every visitor callback reads it; the
            // result is then taken from the same context.
            gft = new StrokeContext(shape, offset);
            ((sprΩ)shape).ᜀ((ElementVisitor)this);
            result = gft.ᜂ();
        }
        catch (Exception)
        {
            result = new ShapeNode();
        }
        return result;
    }

    public override void Emit(IGeometryTarget target)
    {
        gft.ᜁ(target);
    }

    public override void ProcessPath(IGeometryTarget target)
    {
        // Targets whose ᜋ() is at most one are left alone. Otherwise, when target.ᜁ() holds,
        // CloseFigure runs.
        if (((sprᮢ)target).ᜋ() <= 1)
        {
            return;
        }
        if (target.ᜁ())
        {
            CloseFigure();
        }
    }

    public override void VisitPointChain(PathSegment segment)
    {
        StrokeContext context = gft;
        // Each visited element is counted in the context before it is offset.
        context.ᜀ(context.ᜋ() + 1);
        PathSegment offsetSegment = OffsetPointChain(segment, gft.ᜌ().ᜀ());
        // A null offset result adds nothing to the target.
        if (offsetSegment == null)
        {
            return;
        }
        ((sprᮢ)gft.ᜁ()).ᜁ((sprΩ)offsetSegment);
    }

    public override void VisitPath(spr᳛ path)
    {
        StrokeContext context = gft;
        context.ᜀ(context.ᜋ() + 1);
        spr᳛[] curves = OffsetCurves(path, gft.ᜌ().ᜀ());
        ((sprᮢ)gft.ᜁ()).ᜀ((sprΩ[])curves);
    }

    /// <summary>
    /// The two flags gft.ᜆ() and gft.ᜉ() select one of four join methods, covering line-to-line,
    /// line-to-curve and curve-to-curve cases.
    /// </summary>
    private void CloseFigure()
    {
        if (gft.ᜆ())
        {
            CloseFromLine();
        }
        else
        {
            CloseFromCurve();
        }
    }

    private void CloseFromLine()
    {
        if (gft.ᜉ())
        {
            IntersectLines();
        }
        else
        {
            JoinFirstLineToCurves();
        }
    }

    private void CloseFromCurve()
    {
        if (gft.ᜉ())
        {
            JoinLineToCurves();
        }
        else
        {
            JoinCurves();
        }
    }

    private void JoinCurves()
    {
        // When join.ᜅ() holds, the two sides meet at one point, which is added through gft.ᜁ().
        // Otherwise both stored curve lists are replaced by join.ᜄ() and join.ᜃ().
        JoinInfo join = PathHelper.ᜀ(gft.ᜊ(), gft.ᜀ(), true);
        if (join.ᜅ())
        {
            gft.ᜁ().ᜃ(new PointF[1] { join.ᜁ() });
            return;
        }
        sprៈ[] first = join.ᜄ();
        sprៈ[] second = join.ᜃ();
        gft.ᜁ(first);
        gft.ᜀ(second);
    }

    private void JoinLineToCurves()
    {
        sprៈ[] curves = PathHelper.ᜀ((PathSegment)gft.ᜅ(), gft.ᜊ(), false);
        gft.ᜁ(curves);
    }

    private void JoinFirstLineToCurves()
    {
        sprៈ[] curves = PathHelper.ᜀ(gft.ᜃ(), gft.ᜀ(), true);
        gft.ᜀ(curves);
    }

    private void IntersectLines()
    {
        // Each chain needs at least two points to define a line; a shorter chain is left unjoined.
        if (gft.ᜃ().ᜀ().Count < 2)
        {
            return;
        }
        if (((PathSegment)gft.ᜅ()).ᜀ().Count < 2)
        {
            return;
        }
        PathSegment previous = (PathSegment)gft.ᜅ();
        GeometryBase firstLine = new GeometryBase((PointF)gft.ᜃ().ᜀ()[0], (PointF)gft.ᜃ().ᜀ()[1]);
        GeometryBase lastLine = new GeometryBase((PointF)previous.ᜀ()[previous.ᜀ().Count - 2], (PointF)previous.ᜀ()[previous.ᜀ().Count - 1]);
        PointF[] intersection = new PointF[1] { PointF.Empty };
        // If the first line of gft.ᜃ() and the last line of gft.ᜅ() cross, both end points are
        // moved onto the crossing so the figure meets in one corner. If they do not cross, both
        // chains stay as they are.
        if (GeometryBase.ᜀ(firstLine, lastLine, intersection, true))
        {
            gft.ᜃ().ᜀ()[0] = intersection[0];
            ((PathSegment)gft.ᜅ()).ᜀ()[previous.ᜀ().Count - 1] = intersection[0];
        }
    }

    private PathSegment OffsetPointChain(PathSegment segment, float distance)
    {
        int count = segment.ᜀ().Count;
        // An empty segment is returned unchanged and, unlike the other cases, is never passed to
        // StoreSegment.
        if (count < 1)
        {
            return segment;
        }
        PathSegment result;
        switch (count)
        {
            case 1:
                result = TranslateSinglePoint(segment);
                break;
            case 2:
                result = OffsetLine(segment, distance);
                break;
            default:
                result = OffsetPolyline(segment, count, distance);
                break;
        }
        // Every non-empty result is joined to the previous element and recorded in the context.
        StoreSegment(segment, result);
        return result;
    }

    private PathSegment TranslateSinglePoint(PathSegment segment)
    {
        PointF left = PointF.Empty;
        PointF right = PointF.Empty;
        // The point is moved by the shift between the end points of gft.ᜇ() and gft.ᜅ(); each
        // defaults to (0,0) when the types do not match. Example: left (2,3) and right (5,1) give
        // a shift of (3,-2), moving (10,10) to (13,8).
        if ((object)gft.ᜇ() is spr᳛)
        {
            BezierCurve curve = ((spr᳛)(object)gft.ᜇ()).ᜀ();
            left = curve.ᜀ();
            if (gft.ᜅ() is spr᳛)
            {
                curve = ((spr᳛)gft.ᜅ()).ᜀ();
                right = curve.ᜀ();
            }
        }
        else if ((object)gft.ᜇ() is PathSegment)
        {
            PathSegment chain = (PathSegment)(object)gft.ᜇ();
            left = (PointF)chain.ᜀ()[chain.ᜀ().Count - 1];
            if (gft.ᜅ() is PathSegment)
            {
                chain = (PathSegment)gft.ᜅ();
                right = (PointF)chain.ᜀ()[chain.ᜀ().Count - 1];
            }
        }
        float dx = right.X - left.X;
        float dy = right.Y - left.Y;
        PointF point = (PointF)segment.ᜀ()[0];
        PointF moved = new PointF(point.X + dx, point.Y + dy);
        PointF[] points = new PointF[1] { moved };
        return new PathSegment(points);
    }

    private PathSegment OffsetLine(PathSegment segment, float distance)
    {
        PointF[] value = new PointF[1] { PointF.Empty };
        GeometryBase line = new GeometryBase((PointF)segment.ᜀ()[0], (PointF)segment.ᜀ()[1]);
        // Flipping the sign makes the side of the offset depend on which way the line runs, as
        // judged by IsForward.
        if (IsForward((PointF)segment.ᜀ()[0], (PointF)segment.ᜀ()[1]))
        {
            distance *= -1f;
        }
        GeometryBase offsetLine = line.ᜁ(distance);
        GeometryBase startNormal = line.ᜃ((PointF)segment.ᜀ()[0]);
        GeometryBase endNormal = line.ᜃ((PointF)segment.ᜀ()[1]);
        PointF[] points = new PointF[2] { PointF.Empty, PointF.Empty };
        // The new end points are where the offset line crosses startNormal and endNormal, which
        // are built at the two original points.
        GeometryBase.ᜁ(offsetLine, startNormal, value);
        points[0] = value[0];
        GeometryBase.ᜁ(offsetLine, endNormal, value);
        points[1] = value[0];
        return new PathSegment(points);
    }

    private PathSegment OffsetPolyline(PathSegment segment, int count, float distance)
    {
        bool closed = gft.ᜄ();
        // When PointOrder.ᜀ accepts the first and last points, the last point is dropped and the
        // chain is treated as closed. CollectOffsetLines then wraps from the new last point back
        // to point 0.
        if (PointOrder.ᜀ((PointF)segment.ᜀ()[0], (PointF)segment.ᜀ()[count - 1]))
        {
            count--;
            closed = true;
        }
        System.Collections.ArrayList lines = new System.Collections.ArrayList(count);
        CollectOffsetLines(segment, lines, count, distance);
        // The flag is stored before IntersectOffsetLines runs, which reads gft.ᜄ() to decide how
        // the open ends are handled.
        gft.ᜀ(closed);
        PathSegment result = new PathSegment(IntersectOffsetLines(segment, (GeometryBase[])lines.ToArray(typeof(GeometryBase)), distance, count));
        return result;
    }

    private void CollectOffsetLines(PathSegment segment, System.Collections.ArrayList lines, int count, float distance)
    {
        // There is one line per point, from point i to point i+1, and the last line wraps to point
        // 0. So count points give count lines, including the closing edge: for A, B, C that is AB,
        // BC and CA.
        for (int i = 0; i < count; i++)
        {
            int index = 0;
            bool isLast = i == count - 1;
            GeometryBase line = new GeometryBase((PointF)segment.ᜀ()[i], (PointF)segment.ᜀ()[isLast ? index : (i + 1)]);
            bool forward = IsForward((PointF)segment.ᜀ()[i], (PointF)segment.ᜀ()[isLast ? index : (i + 1)]);
            float offset = distance;
            if (forward)
            {
                offset *= -1f;
            }
            lines.Add((object)line.ᜁ(offset));
        }
    }

    private PointF[] IntersectOffsetLines(PathSegment segment, GeometryBase[] lines, float distance, int count)
    {
        PointF[] value = new PointF[1] { PointF.Empty };
        PointF[] points = new PointF[count];
        for (int i = 0; i < lines.Length; i++)
        {
            bool isLast = i == lines.Length - 1;
            bool isBeforeLast = i == lines.Length - 2;
            bool atOpenEnd = !gft.ᜄ() && (isLast || isBeforeLast);
            if (atOpenEnd)
            {
                GeometryBase normal = new GeometryBase((PointF)segment.ᜀ()[isLast ? 0 : (count - 2)], (PointF)segment.ᜀ()[isLast ? 1 : (count - 1)]).ᜃ((PointF)segment.ᜀ()[isLast ? 0 : (count - 1)]);
                GeometryBase.ᜁ(lines[isLast ? 0 : (count - 2)], normal, value);
            }
            else if (!GeometryBase.ᜀ(lines[i], lines[isLast ? 0 : (i + 1)], value, true))
            {
                // Lines that do not cross fall back to IntersectParallel, which writes into value
                // in place.
                IntersectParallel(segment, distance, lines, i, value);
            }
            points[isLast ? 0 : (i + 1)] = value[0];
        }
        return points;
    }

    private void IntersectParallel(PathSegment segment, float distance, GeometryBase[] lines, int index, PointF[] result)
    {
        // The sign rule here is the opposite of CollectOffsetLines: the offset is flipped when the
        // step is not forward. A line from shifted.ᜃ at point index, itself shifted by offset, is
        // then crossed with lines[index] to give the point.
        bool isLast = index == segment.ᜀ().Count - 1;
        PointF point = (PointF)segment.ᜀ()[index];
        System.Collections.ArrayList points = segment.ᜀ();
        int next = ((!isLast) ? (index + 1) : 0);
        bool forward = IsForward(point, (PointF)points[next]);
        float offset = distance;
        if (!forward)
        {
            offset *= -1f;
        }
        GeometryBase shifted = lines[index].ᜁ(offset);
        GeometryBase normal = shifted.ᜃ((PointF)segment.ᜀ()[index]);
        GeometryBase.ᜁ(lines[index], normal.ᜁ(offset), result);
    }

    private spr᳛[] OffsetCurves(spr᳛ path, float distance)
    {
        // Each curve is first offset on its own. PathHelper.ᜀ then runs over the whole array
        // before the first curve is joined to the previous element.
        sprៈ[] curves = path.ᜀ().ᜁ();
        sprៈ[] offsetCurves = new sprៈ[curves.Length];
        for (int i = 0; i < curves.Length; i++)
        {
            offsetCurves[i] = OffsetCurve(curves[i], distance);
        }
        PathHelper.ᜀ(offsetCurves);
        offsetCurves = JoinWithPrevious(offsetCurves);
        return BuildCurves(path, offsetCurves);
    }

    private sprៈ OffsetCurve(sprៈ curve, float distance)
    {
        sprៈ result = default(sprៈ);
        // The lines from each end point to curve.ᜂ(), and the normals built at the end points,
        // drive the offset. Each end is moved along its normal, with the sign chosen by IsForward
        // on its own line, so the two ends can take different signs.
        GeometryBase startTangent = new GeometryBase(curve.ᜁ(), curve.ᜂ());
        GeometryBase endTangent = new GeometryBase(curve.ᜀ(), curve.ᜂ());
        GeometryBase startNormal = startTangent.ᜃ(curve.ᜁ());
        GeometryBase endNormal = endTangent.ᜃ(curve.ᜀ());
        PointF[] array = new PointF[1] { PointF.Empty };
        float offset = distance;
        if (IsForward(curve.ᜁ(), curve.ᜂ()))
        {
            offset *= -1f;
        }
        startNormal.ᜀ(curve.ᜁ(), offset, array);
        PointF left = array[0];
        offset = distance;
        if (IsForward(curve.ᜂ(), curve.ᜀ()))
        {
            offset *= -1f;
        }
        endNormal.ᜀ(curve.ᜀ(), offset, array);
        PointF right = array[0];
        PointF control = ComputeControlPoint(curve, startTangent, endTangent, left, right);
        result.ᜀ(left);
        result.ᜂ(right);
        result.ᜁ(control);
        return result;
    }

    private static PointF ComputeControlPoint(sprៈ curve, GeometryBase startTangent, GeometryBase endTangent, PointF start, PointF end)
    {
        PointF[] array = new PointF[1] { PointF.Empty };
        // When the two lines are not parallel, the new control point is where the lines shifted
        // through the new end points cross. Otherwise the shifted start line is crossed with
        // startTangent.ᜃ(curve.ᜂ()).
        bool parallel = GeometryBase.ᜀ(startTangent, endTangent);
        GeometryBase shiftedStart = startTangent.ᜄ(start);
        if (!parallel)
        {
            GeometryBase shiftedEnd = endTangent.ᜄ(end);
            GeometryBase.ᜁ(shiftedStart, shiftedEnd, array);
            return array[0];
        }
        GeometryBase normal = startTangent.ᜃ(curve.ᜂ());
        GeometryBase.ᜁ(shiftedStart, normal, array);
        return array[0];
    }

    private sprៈ[] JoinWithPrevious(sprៈ[] curves)
    {
        sprៈ[] result;
        // With no previous element there is nothing to join, and the curves pass through
        // unchanged.
        if (gft.ᜅ() != null)
        {
            result = ((!gft.ᜉ()) ? JoinCurvesWithPrevious(curves) : JoinLineWithCurves(curves));
        }
        else
        {
            result = curves;
        }
        return result;
    }

    private sprៈ[] JoinCurvesWithPrevious(sprៈ[] curves)
    {
        JoinInfo join = PathHelper.ᜀ(gft.ᜀ(), curves, false);
        // A single meeting point leaves the curves as they are and only adds that point.
        if (join.ᜅ())
        {
            AddJoinPoint(join, curves);
            return curves;
        }
        sprៈ[] previous = join.ᜄ();
        sprៈ[] current = join.ᜃ();
        // The last previous curve takes the ᜁ() point of the last current curve before the
        // previous list is stored back. The current list is then copied in reverse order, for
        // example [a,b,c] becomes [c,b,a]. curves is reallocated only if join changed its length.
        previous[previous.Length - 1].ᜂ(current[current.Length - 1].ᜁ());
        gft.ᜀ(previous);
        if (current.Length != curves.Length)
        {
            curves = new sprៈ[current.Length];
        }
        for (int i = 0; i < current.Length; i++)
        {
            curves[i] = current[current.Length - 1 - i];
        }
        return curves;
    }

    private void AddJoinPoint(JoinInfo join, sprៈ[] curves)
    {
        sprៈ[] source = curves;
        bool reversed = false;
        PointF[] lines = new PointF[2]
        {
            curves[curves.Length - 1].ᜂ(),
            curves[curves.Length - 1].ᜁ()
        };
        // The join point comes from PathHelper, using the last curve's ᜂ() and ᜁ() points together
        // with join.ᜁ().
        PointF value = PathHelper.ᜀ(source, reversed, lines, join.ᜁ());
        PointF[] points = new PointF[1] { value };
        gft.ᜁ().ᜃ(points);
    }

    private sprៈ[] JoinLineWithCurves(sprៈ[] curves)
    {
        // This uses the same reverse copy as JoinCurvesWithPrevious.
        sprៈ[] value = PathHelper.ᜀ((PathSegment)gft.ᜅ(), curves, false);
        if (value.Length != curves.Length)
        {
            curves = new sprៈ[value.Length];
        }
        for (int i = 0; i < value.Length; i++)
        {
            curves[i] = value[value.Length - 1 - i];
        }
        return curves;
    }

    private void StoreSegment(PathSegment original, PathSegment offsetSegment)
    {
        // Joining reads gft.ᜅ(), so it runs before this segment is recorded by
        // gft.ᜀ(offsetSegment, original). A line before it is joined in place. A curve before it
        // is replaced by the curves PathHelper returns, and the last of those curves is stored on
        // its own.
        if (gft.ᜅ() != null)
        {
            if (gft.ᜉ())
            {
                PathHelper.ᜀ(offsetSegment, (PathSegment)gft.ᜅ());
            }
            else
            {
                sprៈ[] value = PathHelper.ᜀ(offsetSegment, gft.ᜀ(), true);
                gft.ᜀ(value);
                gft.ᜀ((object)value[value.Length - 1]);
            }
        }
        gft.ᜀ(offsetSegment, original);
    }

    private spr᳛[] BuildCurves(spr᳛ path, sprៈ[] curves)
    {
        spr᳛[] array = new spr᳛[curves.Length];
        for (int i = 0; i < curves.Length; i++)
        {
            // Each spr᳛ takes the curve's ᜁ(), ᜂ() and ᜀ() points in that order. The curves, the
            // built elements and the source path are then recorded together in the context.
            array[i] = new spr᳛(curves[i].ᜁ(), curves[i].ᜂ(), curves[i].ᜀ());
        }
        gft.ᜀ(curves, array, path);
        return array;
    }

    private bool IsForward(PointF from, PointF to)
    {
        float dx = to.X - from.X;
        float dy = to.Y - from.Y;
        // When gft.ᜈ() is false, both deltas are negated, which reverses every answer except for a
        // zero-length step. Otherwise a vertical step is forward when it goes to smaller Y, and
        // any other step when it goes to larger X. So (0,0)->(3,-1) is forward, (0,0)->(0,2) is
        // not, and a zero-length step is never forward.
        if (!gft.ᜈ())
        {
            dx *= -1f;
            dy *= -1f;
        }
        if (dx == 0f)
        {
            return dy < 0f;
        }
        return dx > 0f;
    }

    private static bool TrySplitCompound(DashPattern2 pen, System.Collections.ArrayList offsets)
    {
        // Values are read in pairs, and each pair a ≤ b in [0,1] becomes one band with width
        // (b-a)·W and offset W·(a+b)/2 - W/2, where W is pen.ᜀ(). With W = 10 and values 0, 0.2,
        // 0.6, 1, the bands are (2, -4) and (4, 3). An unpaired last value is ignored, and any
        // value outside [0,1] or below the one before rejects the whole list.
        float previous = 0f;
        float halfWidth = pen.ᜀ() / 2f;
        bool inStroke = false;
        for (int i = 0; i < pen.ᜊ().Length; i++)
        {
            float current = pen.ᜊ()[i];
            if (current < 0f)
            {
                return false;
            }
            if (current > 1f)
            {
                return false;
            }
            if (current < previous)
            {
                return false;
            }
            if (!inStroke)
            {
                inStroke = true;
            }
            else
            {
                float width = (current - previous) * pen.ᜀ();
                float center = pen.ᜀ() * (current + previous) / 2f;
                float offset = center - halfWidth;
                offsets.Add((object)new OffsetVector(width, offset));
                inStroke = false;
            }
            previous = current;
        }
        return true;
    }

    public StrokeOutliner()
    {
    }

    static StrokeOutliner()
    {
        // gfv is the shared empty array that OutlineAll compares against by reference.
        gfv = new float[0];
    }
}
