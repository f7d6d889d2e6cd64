/*
 * Collects layout elements into one line group. Text blocks and spacers are either added as new
 * cells or merged into an existing text block at the same vertical position. Nested groups and raw
 * text elements are flattened or wrapped so that they end up on that same path. The vertical
 * offsets between consecutive cells, produced by GetDeltas, drive AverageGap and PreferredHeight.
 * PreferredHeight falls back to the parent line's offsets, then to item heights, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.CreateView.Caret
{
    /// <summary>
    /// A line-level element group, filled through ProcessItems or Traverse, whose cells are kept in
    /// insertion order.
    /// </summary>
    internal class LineGroup : ElementGroup
    {
        /// <summary>
        /// Read by Traverse: below this ratio in both directions, an element is appended as its own
        /// cell with no merge attempt.
        /// </summary>
        internal static float OverlapThreshold = 0.75f;
        internal static float PositionTolerance = 1.5f;

        internal override void Draw(RenderContext A_0)
        {
            // The group's contents are drawn first and the frame around Bounds second.
            base.Draw(A_0);
            RenderHelper.DrawFrame(A_0, this.Bounds, RenderHelper.FrameColor);
        }

        /// <summary>
        /// Returns true for every kind it handles and false otherwise. The TextBlock check must
        /// come before the ElementGroup check, because a TextBlock is cast to ElementGroup below
        /// and would otherwise be flattened instead of added.
        /// </summary>
        internal override bool Traverse(LayoutElement A_0)
        {
            if (A_0 is TextBlock || A_0 is SpacerElement)
            {
                // Only an element that overlaps this line by at least 75% one way or the other is
                // considered for merging.
                if (!(GeometryHelper.OverlapRatio(A_0, this) >= OverlapThreshold) && !(GeometryHelper.OverlapRatio(this, A_0) >= OverlapThreshold))
                {
                    base.Traverse(A_0);
                    return true;
                }
                bool merged = false;
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // Looks for the first cell that is a TextBlock with a matching Position.Y and
                    // a bounds top within 1.5. The element is handed to that block's own Traverse,
                    // and the search stops.
                    while (enumerator.MoveNext())
                    {
                        LayoutCell cell = (LayoutCell)enumerator.Current;
                        PointF position = cell.Element.Position;
                        if (!GeometryHelper.NearlyEqual(position.Y, A_0.Position.Y))
                            continue;
                        RectangleF bounds = cell.Element.Bounds;
                        if (!GeometryHelper.NearlyEqual(bounds.Y, A_0.Bounds.Y, 1.5))
                            continue;
                        if (!(cell.Element is TextBlock))
                            continue;
                        ((ElementGroup)cell.Element).Traverse(A_0);
                        merged = true;
                        break;
                    }
                }
                finally
                {
                    // Disposes the enumerator the same way a foreach loop would.
                    if (enumerator is IDisposable)
                        (enumerator as IDisposable).Dispose();
                }
                // If no cell qualified, the element becomes a new cell of this line.
                if (!merged)
                    base.Traverse(A_0);
                return true;
            }

            LineGroup lineGroup = A_0 as LineGroup;
            if (lineGroup != null)
            {
                // Each cell of a nested line is re-traversed on its own, so each one can merge or
                // append independently.
                foreach (LayoutCell cell in lineGroup)
                    this.Traverse(cell.Element);
                return true;
            }

            TextElement textElement = A_0 as TextElement;
            if (textElement != null)
            {
                // A raw text element is wrapped and re-entered, so it takes the TextBlock branch
                // above.
                TextBlock textBlock = new TextBlock(textElement);
                this.Traverse(textBlock);
                return true;
            }

            ElementGroup elementGroup = A_0 as ElementGroup;
            if (elementGroup != null)
            {
                foreach (LayoutCell cell in elementGroup)
                    this.Traverse(cell.Element);
                return true;
            }
            return false;
        }

        internal override void ProcessItems(ArrayList A_0)
        {
            // Items are traversed in list order, and that order decides which existing cell a
            // later element merges into.
            foreach (LayoutElement A_0_1 in A_0)
                this.Traverse(A_0_1);
        }

        /// <summary>
        /// Mean cell-to-cell Y offset divided by ReferenceHeight. It is 0 when the line has two or
        /// fewer cells.
        /// </summary>
        internal float AverageGap
        {
            get
            {
                double num = 0.0;
                if (this.Count > 2)
                {
                    num = StatisticsHelper.Average(this.GetDeltas());
                    num /= this.ReferenceHeight();
                }
                return (float)num;
            }
        }

        /// <summary>
        /// Gives the Y differences between neighbouring items in the range from A_0 up to, but not
        /// including, A_1. For example, A_0=2 and A_1=5 gives item3−item2 and item4−item3.
        /// </summary>
        internal ArrayList GetSpacings(int A_0, int A_1)
        {
            if (A_0 < 0 || A_1 > this.Count)
                throw new ArgumentException("offset" + this.ToString());
            ArrayList arrayList = new ArrayList();
            int num = A_1 - A_0 - 1;
            for (int index = 0; index < num; ++index)
            {
                double spacing = this.GetItem(index + A_0 + 1).Position.Y - this.GetItem(index + A_0).Position.Y;
                arrayList.Add((object)spacing);
            }
            return arrayList;
        }

        /// <summary>
        /// Gives Count−1 offsets, or an empty list with fewer than two items. For example, Y values
        /// 0, 14, 30 give 14 and 16.
        /// </summary>
        internal ArrayList GetDeltas()
        {
            ArrayList arrayList = new ArrayList();
            double num;
            if (this.Count > 1)
            {
                num = this.GetItem(0).Position.Y;
                for (int index = 1; index < this.Count; ++index)
                {
                    double y = this.GetItem(index).Position.Y;
                    double num2 = y - num;
                    arrayList.Add((object)num2);
                    num = y;
                }
            }
            return arrayList;
        }

        /// <summary>
        /// Matches on exact Y equality rather than identity. A match at position i returns i−1, the
        /// index in GetDeltas of the offset leading to that item, and item 0 is never matched.
        /// </summary>
        internal int IndexOf(LayoutElement A_0)
        {
            for (int index = 1; index < this.Count; ++index)
            {
                if ((double)this.GetItem(index).Position.Y == (double)A_0.Position.Y)
                    return index - 1;
            }
            return -1;
        }

        internal float PreferredHeight
        {
            get
            {
                double num = 0.0;
                if (this.Count > 1)
                {
                    ArrayList arrayList = this.GetDeltas();
                    num = StatisticsHelper.Average(arrayList);
                    // Rounds the mean to the nearest 0.5. For example, 13.3 → 26.6 → 27 → 13.5,
                    // which becomes 13 after the int conversion at return.
                    num *= 2.0;
                    num = Math.Round(num);
                    num /= 2.0;
                }
                else if (this.Parent != null)
                {
                    LineGroup parent = this.Parent as LineGroup;
                    if (parent != null)
                    {
                        ArrayList deltas = parent.GetDeltas();
                        // A single-cell line takes the offset leading to it inside the parent
                        // line, or the parent's whole preferred height if it is not found.
                        int index = parent.IndexOf(this);
                        if (index <= -1)
                            num = parent.PreferredHeight;
                        else
                            num = (double)deltas[index];
                        // A small offset gives way to a taller bounds height. For example, an
                        // offset of 4 with a height of 10 gives 10.
                        if (num < 6.0 && this.Bounds.Height - num > 1.0)
                            num = this.Bounds.Height;
                    }
                }
                if (num == 0.0 && this.Count == 1)
                {
                    // Takes the largest height over the single cell's items, counting spacers as 1
                    // and other items as their height plus 0.5.
                    for (int index = 0; index < this.GetItem(0).ItemCount; ++index)
                    {
                        if (this.GetItem(0).GetItem(index) is SpacerElement)
                            num = Math.Max(num, 1.0);
                        else
                            num = Math.Max(num, this.GetItem(0).GetItem(index).Bounds.Height + 0.5);
                    }
                }
                // With nothing measurable, the default height is 12, and negative results are
                // clamped to 0.
                if (num == 0.0)
                    num = 12.0;
                if (num < 0.0)
                    return 0;
                return (int)num;
            }
        }

        /// <summary>
        /// Delegates to DetectAlignment, which yields Left for every line.
        /// </summary>
        internal HorizontalAlignmentEnum Alignment
        {
            get
            {
                return this.DetectAlignment();
            }
        }

        private HorizontalAlignmentEnum DetectAlignment()
        {
            return HorizontalAlignmentEnum.Left;
        }
    }
}
