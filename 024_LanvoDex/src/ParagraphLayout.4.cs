/*
 * Collects page elements into a paragraph and works out line spacing from the vertical positions
 * of its lines. VisitChildren sorts each incoming element by type. A text block or image that
 * overlaps the paragraph enough is merged into an existing text block on the same line, or else
 * added through the base class. Nested paragraphs and collections are flattened, and cells are
 * wrapped in a TextBlock. ComputeSpacings gives the Y gaps between consecutive lines, and
 * AverageGap, IndexOfLine and TargetHeight are built on it. TargetHeight uses the parent
 * paragraph's spacing when this paragraph has at most one line.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphLayout : BoxCollection
{
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    internal override void Draw(RenderContext context)
    {
        base.Draw(context);

        DrawHelper.ᜀ(context, this.ᜇ(), DrawHelper.ᜃ);
    }

    internal override bool VisitChildren(spr⃖ element)
    {
        bool handled = true;

        if (element is TextBlock || element is ImageElement)
        {
            // Geometry.ᜑ is tried in both argument orders, and either result reaching
            // OverlapThreshold (0.75) makes the element a merge candidate.
            if (Geometry.ᜑ(element, this) >= OverlapThreshold || Geometry.ᜑ(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                foreach (ElementEntry entry in this)
                {
                    PointF entryLocation = entry.ᜇ().ᜂ();
                    // An entry is skipped unless its location Y and its bounds Y (with 1.5 passed
                    // as a literal) both pass Geometry.ᜀ against the element and it is a
                    // TextBlock.
                    if (!Geometry.ᜀ(entryLocation.Y, element.ᜂ().Y))
                    {
                        continue;
                    }

                    RectangleF entryBounds = entry.ᜇ().ᜇ();
                    if (!Geometry.ᜀ(entryBounds.Y, element.ᜇ().Y, 1.5))
                    {
                        continue;
                    }

                    if (!(entry.ᜇ() is TextBlock))
                    {
                        continue;
                    }

                    ((BoxCollection)(TextBlock)entry.ᜇ()).VisitChildren(element);
                    merged = true;
                    // Only the first matching text block receives the element.
                    break;
                }

                // If no text block matched, the element is added through the base class instead.
                if (!merged)
                {
                    base.VisitChildren(element);
                }
            }
            else
            {
                base.VisitChildren(element);
            }

            // Text blocks and images always report handled, whichever path they took.
            return handled;
        }

        ParagraphLayout paragraph = element as ParagraphLayout;
        if (paragraph != null)
        {
            foreach (ElementEntry entry in paragraph)
            {
                VisitChildren(entry.ᜇ());
            }
            return handled;
        }

        CellBox cell = element as CellBox;
        if (cell != null)
        {
            // Wrapping the cell sends it back through the text-block branch above.
            TextBlock block = new TextBlock(cell);
            VisitChildren(block);
            return handled;
        }

        BoxCollection collection = element as BoxCollection;
        if (collection != null)
        {
            foreach (ElementEntry entry in collection)
            {
                VisitChildren(entry.ᜇ());
            }
            return handled;
        }

        // Any other element type is reported as not handled.
        handled = false;
        return handled;
    }

    internal override void VisitEach(ArrayList elements)
    {
        foreach (spr⃖ element in elements)
        {
            VisitChildren(element);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap;
            // With two or fewer lines the gap is 0.
            if (hxy() > 2)
            {
                gap = Arithmetic.ᜀ(ComputeSpacings());
                gap /= ᜎ();
            }
            else
            {
                gap = 0.0;
            }
            return (float)gap;
        }
    }

    internal ArrayList ComputeDeltas(int start, int end)
    {
        if (start >= 0 && end <= hxy())
        {
            ArrayList deltas = new ArrayList();
            // This gives the gaps between consecutive lines in the range start to end, excluding
            // end. For example, start=2 and end=5 gives Y3−Y2 and Y4−Y3. If start ≥ end, the count
            // is zero or negative and the list comes back empty.
            int count = end - start - 1;
            for (int i = 0; i < count; i++)
            {
                PointF next = ᜀ(i + start + 1).Location;
                PointF current = ᜀ(i + start).Location;
                double delta = next.Y - current.Y;
                deltas.Add(delta);
            }
            return deltas;
        }
        // This is thrown when start is negative or end is past the line count.
        throw new ArgumentException(PdfNamedAction.b("\x52\xC11", 13) + this.ToString());
    }

    internal ArrayList ComputeSpacings()
    {
        ArrayList spacings = new ArrayList();
        // For n lines this gives n−1 gaps. For example, Y values 10, 24 and 38 give 14 and 14.
        // With fewer than two lines it gives an empty list.
        if (hxy() > 1)
        {
            double previous = ᜀ(0).Location.Y;
            for (int i = 1; i < hxy(); i++)
            {
                double current = ᜀ(i).Location.Y;
                double spacing = current - previous;
                spacings.Add(spacing);
                previous = current;
            }
        }
        return spacings;
    }

    internal int IndexOfLine(spr⃖ element)
    {
        for (int i = 1; i < hxy(); i++)
        {
            PointF location = ᜀ(i).Location;
            if (location.Y == element.ᜂ().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float TargetHeight
    {
        get
        {
            double height = 0.0;
            if (hxy() <= 1)
            {
                if (ᜧ() != null)
                {
                    ParagraphLayout parent = ᜧ() as ParagraphLayout;
                    if (parent != null)
                    {
                        ArrayList spacings = parent.ComputeSpacings();
                        int index = parent.IndexOfLine(this);
                        if (index <= -1)
                        {
                            height = parent.TargetHeight;
                        }
                        else
                        {
                            height = (double)spacings[index];
                        }

                        // A small borrowed spacing (under 6) gives way to this element's own
                        // bounds height when that is more than 1 larger.
                        if (height < 6.0 && ᜇ().Height - height > 1.0)
                        {
                            height = ᜇ().Height;
                        }
                    }
                }
            }
            else
            {
                ArrayList spacings = ComputeSpacings();
                height = Arithmetic.ᜀ(spacings);
                // Rounds to the nearest 0.5, so 13.3 becomes 26.6, then 27, then 13.5. The int
                // cast at the end then truncates this to 13.
                height *= 2.0;
                height = Math.Round(height);
                height /= 2.0;
            }

            if (height == 0.0)
            {
                if (hxy() == 1)
                {
                    // For a single line, each non-image item counts as its height plus 0.5 and
                    // each image counts as 1.0, and the largest value is kept.
                    for (int i = 0; i < ᜀ(0).ItemCount; i++)
                    {
                        ImageElement image = ᜀ(0).ᜀ(i) as ImageElement;
                        if (image == null)
                        {
                            height = Math.Max(height, ᜀ(0).ᜀ(i).ᜇ().Height + 0.5);
                        }
                        else
                        {
                            height = Math.Max(height, 1.0);
                        }
                    }
                }

                if (height == 0.0)
                {
                    // If nothing gave a height, 12 is used.
                    height = 12.0;
                }
            }

            if (height < 0.0)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        // Every paragraph reports left alignment.
        return HorizontalAlignmentEnum.Left;
    }

    internal float FirstHeight()
    {
        // An empty paragraph has first height 0.
        if (hxy() == 0)
        {
            return 0f;
        }

        LineBox line = ᜀ(0);
        return line.Height;
    }

    static ParagraphLayout()
    {
        // LineTolerance is set here, but the merge check in VisitChildren uses its own literal
        // 1.5.
        OverlapThreshold = 0.75f;
        LineTolerance = 1.5f;
    }

    public ParagraphLayout()
    {
    }
}
