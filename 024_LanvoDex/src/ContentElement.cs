/*
 * Groups paragraphs and images into lines of a content block and measures how far apart those
 * lines are. AddElement routes each incoming element by its type. Paragraphs and images either
 * join an existing paragraph at the same height or become new children, while nested blocks,
 * arrays and other groups are unpacked and fed back in one element at a time. The line measures
 * build on UpdateAnchor, which lists the vertical distance between consecutive line anchors. The
 * fill ratio, the gap lookup through IndexOf and the spacing estimate all use that list, and the
 * spacing estimate may also consult a parent content block.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ContentElement : ElementGroup
{
    /// <summary>
    /// Overlap fraction, tested in either direction, at or above which AddElement tries to merge a
    /// paragraph or image into an existing paragraph instead of appending it.
    /// </summary>
    internal static float MinOverlapRatio;
    internal static float LineTolerance;

    static ContentElement()
    {
        MinOverlapRatio = 0.75f;
        LineTolerance = 1.5f;
    }

    public ContentElement()
    {
    }

    /// <summary>
    /// Draws the children through the base class first, then outlines the block's own bounds with
    /// the content pen.
    /// </summary>
    internal override void Draw(Document2 document)
    {
        base.Draw(document);
        ElementPainter.DrawOutline(document, Bounds, ElementPainter.ContentPen);
    }

    /// <summary>
    /// Returns true for every type it handles and false only for elements that are not paragraphs,
    /// images, content blocks, arrays or groups. Flattening branches recurse through this method,
    /// so every leaf is still sorted by the rules in the first branch.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        bool result = true;

        if (element is ParagraphElement || element is ImageNode)
        {
            // Checking the ratio both ways lets a small element inside a large block qualify, and
            // also a large element that mostly covers this block.
            if (GeometryUtil.OverlapRatio(element, this) >= MinOverlapRatio || GeometryUtil.OverlapRatio(this, element) >= MinOverlapRatio)
            {
                bool merged = false;
                foreach (ElementCursor cursor in this)
                {
                    PointF anchor = cursor.Current.Anchor;
                    // A candidate line must match on anchor height and also on top edge within 1.5
                    // units, so a line that shares a baseline but starts higher or lower is not
                    // merged.
                    if (!GeometryUtil.NearlyEqual(anchor.Y, element.Anchor.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = cursor.Current.Bounds;
                    if (!GeometryUtil.NearlyEqual(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    // Only the first matching paragraph receives the element; a matching image is
                    // skipped and the search continues.
                    if (cursor.Current is ParagraphElement)
                    {
                        ((ElementGroup)cursor.Current).AddElement(element);
                        merged = true;
                        break;
                    }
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
            return result;
        }

        // This check comes before the general group test, and both branches unpack their children
        // one by one instead of nesting the container.
        ContentElement content = element as ContentElement;
        if (content != null)
        {
            foreach (ElementCursor cursor in content)
            {
                AddElement(cursor.Current);
            }
            return result;
        }

        ArrayType array = element as ArrayType;
        if (array != null)
        {
            // A bare array is wrapped in a new paragraph and sent back through this method, so it
            // follows the same merge-or-append rules as any other paragraph.
            ParagraphElement paragraph = new ParagraphElement(array);
            AddElement(paragraph);
            return result;
        }

        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementCursor cursor in group)
            {
                AddElement(cursor.Current);
            }
            return result;
        }

        result = false;
        return result;
    }

    /// <summary>
    /// The result of each AddElement call is discarded, so elements of types it rejects are left
    /// out without any error.
    /// </summary>
    internal override void AddRange(ArrayList elements)
    {
        foreach (LayoutElement element in elements)
        {
            AddElement(element);
        }
    }

    /// <summary>
    /// Zero when there are two lines or fewer; otherwise the mean gap between line anchors divided
    /// by the block width. For example, anchors at 10, 22 and 34 give gaps of 12 and 12, and a
    /// width of 240 gives 0.05.
    /// </summary>
    internal float UpdateFillRatio
    {
        get
        {
            double ratio;
            if (Count <= 2)
            {
                ratio = 0d;
            }
            else
            {
                ratio = Units.Average(UpdateAnchor());
                ratio /= Width;
            }
            return (float)ratio;
        }
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        if (start < 0 || end > Count)
        {
            throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 6), ToString()));
        }

        ArrayList gaps = new ArrayList();
        int gapCount = end - start - 1;
        for (int i = 0; i < gapCount; i++)
        {
            double gap = GetLine(i + start + 1).Anchor.Y - GetLine(i + start).Anchor.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    /// <summary>
    /// Holds Count - 1 entries, where entry i is the anchor Y of line i + 1 minus that of line i;
    /// the list is empty for zero or one line.
    /// </summary>
    internal ArrayList UpdateAnchor()
    {
        ArrayList gaps = new ArrayList();
        if (Count > 1)
        {
            double previous = GetLine(0).Anchor.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = GetLine(i).Anchor.Y;
                double gap = current - previous;
                gaps.Add(gap);
                previous = current;
            }
        }
        return gaps;
    }

    internal int IndexOf(LayoutElement element)
    {
        for (int index = 1; index < Count; index++)
        {
            PointF anchor = GetLine(index).Anchor;
            if (anchor.Y == element.Anchor.Y)
            {
                return index - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// The estimate is the average gap for several lines. For a single line it is the gap before
    /// this block in its parent, or the parent's own estimate. If that is still zero, the item
    /// heights are used, and 12 as the last fallback.
    /// </summary>
    internal float UpdateAverageWidth
    {
        get
        {
            double spacing = 0d;

            if (Count > 1)
            {
                ArrayList gaps = UpdateAnchor();
                spacing = Units.Average(gaps);
                spacing *= 2d;
                // Doubling, rounding and halving snaps the average to the nearest half unit, for
                // example 13.3 to 26.6 to 27 to 13.5, and the int cast at the end then truncates
                // it to 13.
                spacing = Math.Round(spacing);
                spacing /= 2d;
            }
            else if (Parent != null)
            {
                ContentElement parent = Parent as ContentElement;
                if (parent != null)
                {
                    ArrayList parentGaps = parent.UpdateAnchor();
                    int index = parent.IndexOf(this);
                    if (index > -1)
                    {
                        spacing = (double)parentGaps[index];
                    }
                    else
                    {
                        spacing = parent.UpdateAverageWidth;
                    }
                    // A parent gap under 6 units that is more than 1 unit below this block's
                    // height is replaced by the height itself.
                    if (spacing < 6d && Bounds.Height - spacing > 1d)
                    {
                        spacing = Bounds.Height;
                    }
                }
            }

            if (spacing == 0d)
            {
                if (Count == 1)
                {
                    // Images count as 1 unit and other items as their height plus 0.5, and the
                    // largest value is kept.
                    for (int i = 0; i < GetLine(0).TotalCount2; i++)
                    {
                        ImageNode image = GetLine(0).GetItem(i) as ImageNode;
                        if (image != null)
                        {
                            spacing = Math.Max(spacing, 1d);
                        }
                        else
                        {
                            spacing = Math.Max(spacing, GetLine(0).GetItem(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (spacing == 0d)
                {
                    spacing = 12d;
                }
            }

            // Negative gaps, for example when a later line sits above an earlier one, are clamped
            // to 0.
            if (spacing < 0d)
            {
                return 0;
            }
            return (int)spacing;
        }
    }

    internal HorizontalAlignmentEnum Refresh
    {
        // DetectAlignment returns Left for every block.
        get { return DetectAlignment(); }
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns the first line's computed height, or 0 for an empty block.
    /// </summary>
    internal float UpdateCenter()
    {
        if (Count == 0)
        {
            return 0f;
        }
        ShapeGroup line = GetLine(0);
        return line.ComputeHeight();
    }
}
