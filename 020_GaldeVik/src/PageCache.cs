/*
 * Gathers paths from a scan context in two passes: a row sweep whose cached groups are extended
 * vertically, then, unless a stop was requested, a column scan whose groups are extended
 * horizontally. Both sweeps report progress per step and break early once the context asks to
 * stop. Matching paths are then deduplicated, keeping the larger area, and Invoke appends the
 * survivors to the context's results.
 */
using System.Drawing;

internal class PageCache : AsyncOperation
{
  internal PageCache()
  {
  }

  private static PathBuilderList CollectPaths(ScanContext context)
  {
    PathBuilderList result = new PathBuilderList();
    SpacedRowSweep rowSweep = new SpacedRowSweep(context);
    while (rowSweep.MoveNext())
    {
      context.Progress().Report(rowSweep.CurrentSegment());
      if (context.ShouldStop())
        break;
    }

    // The cache is read only after the sweep ends or stops, so it holds whatever groups were found
    // up to that point.
    foreach (object key in rowSweep.Cache().Keys)
    {
      PathBuilderList group = (PathBuilderList)rowSweep.Cache().Get(key);
      // Builds a new list from the group's items, so the cached list object itself is not the one
      // added to the result.
      PathBuilderList copy = new PathBuilderList();
      for (int i = 0; i < group.Count; i++)
        copy.Add(group.ItemAt(i));
      group = copy;
      for (int i = 0; i < group.Count; i++)
        ExtendVertically(group.ItemAt(i), context);
      result.AddRange(group);
    }

    // A stop during the row sweep skips the column scan entirely; the row paths are still
    // deduplicated and returned.
    if (!context.ShouldStop())
    {
      ScanSequence columnScan = new ScanSequence(context);
      while (columnScan.MoveNext())
      {
        context.Progress().Report(columnScan.CurrentScanLine);
        if (context.ShouldStop())
          break;
      }

      foreach (object key in columnScan.Cache().Keys)
      {
        PathBuilderList group = (PathBuilderList)columnScan.Cache().Get(key);
        for (int i = 0; i < group.Count; i++)
          ExtendHorizontally(group.ItemAt(i), context);
        result.AddRange(group);
      }
    }

    // Removals are deferred to flags so indices stay stable during the pairwise comparison.
    bool[] keep = new bool[result.Count];
    for (int i = 0; i < keep.Length; i++)
      keep[i] = true;

    for (int first = 0; first < result.Count; first++)
    {
      for (int second = first + 1; second < result.Count; second++)
      {
        if (!keep[first] || !keep[second])
          continue;
        if (!PolygonGeometry.PathsMatch(result.ItemAt(first), result.ItemAt(second)))
          continue;
        double firstArea = PolygonGeometry.PolygonArea(result.ItemAt(first).Points());
        double secondArea = PolygonGeometry.PolygonArea(result.ItemAt(second).Points());
        // Ties drop the later path; with areas 50 and 50, the one at second is discarded.
        if (firstArea >= secondArea)
          keep[second] = false;
        else
          keep[first] = false;
      }
    }

    int removed = 0;
    for (int i = 0; i < keep.Length; i++)
    {
      if (!keep[i])
      {
        // Each earlier removal shifts later items left by one; for flags [keep, drop, keep, drop],
        // index 1 then index 2 are removed.
        result.RemoveAt(i - removed);
        removed++;
      }
    }
    return result;
  }

  private static void ExtendHorizontally(BarcodeItem item, ScanContext context)
  {
    // Items with fewer than two points are left unchanged.
    if (item.Points().Count < 2)
      return;
    Point first = item.Points()[0];
    Point second = item.Points()[1];
    Point third = second;
    Point fourth = first;
    // For any count other than four, only the first two points are kept and padded to four corners
    // by repeating them.
    if (item.Points().Count == 4)
    {
      third = item.Points()[2];
      fourth = item.Points()[3];
    }
    else
    {
      item.Points().Clear();
      item.Points().Add(first);
      item.Points().Add(second);
      item.Points().Add(third);
      item.Points().Add(fourth);
    }
    // The same limit bounds all four traces; the first and second points trace with -1, the third
    // and fourth with 1.
    int limit = context.GetTraceLimit(item.GetBounds());
    item.Points()[0] = PointGeometry.TraceRight(first, -1, context, limit);
    item.Points()[3] = PointGeometry.TraceRight(fourth, 1, context, limit);
    item.Points()[1] = PointGeometry.TraceRight(second, -1, context, limit);
    item.Points()[2] = PointGeometry.TraceRight(third, 1, context, limit);
  }

  private static void ExtendVertically(BarcodeItem item, ScanContext context)
  {
    if (item.Points().Count < 2)
      return;
    Point first = item.Points()[0];
    Point second = item.Points()[1];
    Point third = second;
    Point fourth = first;
    if (item.Points().Count == 4)
    {
      third = item.Points()[2];
      fourth = item.Points()[3];
    }
    else
    {
      item.Points().Clear();
      item.Points().Add(first);
      item.Points().Add(second);
      item.Points().Add(third);
      item.Points().Add(fourth);
    }
    int limit = context.GetTraceLimit(item.GetBounds());
    // Mirrors ExtendHorizontally but traces each corner downward.
    item.Points()[0] = PointGeometry.TraceDown(first, -1, context, limit);
    item.Points()[3] = PointGeometry.TraceDown(fourth, 1, context, limit);
    item.Points()[1] = PointGeometry.TraceDown(second, -1, context, limit);
    item.Points()[2] = PointGeometry.TraceDown(third, 1, context, limit);
  }

  internal override void Invoke(ScanContext context)
  {
    PathBuilderList paths = CollectPaths(context);
    context.Results().AddRange(paths);
  }

  internal override AsyncOperationBase Clone()
  {
    // PageCache has no fields, so a new instance carries no state.
    return new PageCache();
  }
}
