/*
 * Groups text lines and inline objects into a paragraph segment, and derives line spacing and line
 * height from the vertical positions of its items. AddText routes each incoming element by type:
 * text lines and inline objects are merged into an existing line at the same height or appended,
 * while nested segments are flattened and text chunks are wrapped in a new line. LineSpacingRatio
 * and LineHeight both build on GetLineSpacings, which takes the Y difference between consecutive
 * items. When a segment holds a single line, LineHeight asks the parent container for the spacing
 * that matches this segment, so it depends on the parent's items being in vertical order.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Texts
{
    internal class PdfParaSegContainer : PdfParaSeg
    {
        /// <summary>
        /// Minimum overlap ratio, checked in either direction, for a text line or inline object to
        /// be treated as lying within this segment's area and considered for merging.
        /// </summary>
        internal static float OverlapThreshold = 0.75f;
        internal static float PositionTolerance = 1.5f;

        /// <summary>
        /// Runs the base formatting first, then applies the paragraph format over this segment's
        /// bounds.
        /// </summary>
        internal override void AdjustFormat(PdfFormatContext context)
        {
            base.AdjustFormat(context);
            PdfFormatHelper.Apply(context, Bounds, PdfFormatHelper.ParagraphFormat);
        }

        /// <summary>
        /// Returns false only when the element is none of the handled types, and in that case
        /// nothing is added; every handled path returns true even when the element ends up appended
        /// rather than merged.
        /// </summary>
        internal override bool AddText(PdfElement element)
        {
            bool add = true;
            if (element is PdfTextLine || element is PdfInlineObject)
            {
                // Overlap is tested both ways, so a small element inside the segment or a segment
                // inside a larger element both qualify.
                if (PdfLayoutHelper.OverlapRatio(element, this) >= OverlapThreshold
                    || PdfLayoutHelper.OverlapRatio(this, element) >= OverlapThreshold)
                {
                    bool merged = false;
                    // Looks for the first existing item with both Location.Y and Bounds.Y close to
                    // the new element's; only a PdfTextLine can absorb it, so other matching items
                    // are skipped.
                    foreach (PdfElementEntry item in this)
                    {
                        PointF location = item.Element.Location;
                        if (!PdfLayoutHelper.NearlyEqual(location.Y, element.Location.Y))
                        {
                            continue;
                        }
                        RectangleF bounds = item.Element.Bounds;
                        // A tolerance of 1.5 is passed explicitly for the bounds comparison.
                        if (!PdfLayoutHelper.NearlyEqual(bounds.Y, element.Bounds.Y, 1.5))
                        {
                            continue;
                        }
                        PdfTextLine line = item.Element as PdfTextLine;
                        if (line == null)
                        {
                            continue;
                        }
                        line.AddText(element);
                        merged = true;
                        break;
                    }
                    if (!merged)
                    {
                        // No line at the same height was found, so the element becomes a new item
                        // of its own.
                        base.AddText(element);
                    }
                }
                else
                {
                    base.AddText(element);
                }
                return add;
            }

            // Nested containers and plain segments are flattened: each child goes back through
            // AddText, so it is merged or appended by the same rules instead of being kept as a
            // nested block.
            PdfParaSegContainer container = element as PdfParaSegContainer;
            if (container != null)
            {
                foreach (PdfElementEntry item in container)
                {
                    AddText(item.Element);
                }
                return add;
            }

            PdfTextChunk chunk = element as PdfTextChunk;
            if (chunk != null)
            {
                // A bare chunk is wrapped in a new line and re-routed, which lets it merge into an
                // existing line at the same height.
                PdfTextLine line = new PdfTextLine(chunk);
                AddText(line);
                return add;
            }

            PdfParaSeg seg = element as PdfParaSeg;
            if (seg != null)
            {
                foreach (PdfElementEntry item in seg)
                {
                    AddText(item.Element);
                }
                return add;
            }

            add = false;
            return add;
        }

        /// <summary>
        /// The result of AddText is ignored, so elements of unhandled types are left out without
        /// any error.
        /// </summary>
        internal override void AddRange(ArrayList elements)
        {
            foreach (PdfElement element in elements)
            {
                AddText(element);
            }
        }

        /// <summary>
        /// Median item spacing divided by the font size, for example spacings 12, 13 and 14 with
        /// Statistics.Median yielding 13 and FontSize 10 give 1.3; with two items or fewer it is 0.
        /// </summary>
        internal float LineSpacingRatio
        {
            get
            {
                double ratio;
                if (ItemCount > 2)
                {
                    ratio = Statistics.Median(GetLineSpacings());
                    ratio /= FontSize;
                }
                else
                {
                    ratio = 0d;
                }
                return (float)ratio;
            }
        }

        /// <summary>
        /// Spacings between consecutive items in the range from start up to but not including end;
        /// for example start 1 and end 4 give two values, item 2 minus item 1 and item 3 minus item
        /// 2, and end equal to start gives an empty list.
        /// </summary>
        internal ArrayList GetLineSpacings(int start, int end)
        {
            if (start < 0 || end > ItemCount)
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", 15) + ToString());
            }
            ArrayList spacings = new ArrayList();
            int count = end - start - 1;
            for (int i = 0; i < count; i++)
            {
                double spacing = GetItem(i + start + 1).Location.Y - GetItem(i + start).Location.Y;
                spacings.Add(spacing);
            }
            return spacings;
        }

        /// <summary>
        /// Y difference from each item to the next, in item order; for example Y values 100, 112
        /// and 125 give 12 and 13, and fewer than two items give an empty list.
        /// </summary>
        internal ArrayList GetLineSpacings()
        {
            ArrayList spacings = new ArrayList();
            if (ItemCount > 1)
            {
                double previous = GetItem(0).Location.Y;
                for (int i = 1; i < ItemCount; i++)
                {
                    double current = GetItem(i).Location.Y;
                    spacings.Add(current - previous);
                    previous = current;
                }
            }
            return spacings;
        }

        /// <summary>
        /// Finds the first item after the first whose Y exactly equals the element's Y and returns
        /// the index of the spacing that ends at it (that item's index minus one), or -1 when none
        /// matches; item 0 is never matched.
        /// </summary>
        internal int IndexOfSpacing(PdfElement element)
        {
            for (int i = 1; i < ItemCount; i++)
            {
                PointF location = GetItem(i).Location;
                if (location.Y == element.Location.Y)
                {
                    return i - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Median spacing rounded to the nearest half and then truncated by the int cast, for
        /// example a median of 13.3 doubles to 26.6, rounds to 27, halves to 13.5 and is returned
        /// as 13.
        /// </summary>
        internal float LineHeight
        {
            get
            {
                double height = 0d;
                if (ItemCount > 1)
                {
                    ArrayList spacings = GetLineSpacings();
                    height = Statistics.Median(spacings);
                    height *= 2d;
                    height = Math.Round(height);
                    height /= 2d;
                }
                else if (Parent != null)
                {
                    PdfParaSegContainer parent = Parent as PdfParaSegContainer;
                    if (parent != null)
                    {
                        ArrayList parentSpacings = parent.GetLineSpacings();
                        int index = parent.IndexOfSpacing(this);
                        if (index <= -1)
                        {
                            height = parent.LineHeight;
                        }
                        else
                        {
                            height = (double)parentSpacings[index];
                        }
                        // A borrowed spacing under 6 is replaced by the segment's own height when
                        // that height is more than 1 larger.
                        if (height < 6d && Bounds.Height - height > 1d)
                        {
                            height = Bounds.Height;
                        }
                    }
                }

                if (height == 0d)
                {
                    // Last fallback for a single line: the tallest child plus 0.5, with inline
                    // objects counting as 1; if that still gives 0, the height is 12.
                    if (ItemCount == 1)
                    {
                        for (int i = 0; i < GetItem(0).ChildCount; i++)
                        {
                            PdfInlineObject inline = GetItem(0).GetItem(i) as PdfInlineObject;
                            if (inline != null)
                            {
                                height = Math.Max(height, 1d);
                            }
                            else
                            {
                                height = Math.Max(height, GetItem(0).GetItem(i).Bounds.Height + 0.5);
                            }
                        }
                    }
                    if (height == 0d)
                    {
                        height = 12d;
                    }
                }

                // A negative result, which spacings can give when items are not ordered top to
                // bottom, is clamped to 0.
                if (height < 0d)
                {
                    return 0;
                }
                return (int)height;
            }
        }

        internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum HorizontalAlignment
        {
            get
            {
                return DetectHorizontalAlignment();
            }
        }

        private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DetectHorizontalAlignment()
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// Collects, for each line, the distance of its left edge from the segment's left edge, and
        /// for every line except the last (or the only line) the distance of its right edge and of
        /// its start point; returns false if any line holds an inline object or no right or start
        /// values were collected.
        /// </summary>
        private bool TryGetIndents(out ArrayList leftIndents, out ArrayList startIndents, out ArrayList rightIndents)
        {
            bool result = true;
            leftIndents = new ArrayList();
            startIndents = new ArrayList();
            rightIndents = new ArrayList();
            for (int line = 0; line < ItemCount; line++)
            {
                for (int i = 0; i < GetItem(line).ChildCount; i++)
                {
                    if (GetItem(line).GetItem(i) is PdfInlineObject)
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

            // From here the result is true only once at least one right and start indent has been
            // added.
            result = false;
            for (int line = 0; line < ItemCount; line++)
            {
                double left = GetItem(line).Bounds.Left;
                leftIndents.Add(Math.Abs(left - Bounds.Left));
                if (line != ItemCount - 1 || ItemCount == 1)
                {
                    double right = GetItem(line).Bounds.Right;
                    rightIndents.Add(Math.Abs(right - Bounds.Right));
                    double start = GetItem(line).StartPoint.X;
                    startIndents.Add(Math.Abs(start - StartPoint.X));
                    result = true;
                }
            }
            return result;
        }
    }
}
