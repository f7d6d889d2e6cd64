/*
 * Walks a polygon's edges from a stored start vertex to a stored end vertex and beyond, and
 * collects runs of edge end points into region objects. A point joins a run when a segment from it
 * to a point obtained against the current direction's ray crosses a segment that does not touch
 * it. ApplyWrap runs Initialize, SplitRegions and ApplyRegions in that order on a fresh instance,
 * and all three share the cached indices, segment arrays, rays and region list.
 */
using System.Collections;
using System.Drawing;

internal class TextWrapLayout
{
  private Polygon polygon;
  /// <summary>
  /// Set by Initialize from the polygon; SplitRegions visits vertexCount - 1 edges, starting from
  /// NextIndex(startIndex).
  /// </summary>
  private int startIndex;
  private int endIndex;
  private int vertexCount;
  // 分割の方向
  private bool forward;
  // 現在の領域
  private sprᾭ currentRegion;
  // 獲得した領域
  private ArrayList regions;
  // 主方向の分割を調べる線
  private LineSegment[] forwardSegments;
  // 副方向の分割を調べる線
  private LineSegment[] backwardSegments;
  private PointF forwardOrigin;
  private PointF backwardOrigin;
  private GeometricShape forwardRay;
  private GeometricShape backwardRay;

  internal static void ApplyWrap(Polygon polygon) {
    TextWrapLayout layout;

    // A null polygon, or one whose ᜅ() is below 4, is left unchanged.
    if (polygon == null || polygon.ᜅ() < 4) {
      return;
    }
    layout = new TextWrapLayout();
    layout.polygon = polygon;
    layout.Run();
  }

  private void Run() {
    Initialize();
    SplitRegions();
    ApplyRegions();
  }

  // 初期化処理を行います
  private void Initialize() {
    polygon.ᜀ(true);
    startIndex = polygon.ᜄ();
    endIndex = polygon.ᜉ();
    vertexCount = polygon.ᜅ();
    forwardSegments = CreateSegments(startIndex, endIndex);
    // The backward set runs from endIndex round to startIndex, so once endIndex is passed, edges
    // are tested against the opposite run of segments.
    backwardSegments = CreateSegments(endIndex, startIndex);
    forward = true;
    currentRegion = null;
    regions = new ArrayList();
    forwardOrigin = polygon.ᜃ(polygon.ᜈ()).ᜁ();
    backwardOrigin = polygon.ᜃ(polygon.ᜆ()).ᜁ();
    forwardRay = GeometricShape.ᜀ(forwardOrigin, false);
    backwardRay = GeometricShape.ᜀ(backwardOrigin, false);
  }

  private void SplitRegions() {
    int startVertex;
    int endVertex;
    PointF startPoint;
    PointF endPoint;

    for (int i = 0; i < vertexCount - 1; i++) {
      startVertex = NextIndex(startIndex + i);
      endVertex = NextIndex(startVertex + 1);
      startPoint = polygon.ᜃ(startVertex).ᜁ();
      endPoint = polygon.ᜃ(endVertex).ᜁ();
      // Reaching endIndex closes any open region at that point and switches forward to false for
      // the rest of the walk; nothing sets it back.
      if (endVertex == endIndex) {
        FinishRegion(endPoint);
        continue;
      }
      // isLast marks the final iteration, so an open region is closed before the loop ends rather
      // than being left out of regions.
      ProcessEdge(endPoint, startPoint, startVertex, endVertex, i == vertexCount - 2);
    }
  }

  private int NextIndex(int index) {
    return polygon.ᜁ(index);
  }

  // 現在の領域に点を追加して確定します
  private void FinishRegion(PointF point) {
    if (currentRegion != null) {
      currentRegion.ᜀ(point);
      regions.Add(currentRegion);
    }

    currentRegion = null;
    forward = false;
  }

  // 領域分割処理
  private void ProcessEdge(PointF endPoint, PointF startPoint, int startVertex, int endVertex, bool isLast) {
    // The excluded position is one more than the edge count from the direction's first vertex to
    // endVertex, and IntersectsOther skips that segment and the one before it, which are the two
    // segments meeting at endVertex.
    if (IntersectsAlongRay(endPoint, forward ? CountEdges(startIndex, endVertex) + 1 : CountEdges(endIndex, endVertex) + 1, forward ? forwardSegments : backwardSegments, forward ? forwardRay : backwardRay)) {
      if (currentRegion != null) {
        ExtendRegion(endPoint, endVertex, isLast);
      }
      else {
        BeginRegion(endPoint, startPoint, endVertex, startVertex, isLast);
      }
      return;
    }

    if (currentRegion != null) {
      CloseRegion(endPoint);
    }
  }

  private void BeginRegion(PointF endPoint, PointF startPoint, int endVertex, int startVertex, bool isLast) {
    currentRegion = new sprᾭ();
    currentRegion.ᜀ(forward);
    currentRegion.ᜀ(startVertex);
    currentRegion.ᜁ(startPoint);
    currentRegion.ᜃ(endPoint);
    currentRegion.ᜂ(endPoint);
    currentRegion.ᜁ(currentRegion.ᜂ() + 1);
    if (isLast) {
      CloseRegion(polygon.ᜃ(NextIndex(endVertex + 1)).ᜁ());
    }
  }

