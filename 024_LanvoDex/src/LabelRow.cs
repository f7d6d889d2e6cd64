/*
 * Holds an ordered list of BoundingBox entries and merges entries that lie close together along
 * one axis. AddItem appends boxes not already present and tracks the smallest and largest hwy()
 * values in agcv and agcu. When a BoxSink was supplied, AddItem also forwards each new box to it.
 * LayoutBoxes sorts the row and fuses adjacent overlapping boxes, pass after pass, until a pass
 * changes nothing. Reconcile groups boxes aligned within 3 units and merges neighbours, using a
 * second LabelRow sorted along the other axis to size the allowed gap.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelRow : ElementBase
{
   internal LabelRow()
   {
      // The maximum starts at the lowest short value and the minimum at the highest, so the first
      // AddItem sets both to that box's hwy().
      this.agcu = -32768;
      this.agcv = (int) short.MaxValue;
      this.agcw = new System.Collections.ArrayList();
   }

   internal LabelRow(BoxSink sink)
   {
      this.agcu = -32768;
      this.agcv = (int) short.MaxValue;
      this.agcw = new System.Collections.ArrayList();
      // With agcs set, AddItem passes every newly added box on to this sink.
      this.agct = sink;
      this.agcs = true;
   }

   internal BoundingBox this[int index]
   {
      get
      {
         return (BoundingBox) this.agcw[index];
      }
      set
      {
         // The setter only replaces existing slots and never grows the list, so an index equal to
         // Count throws.
         if (index >= this.Count)
            throw new System.ArgumentException("Out of bounds error: Attempt to place Entry at the specified position.");
         this.agcw[index] = (object) value;
      }
   }

   internal void Reconcile(bool vertical, LabelRow other)
   {
      // Sorting both rows first makes aligned boxes adjacent in this row and orders other along
      // the cross axis for MeasureGap.
      this.SortBoth(vertical, other);
      System.Collections.ArrayList group = new System.Collections.ArrayList();
      System.Collections.ArrayList removed = new System.Collections.ArrayList();
      int index = 1;
      while (index < this.Count)
      {
         group.Clear();
         // Extends the run while each box's zoi() coordinate (Y when vertical, X otherwise) is
         // within 3 units of its predecessor; Y values 10, 12, 14.5 form one group even though 10
         // and 14.5 differ by 4.5, because each step is under 3.
         while (true)
         {
            BoundingBox previous = this[index - 1];
            BoundingBox current = this[index];
            bool aligned;
            if (vertical)
               aligned = Math.Abs(previous.zoi().Y - current.zoi().Y) < 3f;
            else
               aligned = Math.Abs(previous.zoi().X - current.zoi().X) < 3f;
            if (!aligned)
               break;
            if (!group.Contains((object) (index - 1)))
               group.Add((object) (index - 1));
            if (!group.Contains((object) index))
               group.Add((object) index);
            ++index;
            if (index == this.Count)
               break;
         }
         // An unaligned pair leaves group empty and MergeCandidates then does nothing; the
         // increment makes the box that broke the run the previous box of the next comparison.
         this.MergeCandidates(vertical, this, other, group, removed);
         ++index;
      }
      // Removal waits until every group is handled, so the indices stored in group and removed
      // still refer to the same positions throughout the scan.
      removed.Sort(SortHelpers.hyc());
      for (int position = 0; position < removed.Count; ++position)
         this.agcw.RemoveAt((int) removed[position]);
   }

   private void MergeCandidates(bool vertical, LabelRow row, LabelRow other, System.Collections.ArrayList group, System.Collections.ArrayList removed)
   {
      // Each member is keyed by its cross-axis start (zoo().X when vertical, zon().Y otherwise),
      // and the int array hyc returns for those keys is used as the visiting order of group
      // positions.
      float[] keys = new float[group.Count];
      if (vertical)
      {
         for (int index = 0; index < group.Count; ++index)
            keys[index] = row[(int) group[index]].zoo().X;
      }
      else
      {
         for (int index = 0; index < group.Count; ++index)
            keys[index] = row[(int) group[index]].zon().Y;
      }
      int[] order = SortHelpers.hyc(keys);
      // A merge writes the combined box into the second slot, so the next pair starts from the
      // merged box; a chain of close boxes collapses into its last member while the earlier slots
      // are queued for removal.
      for (int index = 1; index < group.Count; ++index)
      {
         BoundingBox first = row[(int) group[order[index - 1]]];
         BoundingBox second = row[(int) group[order[index]]];
         float distance;
         if (vertical)
            distance = Math.Min(Math.Abs(first.zoi().X - second.zoi().X), Math.Abs(first.zok().X - second.zoi().X));
         else
            distance = Math.Min(Math.Abs(first.zoi().Y - second.zoi().Y), Math.Abs(first.zok().Y - second.zoi().Y));
         // The threshold is twice MeasureGap: with zod() of 1 on both boxes and no matching box in
         // other it is 2 * (0 + 1 + 1) = 4.
         bool merge = SortHelpers.hyc(first.zoj(), second.zoj()) && distance < 2f * this.MeasureGap(vertical, first, second, other);
         if (merge)
         {
            row[(int) group[order[index]]] = BoundingBox.__n5feceb66ffc86f38d952786c(second, first);
            removed.Add((object) (int) group[order[index - 1]]);
         }
      }
   }

   private void SortBoth(bool vertical, LabelRow other)
   {
      if (vertical)
      {
         this.SortVertically();
         other.SortItems();
      }
      else
      {
         this.SortItems();
         other.SortVertically();
      }
   }

   private float MeasureGap(bool vertical, BoundingBox first, BoundingBox second, LabelRow other)
   {
      // Stays 0 when no box in other falls in the window, so the gap then depends only on the two
      // boxes' zod().
      float width = 0f;
      if (vertical)
      {
         for (int index = 0; index < other.Count; ++index)
         {
            BoundingBox box = other[index];
            // Takes the zod() of the first box in other whose zoi().X lies between first.zop().X
            // and second.zoo().X, each widened by that box's own zod().
            if (box.zoi().X <= second.zoo().X + box.zod() && box.zoi().X >= first.zop().X - box.zod())
            {
               width = box.zod();
               break;
            }
         }
      }
      else
      {
         for (int index = 0; index < other.Count; ++index)
         {
            BoundingBox box = other[index];
            if (box.zoi().Y <= first.zoh().Y + box.zod() && box.zoi().Y >= second.zon().Y - box.zod())
            {
               width = box.zod();
               break;
            }
         }
      }
      return width + first.zod() + second.zod();
   }

   internal void LayoutBoxes(bool vertical)
   {
      if (vertical)
         this.SortVertically();
      else
         this.SortItems();
      bool merged;
      do
      {
         System.Collections.ArrayList removed = new System.Collections.ArrayList();
         merged = false;
         // Walks backwards so indices enter removed in descending order and RemoveAt never shifts
         // one still to be removed; after a join, the next step compares the joined box now at
         // index - 1 with its predecessor.
         for (int index = this.Count - 1; index >= 1; --index)
         {
            bool join = false;
            BoundingBox current = this[index];
            BoundingBox previous = this[index - 1];
            BoundingBox joined = null;
            float offset = 0f;
            // A join needs cross-axis spans overlapping within the sum of both zod() values, hyc
            // accepting their zoj() values, and a main-axis gap of at most half that sum.
            if (LabelRow.Overlaps(vertical, current, previous, current.zod() + previous.zod()) && SortHelpers.hyc(current.zoj(), previous.zoj()))
            {
               if (vertical)
               {
                  if (current.zoi().Y - previous.zoi().Y <= (current.zod() + previous.zod()) / 2f)
                  {
                     join = true;
                     // Previous Y 10, current Y 11, both zod() 2: 1 <= 2, offset is 1, the joined
                     // line sits at Y 10.5 and receives (2 + 2) / 2 + 1 = 3 below.
                     offset = current.zoi().Y - previous.zoi().Y;
                     float y = previous.zoi().Y + offset / 2f;
                     PointF start = new PointF(Math.Min(current.zoo().X, previous.zoo().X), y);
                     joined = new BoundingBox(start, new PointF(Math.Max(current.zop().X, previous.zop().X), y));
                  }
               }
               else
               {
                  if (current.zoi().X - previous.zoi().X <= (current.zod() + previous.zod()) / 2f)
                  {
                     join = true;
                     // Here offset is already half the X difference, so the value passed below
                     // grows by half the difference rather than the whole difference as in the
                     // vertical branch.
                     offset = (current.zoi().X - previous.zoi().X) / 2f;
                     float x = previous.zoi().X + offset;
                     PointF start = new PointF(x, Math.Min(current.zon().Y, previous.zon().Y));
                     joined = new BoundingBox(start, new PointF(x, Math.Max(current.zoh().Y, previous.zoh().Y)));
                  }
               }
            }
            if (join)
            {
               removed.Add((object) index);
               joined.__n5feceb66ffc86f38d952786c((current.zod() + previous.zod()) / 2f + offset);
               // The joined box keeps the smaller hwy() of the pair and the zoj() of current.
               joined.hwz(Math.Min(current.hwy(), previous.hwy()));
               joined.__n5feceb66ffc86f38d952786c(current.zoj());
               this[index - 1] = joined;
               merged = true;
            }
         }
         // Any join triggers another pass, because a joined box may now overlap a neighbour it did
         // not overlap before.
         for (int position = 0; position < removed.Count; ++position)
            this.agcw.RemoveAt((int) removed[position]);
      }
      while (merged);
   }

   private static bool Overlaps(bool vertical, BoundingBox first, BoundingBox second, float margin)
   {
      float low;
      float high;
      float start;
      float end;
      if (vertical)
      {
         low = first.zoo().X - margin;
         high = first.zop().X + margin;
         start = second.zoo().X;
         end = second.zop().X;
      }
      else
      {
         low = first.zon().Y - margin;
         high = first.zoh().Y + margin;
         start = second.zon().Y;
         end = second.zoh().Y;
      }
      // Only the ends of second are tested, so a second span that encloses the whole widened first
      // span returns false.
      if (start >= low && start <= high)
         return true;
      return end >= low && end <= high;
   }

   internal override void Draw(Graphics graphics, PointF origin)
   {
      for (int index = 0; index < this.Count; ++index)
      {
         this[index].__n5feceb66ffc86f38d952786c(graphics, origin);
         string s = index.ToString();
         Font font = new Font("", 3f);
         SolidBrush solidBrush = new SolidBrush(Color.Black);
         // Each index label is placed at the box's zoo().X, zon().Y corner, shifted by origin, in
         // a 3-point font with an empty family name.
         float x = this[index].zoo().X - origin.X;
         float y = this[index].zon().Y - origin.Y;
         graphics.DrawString(s, font, (Brush) solidBrush, x, y);
      }
   }

   internal void SortItems()
   {
      for (int index = 0; index < this.Count; ++index)
      {
         BoundingBox box = this[index];
         // Calls zog() on each box whose zoi() end has a larger X than its zok() end, or equal X
         // and larger Y, before sorting with the zoe() comparer.
         if (box.zoi().X > box.zok().X)
            box.zog();
         else if (box.zoi().X == box.zok().X && box.zoi().Y > box.zok().Y)
            box.zog();
      }
      this.agcw.Sort(BoundingBox.zoe());
   }

   internal void SortVertically()
   {
      for (int index = 0; index < this.Count; ++index)
      {
         BoundingBox box = this[index];
         // Same as SortItems with Y as the primary coordinate and X breaking ties.
         if (box.zoi().Y > box.zok().Y)
            box.zog();
         else if (box.zoi().Y == box.zok().Y && box.zoi().X > box.zok().X)
            box.zog();
      }
      this.agcw.Sort(BoundingBox.__n5feceb66ffc86f38d952786c());
   }

   internal void AddItem(BoundingBox box)
   {
      // Boxes matching an entry by BoundingBox.zod are ignored, so the bounds and the sink see
      // only new boxes.
      if (this.Contains(box))
         return;
      this.agcw.Add((object) box);
      this.agcv = Math.Min(this.agcv, box.hwy());
      this.agcu = Math.Max(this.agcu, box.hwy());
      if (this.agcs)
         this.agct.__n5feceb66ffc86f38d952786c(box);
   }

   internal bool Contains(BoundingBox box)
   {
      bool flag = false;
      int index = 0;
      while (index < this.Count)
      {
         if (BoundingBox.zod(this[index], box))
         {
            flag = true;
            break;
         }
         ++index;
      }
      return flag;
   }

   internal bool Remove(BoundingBox box)
   {
      bool flag = false;
      // Scans from the end and removes only the last match, returning false when nothing matches.
      int index = this.Count - 1;
      while (index >= 0)
      {
         if (BoundingBox.zod(this[index], box))
         {
            this.agcw.RemoveAt(index);
            flag = true;
            break;
         }
         --index;
      }
      return flag;
   }

   internal bool RemoveAll(LabelRow row)
   {
      bool flag = false;
      // Each entry of row removes at most one match; the result is true if any entry removed
      // something.
      for (int index = 0; index < row.Count; ++index)
         flag |= this.Remove(row[index]);
      return flag;
   }

   internal int Count
   {
      get
      {
         return this.agcw.Count;
      }
   }
}
