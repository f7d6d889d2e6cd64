/*
 * Gathers page elements into the lines of one paragraph and measures them. AddElement merges a
 * text segment or spacer into an existing text segment at nearly the same height, or adds it as a
 * new child. Nested paragraphs and other groups are flattened by re-adding their elements one at a
 * time, and images are first wrapped in a TextSegment. Spacing and ContentHeight are both based on
 * the vertical distances between neighbouring children, which ComputeLineDeltas returns in child
 * order and which are reduced to their median. Detect collects each child's distance from the
 * paragraph's left edge, right edge and centre.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using HorizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum;

/// <summary>
/// Collects page elements into the lines of one paragraph.
/// </summary>
internal class ParagraphLayout : ElementGroup
{
    /// <summary>
    /// The minimum overlap fraction, checked in either direction, that a text segment or spacer
    /// needs before AddElement tries to merge it into an existing line.
    /// </summary>
    internal static readonly float LowRatio;
    internal static readonly float Tolerance;

    static ParagraphLayout()
    {
        LowRatio = 0.75f;
        Tolerance = 1.5f;
    }

    public ParagraphLayout()
    {
    }

    internal override void Render(ICanvas state)
    {
        base.Render(state);
        LayoutPrinter.DrawBounds(state, Bounds, LayoutPrinter.ParagraphColor);
    }

    /// <summary>
    /// Adds an element, merging it into a text segment on the same line where possible.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns><c>false</c> if the element could not be taken.</returns>
    internal override bool AddElement(ElementSequenceBase element)
    {
        bool added = true;
        if (element is TextSegment || element is SpacerElement)
        {
            // The overlap is tested with each object as the first argument, and either result
            // reaching 0.75 is enough. Elements that fail both tests are added as separate
            // children.
            if (LayoutMath.OverlapRatio(element, this) >= LowRatio || LayoutMath.OverlapRatio(this, element) >= LowRatio)
            {
                bool merged = false;
                // The element goes to the first entry that is a TextSegment and whose Location.Y
                // and Bounds.Y are both close to the element's, with Bounds.Y allowed a 1.5
                // margin. The break ensures the element is added only once.
                foreach (LayoutEntry entry in this)
                {
                    PointF location = entry.Element.Location;
                    if (!LayoutMath.AreClose(location.Y, element.Location.Y))
                        continue;
                    RectangleF entryBounds = entry.Element.Bounds;
                    if (!LayoutMath.AreClose(entryBounds.Y, element.Bounds.Y, 1.5))
                        continue;
                    if (!(entry.Element is TextSegment))
                        continue;
                    TextSegment segment = (TextSegment)entry.Element;
                    ((ElementGroup)segment).AddElement(element);
                    merged = true;
                    break;
                }
                // If no line matches, the element becomes a direct child of this paragraph.
                if (!merged)
                {
                    base.AddElement(element);
                }
            }
            else
            {
                base.AddElement(element);
            }
        }
        else
        {
            // A nested paragraph is flattened: each of its elements goes back through AddElement,
            // so it can merge into lines here. The results of these inner calls are ignored, so
            // this branch returns true even if an inner element is rejected.
            ParagraphLayout paragraph = element as ParagraphLayout;
            if (paragraph != null)
            {
                foreach (LayoutEntry entry in paragraph)
                {
                    AddElement(entry.Element);
                }
            }
            else
            {
                ImageElement image = element as ImageElement;
                if (image != null)
                {
                    // Wrapping the image lets it follow the TextSegment branch on the recursive
                    // call.
                    TextSegment segment = new TextSegment(image);
                    AddElement(segment);
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        // Any other group is flattened in the same way as a nested paragraph.
                        foreach (LayoutEntry entry in group)
                        {
                            AddElement(entry.Element);
                        }
                    }
                    else
                    {
                        // Only elements of unrecognised types are rejected.
                        added = false;
                    }
                }
            }
        }
        return added;
    }

    internal override void SetElements(ArrayList elements)
    {
        // Elements are added in list order, and merge decisions depend on what has already been
        // added. The return value of each AddElement call is discarded.
        foreach (ElementSequenceBase element in elements)
        {
            AddElement(element);
        }
    }

    /// <summary>
    /// Gets the typical line distance relative to the average size.
    /// </summary>
    internal float Spacing
    {
        get
        {
            double spacing;
            // With two or fewer children the spacing is 0. Otherwise it is the median line delta
            // divided by AverageSize: for children at Y 10, 24, 38 and 52 with an AverageSize of
            // 12, this gives 14 / 12, about 1.17.
            if (GetChildCount() <= 2)
            {
                spacing = 0d;
            }
            else
            {
                spacing = LayoutMeasure.Median(ComputeLineDeltas());
                spacing /= AverageSize;
            }
            return (float)spacing;
        }
    }

    /// <summary>
    /// Gets the vertical distances between neighbouring children in a range.
    /// </summary>
    /// <param name="startIndex">Start index.</param>
    /// <param name="endIndex">End index.</param>
    /// <returns>System.Collections.ArrayList.</returns>
    /// <exception cref="ArgumentException">
    /// The range is outside the children.
    /// </exception>
    internal System.Collections.ArrayList ComputeDifferences(int startIndex, int endIndex)
    {
        // The end index is exclusive. For a start of 1 and an end of 4, the result is Y2-Y1 and
        // Y3-Y2. An end no greater than start+1 gives an empty list.
        if (startIndex < 0)
            throw new ArgumentException(ToFlowDoucmentReservedWords.StartIndexLessThanZero + ToString());
        if (endIndex > GetChildCount())
            throw new ArgumentException(ToFlowDoucmentReservedWords.EndGreatTextCount + ToString());
        ArrayList mListValue = new ArrayList();
        int num = endIndex - startIndex - 1;
        for (int mIndex = 0; mIndex < num; mIndex++)
        {
            double mValue = GetChildAt(mIndex + startIndex + 1).Location.Y - GetChildAt(mIndex + startIndex).Location.Y;
            mListValue.Add(mValue);
        }
        return mListValue;
    }

    /// <summary>
    /// Gets the vertical distances between all neighbouring children.
    /// </summary>
    /// <returns>System.Collections.ArrayList.</returns>
    internal System.Collections.ArrayList ComputeLineDeltas()
    {
        double mPreviousY = 0;

        System.Collections.ArrayList mListValue = new System.Collections.ArrayList();
        // For n children this gives n-1 signed values, negative where a later child sits higher.
        // Fewer than two children give an empty list.
        if (GetChildCount() > 1)
        {
            mPreviousY = GetChildAt(0).Location.Y;
            for (int i = 1; i < GetChildCount(); i++)
            {
                double mValue = GetChildAt(i).Location.Y - mPreviousY;
                mListValue.Add(mValue);
                mPreviousY = GetChildAt(i).Location.Y;
            }
        }
        return mListValue;
    }

    /// <summary>
    /// Finds the distance index of the child whose vertical position matches the element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns>The index, or -1.</returns>
    internal int IndexOfMatch(ElementSequenceBase element)
    {
        // The loop starts at 1 and returns i-1 so that the result indexes the ComputeLineDeltas
        // entry that ends at child i. Child 0 never matches, and the comparison uses exact float
        // equality.
        for (int i = 1; i < GetChildCount(); i++)
        {
            PointF location = GetChildAt(i).Location;
            if (location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the height of one line of content.
    /// </summary>
    internal float ContentHeight
    {
        get
        {
            double height = 0d;
            if (GetChildCount() > 1)
            {
                // The median is rounded to the nearest half: 13.3 becomes 26.6, then 27, then
                // 13.5. Math.Round rounds midpoints to even by default, so 13.25 becomes 26.5,
                // then 26, then 13.
                ArrayList deltas = ComputeLineDeltas();
                height = LayoutMeasure.Median(deltas);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                // With a single child, the height comes from the parent paragraph: the delta at
                // this paragraph's matching position, or the parent's own ContentHeight if there
                // is no match.
                ParagraphLayout parent = Parent as ParagraphLayout;
                if (parent != null)
                {
                    ArrayList deltas = parent.ComputeLineDeltas();
                    int index = parent.IndexOfMatch(this);
                    if (index <= -1)
                    {
                        height = parent.ContentHeight;
                    }
                    else
                    {
                        height = (double)deltas[index];
                    }
                    // A very small borrowed height is replaced by this paragraph's own height: a
                    // delta of 4 with Bounds.Height 10 gives 10.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }
            if (height == 0d)
            {
                // As a further fallback, the elements of the only child are scanned. Spacers count
                // as 1, and any other element counts as its height plus 0.5, with the largest
                // value kept. If nothing is found, 12 is used.
                if (GetChildCount() == 1)
                {
                    for (int i = 0; i < GetChildAt(0).GetElementCount(); i++)
                    {
                        SpacerElement spacer = GetChildAt(0).GetChildAt(i) as SpacerElement;
                        if (spacer != null)
                        {
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, GetChildAt(0).GetChildAt(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (height == 0d)
                {
                    height = 12d;
                }
            }
            // Negative results are clamped to 0. Otherwise the cast truncates, so 13.5 is returned
            // as 13.
            if (height < 0d)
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
            return GetBlockParagraphAlignmentPrivate();
        }
    }

    /// <summary>
    /// The result is always Left, whatever the content.
    /// </summary>
    private HorizontalAlignmentEnum GetBlockParagraphAlignmentPrivate()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool Detect(out ArrayList leftArrayList, out ArrayList centerArrayList, out ArrayList rightArrayList)
    {
        bool returnValue = true;
        leftArrayList = new ArrayList();
        centerArrayList = new ArrayList();
        rightArrayList = new ArrayList();
        // Any spacer in any child makes Detect return false and leaves all three lists empty. The
        // break exits only the inner loop, so the remaining children are still scanned.
        for (int m = 0; m < GetChildCount(); m++)
        {
            for (int n = 0; n < GetChildAt(m).GetElementCount(); n++)
            {
                if (GetChildAt(m).GetChildAt(n) is SpacerElement)
                {
                    returnValue = false;
                    break;
                }
            }
        }
        if (!returnValue)
        {
            return returnValue;
        }
        returnValue = false;
        for (int m = 0; m < GetChildCount(); m++)
        {
            leftArrayList.Add(Math.Abs(GetChildAt(m).Bounds.Left - this.Bounds.Left));
            // Left offsets are recorded for every child. Right and centre offsets skip the last
            // child unless it is the only one. The result is true only if at least one right or
            // centre offset was added, so an empty paragraph returns false.
            if (m != GetChildCount() - 1 || GetChildCount() == 1)
            {
                rightArrayList.Add(Math.Abs(GetChildAt(m).Bounds.Right - this.Bounds.Right));
                centerArrayList.Add(Math.Abs(GetChildAt(m).Center.X - this.Center.X));
                returnValue = true;
            }
        }
        return returnValue;
    }
}
