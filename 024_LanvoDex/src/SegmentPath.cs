/*
 * Keeps an ordered list of Segment objects along one axis and reshapes it. ResolveOverlaps groups
 * neighbours whose xcn() coordinate across the axis differs by under 3 and merges pairs in each
 * group, with the allowed gap sized from a second SegmentPath through BridgeWidth. BuildBridges
 * repeatedly fuses adjacent segments into one midline Segment until a pass changes nothing. Both
 * first reorder through SortByStart or SortByEnd, and both remove merged entries by index only
 * after the scan. Insert tracks the lowest and highest hlp() value and can pass each new segment
 * on to a SegmentSink.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentPath : PathBase
{
  internal Segment this[int index]
  {
    get => (Segment) this.acvt[index];
    // Only existing slots can be replaced; an index at or past SegmentCount throws
    // ArgumentException, and a negative index reaches ArrayList, which throws its own out-of-range
    // error.
    set
    {
      if (index < this.SegmentCount)
      {
        this.acvt[index] = (object) value;
      }
      else
      {
        int num = 12;
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
      }
    }
  }

  internal void ResolveOverlaps(bool horizontal, SegmentPath other)
  {
    this.SortForAxis(horizontal, other);
    ArrayList group = new ArrayList();
    ArrayList removed = new ArrayList();
    int index = 1;
    // Runs of neighbours chain together: xcn() values 0, 2 and 4 form one group even though 0 and
    // 4 are 4 apart. When a pair is not close the group stays empty and MergeGroup does nothing
    // with it.
    while (index < this.SegmentCount)
    {
      group.Clear();
      bool close;
      do
      {
        Segment previous = this[index - 1];
        Segment current = this[index];
        if (horizontal)
          close = Math.Abs(previous.xcn().Y - current.xcn().Y) < 3f;
        else
          close = Math.Abs(previous.xcn().X - current.xcn().X) < 3f;
        if (close)
        {
          if (!group.Contains((object) (index - 1)))
            group.Add((object) (index - 1));
          if (!group.Contains((object) index))
            group.Add((object) index);
          ++index;
          // Stops at the list end so the next pass never reads past the last segment.
          if (index == this.SegmentCount)
            break;
        }
      }
      while (close);
      this.MergeGroup(horizontal, this, other, group, removed);
      ++index;
    }
    // Indices are collected during the scan and deleted only afterwards, because removing earlier
    // would shift the positions that group entries refer to.
    removed.Sort(PathUtil.hmt());
    for (int i = 0; i < removed.Count; ++i)
      this.acvt.RemoveAt((int) removed[i]);
  }

  private void MergeGroup(bool horizontal, SegmentPath target, SegmentPath other, ArrayList group, ArrayList removed)
  {
    // Each group member gets a sort key, its xct().X for horizontal or xcs().Y for vertical. The
    // int[] from PathUtil.hmt is then used as a visiting order over the group.
    float[] numArray = new float[group.Count];
    if (horizontal)
    {
      for (int index = 0; index < group.Count; ++index)
        numArray[index] = target[(int) group[index]].xct().X;
    }
    else
    {
      for (int index = 0; index < group.Count; ++index)
        numArray[index] = target[(int) group[index]].xcs().Y;
    }
    int[] order = PathUtil.hmt(numArray);
    int position = 1;
    while (position < group.Count)
    {
      bool merged;
      do
      {
        Segment first = target[(int) group[order[position - 1]]];
        Segment second = target[(int) group[order[position]]];
        float distance;
        if (horizontal)
          distance = Math.Min(Math.Abs(first.xcn().X - second.xcn().X), Math.Abs(first.xcp().X - second.xcn().X));
        else
          distance = Math.Min(Math.Abs(first.xcn().Y - second.xcn().Y), Math.Abs(first.xcp().Y - second.xcn().Y));
        // The limit is twice BridgeWidth, so wider segments, or a wide segment of the other path
        // between them, allow larger gaps to merge.
        merged = PathUtil.hmt(first.xco(), second.xco()) && distance < 2f * this.BridgeWidth(horizontal, first, second, other);
        if (merged)
        {
          // The merged result takes second's slot and first's index is queued for removal, so the
          // result is what gets compared with the next segment in order.
          target[(int) group[order[position]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
          removed.Add((object) (int) group[order[position - 1]]);
          ++position;
          if (position == group.Count)
            break;
        }
      }
      while (merged);
      ++position;
    }
  }

  /// <summary>
  /// The two paths are sorted by opposite orders: for horizontal work this path uses SortByEnd and
  /// the other uses SortByStart, and for vertical work the roles swap.
  /// </summary>
  private void SortForAxis(bool horizontal, SegmentPath other)
  {
    if (horizontal)
    {
      this.SortByEnd();
      other.SortByStart();
    }
    else
    {
      this.SortByStart();
      other.SortByEnd();
    }
  }

  /// <summary>
  /// Adds the xci() of the first segment in the other path whose xcn() coordinate falls within the
  /// span between first and second, widened by that segment's own xci(), to first's and second's
  /// xci(). If no such segment exists only the two own widths count.
  /// </summary>
  private float BridgeWidth(bool horizontal, Segment first, Segment second, SegmentPath other)
  {
    float width = 0.0f;
    if (horizontal)
    {
      for (int index = 0; index < other.SegmentCount; ++index)
      {
        Segment segment = other[index];
        if ((double) segment.xcn().X <= (double) second.xct().X + (double) segment.xci() && (double) segment.xcn().X >= (double) first.xcu().X - (double) segment.xci())
        {
          width = segment.xci();
          break;
        }
      }
    }
    else
    {
      for (int index = 0; index < other.SegmentCount; ++index)
      {
        Segment segment = other[index];
        if ((double) segment.xcn().Y <= (double) first.xcm().Y + (double) segment.xci() && (double) segment.xcn().Y >= (double) second.xcs().Y - (double) segment.xci())
        {
          width = segment.xci();
          break;
        }
      }
    }
    return width + first.xci() + second.xci();
  }

  internal void BuildBridges(bool horizontal)
  {
    if (horizontal)
      this.SortByEnd();
    else
      this.SortByStart();
    bool changed;
    do
    {
      ArrayList removed = new ArrayList();
      changed = false;
      // Walks downwards so queued indices are in descending order, and removing them in that order
      // leaves the still-pending smaller indices unshifted.
      for (int index = this.SegmentCount - 1; index >= 1; --index)
      {
        bool bridged = false;
        Segment current = this[index];
        Segment previous = this[index - 1];
        Segment bridge = (Segment) null;
        float offset = 0.0f;
        if (SegmentPath.SpansOverlap(horizontal, current, previous, current.xci() + previous.xci()))
        {
          if (horizontal)
          {
            // The Y difference is signed, so a current segment below the previous one always
            // passes this test.
            if (PathUtil.hmt(current.xco(), previous.xco()) && current.xcn().Y - previous.xcn().Y <= (current.xci() + previous.xci()) / 2f)
            {
              bridged = true;
              offset = current.xcn().Y - previous.xcn().Y;
              // The bridge lies on the midline: previous Y 100 and current Y 101 give offset 1 and
              // y 100.5.
              float y = previous.xcn().Y + offset / 2f;
              PointF start = new PointF(Math.Min(current.xct().X, previous.xct().X), y);
              PointF end = new PointF(Math.Max(current.xcu().X, previous.xcu().X), y);
              bridge = new Segment(start, end);
            }
          }
          else if (PathUtil.hmt(current.xco(), previous.xco()) && current.xcn().X - previous.xcn().X <= (current.xci() + previous.xci()) / 2f)
          {
            bridged = true;
            // Here offset is already half the difference, so the width added below gets only half
            // the gap, unlike the horizontal case.
            offset = (current.xcn().X - previous.xcn().X) / 2f;
            float x = previous.xcn().X + offset;
            PointF start = new PointF(x, Math.Min(current.xcs().Y, previous.xcs().Y));
            PointF end = new PointF(x, Math.Max(current.xcm().Y, previous.xcm().Y));
            bridge = new Segment(start, end);
          }
        }
        if (bridged)
        {
          removed.Add((object) index);
          bridge.__n5feceb66ffc86f38d952786c((current.xci() + previous.xci()) / 2f + offset);
          bridge.hlq(Math.Min(current.hlp(), previous.hlp()));
          bridge.__n5feceb66ffc86f38d952786c(current.xco());
          // The bridge replaces the previous slot, so the next iteration compares it with the
          // segment before it, letting a chain fuse in one pass.
          this[index - 1] = bridge;
          changed = true;
        }
      }
      for (int i = 0; i < removed.Count; ++i)
        this.acvt.RemoveAt((int) removed[i]);
    }
    while (changed);
  }

  /// <summary>
  /// Returns true when either endpoint of second lies within first's span widened by tolerance on
  /// both sides. For example, first 10 to 20 with tolerance 3 gives 7 to 23, so a second segment
  /// starting at 22 counts.
  /// </summary>
  private static bool SpansOverlap(bool horizontal, Segment first, Segment second, float tolerance)
  {
    float low;
    float high;
    float start;
    float end;
    if (horizontal)
    {
      low = first.xct().X - tolerance;
      high = first.xcu().X + tolerance;
      start = second.xct().X;
      end = second.xcu().X;
    }
    else
    {
      low = first.xcs().Y - tolerance;
      high = first.xcm().Y + tolerance;
      start = second.xcs().Y;
      end = second.xcm().Y;
    }
    if (start >= low && start <= high)
      return true;
    return end >= low && end <= high;
  }

  internal void SortByStart()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      // Before sorting, xcl() is called on segments whose xcn() point comes after xcp() by X, or
      // by Y when the X values tie. The list is then ordered with the Segment.xcj() comparer.
      if (this[index].xcn().X > this[index].xcp().X)
        this[index].xcl();
      else if (this[index].xcn().X == this[index].xcp().X && this[index].xcn().Y > this[index].xcp().Y)
        this[index].xcl();
    }
    this.acvt.Sort(Segment.xcj());
  }

  internal void SortByEnd()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      // Same preparation as SortByStart but with Y checked first and X used to break ties,
      // followed by a different comparer.
      if (this[index].xcn().Y > this[index].xcp().Y)
        this[index].xcl();
      else if (this[index].xcn().Y == this[index].xcp().Y && this[index].xcn().X > this[index].xcp().X)
        this[index].xcl();
    }
    this.acvt.Sort(Segment.__n5feceb66ffc86f38d952786c());
  }

  internal void Insert(Segment segment)
  {
    // Duplicates by Segment.xci are ignored, so the hlp() range and the sink see each equal
    // segment only once.
    if (this.ContainsSegment(segment))
      return;
    this.acvt.Add((object) segment);
    this.acvs = Math.Min(this.acvs, segment.hlp());
    this.acvr = Math.Max(this.acvr, segment.hlp());
    if (!this.acvp)
      return;
    this.acvq.__n5feceb66ffc86f38d952786c(segment);
  }

  internal bool ContainsSegment(Segment segment)
  {
    int index = 0;
    while (index < this.SegmentCount)
    {
      if (Segment.xci(this[index], segment))
        return true;
      ++index;
    }
    return false;
  }

  /// <summary>
  /// Removes only the last matching entry, scanning from the end.
  /// </summary>
  internal bool RemoveSegment(Segment segment)
  {
    for (int index = this.SegmentCount - 1; index >= 0; --index)
    {
      if (Segment.xci(this[index], segment))
      {
        this.acvt.RemoveAt(index);
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Removes from this path every segment that equals one in other, so it changes this path while
  /// it tests.
  /// </summary>
  internal bool Overlaps(SegmentPath other)
  {
    bool flag = false;
    for (int index = 0; index < other.SegmentCount; ++index)
      flag |= this.RemoveSegment(other[index]);
    return flag;
  }

  internal int SegmentCount => this.acvt.Count;

  internal SegmentPath()
  {
    // Extreme start values let the first Insert set both bounds: inserting a segment with hlp() 5
    // makes acvs and acvr both 5.
    this.acvr = (int) short.MinValue;
    this.acvs = (int) short.MaxValue;
    this.acvt = new ArrayList();
  }

  internal SegmentPath(SegmentSink sink)
  {
    this.acvr = (int) short.MinValue;
    this.acvs = (int) short.MaxValue;
    this.acvt = new ArrayList();
    this.acvq = sink;
    // Only this constructor turns forwarding on, so paths built without a sink never call acvq.
    this.acvp = true;
  }

  internal override void Draw(Graphics canvas, PointF origin)
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      this[index].__n5feceb66ffc86f38d952786c(canvas, origin);
      Graphics graphics = canvas;
      string s = index.ToString();
      // Each segment is labelled with its list index at the xct().X, xcs().Y corner, shifted by
      // origin like the drawing.
      Font font = new Font("Comic Sans MS", 3f);
      SolidBrush solidBrush = new SolidBrush(Color.Black);
      PointF pointF1 = this[index].xct();
      double x = (double) pointF1.X - (double) origin.X;
      PointF pointF2 = this[index].xcs();
      double y = (double) pointF2.Y - (double) origin.Y;
      graphics.DrawString(s, font, (Brush) solidBrush, (float) x, (float) y);
    }
  }
}
