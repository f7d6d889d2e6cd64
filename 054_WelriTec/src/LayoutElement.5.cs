/*
 * Recomputes a layout element's vertical bounds from its child elements for three cases: a footer,
 * a block of paragraphs and a header. Each measure walks the children in order and keeps a running
 * top and bottom, then writes both back into the shared bounds field. A child counts when its
 * owner's parent is layout-visible and not positioned. Footers are capped at the page's footer
 * line, headers are pushed down to at least the header distance, and a separate check sorts out
 * pictures and text-box tables that float in front of or behind text.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement : IDisposable
{
    public void MeasureFooter(WelriTec.PageSetup A_0)
    {
        // The extent starts from the element's own rectangle, so children can only move the top up
        // and the bottom down before the page cap is applied.
        float minTextRectTop = this.bounds.Y;
        float maxTextRectBottom = this.bounds.Bottom;
        ElementList collected = new ElementList();
        int j = 0;
        int count = this.Children().Count;
        while (j < count)
        {
            LayoutElement childDoc = this.Children().GetItem(j);
            if (childDoc.Owner().Parent().IsLayoutVisible() && !childDoc.Owner().Parent().IsPositioned())
            {
                RectangleF childBounds = childDoc.Bounds();
                minTextRectTop = Math.Min(childBounds.Y, minTextRectTop);
                RectangleF childBounds2 = childDoc.Bounds();
                maxTextRectBottom = Math.Max(childBounds2.Bottom, maxTextRectBottom);
                collected.Add(childDoc);
            }
            j++;
        }

        float textRectBottom = maxTextRectBottom;
        // The cap can pull the bottom above the element's own starting bottom. For example, with a
        // page height of 792 and a footer distance of 36, a child bottom of 770 becomes 756.
        if (maxTextRectBottom > A_0.PageSize.Height - A_0.FooterDistance)
        {
            SizeF sectionSize = A_0.PageSize;
            textRectBottom = sectionSize.Height - A_0.FooterDistance;
        }
        maxTextRectBottom = textRectBottom;

        // Setting Y keeps the old height, which shifts Bottom, so the height is recomputed
        // whenever Bottom no longer matches the measured bottom.
        this.bounds.Y = minTextRectTop;
        if (this.bounds.Bottom != maxTextRectBottom)
        {
            this.bounds.Height = maxTextRectBottom - minTextRectTop;
        }
    }

    public void MeasureParagraphs()
    {
        float minTextRectTop = this.bounds.Y;
        // The bottom starts at zero rather than the current bottom, so the block can shrink to its
        // children; with no included child the height is kept.
        float maxTextRectBottom = 0f;
        bool measured = false;
        int i = 0;
        int count = this.Children().Count;
        Paragraph owner;
        while (i < count)
        {
            // A child's paragraph is either its owner or, for a container, the container's parent
            // paragraph; otherwise it is null and only the visibility test can include the child.
            LayoutElement childDoc = this.Children().GetItem(i);
            if (childDoc.Owner() is Paragraph)
            {
                owner = childDoc.Owner() as Paragraph;
            }
            else if (childDoc.Owner() is LayoutContainer && (childDoc.Owner() as LayoutContainer).Parent() is Paragraph)
            {
                owner = (childDoc.Owner() as LayoutContainer).Parent() as Paragraph;
            }
            else
            {
                owner = null;
            }

            bool include;
            if (childDoc.Owner().Parent().IsLayoutVisible() && !childDoc.Owner().Parent().IsPositioned())
            {
                include = true;
            }
            else
            {
                // A positioned child still counts when its paragraph is a frame whose vertical
                // position value is 2.
                include = childDoc.Owner().Parent().IsPositioned() && owner != null && owner.Format.IsFrame && owner.Format.FrameVerticalPos == 2;
            }

            if (include)
            {
                RectangleF childBounds = childDoc.Bounds();
                // Children above the current top are ignored here, so the minimum never drops
                // below this.bounds.Y and the top stays fixed. For example, Y = 100 with child
                // bottoms 150 and 180 gives a height of 80.
                if (childBounds.Y >= this.bounds.Y)
                {
                    RectangleF childBounds2 = childDoc.Bounds();
                    minTextRectTop = Math.Min(childBounds2.Y, minTextRectTop);
                }
                RectangleF childBounds3 = childDoc.Bounds();
                maxTextRectBottom = Math.Max(childBounds3.Bottom, maxTextRectBottom);
                measured = true;
            }
            i++;
        }

        if (measured && this.bounds.Bottom != maxTextRectBottom)
        {
            this.bounds.Height = maxTextRectBottom - minTextRectTop;
        }
    }

    public void MeasureHeader(WelriTec.PageSetup A_0)
    {
        float minTextRectTop = this.bounds.Y;
        float maxTextRectBottom = this.bounds.Bottom;
        ElementList collected = new ElementList();
        int j = 0;
        int count = this.Children().Count;
        while (j < count)
        {
            LayoutElement childDoc = this.Children().GetItem(j);
            if (childDoc.Owner().Parent().IsLayoutVisible() && !childDoc.Owner().Parent().IsPositioned())
            {
                RectangleF childBounds = childDoc.Bounds();
                minTextRectTop = Math.Min(childBounds.Y, minTextRectTop);
                RectangleF childBounds2 = childDoc.Bounds();
                maxTextRectBottom = Math.Max(childBounds2.Bottom, maxTextRectBottom);
            }
            else if (childDoc.Owner().Parent().IsPositioned())
            {
                collected.Add(childDoc);
            }
            j++;
        }

        // The bottom is raised to the header distance, but Y is not changed. For example, a
        // distance of 36, a bottom of 20 and Y = 10 give a height of 26.
        if (maxTextRectBottom <= A_0.HeaderDistance)
        {
            maxTextRectBottom = A_0.HeaderDistance;
        }

        this.bounds.Y = minTextRectTop;
        if (this.bounds.Bottom != maxTextRectBottom)
        {
            // Clamping at zero keeps the height from going negative if the measured top lies below
            // the bottom.
            this.bounds.Height = maxTextRectBottom - minTextRectTop > 0f ? maxTextRectBottom - minTextRectTop : 0f;
        }
    }

    private bool IsWrapExcluded(LayoutElement childZone)
    {
        Table sectionTable = childZone.Owner() as Table;
        DocPicture childPicture = childZone.Owner() as DocPicture;
        // Each `as` cast is dereferenced only after the matching `is` test passes, so owners of
        // other types, and a null owner, fall through to true.
        if ((childZone.Owner() is DocPicture) && childPicture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return false;
        }
        if ((childZone.Owner() is DocPicture) && childPicture.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            return false;
        }
        if ((childZone.Owner() is Table) && sectionTable.IsTextBox && sectionTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return false;
        }
        if ((childZone.Owner() is Table) && sectionTable.IsTextBox && sectionTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            return false;
        }
        return true;
    }
}