  private void ExtendRegion(PointF point, int endVertex, bool isLast) {
    currentRegion.ᜂ(point);
    currentRegion.ᜁ(currentRegion.ᜂ() + 1);
    if (isLast) {
      CloseRegion(polygon.ᜃ(NextIndex(endVertex + 1)).ᜁ());
    }
  }

  /// <summary>
  /// Callers reach this only while currentRegion is set, and it is dereferenced without a check.
  /// </summary>
  private void CloseRegion(PointF point) {
    currentRegion.ᜀ(point);
    regions.Add(currentRegion);
    currentRegion = null;
  }

  // 指定した範囲の分割調査線を求めます
  private LineSegment[] CreateSegments(int from, int to) {
    // CountEdges counts the indices strictly between from and to, so adding one gives the segment
    // count: with from 2, to 5 and NextIndex yielding 3, 4 and 5 in turn, count is 2 and three
    // segments are built.
    int count = CountEdges(from, to);
    count++;
    LineSegment[] segments = new LineSegment[count];
    for (int i = 0; i < count; i++) {
      int first = NextIndex(from + i);
      int second = NextIndex(from + i + 1);
      LineSegment segment = new LineSegment(polygon.ᜃ(first).ᜁ(), polygon.ᜃ(second).ᜁ());
      segments[i] = segment;
    }

    return segments;
  }

  private int CountEdges(int from, int to) {
    int count = 0;
    int index = NextIndex(from + 1);
    while (index != to) {
      count++;
      index = NextIndex(index + 1);
    }

    return count;
  }

  /// <summary>
  /// 指定した領域の分割調査線の中に指定した線が交差しているか調べます
  /// </summary>
  private static bool IntersectsAlongRay(PointF point, int excluded, LineSegment[] segments, GeometricShape ray) {
    PointF[] points = new PointF[] {PointF.Empty};
    GeometricShape probe = GeometricShape.ᜀ(point, true);
    // When the ray call reports no result there is nothing to test; otherwise points[0] is the far
    // end of the tested segment.
    if (!GeometricShape.ᜀ(ray, probe, points, true)) {
      return false;
    }

    return IntersectsOther(new LineSegment(point, points[0]), excluded, segments);
  }

  /// <summary>
  /// 指定した領域の分割調査線の中に指定した線が交差しているか調べます
  /// </summary>
  private static bool IntersectsOther(LineSegment line, int excluded, LineSegment[] segments) {
    PointF[] points = new PointF[] {PointF.Empty};
    for (int i = 0; i < segments.Length; i++) {
      if (i == excluded - 1 || i == excluded) {
        continue;
      }
      if (!LineSegment.IntersectsWithSegments(segments[i], line, points, true)) {
        continue;
      }
      return true;
    }

    return false;
  }

  private void ApplyRegions() {
    ArrayList applied = new ArrayList();
    foreach (sprᾭ region in regions) {
      AdjustIndex(region, applied);
      ApplyRegion(region);
      applied.Add(region);
    }
  }

  private static void AdjustIndex(sprᾭ region, ArrayList applied) {
    foreach (sprᾭ other in applied) {
      if (other.ᜃ() >= region.ᜃ()) {
        continue;
      }
      // Each already applied region whose index lies below this one lowers this region's index by
      // that region's ᜂ() - 1, so a value of 7 with one applied region at 2 whose ᜂ() is 3 becomes
      // 5.
      region.ᜀ(region.ᜃ() - (other.ᜂ() - 1));
    }

  }

  private void ApplyRegion(sprᾭ region) {
    int index = NextIndex(region.ᜃ() + 1);
    for (int i = 0; i < region.ᜂ(); i++) {
      polygon.ᜀ(index);
    }

    // When GeometryUtil2.ᜀ holds for the two Y values, ᜁ is given ᜂ() + 1 and no vertex is
    // replaced.
    if (GeometryUtil2.ᜀ(region.ᜄ().Y, region.ᜅ().Y)) {
      region.ᜁ(region.ᜂ() + 1);
      return;
    }

    // The X order of the two points, combined with region.ᜀ(), decides which point starts the ray
    // and which pair of points bounds the line.
    bool flag = region.ᜄ().X < region.ᜅ().X ? region.ᜀ() : !region.ᜀ();
    PointF rayStart = flag ? region.ᜄ() : region.ᜅ();
    GeometricShape ray = GeometricShape.ᜀ(rayStart, true);
    PointF lineStart = flag ? region.ᜆ() : region.ᜁ();
    PointF lineEnd = flag ? region.ᜅ() : region.ᜄ();
    GeometricShape line = new GeometricShape(lineStart, lineEnd);
    PointF[] points = new PointF[] {PointF.Empty};
    GeometricShape.ᜁ(ray, line, points);
    polygon.ᜁ(index, new Vertex(points[0]));
  }
}
