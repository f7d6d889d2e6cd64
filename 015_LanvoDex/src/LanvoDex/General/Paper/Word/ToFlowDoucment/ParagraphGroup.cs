/*
 * Groups the lines of a paragraph and derives spacing figures from where those lines sit.
 * AddElement normalises what comes in: runs become lines, nested groups and paragraphs are
 * flattened into their children, and lines or spacers at the height of an existing line are merged
 * into it. The other methods read the slots in order by the Y of each slot's location. ItemDeltas
 * and GapsBetween give the vertical steps between neighbours, which AverageGap and ContentHeight
 * turn into a relative spacing and a line height, falling back to the previous paragraph when this
 * one has a single line.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Tools;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;


namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    /// <summary>
    /// summary:Paragraph包含多行PdfElement合并
    /// </summary>
    internal partial class ParagraphGroup : PageElementGroup
    {
        static ParagraphGroup()
        {
            // Both values are shared by every instance and set once; minGap is the distance, in
            // either argument order of FloatMath.Distance, at or above which AddElement looks for
            // a line to merge into.
            minGap = 0.75f;
            snapTolerance = 1.5f;
        }

        public ParagraphGroup()
        {
        }

        internal override void Render(RenderContext context)
        {
            // Base content is drawn first, so the outline drawn with ParagraphPen ends up on top
            // of it.
            base.Render(context);
            LayoutRenderer.DrawBounds(context, Bounds(), LayoutRenderer.ParagraphPen);
        }

        internal override bool AddElement(LayoutElement element)
        {
            bool added = true;

            // Lines and spacers are tested before the group cases below, so they are placed as
            // units and never flattened.
            if (element is TextLine || element is SpacerElement)
            {
                // A merge is attempted only when the element is at least minGap (0.75) away,
                // measured either way round; closer elements are appended unchanged as a new slot.
                if (FloatMath.Distance(element, this) >= minGap || FloatMath.Distance(this, element) >= minGap)
                {
                    bool merged = false;
                    // The first existing TextLine whose location Y is close to the element's and
                    // whose bounds Y lies within 1.5 of it absorbs the element; if no slot
                    // matches, the element becomes a new slot.
                    foreach (ElementSlot slot in this)
                    {
                        PointF location = slot.Element().Location();
                        if (!FloatMath.AreClose(location.Y, element.Location().Y))
                            continue;

                        RectangleF bounds = slot.Element().Bounds();
                        if (!FloatMath.AreClose(bounds.Y, element.Bounds().Y, 1.5))
                            continue;

                        if (!(slot.Element() is TextLine))
                            continue;

                        ((TextLine)slot.Element()).AddElement(element);
                        merged = true;
                        break;
                    }

                    if (!merged)
                    {
                        base.AddElement(element);
                    }
                }
                else
                {
                    base.AddElement(element);
                }
                return added;
            }

            ParagraphGroup paragraph = element as ParagraphGroup;
            if (paragraph != null)
            {
                // A nested paragraph is unpacked slot by slot through this method, so each of its
                // lines gets the same merge test instead of arriving as one block.
                foreach (ElementSlot slot in paragraph)
                {
                    AddElement(slot.Element());
                }
                return added;
            }

            TextRun run = element as TextRun;
            if (run != null)
            {
                // A bare run is wrapped in a new line and passed back in, so it takes the line
                // branch and can merge with a line at the same height.
                TextLine line = new TextLine(run);
                AddElement((LayoutElement)line);
                return added;
            }

            PageElementGroup group = element as PageElementGroup;
            if (group != null)
            {
                // Any other group is flattened the same way; only elements matching none of these
                // types are refused with false.
                foreach (ElementSlot slot in group)
                {
                    AddElement(slot.Element());
                }
                return added;
            }

            added = false;
            return added;
        }

        internal override void AddElements(System.Collections.ArrayList A_0)
        {
            // Each item goes through AddElement and its result is ignored, so refused items are
            // dropped silently; an item that is not a LayoutElement makes the foreach cast throw
            // InvalidCastException.
            foreach (LayoutElement pe in A_0)
            {
                this.AddElement(pe);
            }
        }

        /// <summary>
        /// 行距
        /// </summary>
        /// <returns></returns>
        internal float AverageGap()
        {
            double d = 0;
            // Needs more than two slots, so at least two steps are averaged, and the mean step is
            // divided by AverageHeight. With slot Y values 100, 114 and 128, the steps are 14 and
            // 14, and an average height of 12 gives about 1.17.
            if (this.Count() > 2)
            {
                d = NumberStats.Average(ItemDeltas());
                d /= AverageHeight();
            }
            else
            {
                d = 0;
            }
            return (float)d;
        }

        internal int IndexOfAligned(LayoutElement A_0)
        {
            // Starts at slot 1 and returns i - 1, which is the index in ItemDeltas of the step
            // ending at the matching slot, so slot 0 never matches. Y values must be exactly
            // equal: for slots at Y 100, 114 and 128 and an element at 114, the result is 0. No
            // match gives -1.
            for (int i = 1; i < Count(); i++)
            {
                if (GetSpan(i).Location().Y == A_0.Location().Y)
                {
                    return i - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// row space
        /// </summary>
        /// <returns></returns>
        internal System.Collections.ArrayList ItemDeltas()
        {
            System.Collections.ArrayList a = new System.Collections.ArrayList();
            // Later Y minus earlier Y for each neighbouring pair, so n slots give n - 1 steps: Y
            // 100, 114 and 130 give 14 and 16, and one slot or none gives an empty list.
            if (Count() > 1)
            {
                double d = GetSpan(0).Location().Y;
                for (int i = 1; i < Count(); i++)
                {
                    double pa = GetSpan(i).Location().Y;
                    double res = pa - d;
                    a.Add(res);
                    d = pa;
                }
            }
            return a;
        }

        internal float ContentHeight()
        {
            double result = 0;
            if (Count() > 1)
            {
                result = NumberStats.Average(ItemDeltas());
                // The mean step is rounded to the nearest half point, with Math.Round sending
                // midpoints to even: a mean of 13.3 becomes 13.5 and a mean of 13.25 becomes 13.0.
                result = Math.Round(result * 2d) / 2d;
            }
            else
            {
                // A single-slot or empty paragraph borrows from the previous paragraph: it takes
                // the step ending at that paragraph's slot with the same Y, or else the previous
                // ContentHeight, which may in turn look further back.
                ParagraphGroup previous = Previous() as ParagraphGroup;
                if (previous != null)
                {
                    System.Collections.ArrayList deltas = previous.ItemDeltas();
                    int index = previous.IndexOfAligned(this);
                    if (index <= -1)
                    {
                        result = previous.ContentHeight();
                    }
                    else
                    {
                        result = (double)deltas[index];
                    }

                    // A borrowed value under 6 that is more than 1 below this paragraph's own
                    // height is replaced by that height; a borrowed 4 with a height of 10 becomes
                    // 10.
                    if (result < 6d && Bounds().Height - result > 1d)
                    {
                        result = Bounds().Height;
                    }
                }
            }

            if (result == 0d)
            {
                // When nothing was found, a one-slot paragraph uses the tallest part of its line,
                // each non-spacer counting its height plus 0.5 and each spacer counting 1; a part
                // 9.6 high gives 10.1.
                if (Count() == 1)
                {
                    for (int i = 0; i < GetSpan(0).Count2(); i++)
                    {
                        SpacerElement spacer = GetSpan(0).GetSpan(i) as SpacerElement;
                        if (spacer == null)
                        {
                            result = Math.Max(result, GetSpan(0).GetSpan(i).Bounds().Height + 0.5);
                        }
                        else
                        {
                            result = Math.Max(result, 1d);
                        }
                    }
                }

                if (result == 0d)
                {
                    // This default also covers multi-slot paragraphs whose slots all share one Y.
                    result = 12d;
                }
            }

            // Negative results, which occur when later slots sit above earlier ones, become 0;
            // otherwise the cast truncates, so 13.5 returns 13.
            if (result < 0d)
            {
                return 0;
            }
            return (int)result;
        }

        internal HorizontalAlignmentEnum Alignment()
        {
            return ResolveAlignment();
        }

        private Format.HorizontalAlignmentEnum ResolveAlignment()
        {
            return Format.HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// Gets the line height(s).
        /// </summary>
        /// <value>The line height(s).</value>
        internal System.Collections.ArrayList GapsBetween(int A_0, int A_1)
        {
            int pj = 6;

            // Either bound outside the slot range throws ArgumentException whose message ends with
            // this group's ToString.
            if (A_0 < 0)
            {
                throw new ArgumentException(PdfNamedAction.b("", pj) + ToString());
            }

            if (A_1 > Count())
            {
                throw new ArgumentException(PdfNamedAction.b("", pj) + ToString());
            }

            var result = new System.Collections.ArrayList();

            // A_1 is exclusive, so the result holds A_1 - A_0 - 1 steps and is empty when A_1 is
            // at most A_0 + 1; (1, 4) gives Y2 - Y1 and Y3 - Y2.
            int end = A_1 - A_0 - 1;
            for (int i = 0; i < end; i++)
            {
                var p1 = GetSpan(i + A_0 + 1).Location();
                var p2 = GetSpan(i + A_0).Location();
                double r = p1.Y - p2.Y;
                result.Add(r);
            }

            return result;
        }

        private bool CollectOffsets(out System.Collections.ArrayList A_0, out System.Collections.ArrayList A_1, out System.Collections.ArrayList A_2)
        {
            bool result = true;

            // All three lists exist before any check, so callers get non-null lists even when
            // false is returned.
            A_0 = new System.Collections.ArrayList();
            A_1 = new System.Collections.ArrayList();
            A_2 = new System.Collections.ArrayList();

            // A spacer in any slot's line makes the method return false with empty lists; the
            // break leaves only the inner loop, but result then stays false.
            for (int i = 0; i < Count(); i++)
            {
                for (int j = 0; j < GetSpan(i).Count2(); j++)
                {
                    if (GetSpan(i).GetSpan(j) is SpacerElement)
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (!result)
                return result;

            result = false;
            for (int j = 0; j < Count(); j++)
            {
                // Every slot's left indent from the paragraph's left edge.
                A_0.Add(Math.Abs((double)this.GetSpan(j).Bounds().Left - this.Bounds().Left));

                // Every slot except the last, unless it is the only slot, adds a right-edge offset
                // to A_2 and an origin X offset to A_1; with three slots, A_0 gets three entries
                // and the other lists two each. True is returned whenever at least one slot
                // exists.
                if (j != Count() - 1 || Count() == 1)
                {
                    A_2.Add(Math.Abs((double)this.GetSpan(j).Bounds().Right - this.Bounds().Right));

                    A_1.Add(Math.Abs((double)GetSpan(j).Origin().X - Origin().X));

                    result = true;
                }
            }
            return result;
        }
    }
}
