/*
 * Holds a list of line segments and tidies it by orienting, sorting and fusing segments that lie
 * close together. Arrange repeatedly fuses neighbouring segments that overlap in extent, share a
 * colour and sit close across the line direction. BuildLayout groups segments whose start
 * coordinates nearly coincide across the line direction and chains them end to end; it uses a
 * second list of crossing segments to widen the allowed gap. AddSegment tracks the depth range and
 * can forward each new segment to its document.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SegmentList : PageBase
{
   internal SegmentList()
   {
      // Extreme starting values let the first AddSegment overwrite both bounds through Math.Min
      // and Math.Max; a first segment of depth 5 sets both to 5.
      this.maxDepth = -32768;
      this.minDepth = 32767;
      this.segments = new ArrayList();
   }

   internal SegmentList(Document3 document)
   {
      this.maxDepth = -32768;
      this.minDepth = 32767;
      this.segments = new ArrayList();
      this.document = document;
      // With this set, each segment accepted by AddSegment is also passed to
      // document.RegisterSegment.
      this.notifyDocument = true;
   }

   internal LineSegment2 this[int index]
   {
      get
      {
         return (LineSegment2) this.segments[index];
      }
      set
      {
         // The setter only replaces an existing slot; an index equal to ItemCount throws instead
         // of appending.
         if (index >= this.ItemCount)
         {
            throw new ArgumentException("\ue034\u4b36\ueb38\ue03a\ub63c\uc93e\udc40\u6642\uf044\ub246\ue648\uca4a\ud24c\ue04e\u6650\u9e52\uec54\uce56\ufd58\uc65a\vc9276\uc97a");
         }
         this.segments[index] = (object) value;
      }
   }

   /// <summary>
   /// Both lists are sorted first, then runs of neighbours are found and each run is merged;
   /// deletions wait until the scan ends so the indices held in the groups stay valid while it
   /// runs.
   /// </summary>
   internal void BuildLayout(bool horizontal, SegmentList others)
   {
      this.SortPair(horizontal, others);
      ArrayList group = new ArrayList();
      ArrayList removed = new ArrayList();
      int index = 1;
      while (index < this.ItemCount)
      {
         group.Clear();
         bool close;
         do
         {
            LineSegment2 previous = this[index - 1];
            LineSegment2 current = this[index];
            if (horizontal)
               close = Math.Abs(previous.StartPoint.Y - current.StartPoint.Y) < 3f;
            else
               close = Math.Abs(previous.StartPoint.X - current.StartPoint.X) < 3f;
            // Horizontal trace with start Y values 10, 11, 20: index 1 is close, so the group is
            // {0, 1}; index 2 is not, so the run ends, MergeGroup gets {0, 1} and index moves to
            // 3.
            if (close)
            {
               if (!group.Contains((object) (index - 1)))
                  group.Add((object) (index - 1));
               if (!group.Contains((object) index))
                  group.Add((object) index);
               ++index;
            }
         }
         while (close && index != this.ItemCount);
         this.MergeGroup(horizontal, this, others, group, removed);
         ++index;
      }
      // Removal happens in the order set by ShapePainter.DescendingOrder over the indices
      // MergeGroup queued.
      removed.Sort(ShapePainter.DescendingOrder());
      for (int i = 0; i < removed.Count; ++i)
         this.segments.RemoveAt((int) removed[i]);
   }

   /// <summary>
   /// Members are ordered by their lowest coordinate along the line; each accepted pair stores the
   /// combined segment in the later slot and queues the earlier one, so a chain accumulates into
   /// its last member.
   /// </summary>
   private void MergeGroup(bool horizontal, SegmentList source, SegmentList others, ArrayList group, ArrayList removed)
   {
      float[] positions = new float[group.Count];
      if (horizontal)
      {
         for (int i = 0; i < group.Count; ++i)
            positions[i] = source[(int) group[i]].MinXPoint().X;
      }
      else
      {
         for (int i = 0; i < group.Count; ++i)
            positions[i] = source[(int) group[i]].MinYPoint().Y;
      }
      int[] order = ShapePainter.SortedIndices(positions);
      for (int index = 1; index < group.Count; ++index)
      {
         LineSegment2 first = source[(int) group[order[index - 1]]];
         LineSegment2 second = source[(int) group[order[index]]];
         float distance;
         // The gap is the smaller of start-to-start and end-to-start along the line direction.
         if (horizontal)
            distance = Math.Min(Math.Abs(first.StartPoint.X - second.StartPoint.X), Math.Abs(first.EndPoint.X - second.StartPoint.X));
         else
            distance = Math.Min(Math.Abs(first.StartPoint.Y - second.StartPoint.Y), Math.Abs(first.EndPoint.Y - second.StartPoint.Y));
         // With thicknesses 1 and 1 and no crossing line, GetSpacing gives 2, so pieces of the
         // same colour merge when the gap is under 4.
         if (ShapePainter.SameColor(first.LineColor, second.LineColor) && distance < 2f * this.GetSpacing(horizontal, first, second, others))
         {
            source[(int) group[order[index]]] = LineSegment2.Combine(second, first);
            removed.Add((object) (int) group[order[index - 1]]);
         }
      }
   }

   /// <summary>
   /// The two lists are always sorted the opposite way: this list by SortByHeight and others by
   /// SortSegments when horizontal, and the reverse otherwise.
   /// </summary>
   private void SortPair(bool horizontal, SegmentList others)
   {
      if (horizontal)
      {
         this.SortByHeight();
         others.SortSegments();
      }
      else
      {
         this.SortSegments();
         others.SortByHeight();
      }
   }

   /// <summary>
   /// Returns the sum of both thicknesses plus the thickness of the first line in others whose
   /// start lies between the two segments, each bound widened by that line's own thickness; only
   /// the first such line counts.
   /// </summary>
   private float GetSpacing(bool horizontal, LineSegment2 first, LineSegment2 second, SegmentList others)
   {
      float extra = 0.0f;
      if (horizontal)
      {
         for (int index = 0; index < others.ItemCount; ++index)
         {
            LineSegment2 other = others[index];
            if (other.StartPoint.X <= second.MinXPoint().X + other.Thickness && other.StartPoint.X >= first.MaxXPoint().X - other.Thickness)
            {
               extra = other.Thickness;
               break;
            }
         }
      }
      else
      {
         for (int index = 0; index < others.ItemCount; ++index)
         {
            LineSegment2 other = others[index];
            if (other.StartPoint.Y <= first.MaxYPoint().Y + other.Thickness && other.StartPoint.Y >= second.MinYPoint().Y - other.Thickness)
            {
               extra = other.Thickness;
               break;
            }
         }
      }
      return extra + first.Thickness + second.Thickness;
   }

   /// <summary>
   /// Passes repeat until one makes no merge, so a newly combined segment can merge again with its
   /// next neighbour on a later pass.
   /// </summary>
   internal void Arrange(bool horizontal)
   {
      if (!horizontal)
         this.SortSegments();
      else
         this.SortByHeight();
      bool merged;
      do
      {
         ArrayList removed = new ArrayList();
         merged = false;
         // Walking from the end fills removed in falling order, so the RemoveAt calls below do not
         // shift indices still pending; the combined segment written to index - 1 is the one
         // compared in the next step.
         for (int index = this.ItemCount - 1; index >= 1; --index)
         {
            LineSegment2 current = this[index];
            LineSegment2 previous = this[index - 1];
            LineSegment2 combined = null;
            float offset = 0f;
            float halfWidth = (current.Thickness + previous.Thickness) / 2f;
            if (SegmentList.Overlaps(horizontal, current, previous, current.Thickness + previous.Thickness)
                && ShapePainter.SameColor(current.LineColor, previous.LineColor))
            {
               if (horizontal)
               {
                  // Horizontal trace: lines at Y 10 and 11, each 2 thick, give halfWidth 2 and
                  // offset 1, so the result sits at Y 10.5 spanning both X ranges.
                  if (current.StartPoint.Y - previous.StartPoint.Y <= halfWidth)
                  {
                     offset = current.StartPoint.Y - previous.StartPoint.Y;
                     float y = previous.StartPoint.Y + offset / 2f;
                     PointF start = new PointF(Math.Min(current.MinXPoint().X, previous.MinXPoint().X), y);
                     combined = new LineSegment2(start, new PointF(Math.Max(current.MaxXPoint().X, previous.MaxXPoint().X), y));
                  }
               }
               else
               {
                  if (current.StartPoint.X - previous.StartPoint.X <= halfWidth)
                  {
                     offset = (current.StartPoint.X - previous.StartPoint.X) / 2f;
                     float x = previous.StartPoint.X + offset;
                     PointF start = new PointF(x, Math.Min(current.MinYPoint().Y, previous.MinYPoint().Y));
                     combined = new LineSegment2(start, new PointF(x, Math.Max(current.MaxYPoint().Y, previous.MaxYPoint().Y)));
                  }
               }
            }
            if (combined != null)
            {
               removed.Add((object) index);
               // In the trace above this gives thickness 3; depth takes the smaller of the two and
               // colour comes from the current segment.
               combined.Thickness = halfWidth + offset;
               combined.SetDepth(Math.Min(current.GetDepth(), previous.GetDepth()));
               combined.LineColor = current.LineColor;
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
   /// Returns true when either end of the second segment falls inside the first segment's range
   /// widened by tolerance on both sides; only the second segment's ends are tested. First at X 0
   /// to 10 with tolerance 2 gives -2 to 12, so a second at 11 to 30 overlaps.
   /// </summary>
   private static bool Overlaps(bool horizontal, LineSegment2 first, LineSegment2 second, float tolerance)
   {
      float low;
      float high;
      float start;
      float end;
      if (horizontal)
      {
         low = first.MinXPoint().X - tolerance;
         high = first.MaxXPoint().X + tolerance;
         start = second.MinXPoint().X;
         end = second.MaxXPoint().X;
      }
      else
      {
         low = first.MinYPoint().Y - tolerance;
         high = first.MaxYPoint().Y + tolerance;
         start = second.MinYPoint().Y;
         end = second.MaxYPoint().Y;
      }
      if (start >= low && start <= high)
         return true;
      return end >= low && end <= high;
   }

   /// <summary>
   /// Draws each segment, then writes its index in small black text at its lowest X and lowest Y,
   /// both shifted by offset.
   /// </summary>
   internal override void DrawLabels(Graphics graphics, PointF offset)
   {
      for (int index = 0; index < this.ItemCount; ++index)
      {
         this[index].Draw(graphics, offset);
         string s = index.ToString();
         Font font = new Font("\ud938\u0e24\uea27\ud428\u53f4\u4952\u4d3d\ub45f\u4b50\u6f3a\u723d\u483f\u537b\ue608\ubc27\uecae\u9951\ubd1b\ub2af", 3f);
         SolidBrush solidBrush = new SolidBrush(Color.Black);
         float x = this[index].MinXPoint().X - offset.X;
         PointF pointF = this[index].MinYPoint();
         graphics.DrawString(s, font, (Brush) solidBrush, x, pointF.Y - offset.Y);
      }
   }

   /// <summary>
   /// Each segment is turned so X rises, or Y rises when X is equal, before the list is sorted with
   /// LineSegment2.ByYOrder.
   /// </summary>
   internal void SortSegments()
   {
      for (int index = 0; index < this.ItemCount; ++index)
      {
         PointF start = this[index].StartPoint;
         PointF end = this[index].EndPoint;
         if (start.X > end.X)
            this[index].Reverse();
         else if (start.X == end.X && start.Y > end.Y)
            this[index].Reverse();
      }
      this.segments.Sort(LineSegment2.ByYOrder());
   }

   /// <summary>
   /// Mirror of SortSegments: each segment is turned so Y rises, or X rises when Y is equal, then
   /// the list is sorted with LineSegment2.ByXOrder.
   /// </summary>
   internal void SortByHeight()
   {
      for (int index = 0; index < this.ItemCount; ++index)
      {
         PointF start = this[index].StartPoint;
         PointF end = this[index].EndPoint;
         if (start.Y > end.Y)
            this[index].Reverse();
         else if (start.Y == end.Y && start.X > end.X)
            this[index].Reverse();
      }
      this.segments.Sort(LineSegment2.ByXOrder());
   }

   /// <summary>
   /// A segment equal to one already held is ignored, so the depth bounds and document registration
   /// happen only for new segments.
   /// </summary>
   internal void AddSegment(LineSegment2 segment)
   {
      if (this.Contains(segment))
         return;
      this.segments.Add((object) segment);
      this.minDepth = Math.Min(this.minDepth, segment.GetDepth());
      this.maxDepth = Math.Max(this.maxDepth, segment.GetDepth());
      if (this.notifyDocument)
      {
         this.document.RegisterSegment(segment);
      }
   }

   internal bool Contains(LineSegment2 segment)
   {
      bool flag = false;
      for (int index = 0; index < this.ItemCount; ++index)
      {
         if (LineSegment2.IsEqualTo(this[index], segment))
         {
            flag = true;
            break;
         }
      }
      return flag;
   }

   /// <summary>
   /// The search runs from the end, so only the last matching segment is removed.
   /// </summary>
   internal bool RemoveSegment(LineSegment2 segment)
   {
      for (int index = this.ItemCount - 1; index >= 0; --index)
      {
         if (LineSegment2.IsEqualTo(this[index], segment))
         {
            this.segments.RemoveAt(index);
            return true;
         }
      }
      return false;
   }

   /// <summary>
   /// Removes from this list each segment that matches one in other and returns true if any was
   /// removed; other is left unchanged.
   /// </summary>
   internal bool IntersectsWith(SegmentList other)
   {
      bool flag = false;
      for (int index = 0; index < other.ItemCount; ++index)
         flag |= this.RemoveSegment(other[index]);
      return flag;
   }

   internal int ItemCount
   {
      get
      {
         return this.segments.Count;
      }
   }
}
