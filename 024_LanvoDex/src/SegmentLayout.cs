/*
 * Collects line segments in an untyped list and merges near-coincident ones along one axis, chosen
 * by a horizontal flag. Arrange sorts this layout and a second one, groups neighbours whose rkn()
 * positions differ by under 3 units, and lets MergeGroup fold members of each group together using
 * spacing measured against the second layout. Resolve instead repeats passes over adjacent pairs
 * until no pair overlaps closely enough to merge. Both collect indices to drop and remove them
 * only after scanning, so indices stay valid during a pass. AddSegment rejects duplicates and
 * forwards new segments to an optional host.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class SegmentLayout : ChartElement
{
  /// <summary>
  /// Set only by the host constructor; AddSegment notifies the host only when this is true.
  /// </summary>
  private bool hasHost;
  private ChartHost host;
  private int maxPosition;
  private int minPosition;
  private ArrayList segments;

  internal SegmentLayout ()
  {
    // Sentinels outside the short range, so the first AddSegment sets both bounds from its fen()
    // value.
    this.maxPosition = short.MinValue;
    this.minPosition = short.MaxValue;
    this.segments = new ArrayList();
  }

  internal SegmentLayout (ChartHost host)
  {
    this.maxPosition = short.MinValue;
    this.minPosition = short.MaxValue;
    this.segments = new ArrayList();
    this.host = host;
    this.hasHost = true;
  }

  internal Segment this[int index]
  {
    get
    {
      return (Segment) this.segments[index];
    }
    set
    {
      // Only existing slots can be replaced; an index at or past the count throws instead of
      // appending.
      if (index < this.SegmentCount)
        this.segments[index] = value;
      else
        throw new ArgumentException(PdfNamedAction.b("", 7));
    }
  }

  internal void Arrange(bool horizontal, SegmentLayout other)
  {
    this.SortBoth(horizontal, other);
    ArrayList group = new ArrayList();
    ArrayList removed = new ArrayList();
    int index = 1;
    // Each outer iteration collects one run of consecutive segments whose rkn() Y (horizontal) or
    // X differs by less than 3 from its neighbour. For example, Y values 10, 12 and 14 form one
    // run of indices 0 to 2, even though 10 and 14 differ by 4. When the first pair is not close,
    // the group stays empty and MergeGroup does nothing.
    while (index < this.SegmentCount)
    {
      group.Clear();
      bool close;
      do
      {
        Segment previous = this[index - 1];
        Segment current = this[index];
        if (horizontal)
          close = Math.Abs(previous.rkn().Y - current.rkn().Y) < 3f;
        else
          close = Math.Abs(previous.rkn().X - current.rkn().X) < 3f;
        if (close)
        {
          if (!group.Contains(index - 1))
            group.Add(index - 1);
          if (!group.Contains(index))
            group.Add(index);
          ++index;
          if (index == this.SegmentCount)
            break;
        }
      }
      while (close);
      this.MergeGroup(horizontal, this, other, group, removed);
      // Moves past the pair that ended the run; the next run starts by comparing the segment that
      // broke it with its successor.
      ++index;
    }
    // Removal waits until all groups are processed because group entries are indices into the
    // list; the comparer from ListUtility.ffr() fixes the order in which they are removed.
    removed.Sort(ListUtility.ffr());
    for (int i = 0; i < removed.Count; ++i)
      this.segments.RemoveAt((int) removed[i]);
  }

  private void MergeGroup(bool horizontal, SegmentLayout first, SegmentLayout second, ArrayList group, ArrayList removed)
  {
    // Positions are the rkt().X or rks().Y of each group member; ListUtility.ffr(positions) gives
    // the order in which members are visited.
    float[] positions = new float[group.Count];
    if (horizontal)
    {
      for (int index = 0; index < group.Count; ++index)
        positions[index] = first[(int) group[index]].rkt().X;
    }
    else
    {
      for (int index = 0; index < group.Count; ++index)
        positions[index] = first[(int) group[index]].rks().Y;
    }
    int[] order = ListUtility.ffr(positions);
    for (int index = 1; index < group.Count; ++index)
    {
      Segment previous = first[(int) group[order[index - 1]]];
      Segment current = first[(int) group[order[index]]];
      float distance;
      if (horizontal)
        distance = Math.Min(Math.Abs(previous.rkn().X - current.rkn().X), Math.Abs(previous.rkp().X - current.rkn().X));
      else
        distance = Math.Min(Math.Abs(previous.rkn().Y - current.rkn().Y), Math.Abs(previous.rkp().Y - current.rkn().Y));
      // A pair merges when ListUtility.ffr accepts their rko() values and the gap is under twice
      // MeasureSpacing. For example, rki() values of 1 and 1 plus a crossing segment with rki() 2
      // give a spacing of 4, so gaps below 8 merge. The result replaces the later member and the
      // earlier one is marked for removal, so a chain folds into its last member.
      if (ListUtility.ffr(previous.rko(), current.rko()) && distance < 2f * this.MeasureSpacing(horizontal, previous, current, second))
      {
        first[(int) group[order[index]]] = Segment.__n5feceb66ffc86f38d952786c(current, previous);
        removed.Add((int) group[order[index - 1]]);
      }
    }
  }

  private void SortBoth(bool horizontal, SegmentLayout other)
  {
    if (horizontal)
    {
      this.SortByHorizontalPosition();
      other.SortByVerticalPosition();
    }
    else
    {
      this.SortByVerticalPosition();
      other.SortByHorizontalPosition();
    }
  }

  /// <summary>
  /// Takes the first segment of other whose rkn() lies between previous.rku() and current.rkt() (X,
  /// horizontal) or current.rks() and previous.rkm() (Y), widened by that segment's own rki(). Its
  /// rki() is added to both inputs' rki(); with no such segment, the result is just the sum of the
  /// two.
  /// </summary>
  private float MeasureSpacing(bool horizontal, Segment previous, Segment current, SegmentLayout other)
  {
    float width = 0.0f;
    if (horizontal)
    {
      for (int index = 0; index < other.SegmentCount; ++index)
      {
        Segment segment = other[index];
        if (segment.rkn().X <= current.rkt().X + segment.rki() && segment.rkn().X >= previous.rku().X - segment.rki())
        {
          width = segment.rki();
          break;
        }
      }
    }
    else
    {
      for (int index = 0; index < other.SegmentCount; ++index)
      {
        Segment segment = other[index];
        if (segment.rkn().Y <= previous.rkm().Y + segment.rki() && segment.rkn().Y >= current.rks().Y - segment.rki())
        {
          width = segment.rki();
          break;
        }
      }
    }
    return width + previous.rki() + current.rki();
  }

  internal void Resolve(bool horizontal)
  {
    if (horizontal)
      this.SortByHorizontalPosition();
    else
      this.SortByVerticalPosition();
    bool changed;
    do
    {
      ArrayList removed = new ArrayList();
      changed = false;
      // Walks from the end, so removed indices are added in descending order and removing them in
      // that order afterwards leaves the remaining indices valid. Because a merge replaces
      // index-1, the next step compares the merged segment with its predecessor, so a chain
      // collapses in one pass.
      for (int index = this.SegmentCount - 1; index >= 1; --index)
      {
        bool merge = false;
        Segment current = this[index];
        Segment previous = this[index - 1];
        Segment merged = null;
        float offset = 0.0f;
        if (SegmentLayout.Overlaps(horizontal, current, previous, current.rki() + previous.rki()) && ListUtility.ffr(current.rko(), previous.rko()))
        {
          if (horizontal)
          {
            // Horizontal example: Y values of 10 and 11 with rki() 2 each give a gap of 1 ≤ 2.
            // They merge at Y 10.5 with offset 1, spanning the outer X ends, and 3 is passed to
            // the merged segment below.
            if (current.rkn().Y - previous.rkn().Y <= (current.rki() + previous.rki()) / 2f)
            {
              merge = true;
              offset = current.rkn().Y - previous.rkn().Y;
              float y = previous.rkn().Y + offset / 2f;
              merged = new Segment(new PointF(Math.Min(current.rkt().X, previous.rkt().X), y), new PointF(Math.Max(current.rku().X, previous.rku().X), y));
            }
          }
          else
          {
            if (current.rkn().X - previous.rkn().X <= (current.rki() + previous.rki()) / 2f)
            {
              merge = true;
              // Here the offset is already halved, so X values of 10 and 11 give offset 0.5 and X
              // 10.5, and with rki() 2 each, 2.5 is passed to the merged segment below.
              offset = (current.rkn().X - previous.rkn().X) / 2f;
              float x = previous.rkn().X + offset;
              merged = new Segment(new PointF(x, Math.Min(current.rks().Y, previous.rks().Y)), new PointF(x, Math.Max(current.rkm().Y, previous.rkm().Y)));
            }
          }
        }
        if (merge)
        {
          removed.Add(index);
          merged.__n5feceb66ffc86f38d952786c((current.rki() + previous.rki()) / 2f + offset);
          // The merged segment keeps the smaller fen() and current's rko().
          merged.feo(Math.Min(current.fen(), previous.fen()));
          merged.__n5feceb66ffc86f38d952786c(current.rko());
          this[index - 1] = merged;
          changed = true;
        }
      }
      for (int i = 0; i < removed.Count; ++i)
        this.segments.RemoveAt((int) removed[i]);
    }
    while (changed);
  }

  /// <summary>
  /// Widens first's extent by tolerance at both ends and reports true when either endpoint of
  /// second falls inside it. The extent uses X via rkt() and rku() when horizontal, and Y via rks()
  /// and rkm() otherwise.
  /// </summary>
  private static bool Overlaps(bool horizontal, Segment first, Segment second, float tolerance)
  {
    float low;
    float high;
    float start;
    float end;
    if (horizontal)
    {
      low = first.rkt().X - tolerance;
      high = first.rku().X + tolerance;
      start = second.rkt().X;
      end = second.rku().X;
    }
    else
    {
      low = first.rks().Y - tolerance;
      high = first.rkm().Y + tolerance;
      start = second.rks().Y;
      end = second.rkm().Y;
    }
    return (start >= low && start <= high) || (end >= low && end <= high);
  }

  internal override void DrawLabels(Graphics graphics, PointF offset)
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      this[index].__n5feceb66ffc86f38d952786c(graphics, offset);
      // Each segment draws itself, then its list index is written at its rkt().X and rks().Y,
      // shifted back by offset.
      graphics.DrawString(index.ToString(), new Font(PdfNamedAction.b("", 12), 3f), new SolidBrush(Color.Black), this[index].rkt().X - offset.X, this[index].rks().Y - offset.Y);
    }
  }

  /// <summary>
  /// Calls rkl() on segments whose rkn() has greater X than rkp(), or equal X and greater Y, before
  /// sorting with the Segment.rkj() comparer.
  /// </summary>
  internal void SortByVerticalPosition()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      if (this[index].rkn().X > this[index].rkp().X)
        this[index].rkl();
      else if (this[index].rkn().X == this[index].rkp().X && this[index].rkn().Y > this[index].rkp().Y)
        this[index].rkl();
    }
    this.segments.Sort(Segment.rkj());
  }

  /// <summary>
  /// Same pattern as the vertical sort, but the test is on Y first, then X, and the comparer comes
  /// from Segment.__n5feceb66ffc86f38d952786c().
  /// </summary>
  internal void SortByHorizontalPosition()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      if (this[index].rkn().Y > this[index].rkp().Y)
        this[index].rkl();
      else if (this[index].rkn().Y == this[index].rkp().Y && this[index].rkn().X > this[index].rkp().X)
        this[index].rkl();
    }
    this.segments.Sort(Segment.__n5feceb66ffc86f38d952786c());
  }

  /// <summary>
  /// Segments equal by Segment.rki are ignored without touching the bounds or the host.
  /// </summary>
  internal void AddSegment(Segment segment)
  {
    if (this.Contains(segment))
      return;
    this.segments.Add(segment);
    this.minPosition = Math.Min(this.minPosition, segment.fen());
    this.maxPosition = Math.Max(this.maxPosition, segment.fen());
    if (this.hasHost)
      this.host.__n5feceb66ffc86f38d952786c(segment);
  }

  internal bool Contains(Segment segment)
  {
    bool flag = false;
    int index = 0;
    while (index < this.SegmentCount)
    {
      if (Segment.rki(this[index], segment))
      {
        flag = true;
        break;
      }
      ++index;
    }
    return flag;
  }

  internal bool Remove(Segment segment)
  {
    bool flag = false;
    // Searches from the end, removes only the last equal segment, and returns whether one was
    // found.
    int index = this.SegmentCount - 1;
    while (index >= 0)
    {
      if (Segment.rki(this[index], segment))
      {
        this.segments.RemoveAt(index);
        flag = true;
        break;
      }
      --index;
    }
    return flag;
  }

  /// <summary>
  /// Removes one match for each segment of other; returns true if at least one removal happened.
  /// </summary>
  internal bool RemoveAll(SegmentLayout other)
  {
    bool flag = false;
    int index = 0;
    while (index < other.SegmentCount)
    {
      flag |= this.Remove(other[index]);
      ++index;
    }
    return flag;
  }

  internal int SegmentCount
  {
    get
    {
      return this.segments.Count;
    }
  }
}
