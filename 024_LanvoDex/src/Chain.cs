/*
 * Keeps a list of line segments, forwards each newly added one to an optional owning PointPairSet,
 * and tracks the lowest and highest segment offset seen. Normalize and MergeSegments first orient
 * and sort the list so that segments lying on the same line end up next to each other. They then
 * fuse neighbours that have equal style and overlap or sit close together. MergeSegments widens
 * its gap limit by the width of a line from a second, crossing Chain. Both methods collect the
 * indices to remove during the scan and delete them afterwards, so positions stay valid while
 * scanning.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class Chain : DrawableElement
{
  /// <summary>
  /// Set only by the owner constructor; when true, AddSegment also adds each new segment to sink.
  /// </summary>
  private bool hasSink;
  private PointPairSet sink;
  /// <summary>
  /// Starts at the opposite extremes so the first added segment sets both MinOffset and MaxOffset.
  /// </summary>
  private int MaxOffset = -32768;
  private int MinOffset = 32767;
  private ArrayList segments = new ArrayList();

  internal Chain()
  {
  }

  internal Chain(PointPairSet Owner)
  {
    this.sink = Owner;
    this.hasSink = true;
  }

  internal Endpoint this[int index]
  {
    get
    {
      return (Endpoint) this.segments[index];
    }
    set
    {
      // The setter only replaces an existing slot and never appends.
      if (index >= this.SegmentCount)
        throw new ArgumentException(PdfNamedAction.DecodeString("", 6));
      this.segments[index] = (object) value;
    }
  }

  /// <summary>
  /// Forms runs of consecutive sorted segments whose starts differ by less than 3 units across the
  /// axis, then merges within each run; e.g. start Y values 10, 11, 20 group indices 0 and 1, and
  /// the run stops at 2.
  /// </summary>
  internal void MergeSegments(bool horizontal, Chain other)
  {
    this.SortAgainst(horizontal, other);
    ArrayList group = new ArrayList();
    ArrayList removed = new ArrayList();
    int index = 1;
    while (index < this.SegmentCount)
    {
      group.Clear();
      do
      {
        Endpoint previous = this[index - 1];
        Endpoint current = this[index];
        bool aligned = horizontal
          ? Math.Abs(previous.GetStart().Y - current.GetStart().Y) < 3f
          : Math.Abs(previous.GetStart().X - current.GetStart().X) < 3f;
        if (!aligned)
          break;
        if (!group.Contains((object) (index - 1)))
          group.Add((object) (index - 1));
        if (!group.Contains((object) index))
          group.Add((object) index);
        ++index;
      }
      while (index != this.SegmentCount);
      // If the very first pair was not aligned, group is empty and MergeGroup does nothing.
      this.MergeGroup(horizontal, this, other, group, removed);
      // Steps past the pair that broke the run, so the next run starts by comparing the breaking
      // segment with its successor.
      ++index;
    }
    // Removals wait until every group is done because MergeGroup refers to segments by their
    // current index.
    removed.Sort(ArrayHelper.GetIndexComparer());
    for (int i = 0; i < removed.Count; ++i)
      this.segments.RemoveAt((int) removed[i]);
  }

  /// <summary>
  /// Orders the group along the axis and checks each adjacent pair. The later segment of a merged
  /// pair is replaced by the merge, and the earlier one is marked for removal. Because that
  /// replacement becomes the first element of the next pair, a run of three or more can collapse
  /// into one segment.
  /// </summary>
  private void MergeGroup(bool horizontal, Chain source, Chain crossing, ArrayList group, ArrayList removed)
  {
    float[] keys = new float[group.Count];
    if (horizontal)
    {
      for (int i = 0; i < group.Count; ++i)
        keys[i] = source[(int) group[i]].GetLeft().X;
    }
    else
    {
      for (int i = 0; i < group.Count; ++i)
        keys[i] = source[(int) group[i]].GetTop().Y;
    }
    int[] order = ArrayHelper.GetSortedIndices(keys);
    for (int i = 1; i < group.Count; ++i)
    {
      Endpoint first = source[(int) group[order[i - 1]]];
      Endpoint second = source[(int) group[order[i]]];
      // The gap is the smaller of start-to-start and end-to-start distances along the axis.
      float distance = horizontal
        ? Math.Min(Math.Abs(first.GetStart().X - second.GetStart().X), Math.Abs(first.GetEnd().X - second.GetStart().X))
        : Math.Min(Math.Abs(first.GetStart().Y - second.GetStart().Y), Math.Abs(first.GetEnd().Y - second.GetStart().Y));
      bool mergeable = ArrayHelper.AreEqual(first.GetStyle(), second.GetStyle()) && distance < 2f * this.GetGapTolerance(horizontal, first, second, crossing);
      if (mergeable)
      {
        source[(int) group[order[i]]] = Endpoint.Merge(second, first);
        removed.Add((object) (int) group[order[i - 1]]);
      }
    }
  }

  private void SortAgainst(bool horizontal, Chain other)
  {
    if (horizontal)
    {
      this.SortVertical();
      other.SortHorizontal();
    }
    else
    {
      this.SortHorizontal();
      other.SortVertical();
    }
  }

  /// <summary>
  /// Returns the width of the first crossing line whose start lies between the two segments, with
  /// that width as slack, plus both segment widths. For example, crossing width 1 and segment
  /// widths 0.5 give 2, so MergeGroup merges gaps below 4.
  /// </summary>
  private float GetGapTolerance(bool horizontal, Endpoint first, Endpoint second, Chain crossing)
  {
    float width = 0f;
    if (horizontal)
    {
      for (int index = 0; index < crossing.SegmentCount; ++index)
      {
        Endpoint line = crossing[index];
        if (line.GetStart().X <= second.GetLeft().X + line.GetWidth() && line.GetStart().X >= first.GetRight().X - line.GetWidth())
        {
          width = line.GetWidth();
          break;
        }
      }
    }
    else
    {
      for (int index = 0; index < crossing.SegmentCount; ++index)
      {
        Endpoint line = crossing[index];
        if (line.GetStart().Y <= first.GetBottom().Y + line.GetWidth() && line.GetStart().Y >= second.GetTop().Y - line.GetWidth())
        {
          width = line.GetWidth();
          break;
        }
      }
    }
    return width + first.GetWidth() + second.GetWidth();
  }

  /// <summary>
  /// Repeats passes until one makes no merge. Each pass walks backward, so removed indices are
  /// stored in descending order and RemoveAt never shifts a pending index. The combined segment is
  /// stored at index-1, so the same pass compares it next with index-2.
  /// </summary>
  internal void Normalize(bool horizontal)
  {
    if (horizontal)
      this.SortVertical();
    else
      this.SortHorizontal();
    bool merged;
    do
    {
      ArrayList removed = new ArrayList();
      merged = false;
      for (int index = this.SegmentCount - 1; index >= 1; --index)
      {
        bool found = false;
        Endpoint current = this[index];
        Endpoint previous = this[index - 1];
        Endpoint combined = null;
        float shift = 0f;
        if (Chain.Overlaps(horizontal, current, previous, current.GetWidth() + previous.GetWidth()) && ArrayHelper.AreEqual(current.GetStyle(), previous.GetStyle()))
        {
          if (horizontal)
          {
            // Example: previous Y 10 and current Y 11, with widths 2 and 2. The difference 1 is at
            // most 2, so they combine at Y 10.5 with width 2 + 1 = 3.
            if (current.GetStart().Y - previous.GetStart().Y <= (current.GetWidth() + previous.GetWidth()) / 2f)
            {
              found = true;
              shift = current.GetStart().Y - previous.GetStart().Y;
              float y = previous.GetStart().Y + shift / 2f;
              PointF from = new PointF(Math.Min(current.GetLeft().X, previous.GetLeft().X), y);
              combined = new Endpoint(from, new PointF(Math.Max(current.GetRight().X, previous.GetRight().X), y));
            }
          }
          else if (current.GetStart().X - previous.GetStart().X <= (current.GetWidth() + previous.GetWidth()) / 2f)
          {
            found = true;
            shift = (current.GetStart().X - previous.GetStart().X) / 2f;
            float x = previous.GetStart().X + shift;
            PointF from = new PointF(x, Math.Min(current.GetTop().Y, previous.GetTop().Y));
            combined = new Endpoint(from, new PointF(x, Math.Max(current.GetBottom().Y, previous.GetBottom().Y)));
          }
        }
        if (found)
        {
          removed.Add((object) index);
          // The new width is the mean of the two widths plus shift; the lower offset and the
          // current style are kept.
          combined.SetWidth((current.GetWidth() + previous.GetWidth()) / 2f + shift);
          combined.SetOffset(Math.Min(current.GetOffset(), previous.GetOffset()));
          combined.SetStyle(current.GetStyle());
          this[index - 1] = combined;
          merged = true;
        }
      }
      for (int i = 0; i < removed.Count; ++i)
        this.segments.RemoveAt((int) removed[i]);
    }
    while (merged);
  }

  /// <summary>
  /// Returns true when either end of second falls inside first's extent, widened by tolerance on
  /// both sides.
  /// </summary>
  private static bool Overlaps(bool horizontal, Endpoint first, Endpoint second, float tolerance)
  {
    float low;
    float high;
    float start;
    float end;
    if (horizontal)
    {
      low = first.GetLeft().X - tolerance;
      high = first.GetRight().X + tolerance;
      start = second.GetLeft().X;
      end = second.GetRight().X;
    }
    else
    {
      low = first.GetTop().Y - tolerance;
      high = first.GetBottom().Y + tolerance;
      start = second.GetTop().Y;
      end = second.GetBottom().Y;
    }
    if (start >= low && start <= high)
      return true;
    return end >= low && end <= high;
  }

  /// <summary>
  /// Draws each segment and labels it with its list index at its top-left corner, shifted by
  /// offset.
  /// </summary>
  internal override void Draw(Graphics graphics, PointF offset)
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      this[index].Draw(graphics, offset);
      Font font = new Font(PdfNamedAction.DecodeString("", 0), 3f);
      SolidBrush brush = new SolidBrush(Color.Black);
      graphics.DrawString(index.ToString(), font, (Brush) brush, this[index].GetLeft().X - offset.X, this[index].GetTop().Y - offset.Y);
    }
  }

  /// <summary>
  /// Orients every segment to run left to right, or top to bottom when it is vertical, before
  /// sorting with the horizontal comparer.
  /// </summary>
  internal void SortHorizontal()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      Endpoint segment = this[index];
      if (segment.GetStart().X > segment.GetEnd().X)
        segment.Reverse();
      else if (segment.GetStart().X == segment.GetEnd().X && segment.GetStart().Y > segment.GetEnd().Y)
        segment.Reverse();
    }
    this.segments.Sort(Endpoint.HorizontalComparer());
  }

  /// <summary>
  /// Mirror of SortHorizontal: orients segments top to bottom, or left to right when they are flat.
  /// </summary>
  internal void SortVertical()
  {
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      Endpoint segment = this[index];
      if (segment.GetStart().Y > segment.GetEnd().Y)
        segment.Reverse();
      else if (segment.GetStart().Y == segment.GetEnd().Y && segment.GetStart().X > segment.GetEnd().X)
        segment.Reverse();
    }
    this.segments.Sort(Endpoint.VerticalComparer());
  }

  internal void AddSegment(Endpoint segment)
  {
    // A segment already matched by AreSame is skipped entirely and is not forwarded to sink.
    if (this.Contains(segment))
      return;
    this.segments.Add((object) segment);
    this.MinOffset = Math.Min(this.MinOffset, segment.GetOffset());
    this.MaxOffset = Math.Max(this.MaxOffset, segment.GetOffset());
    if (this.hasSink)
      this.sink.AddSegment(segment);
  }

  internal bool Contains(Endpoint segment)
  {
    bool flag = false;
    for (int index = 0; index < this.SegmentCount; ++index)
    {
      if (Endpoint.AreSame(this[index], segment))
      {
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Searches from the end and removes only the last matching occurrence.
  /// </summary>
  internal bool RemoveSegment(Endpoint segment)
  {
    bool flag = false;
    for (int index = this.SegmentCount - 1; index >= 0; --index)
    {
      if (Endpoint.AreSame(this[index], segment))
      {
        this.segments.RemoveAt(index);
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Removes from this chain each segment that matches one in other, and returns true if at least
  /// one was removed; other is not changed.
  /// </summary>
  internal bool IsSubsetOf(Chain other)
  {
    bool flag = false;
    for (int index = 0; index < other.SegmentCount; ++index)
      flag |= this.RemoveSegment(other[index]);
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
