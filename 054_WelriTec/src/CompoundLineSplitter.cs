/*
 * Splits a stroked shape whose pen has a compound array into one shape per band, each band offset
 * sideways from the stroke's centre line. SplitShape returns the shape unchanged when splitting
 * cannot apply; otherwise CollectCompoundParts turns value pairs into width and offset parts, and
 * RenderPart builds one shape per part. RenderPart sets a fresh adi context, hands this splitter
 * to the shape, and the overrides below offset each polyline or curve piece and join or clip it
 * against the piece emitted before it. The context field is shared by every helper, so parts are
 * rendered one at a time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CompoundLineSplitter : sprᥘ {
  adi context;
  sprᲨ[] results;
  /// <summary>
  /// Compared by reference in SplitShape, so passing this exact instance also means no compound
  /// array.
  /// </summary>
  internal static readonly float[] EmptyCompoundArray = new float[0];

  internal static sprᲨ[] Split(sprᲨ shape) {
    CompoundLineSplitter splitter = new CompoundLineSplitter();
    return splitter.SplitShape(shape);
  }

  /// <summary>
  /// Renders a single band of width 1 shifted by offset, without any of SplitShape's pen checks.
  /// </summary>
  internal static sprᲨ Offset(sprᲨ shape, float offset) {
    return new CompoundLineSplitter().RenderPart(shape, new sprᤗ(1f, offset));
  }

  sprᲨ[] SplitShape(sprᲨ shape) {
    if ((object) shape.ᜀ() == null || shape.ᜀ().ᜆ() == PenAlignment.Inset)
      return new sprᲨ[1] {
        shape
      };
    float[] compound = shape.ᜀ().ᜊ();
    if (compound == null || compound.Length == 0 || compound == EmptyCompoundArray)
      return new sprᲨ[1] {
        shape
      };
    // An array of exactly [0, 1] is one band covering the full width, so splitting would only
    // reproduce the shape.
    if (compound.Length == 2 && compound[0] == 0f && compound[1] == 1f)
      return new sprᲨ[1] {
        shape
      };
    if (shape.ᜀ().ᜍ() == DashStyle.Dot && shape.ᜀ().ᜇ() == DashCap.Round)
      return new sprᲨ[1] {
        shape
      };
    ArrayList parts = new ArrayList();
    // False means a value is outside 0..1 or smaller than the one before it; the shape is then
    // returned unsplit.
    if (!CollectCompoundParts(shape.ᜀ(), parts))
      return new sprᲨ[1] {
        shape
      };
    results = new sprᲨ[parts.Count];
    for (int i = 0; i < parts.Count; ++i)
      results[i] = RenderPart(shape, (sprᤗ) parts[i]);
    return results;
  }

  sprᲨ RenderPart(sprᲨ shape, sprᤗ part) {
    sprᲨ result;
    try {
      // A new context per part keeps the previous part's pieces and join state out of this one.
      context = new adi(shape, part);
      ((sprᮠ) shape).ᜀ((sprᥘ) this);
      result = context.ᜂ();
    } catch (Exception) {
      result = new sprᲨ();
    }
    return result;
  }

  public override void ᜀ(spr᧓ path) {
    context.ᜁ(path);
  }

  public override void ᜁ(spr᧓ path) {
    // A figure is closed only when ᜋ reports more than one piece and the path's ᜁ flag is set.
    if (((sprἝ) path).ᜋ() > 1 && path.ᜁ())
      CloseFigure();
  }

  public override void ᜀ(__nbfb40807d2824249b14e4c52 polyline) {
    // The context's ᜋ counter is advanced before each piece is offset.
    context.ᜀ(context.ᜋ() + 1);
    __nbfb40807d2824249b14e4c52 offsetPolyline = OffsetPolyline(polyline, context.ᜌ().ᜀ());
    if ((object) offsetPolyline != null)
      ((sprἝ) context.ᜁ()).ᜁ((sprᮠ) offsetPolyline);
  }

  public override void ᜀ(sprᡒ curve) {
    context.ᜀ(context.ᜋ() + 1);
    sprᡒ[] curves = OffsetCurve(curve, context.ᜌ().ᜀ());
    ((sprἝ) context.ᜁ()).ᜀ((sprᮠ[]) curves);
  }

  void CloseFigure() {
    // ᜆ picks the polyline or curve branch; inside each, ᜉ picks joining ends or clipping the
    // start.
    if (context.ᜆ())
      ClosePolylineFigure();
    else
      CloseCurveFigure();
  }

  void ClosePolylineFigure() {
    if (context.ᜉ())
      JoinPolylineEnds();
    else
      ClipPolylineStart();
  }

  void CloseCurveFigure() {
    if (context.ᜉ())
      JoinCurveToPolyline();
    else
      ClipCurveStart();
  }

  void ClipCurveStart() {
    im clip = sv.ᜀ(context.ᜊ(), context.ᜀ(), true);
    // When the clip reports ᜅ, only the single point from ᜁ is appended to the output instead of
    // replacing segments.
    if (clip.ᜅ()) {
      context.ᜁ().ᜃ(new PointF[1] {
        clip.ᜁ()
      });
      return;
    }
    sprᤊ[] previous = clip.ᜄ();
    sprᤊ[] current = clip.ᜃ();
    context.ᜁ(previous);
    context.ᜀ(current);
  }

  void JoinCurveToPolyline() {
    sprᤊ[] joined = sv.ᜀ((__nbfb40807d2824249b14e4c52) context.ᜅ(), context.ᜊ(), false);
    context.ᜁ(joined);
  }

  void ClipPolylineStart() {
    sprᤊ[] clipped = sv.ᜀ(context.ᜃ(), context.ᜀ(), true);
    context.ᜀ(clipped);
  }

  void JoinPolylineEnds() {
    // Each end line needs two points, so a first or previous polyline with fewer than two points
    // is left as it is.
    if (context.ᜃ().ᜀ().Count < 2 || ((__nbfb40807d2824249b14e4c52) context.ᜅ()).ᜀ().Count < 2)
      return;
    __nbfb40807d2824249b14e4c52 previous = (__nbfb40807d2824249b14e4c52) context.ᜅ();
    io first = new io((PointF) context.ᜃ().ᜀ()[0], (PointF) context.ᜃ().ᜀ()[1]);
    io last = new io((PointF) previous.ᜀ()[previous.ᜀ().Count - 2], (PointF) previous.ᜀ()[previous.ᜀ().Count - 1]);
    PointF[] hit = new PointF[1] {
      PointF.Empty
    };
    if (!io.ᜀ(first, last, hit, true))
      return;
    // Both ends move to the shared intersection so the closing corner meets exactly; if io.ᜀ finds
    // no intersection nothing changes.
    context.ᜃ().ᜀ()[0] = hit[0];
    ((__nbfb40807d2824249b14e4c52) context.ᜅ()).ᜀ()[previous.ᜀ().Count - 1] = hit[0];
  }

  __nbfb40807d2824249b14e4c52 OffsetPolyline(__nbfb40807d2824249b14e4c52 polyline, float offset) {
    int count = polyline.ᜀ().Count;
    // An empty polyline is returned as is and is never connected to the previous piece.
    if (count < 1)
      return polyline;
    __nbfb40807d2824249b14e4c52 result;
    // One point is translated, two points are offset as one line, and three or more are mitred by
    // intersecting offset edges.
    switch (count) {
      case 1:
        result = TranslatePoint(polyline);
        break;
      case 2:
        result = OffsetLine(polyline, offset);
        break;
      default:
        result = OffsetPoints(polyline, count, offset);
        break;
    }
    ConnectPolyline(polyline, result);
    return result;
  }

  /// <summary>
  /// Moves the lone point by the displacement from the source piece's end (context.ᜇ) to the
  /// emitted piece's end (context.ᜅ); e.g. from (10,10) to (10,13) moves (5,5) to (5,8).
  /// </summary>
  __nbfb40807d2824249b14e4c52 TranslatePoint(__nbfb40807d2824249b14e4c52 polyline) {
    PointF from = PointF.Empty;
    PointF to = PointF.Empty;
    object source = context.ᜇ();
    if (source is sprᡒ) {
      from = ((sprᡒ) source).ᜀ().ᜀ();
      if (context.ᜅ() is sprᡒ)
        to = ((sprᡒ) context.ᜅ()).ᜀ().ᜀ();
    } else if (source is __nbfb40807d2824249b14e4c52) {
      __nbfb40807d2824249b14e4c52 sourcePolyline = (__nbfb40807d2824249b14e4c52) source;
      from = (PointF) sourcePolyline.ᜀ()[sourcePolyline.ᜀ().Count - 1];
      if (context.ᜅ() is __nbfb40807d2824249b14e4c52) {
        __nbfb40807d2824249b14e4c52 targetPolyline = (__nbfb40807d2824249b14e4c52) context.ᜅ();
        to = (PointF) targetPolyline.ᜀ()[targetPolyline.ᜀ().Count - 1];
      }
    }
    float dx = to.X - from.X;
    float dy = to.Y - from.Y;
    PointF start = (PointF) polyline.ᜀ()[0];
    return new __nbfb40807d2824249b14e4c52(new PointF[1] {
      new PointF(start.X + dx, start.Y + dy)
    });
  }

  __nbfb40807d2824249b14e4c52 OffsetLine(__nbfb40807d2824249b14e4c52 line, float offset) {
    PointF[] hit = new PointF[1] {
      PointF.Empty
    };
    io direction = new io((PointF) line.ᜀ()[0], (PointF) line.ᜀ()[1]);
    // The offset sign is flipped for forward lines; the shifted line is then cut by the lines ᜃ
    // builds through each original endpoint.
    if (IsForward((PointF) line.ᜀ()[0], (PointF) line.ᜀ()[1]))
      offset *= -1f;
    io shifted = direction.ᜁ(offset);
    io startNormal = direction.ᜃ((PointF) line.ᜀ()[0]);
    io endNormal = direction.ᜃ((PointF) line.ᜀ()[1]);
    PointF[] points = new PointF[2] {
      PointF.Empty,
      PointF.Empty
    };
    io.ᜁ(shifted, startNormal, hit);
    points[0] = hit[0];
    io.ᜁ(shifted, endNormal, hit);
    points[1] = hit[0];
    return new __nbfb40807d2824249b14e4c52(points);
  }

  __nbfb40807d2824249b14e4c52 OffsetPoints(__nbfb40807d2824249b14e4c52 polyline, int count, float offset) {
    bool closed = context.ᜄ();
    // A final point matching the first is dropped and the polyline treated as closed; five points
    // with last equal to first give count 4 and four edges.
    if (sprℱ.ᜀ((PointF) polyline.ᜀ()[0], (PointF) polyline.ᜀ()[count - 1])) {
      --count;
      closed = true;
    }
    ArrayList lines = new ArrayList(count);
    BuildOffsetLines(polyline, lines, count, offset);
    __nbfb40807d2824249b14e4c52 result = new __nbfb40807d2824249b14e4c52(IntersectOffsetLines(polyline, (io[]) lines.ToArray(typeof (io)), offset, count));
    // The closed flag is written back to the context only after IntersectOffsetLines has read ᜄ.
    context.ᜀ(closed);
    return result;
  }

  void BuildOffsetLines(__nbfb40807d2824249b14e4c52 polyline, ArrayList lines, int count, float offset) {
    for (int i = 0; i < count; ++i) {
      bool isLast = i == count - 1;
      // The last edge wraps from point count-1 back to point 0, so count points always give count
      // offset lines.
      io line = new io((PointF) polyline.ᜀ()[i], (PointF) polyline.ᜀ()[isLast ? 0 : i + 1]);
      bool forward = IsForward((PointF) polyline.ᜀ()[i], (PointF) polyline.ᜀ()[isLast ? 0 : i + 1]);
      float distance = offset;
      if (forward)
        distance *= -1f;
      lines.Add((object) line.ᜁ(distance));
    }
  }

  PointF[] IntersectOffsetLines(__nbfb40807d2824249b14e4c52 polyline, io[] lines, float offset, int count) {
    PointF[] hit = new PointF[1] {
      PointF.Empty
    };
    PointF[] result = new PointF[count];
    // Each pass writes vertex i+1 from edges i and i+1, the last pass writing vertex 0; with count
    // 4, passes 0..3 fill vertices 1, 2, 3, 0.
    for (int i = 0; i < lines.Length; ++i) {
      bool isLast = i == lines.Length - 1;
      bool isSecondLast = i == lines.Length - 2;
      // On open polylines the last two passes instead cut an offset line with a line through an
      // end point, giving square ends.
      bool isOpenEnd = context.ᜄ() ? false : (isLast || isSecondLast);
      if (isOpenEnd) {
        io normal = new io((PointF) polyline.ᜀ()[isLast ? 0 : count - 2], (PointF) polyline.ᜀ()[isLast ? 1 : count - 1]).ᜃ((PointF) polyline.ᜀ()[isLast ? 0 : count - 1]);
        io.ᜁ(lines[isLast ? 0 : count - 2], normal, hit);
      } else if (!io.ᜀ(lines[i], lines[isLast ? 0 : i + 1], hit, true))
        IntersectParallelLines(polyline, offset, lines, i, hit);
      result[isLast ? 0 : i + 1] = hit[0];
    }
    return result;
  }

  void IntersectParallelLines(__nbfb40807d2824249b14e4c52 polyline, float offset, io[] lines, int index, PointF[] hit) {
    // isLast compares against the polyline's point count, while the callers index offset lines.
    bool isLast = index == polyline.ᜀ().Count - 1;
    PointF start = (PointF) polyline.ᜀ()[index];
    ArrayList points = polyline.ᜀ();
    bool forward = IsForward(start, (PointF) points[isLast ? 0 : index + 1]);
    float distance = offset;
    // The sign here is flipped when the edge is not forward, the reverse of BuildOffsetLines.
    if (!forward)
      distance *= -1f;
    io shifted = lines[index].ᜁ(distance);
    io normal = shifted.ᜃ((PointF) polyline.ᜀ()[index]);
    io.ᜁ(lines[index], normal.ᜁ(distance), hit);
  }

  sprᡒ[] OffsetCurve(sprᡒ curve, float offset) {
    sprṲ outline = curve.ᜀ();
    sprᤊ[] segments = outline.ᜁ();
    sprᤊ[] shifted = new sprᤊ[segments.Length];
    for (int i = 0; i < segments.Length; ++i)
      shifted[i] = OffsetSegment(segments[i], offset);
    // Segments are offset one by one, then adjusted together by sv.ᜀ before joining to the
    // previous piece.
    sv.ᜀ(shifted);
    shifted = ConnectSegments(shifted);
    return CreateCurves(curve, shifted);
  }

  sprᤊ OffsetSegment(sprᤊ segment, float offset) {
    sprᤊ result = default(sprᤊ);
    io startLine = new io(segment.ᜁ(), segment.ᜂ());
    io endLine = new io(segment.ᜀ(), segment.ᜂ());
    io startNormal = startLine.ᜃ(segment.ᜁ());
    io endNormal = endLine.ᜃ(segment.ᜀ());
    PointF[] hit = new PointF[1] {
      PointF.Empty
    };
    float distance = offset;
    // Each endpoint is moved along its own normal, with the sign chosen by the direction of its
    // tangent line.
    if (IsForward(segment.ᜁ(), segment.ᜂ()))
      distance *= -1f;
    startNormal.ᜀ(segment.ᜁ(), distance, hit);
    PointF start = hit[0];
    distance = offset;
    if (IsForward(segment.ᜂ(), segment.ᜀ()))
      distance *= -1f;
    endNormal.ᜀ(segment.ᜀ(), distance, hit);
    PointF end = hit[0];
    PointF control = ComputeControlPoint(segment, startLine, endLine, start, end);
    result.ᜀ(start);
    result.ᜂ(end);
    result.ᜁ(control);
    return result;
  }

  static PointF ComputeControlPoint(sprᤊ segment, io startLine, io endLine, PointF start, PointF end) {
    PointF[] hit = new PointF[1] {
      PointF.Empty
    };
    bool parallel = io.ᜀ(startLine, endLine);
    io shiftedStart = startLine.ᜄ(start);
    // With parallel tangents the control point comes from the shifted start tangent and a line
    // through the original control point; otherwise it is where the two shifted tangents cross.
    if (parallel) {
      io normal = startLine.ᜃ(segment.ᜂ());
      io.ᜁ(shiftedStart, normal, hit);
    } else {
      io shiftedEnd = endLine.ᜄ(end);
      io.ᜁ(shiftedStart, shiftedEnd, hit);
    }
    return hit[0];
  }

  sprᤊ[] ConnectSegments(sprᤊ[] segments) {
    if (context.ᜅ() == null)
      return segments;
    if (context.ᜉ())
      segments = JoinSegmentsToPolyline(segments);
    else
      segments = ClipSegmentsToPrevious(segments);
    return segments;
  }

  sprᤊ[] ClipSegmentsToPrevious(sprᤊ[] segments) {
    im clip = sv.ᜀ(context.ᜀ(), segments, false);
    if (clip.ᜅ()) {
      AddJoinPoint(clip, segments);
      return segments;
    }
    sprᤊ[] previous = clip.ᜄ();
    sprᤊ[] current = clip.ᜃ();
    // The previous piece's last segment is snapped to the current piece so the two meet without a
    // gap.
    previous[previous.Length - 1].ᜂ(current[current.Length - 1].ᜁ());
    context.ᜀ(previous);
    if (current.Length != segments.Length)
      segments = new sprᤊ[current.Length];
    // The clipped current segments are copied in reverse order, reallocating when clipping changed
    // their count.
    for (int i = 0; i < current.Length; ++i)
      segments[i] = current[current.Length - 1 - i];
    return segments;
  }

  void AddJoinPoint(im clip, sprᤊ[] segments) {
    PointF[] tangent = new PointF[2] {
      segments[segments.Length - 1].ᜂ(),
      segments[segments.Length - 1].ᜁ()
    };
    PointF joint = sv.ᜀ(segments, false, tangent, clip.ᜁ());
    context.ᜁ().ᜃ(new PointF[1] {
      joint
    });
  }

  sprᤊ[] JoinSegmentsToPolyline(sprᤊ[] segments) {
    sprᤊ[] joined = sv.ᜀ((__nbfb40807d2824249b14e4c52) context.ᜅ(), segments, false);
    if (joined.Length != segments.Length)
      segments = new sprᤊ[joined.Length];
    for (int i = 0; i < joined.Length; ++i)
      segments[i] = joined[joined.Length - 1 - i];
    return segments;
  }

  void ConnectPolyline(__nbfb40807d2824249b14e4c52 source, __nbfb40807d2824249b14e4c52 offsetPolyline) {
    if (context.ᜅ() != null) {
      if (!context.ᜉ()) {
        // Without joining, the new polyline is clipped against the previous segments, and the last
        // clipped segment is stored as the previous piece.
        sprᤊ[] clipped = sv.ᜀ(offsetPolyline, context.ᜀ(), true);
        context.ᜀ(clipped);
        context.ᜀ((object) clipped[clipped.Length - 1]);
      } else
        sv.ᜀ(offsetPolyline, (__nbfb40807d2824249b14e4c52) context.ᜅ());
    }
    // Recording this piece and its source lets the next piece, and TranslatePoint, connect to it.
    context.ᜀ(offsetPolyline, source);
  }

  sprᡒ[] CreateCurves(sprᡒ curve, sprᤊ[] segments) {
    sprᡒ[] curves = new sprᡒ[segments.Length];
    for (int i = 0; i < segments.Length; ++i)
      curves[i] = new sprᡒ(segments[i].ᜁ(), segments[i].ᜂ(), segments[i].ᜀ());
    // The context keeps the segments, curves and original curve for joining the next piece.
    context.ᜀ(segments, curves, curve);
    return curves;
  }

  bool IsForward(PointF start, PointF end) {
    float dx = end.X - start.X;
    float dy = end.Y - start.Y;
    // When ᜈ is false the direction is mirrored; (0,0) to (3,0) is forward, as is (0,0) to (0,-2),
    // where dx is 0 and dy negative.
    if (!context.ᜈ()) {
      dx *= -1f;
      dy *= -1f;
    }
    if (dx == 0f)
      return dy < 0f;
    return dx > 0f;
  }

  static bool CollectCompoundParts(__ndb06d9bcfc742ff1dec43c7b pen, ArrayList parts) {
    float previous = 0f;
    float halfWidth = pen.ᜀ() / 2f;
    bool inside = false;
    for (int i = 0; i < pen.ᜊ().Length; ++i) {
      float value = pen.ᜊ()[i];
      // Values must stay in 0..1 and never decrease, otherwise the split is abandoned.
      if (value < 0f || value > 1f || value < previous)
        return false;
      if (inside) {
        float width = (value - previous) * pen.ᜀ();
        float center = pen.ᜀ() * (value + previous) / 2f;
        // With width 10 and [0, 0.2, 0.8, 1], the bands get width 2 with offset -4 and width 2
        // with offset 4; an odd trailing value adds no band.
        parts.Add((object) new sprᤗ(width, center - halfWidth));
        inside = false;
      } else
        inside = true;
      previous = value;
    }
    return true;
  }
}
