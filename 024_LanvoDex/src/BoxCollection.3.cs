/*
 * Keeps an ordered list of boxes and merges neighbouring boxes that line up along one axis. AddBox
 * skips a box that already matches one in the list, tracks the lowest and highest hkv value, and,
 * when a consumer was given, passes it each newly added box. Partition groups boxes whose xca
 * coordinate across the chosen axis differs by less than 3, then joins close neighbours within
 * each group, using a second collection to size the allowed gap. Arrange repeatedly fuses
 * overlapping, nearly aligned neighbours into a box on their midline until a pass changes nothing.
 * Both sort the list first and remove entries only after scanning.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class BoxCollection : RenderableItem {
  internal BoxCollection() {
    // The bounds start at opposite extremes, so the first AddBox sets both to that box's hkv
    // value.
    acvo = -32768;
    acvp = 32767;
    acvq = new ArrayList();
  }
  /// <summary>
  /// With a consumer, acvm is set, so AddBox also forwards every box it accepts to the consumer.
  /// </summary>
  internal BoxCollection(BoxConsumer consumer) {
    acvo = -32768;
    acvp = 32767;
    acvq = new ArrayList();
    acvn = consumer;
    acvm = true;
  }

  internal Box this[int index] {
    get {
      return (Box) acvq[index];
    }
    set {
      // The setter can only replace an existing slot. An index at or past Count throws instead of
      // appending.
      if (index >= Count)
        throw new ArgumentException("");
      acvq[index] = value;
    }
  }

  /// <summary>
  /// Sorts both collections, then collects runs of consecutive boxes whose xca Y (horizontal) or X
  /// (vertical) differs by less than 3 from the previous box. Example: Y values 10, 11.5, 20 give
  /// the run {0, 1}, and 20 starts a new comparison. Each run goes to MergeGroup, which records the
  /// indices to drop.
  /// </summary>
  internal void Partition(bool horizontal, BoxCollection other) {
    SortBoth(horizontal, other);
    ArrayList group = new ArrayList();
    ArrayList removed = new ArrayList();
    for (int index = 1; index < Count; ++index)
    {
      group.Clear();
      while (true)
      {
        Box previous = this[index - 1];
        Box current = this[index];
        bool flag;
        if (horizontal)
          flag = Math.Abs(previous.xca().Y - current.xca().Y) < 3f;
        else
          flag = Math.Abs(previous.xca().X - current.xca().X) < 3f;
        if (!flag)
          break;
        if (!group.Contains(index - 1))
          group.Add(index - 1);
        if (!group.Contains(index))
          group.Add(index);
        ++index;
        if (index == Count)
          break;
      }
      // Group is empty when the first compared pair does not match.
      MergeGroup(horizontal, this, other, group, removed);
    }
    // Removal waits until every run is scanned, so the indices held in group stay valid during the
    // scan.
    removed.Sort(OrderingHelper.hlz());
    for (int index = 0; index < removed.Count; ++index)
      acvq.RemoveAt((int) removed[index]);
  }

  /// <summary>
  /// Orders the group by xcg X or xcf Y and walks neighbouring pairs in that order. A pair is
  /// joined when hlz accepts both xcb values and their distance is below twice MeasureGap.
  /// </summary>
  private void MergeGroup(bool horizontal, BoxCollection target, BoxCollection others, ArrayList group, ArrayList removed) {
    float[] numArray = new float[group.Count];
    if (horizontal)
    {
      for (int index = 0; index < group.Count; ++index)
        numArray[index] = target[(int) group[index]].xcg().X;
    }
    else
    {
      for (int index = 0; index < group.Count; ++index)
        numArray[index] = target[(int) group[index]].xcf().Y;
    }
    int[] order = OrderingHelper.hlz(numArray);
    for (int index = 1; index < group.Count; ++index)
    {
      Box previous = target[(int) group[order[index - 1]]];
      Box current = target[(int) group[order[index]]];
      float distance;
      if (horizontal)
        distance = Math.Min(Math.Abs(previous.xca().X - current.xca().X), Math.Abs(previous.xcc().X - current.xca().X));
      else
        distance = Math.Min(Math.Abs(previous.xca().Y - current.xca().Y), Math.Abs(previous.xcc().Y - current.xca().Y));
      bool flag = OrderingHelper.hlz(previous.xcb(), current.xcb()) && distance < 2f * MeasureGap(horizontal, previous, current, others);
      if (flag)
      {
        // The joined box replaces the later slot, so the next pair compares against it and a whole
        // run can collapse into one box.
        target[(int) group[order[index]]] = Box.__n5feceb66ffc86f38d952786c(current, previous);
        removed.Add((int) group[order[index - 1]]);
      }
    }
  }

  private void SortBoth(bool horizontal, BoxCollection other) {
    if (horizontal)
    {
      SortVertical();
      other.SortHorizontal();
    }
    else
    {
      SortHorizontal();
      other.SortVertical();
    }
  }

  /// <summary>
  /// Takes the xbv of the first box in others whose xca lies between the two boxes, with the range
  /// widened by that box's xbv. It adds the xbv of both boxes. Example: nothing found, xbv 1 and 2
  /// gives 3.
  /// </summary>
  private float MeasureGap(bool horizontal, Box first, Box second, BoxCollection others) {
    float width = 0f;
    if (horizontal)
    {
      for (int index = 0; index < others.Count; ++index)
      {
        Box box = others[index];
        if (box.xca().X <= second.xcg().X + box.xbv() && box.xca().X >= first.xch().X - box.xbv())
        {
          width = box.xbv();
          break;
        }
      }
    }
    else
    {
      for (int index = 0; index < others.Count; ++index)
      {
        Box box = others[index];
        if (box.xca().Y <= first.xbz().Y + box.xbv() && box.xca().Y >= second.xcf().Y - box.xbv())
        {
          width = box.xbv();
          break;
        }
      }
    }
    return width + first.xbv() + second.xbv();
  }

  /// <summary>
  /// Each pass that changes the list removes at least one box, so the do-while ends after at most
  /// Count passes.
  /// </summary>
  internal void Arrange(bool horizontal) {
    if (horizontal)
      SortVertical();
    else
      SortHorizontal();
    bool changed;
    do
    {
      ArrayList removed = new ArrayList();
      changed = false;
      // Scanning downward keeps removed in descending order, so each RemoveAt leaves the
      // still-pending lower indices in place. A joined box at index-1 can merge again on the next
      // step.
      for (int index = Count - 1; index >= 1; --index)
      {
        bool merged = false;
        Box current = this[index];
        Box previous = this[index - 1];
        Box joined = null;
        float offset = 0f;
        if (Overlaps(horizontal, current, previous, current.xbv() + previous.xbv()))
        {
          if (horizontal)
          {
            // Example: xbv 2 and 4 with a Y difference of 1 passes (1 ≤ 3). The offset is 1, y is
            // previous Y + 0.5, and 4 is passed below. In the vertical branch the offset is 0.5,
            // so 3.5 is passed.
            if (OrderingHelper.hlz(current.xcb(), previous.xcb()) && current.xca().Y - previous.xca().Y <= (current.xbv() + previous.xbv()) / 2f)
            {
              merged = true;
              offset = current.xca().Y - previous.xca().Y;
              float y = previous.xca().Y + offset / 2f;
              joined = new Box(new PointF(Math.Min(current.xcg().X, previous.xcg().X), y), new PointF(Math.Max(current.xch().X, previous.xch().X), y));
            }
          }
          else
          {
            if (OrderingHelper.hlz(current.xcb(), previous.xcb()) && current.xca().X - previous.xca().X <= (current.xbv() + previous.xbv()) / 2f)
            {
              merged = true;
              offset = (current.xca().X - previous.xca().X) / 2f;
              float x = previous.xca().X + offset;
              joined = new Box(new PointF(x, Math.Min(current.xcf().Y, previous.xcf().Y)), new PointF(x, Math.Max(current.xbz().Y, previous.xbz().Y)));
            }
          }
        }
        if (!merged)
          continue;
        removed.Add(index);
        joined.__n5feceb66ffc86f38d952786c((current.xbv() + previous.xbv()) / 2f + offset);
        joined.hkw(Math.Min(current.hkv(), previous.hkv()));
        joined.__n5feceb66ffc86f38d952786c(current.xcb());
        this[index - 1] = joined;
        changed = true;
      }
      for (int index = 0; index < removed.Count; ++index)
        acvq.RemoveAt((int) removed[index]);
    }
    while (changed);
  }

  /// <summary>
  /// Returns true only when second's start or end lies within first's span along the axis, widened
  /// by tolerance on each side.
  /// </summary>
  private static bool Overlaps(bool horizontal, Box first, Box second, float tolerance) {
    float low;
    float high;
    float start;
    float end;
    if (horizontal)
    {
      low = first.xcg().X - tolerance;
      high = first.xch().X + tolerance;
      start = second.xcg().X;
      end = second.xch().X;
    }
    else
    {
      low = first.xcf().Y - tolerance;
      high = first.xbz().Y + tolerance;
      start = second.xcf().Y;
      end = second.xbz().Y;
    }
    if (start >= low && start <= high)
      return true;
    return end >= low && end <= high;
  }

  internal override void Draw(Graphics graphics, PointF offset) {
    for (int index = 0; index < Count; ++index)
    {
      this[index].__n5feceb66ffc86f38d952786c(graphics, offset);
      // Labels each box with its list index at its xcg X and xcf Y, shifted by offset.
      graphics.DrawString(index.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[index].xcg().X - offset.X, this[index].xcf().Y - offset.Y);
    }
  }

  /// <summary>
  /// Calls xby on any box whose xca lies right of xcc, or level with it but lower in Y, before
  /// sorting with Box.xbw().
  /// </summary>
  internal void SortHorizontal() {
    for (int index = 0; index < Count; ++index)
    {
      Box box = this[index];
      if (box.xca().X > box.xcc().X)
        box.xby();
      else if (box.xca().X == box.xcc().X && box.xca().Y > box.xcc().Y)
        box.xby();
    }
    acvq.Sort(Box.xbw());
  }

  internal void SortVertical() {
    for (int index = 0; index < Count; ++index)
    {
      Box box = this[index];
      if (box.xca().Y > box.xcc().Y)
        box.xby();
      else if (box.xca().Y == box.xcc().Y && box.xca().X > box.xcc().X)
        box.xby();
    }
    acvq.Sort(Box.__n5feceb66ffc86f38d952786c());
  }

  internal void AddBox(Box box) {
    if (Contains(box))
      return;
    acvq.Add(box);
    acvp = Math.Min(acvp, box.hkv());
    acvo = Math.Max(acvo, box.hkv());
    if (acvm)
      acvn.__n5feceb66ffc86f38d952786c(box);
  }

  internal bool Contains(Box box) {
    bool flag = false;
    for (int index = 0; index < Count; ++index)
    {
      if (Box.xbv(this[index], box))
      {
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Removes only the last match found, scanning from the end.
  /// </summary>
  internal bool RemoveBox(Box box) {
    bool flag = false;
    for (int index = Count - 1; index >= 0; --index)
    {
      if (Box.xbv(this[index], box))
      {
        acvq.RemoveAt(index);
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Removes one match for every box in boxes. The result is true if any removal happened, and |=
  /// keeps every box processed.
  /// </summary>
  internal bool ContainsAny(BoxCollection boxes) {
    bool flag = false;
    for (int index = 0; index < boxes.Count; ++index)
      flag |= RemoveBox(boxes[index]);
    return flag;
  }

  internal int Count {
    get {
      return acvq.Count;
    }
  }
}
