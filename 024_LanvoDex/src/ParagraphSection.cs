/*
 * Groups layout elements into rows of a paragraph and derives line spacing and margin measurements
 * from the row positions. TryArrange is the entry point: it flattens containers, wraps text in a
 * new group and either appends a group as a new row or merges it into an existing row at the same
 * height. The measurement members (AverageGap, GetYDeltas, ComputedSpacing, CollectMargins) then
 * read the rows through RowCount and GetRow. ComputedSpacing may climb to a parent
 * ParagraphSection to borrow its spacing, so it depends on the parent's rows being arranged first.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Collections;
using System.Drawing;

	internal partial class ParagraphSection : LayoutContainer
	{
        /// <summary>
        /// Draws the content onto the surface.
        /// </summary>
        /// <param name="surface">The surface to draw on.</param>
        internal override void Accept(DrawingSurface surface)
        {
            base.Accept(surface);
            // Drawn after the base content, so the outline appears on top of it.
            DrawHelper.DrawRectangle(surface, this.Bounds, DrawHelper.OutlinePen);
        }

        /// <summary>
        /// Returns true once the element has been placed, or its children handed on, and false only
        /// for element kinds it cannot handle.
        /// </summary>
        internal override bool TryArrange(LayoutElement element)
        {
            // Groups and breaks become rows; every other handled kind below is turned into these
            // by wrapping or flattening.
            if (element is ElementGroup || element is BreakElement)
            {
                // The overlap must be below LineGapThreshold (0.75) in both directions for the
                // element to count as a separate line and be appended as its own row.
                if (GeometryHelper.OverlapRatio(element, this) < ParagraphSection.LineGapThreshold
                    && GeometryHelper.OverlapRatio(this, element) < ParagraphSection.LineGapThreshold)
                {
                    base.TryArrange(element);
                    return true;
                }
                // Otherwise the element overlaps this section, so it is merged into the first
                // existing group whose Location.Y matches and whose Bounds.Y is within 1.5 units.
                bool placed = false;
                foreach (ElementEntry entry in this)
                {
                    PointF location = entry.Element.Location;
                    if (!GeometryHelper.NearlyEqual(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = entry.Element.Bounds;
                    if (!GeometryHelper.NearlyEqual(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    ElementGroup group = entry.Element as ElementGroup;
                    if (group == null)
                    {
                        continue;
                    }
                    LayoutContainer container = group;
                    container.TryArrange(element);
                    placed = true;
                    break;
                }
                // No matching group was found, so the element still becomes a new row.
                if (!placed)
                {
                    base.TryArrange(element);
                }
                return true;
            }
            // This check must come before the general LayoutContainer case, because a nested
            // section is flattened entry by entry into this one.
            ParagraphSection section = element as ParagraphSection;
            if (section != null)
            {
                foreach (ElementEntry entry in section)
                {
                    this.TryArrange(entry.Element);
                }
                return true;
            }
            TextElement text = element as TextElement;
            if (text != null)
            {
                // The text is wrapped in a new ElementGroup and re-entered, so it goes through the
                // row-matching logic above.
                ElementGroup row = new ElementGroup(text);
                this.TryArrange(row);
                return true;
            }
            // Any other container is flattened; ElementGroup never reaches here because the first
            // branch takes it.
            LayoutContainer container2 = element as LayoutContainer;
            if (container2 != null)
            {
                foreach (ElementEntry entry in container2)
                {
                    this.TryArrange(entry.Element);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Elements are arranged in list order, and false results are ignored, so unsupported
        /// elements are silently dropped.
        /// </summary>
        internal override void ArrangeEach(ArrayList elements)
        {
            foreach (LayoutElement item in elements)
            {
                this.TryArrange(item);
            }
        }

        /// <summary>
        /// Gets the average vertical distance between rows relative to the reference size.
        /// </summary>
        /// <value>The average row gap.</value>
        internal float AverageGap
        {
            get
            {
                double num = 0.0;
                // Needs at least three rows (two gaps); for example, rows at Y 0, 12 and 24
                // average 12, which becomes 1.2 when ReferenceSize is 10. Fewer rows give 0.
                if (this.RowCount() > 2)
                {
                    num = LayoutUtils.Average(this.GetYDeltas());
                    num /= this.ReferenceSize();
                }
                return (float)num;
            }
        }

        /// <summary>
        /// Returns the end - start - 1 gaps between consecutive rows start..end-1; for start 1 and
        /// end 4 these are row2-row1 and row3-row2. If end is not greater than start, the list is
        /// empty.
        /// </summary>
        internal ArrayList GetRowDeltas(int start, int end)
        {
            if (start >= 0 && end <= this.RowCount())
            {
                ArrayList arrayList = new ArrayList();
                int num = end - start - 1;
                for (int num2 = 0; num2 < num; num2++)
                {
                    float y = this.GetRow(num2 + start + 1).Location.Y;
                    double num3 = y - this.GetRow(num2 + start).Location.Y;
                    arrayList.Add(num3);
                }
                return arrayList;
            }
            // Thrown when start is negative or end exceeds RowCount.
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("üʯણææĜ繺瞼䲾鵀ɂꡄوՆ䩈Ũ", 1) + this.ToString());
        }

        /// <summary>
        /// Returns RowCount - 1 boxed doubles, where entry i is the Y distance from row i to row
        /// i+1; the list is empty for zero or one row.
        /// </summary>
        internal ArrayList GetYDeltas()
        {
            ArrayList arrayList = new ArrayList();
            if (this.RowCount() > 1)
            {
                double num = this.GetRow(0).Location.Y;
                for (int i = 1; i < this.RowCount(); i++)
                {
                    double y = this.GetRow(i).Location.Y;
                    double value = y - num;
                    arrayList.Add(value);
                    num = y;
                }
            }
            return arrayList;
        }

        /// <summary>
        /// The returned index is the GetYDeltas entry that ends at the matching row; for example, a
        /// match at row 3 returns 2, meaning row3 - row2. Row 0 is never tested, and Y is compared
        /// exactly.
        /// </summary>
        internal int IndexOfSameLine(LayoutElement element)
        {
            for (int num = 1; num < this.RowCount(); num++)
            {
                PointF pointF = this.GetRow(num).Location;
                if (pointF.Y == element.Location.Y)
                {
                    return num - 1;
                }
            }
            return -1;
        }

        internal float ComputedSpacing
        {
            get
            {
                double num = 0.0;
                // With several rows, the average gap is rounded to the nearest half unit, and the
                // final cast then truncates it: 12.3 becomes 24.6, then 25, then 12.5, and finally
                // 12. Math.Round rounds midpoints to even.
                if (this.RowCount() > 1)
                {
                    num = LayoutUtils.Average(this.GetYDeltas());
                    num *= 2.0;
                    num = Math.Round(num);
                    num /= 2.0;
                }
                else if (this.Parent != null)
                {
                    // A single-row section borrows the gap of the parent row at its own Y, or the
                    // parent's overall spacing if no row matches; this recurses up the chain of
                    // ParagraphSection parents.
                    ParagraphSection parent = this.Parent as ParagraphSection;
                    if (parent != null)
                    {
                        ArrayList deltas = parent.GetYDeltas();
                        int index = parent.IndexOfSameLine(this);
                        if (index > -1)
                        {
                            num = (double)deltas[index];
                        }
                        else
                        {
                            num = parent.ComputedSpacing;
                        }
                        // A borrowed gap under 6 that is more than 1 below this section's height
                        // is replaced by the height.
                        if (num < 6.0 && this.Bounds.Height - num > 1.0)
                        {
                            num = this.Bounds.Height;
                        }
                    }
                }
                if (num == 0.0)
                {
                    if (this.RowCount() == 1)
                    {
                        // Still zero with one row: the spacing is the tallest element height plus
                        // 0.5, with breaks counting as 1. With no rows, or if the result is still
                        // zero, the spacing falls back to 12.
                        for (int num2 = 0; num2 < this.GetRow(0).ElementCount(); num2++)
                        {
                            if (this.GetRow(0).GetElement(num2) is BreakElement)
                            {
                                num = Math.Max(num, 1.0);
                            }
                            else
                            {
                                num = Math.Max(num, this.GetRow(0).GetElement(num2).Bounds.Height + 0.5);
                            }
                        }
                    }
                    if (num == 0.0)
                    {
                        num = 12.0;
                    }
                }
                // A negative value can come from a negative borrowed delta and is clamped to zero.
                if (num < 0.0)
                {
                    return 0;
                }
                return (int)num;
            }
        }

        internal HorizontalAlignmentEnum Alignment
        {
            get
            {
                return this.ResolveAlignment();
            }
        }

        private HorizontalAlignmentEnum ResolveAlignment()
        {
            return HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// The out lists are always assigned, and they are left empty when the method returns
        /// early.
        /// </summary>
        private bool CollectMargins(out ArrayList leftOffsets, out ArrayList indents, out ArrayList rightOffsets)
        {
            bool result = true;
            leftOffsets = new ArrayList();
            indents = new ArrayList();
            rightOffsets = new ArrayList();
            for (int num = 0; num < this.RowCount(); num++)
            {
                for (int num2 = 0; num2 < this.GetRow(num).ElementCount(); num2++)
                {
                    // Any break in any row disqualifies the section; this break exits only the
                    // inner loop, but result is already false.
                    if (this.GetRow(num).GetElement(num2) is BreakElement)
                    {
                        result = false;
                        break;
                    }
                }
            }
            if (!result)
            {
                return result;
            }
            result = false;
            for (int num = 0; num < this.RowCount(); num++)
            {
                RectangleF rectangleF = this.GetRow(num).Bounds;
                double left = (double)rectangleF.Left;
                rectangleF = this.Bounds;
                leftOffsets.Add(Math.Abs(left - (double)rectangleF.Left));
                // Every row gets a left offset, but the last row of a multi-row section gets no
                // right offset or indent, because a final line is usually short. These two lists
                // therefore hold RowCount - 1 entries, or one entry for a single row.
                if (num != this.RowCount() - 1 || this.RowCount() == 1)
                {
                    rectangleF = this.GetRow(num).Bounds;
                    double right = (double)rectangleF.Right;
                    rectangleF = this.Bounds;
                    rightOffsets.Add(Math.Abs(right - (double)rectangleF.Right));
                    PointF pointF = this.GetRow(num).Origin;
                    double x = (double)pointF.X;
                    pointF = this.Origin;
                    indents.Add(Math.Abs(x - (double)pointF.X));
                    result = true;
                }
            }
            // True whenever at least one row exists and no break was found; false for a section
            // with no rows.
            return result;
        }

        internal float FirstItemHeight()
        {
            // An empty section has no first line, so its height is 0.
            if (this.RowCount() == 0)
            {
                return 0f;
            }
            ElementList row = this.GetRow(0);
            return row.LineHeight();
        }

        static ParagraphSection()
        {
            // LineGapThreshold is the overlap limit that TryArrange uses to decide whether an
            // element starts a new row.
            ParagraphSection.LineGapThreshold = 0.75f;
            ParagraphSection.LineHeightFactor = 1.5f;
        }
    }
