/*
 * Groups page elements into a block of lines and derives line metrics from the vertical positions
 * of its children. Elements arrive through ProcessItems, which feeds each one to Intersects.
 * Intersects unpacks containers and composites, wraps fragments into new lines, and merges a text
 * line or leaf into a child line at the same height, passing it to the base class otherwise.
 * ComputeSteps gives the gaps between consecutive children, and Spacing, IndexOf and Extent build
 * on it. Extent falls back to the parent block's steps when this block has a single child.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class ContainerElement : CompositeElement
{
    internal override void Render(RenderContext context)
    {
        // The base class renders first, and then the writer records this block's bounds as a
        // container.
        base.Render(context);
        ElementWriter.Write(context, GetBounds(), ElementWriter.ContainerKind);
    }

    internal override bool Intersects(PageElement element)
    {
        // This branch must run before the CompositeElement branch below, because a TextLine is
        // handled as a CompositeElement there and would be taken apart instead of merged.
        if (element is TextLine || (object)element is LeafElement)
        {
            bool merged = false;
            // A merge is tried only when either element covers at least MinGap (0.75) of the
            // other, checked in both directions.
            if (Geometry.OverlapRatio(element, this) >= MinGap || Geometry.OverlapRatio(this, element) >= MinGap)
            {
                foreach (ElementEntry entry in this)
                {
                    PointF location = entry.GetElement().GetLocation();
                    if (!Geometry.AreClose(location.Y, element.GetLocation().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = entry.GetElement().GetBounds();
                    // The tops of the bounds must also lie within 1.5 units of each other, in
                    // addition to the close location check.
                    if (!Geometry.AreClose(bounds.Y, element.GetBounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!((object)entry.GetElement() is TextLine))
                    {
                        continue;
                    }
                    CompositeElement line = (TextLine)(object)entry.GetElement();
                    line.Intersects(element);
                    merged = true;
                    // The element joins only the first matching child line.
                    break;
                }
            }
            if (!merged)
            {
                // The element is handed to the base class when no child line at its height
                // qualifies.
                base.Intersects(element);
            }
            return true;
        }

        // This test must come before the general CompositeElement test. The results of the nested
        // calls are not checked, so a container always yields true.
        ContainerElement container = (object)element as ContainerElement;
        if (container != null)
        {
            foreach (ElementEntry entry in container)
            {
                Intersects(entry.GetElement());
            }
            return true;
        }

        TextFragment fragment = (object)element as TextFragment;
        if (fragment != null)
        {
            // The fragment is wrapped in a new line, so it goes through the line-merging branch
            // above.
            TextLine line = new TextLine(fragment);
            Intersects((PageElement)line);
            return true;
        }

        CompositeElement composite = (object)element as CompositeElement;
        if (composite == null)
        {
            // Any element that is not a line, leaf, container, fragment or composite is rejected.
            return false;
        }
        foreach (ElementEntry entry in composite)
        {
            Intersects(entry.GetElement());
        }
        return true;
    }

    internal override void ProcessItems(ArrayList items)
    {
        // Order matters, because each merge compares against the children already added.
        foreach (PageElement item in items)
        {
            Intersects(item);
        }
    }

    internal float Spacing
    {
        get
        {
            double spacing;
            // Spacing needs at least three children, which gives two or more steps. The average
            // step is divided by GetAscent.
            if (GetCount() > 2)
            {
                spacing = MathUtil2.Average(ComputeSteps());
                spacing /= GetAscent();
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    internal ArrayList ComputeDeltas(int start, int end)
    {
        if (start < 0 || end > GetCount())
        {
            // The range is rejected when start is negative or end is past the last child. When end
            // is at most start + 1, no exception is raised and the list is empty.
            throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfResetAction.b("", 17), ToString()));
        }
        ArrayList deltas = new ArrayList();
        // There is one delta per adjacent pair in the range. For example, start 1 and end 4 give
        // two deltas: child 2 minus child 1, and child 3 minus child 2.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = GetChild(i + start + 1).GetLocation();
            float nextY = next.Y;
            PointF current = GetChild(i + start).GetLocation();
            double delta = nextY - current.Y;
            deltas.Add(delta);
        }
        return deltas;
    }

    internal ArrayList ComputeSteps()
    {
        ArrayList steps = new ArrayList();
        // With n children this holds n-1 boxed doubles, and it is empty for zero or one child.
        if (GetCount() > 1)
        {
            PointF first = GetChild(0).GetLocation();
            double previous = first.Y;
            for (int i = 1; i < GetCount(); i++)
            {
                PointF location = GetChild(i).GetLocation();
                double y = location.Y;
                double step = y - previous;
                steps.Add(step);
                previous = y;
            }
        }
        return steps;
    }

    internal int IndexOf(PageElement element)
    {
        // Matching starts at child 1 and uses exact equality of Y. Returning i-1 gives the index
        // in ComputeSteps of the step that ends at the matching child.
        for (int i = 1; i < GetCount(); i++)
        {
            PointF location = GetChild(i).GetLocation();
            double y = location.Y;
            if (y == element.GetLocation().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float Extent
    {
        get
        {
            double extent = 0d;
            if (GetCount() > 1)
            {
                ArrayList steps = ComputeSteps();
                extent = MathUtil2.Average(steps);
                // The average is rounded to the nearest half with the default to-even midpoint
                // rule, and the cast below then truncates it. For example, 13.7 becomes 27.4, then
                // 27, then 13.5, then 13.
                extent *= 2d;
                extent = Math.Round(extent);
                extent /= 2d;
            }
            else if (GetParent() != null)
            {
                ContainerElement parent = (object)GetParent() as ContainerElement;
                if (parent != null)
                {
                    ArrayList parentSteps = parent.ComputeSteps();
                    int index = parent.IndexOf((PageElement)this);
                    if (index <= -1)
                    {
                        // When this block's Y is not found among the parent's children, the
                        // parent's own Extent is used.
                        extent = parent.Extent;
                    }
                    else
                    {
                        extent = (double)parentSteps[index];
                    }
                    if (extent < 6d)
                    {
                        RectangleF bounds = GetBounds();
                        // A step below 6 is replaced by this block's height when that height
                        // exceeds it by more than 1.
                        if (bounds.Height - extent > 1d)
                        {
                            RectangleF ownBounds = GetBounds();
                            extent = ownBounds.Height;
                        }
                    }
                }
            }

            if (extent == 0d)
            {
                if (GetCount() == 1)
                {
                    // With exactly one child, the extent becomes the tallest non-leaf item plus
                    // 0.5, and each leaf item counts as at least 1.
                    for (int i = 0; i < GetChild(0).GetItemCount(); i++)
                    {
                        LeafElement leaf = (object)GetChild(0).GetChild(i) as LeafElement;
                        if (leaf == null)
                        {
                            RectangleF itemBounds = GetChild(0).GetChild(i).GetBounds();
                            extent = Math.Max(extent, itemBounds.Height + 0.5);
                        }
                        else
                        {
                            extent = Math.Max(extent, 1d);
                        }
                    }
                }
                if (extent == 0d)
                {
                    // When nothing else yields a value, the extent defaults to 12.
                    extent = 12d;
                }
            }

            if (extent < 0d)
            {
                return 0;
            }
            return (int)extent;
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
        return HorizontalAlignmentEnum.Left;
    }

    private bool TryGetOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new ArrayList();
        centerOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (int line = 0; line < GetCount(); line++)
        {
            for (int item = 0; item < GetChild(line).GetItemCount(); item++)
            {
                // Any leaf item in any line makes the method return false before any offsets are
                // collected.
                if ((object)GetChild(line).GetChild(item) is LeafElement)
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
        for (int i = 0; i < GetCount(); i++)
        {
            RectangleF childBounds = GetChild(i).GetBounds();
            double left = childBounds.Left;
            RectangleF ownBounds = GetBounds();
            leftOffsets.Add(Math.Abs(left - ownBounds.Left));

            // Right and center offsets skip the last line unless it is the only one. For example,
            // three lines give three left offsets and two each of right and center offsets. With
            // no lines the result is false.
            if (i != GetCount() - 1 || GetCount() == 1)
            {
                RectangleF lineBounds = GetChild(i).GetBounds();
                double right = lineBounds.Right;
                RectangleF blockBounds = GetBounds();
                rightOffsets.Add(Math.Abs(right - blockBounds.Right));
                PointF lineAnchor = GetChild(i).GetAnchor();
                double x = lineAnchor.X;
                PointF blockAnchor = GetAnchor();
                centerOffsets.Add(Math.Abs(x - blockAnchor.X));
                result = true;
            }
        }
        return result;
    }

    public ContainerElement() : base()
    {
    }

    static ContainerElement()
    {
        MinGap = 0.75f;
        Tolerance = 1.5f;
    }
}
