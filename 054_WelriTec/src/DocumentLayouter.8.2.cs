/*
 * Lays out a page's body and its footer and keeps floating pictures and wrapped tables consistent
 * with them. A BoundaryLayouter holds a flag that chooses between two paths on its owner: the
 * page-body pair TryGetPageBounds and PlaceItemOnPage, or the footer pair TryGetAlternateBounds
 * and LayoutFooter. Both paths share Owner.Boxes, and its count decides which area is offered, so
 * the body box has to be added before the footer can get an area. LayoutFooter then moves the
 * footer box up and shifts the wrapping areas in Owner.WrapInfos by the same amount. Below
 * compatibility version 12 it also re-anchors wrapped pictures and replaces their wrap rectangles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class DocumentLayouter : IHasSource, IDisposable
{
    #region Inner classes

    /// <summary>
    /// Sends each call to the body methods or the footer methods of its owner, depending on the
    /// flag given at construction.
    /// </summary>
    internal class BoundaryLayouter : IHasSource
    {
        #region Members
        private DocumentLayouter owner = null;
        /// <summary>
        /// When true, every call goes to the footer methods; IsFooter reports this value.
        /// </summary>
        private bool useAlternate = false;
        /// <summary>
        /// Backing value for HintX; no member here reads it for layout.
        /// </summary>
        private int position = 0;
        #endregion

        public int HintX
        {
            get { return position; }
            set { position = value; }
        }

        public DocumentLayouter Source
        {
            get { return owner; }
        }

        public bool IsFooter
        {
            get { return useAlternate; }
        }

        public BoundaryLayouter(DocumentLayouter owner, bool useAlternate)
        {
            this.owner = owner;
            this.useAlternate = useAlternate;
        }

        /// <summary>
        /// Only the flag chooses the branch. The hintX, firstLoop and isShape arguments are not
        /// read or changed.
        /// </summary>
        public bool TryLayoutPageBounds(out RectangleF area, out RectangleF holderArea, ref int hintX, ref bool firstLoop, bool isShape)
        {
            if (!useAlternate)
            {
                return owner.TryGetPageBounds(out area, out holderArea);
            }
            return owner.TryGetAlternateBounds(out area, out holderArea);
        }

        public void LayoutElement(LayoutBox3 box)
        {
            if (!useAlternate)
            {
                owner.PlaceItemOnPage(box);
            }
            else
            {
                owner.LayoutFooter(box);
            }
        }

        public bool ShouldSkip(LayoutContainer container, LayoutState state, LayoutBox3 box, ref bool hasWrappedElement)
        {
            return false;
        }

        public void Finish(LayoutBox3 box)
        {
        }
    }

    #endregion

    /// <summary>
    /// Returns the index of the narrowest column, and the first such index on a tie because the
    /// comparison is strict. For widths [200, 150, 150] it returns 1. The section needs at least
    /// one column, since Columns[0] is read without a check.
    /// </summary>
    private int FindMinWidthColumn()
    {
        int resu = 0;
        float width = Section.Columns[0].Width;
        for (int i = 1; i < Section.Columns.Count; i++)
        {
            if (Section.Columns[i].Width < width)
            {
                resu = i;
                width = Section.Columns[i].Width;
            }
        }
        return resu;
    }

    /// <summary>
    /// Mirror of FindMinWidthColumn for the widest column. For widths [150, 200, 200] it returns 1.
    /// </summary>
    private int FindMaxWidthColumn()
    {
        int resu = 0;
        float width = Section.Columns[0].Width;
        for (int i = 1; i < Section.Columns.Count; i++)
        {
            if (Section.Columns[i].Width > width)
            {
                resu = i;
                width = Section.Columns[i].Width;
            }
        }
        return resu;
    }

    internal bool TryGetPageBounds(out RectangleF area, out RectangleF holderArea)
    {
        // Areas are offered only while no box is placed yet, so the body always becomes the first
        // box. Any later call gets Empty rectangles and returns false.
        holderArea = Owner.Boxes.Count != 0 ? RectangleF.Empty : Owner.CreateAreaForBody();
        area = Owner.Boxes.Count != 0 ? RectangleF.Empty : Owner.CreateAreaForFootnoteBody();
        return !holderArea.Equals(RectangleF.Empty);
    }

    internal void PlaceItemOnPage(LayoutBox3 box)
    {
        // The box is added before the overflow check, so a box whose height is collapsed below is
        // still kept.
        Owner.Boxes.Add(box);
        RectangleF bounds = box.Bounds;
        SizeF pageSize = Owner.PageSetup.PageSize;
        // The box bottom is compared with the page height minus the bottom margin, with a 0.005
        // tolerance. For a 842-high page with a 72 margin the limit is 770, so a box ending at 780
        // keeps its location and width but gets a height of 0.
        if (FloatComparer.Compare(bounds.Bottom, pageSize.Height - Owner.PageSetup.Margins.Bottom, 0.005f) > 0)
        {
            box.Bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, 0f));
        }
    }

    internal bool TryGetAlternateBounds(out RectangleF area, out RectangleF holderArea)
    {
        // Footer areas are offered only when exactly one box, the body, is already placed. Before
        // the body, or after the footer is added, this returns false.
        holderArea = Owner.Boxes.Count != 1 ? RectangleF.Empty : Owner.CreateAreaForFooter();
        area = Owner.Boxes.Count != 1 ? RectangleF.Empty : Owner.CreateAreaForFootnoteFooter();
        return !holderArea.Equals(RectangleF.Empty);
    }

    internal void LayoutFooter(LayoutBox3 box)
    {
        // Text wrap on tables inside the footer is turned off before any position is changed.
        DisableTableTextWrap(box);
        RectangleF bounds = box.Bounds;
        // Moves the box up by its own height. A footer at Y 800 with height 30 ends up at Y 770.
        // The same dy is later applied to the wrap areas so they move with the content.
        float dy = -bounds.Height;
        box.OffsetBy(0d, dy, true);
        box.AdjustForFooter(Owner.PageSetup);
        Owner.Boxes.Add(box);
        KeepPicturesOnPage(box);
        AdjustFloatingObjects(dy);
        // Only for compatibility versions below 12 are wrapped pictures re-anchored to the footer
        // top plus the footer distance, and their wrap areas replaced.
        if (Owner.CompatibilityVersion < 12)
        {
            RectangleF boundingRectangle = box.Bounds;
            float pageBodyOffset = boundingRectangle.Top;
            float footerDistance = Owner.PageSetup.FooterDistance;
            Dictionary<DocPicture, RectangleF> toolsForWrapping = new Dictionary<DocPicture, RectangleF>();
            PositionWrappedPictures(box, pageBodyOffset, footerDistance, toolsForWrapping);
            ApplyPictureClips(toolsForWrapping);
            toolsForWrapping = null;
        }
    }

    /// <summary>
    /// Walks the whole box tree depth first and also recurses into picture boxes. Only pictures
    /// that push text aside and are anchored to a line or paragraph are moved.
    /// </summary>
    private void PositionWrappedPictures(LayoutBox3 box, float pageBodyOffset, float headerFooterDistance, Dictionary<DocPicture, RectangleF> toolsForWrapping)
    {
        if (box == null)
        {
            return;
        }
        if (toolsForWrapping == null)
        {
            toolsForWrapping = new Dictionary<DocPicture, RectangleF>();
        }
        for (int i = 0; i < box.Children.Count; i++)
        {
            LayoutBox3 child = box.Children[i];
            if (child == null)
            {
                continue;
            }
            DocPicture floatingPicture = child.Container as DocPicture;
            if (floatingPicture != null
                && floatingPicture.TextWrappingStyle != TextWrappingStyle.Behind
                && floatingPicture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && floatingPicture.TextWrappingStyle != TextWrappingStyle.Inline
                && (floatingPicture.VerticalOrigin == VerticalOrigin.Line
                    || floatingPicture.VerticalOrigin == VerticalOrigin.Paragraph))
            {
                RectangleF floatingRectangle = child.Bounds;
                // Sets Y to pageBodyOffset + headerFooterDistance - height, keeping X and the
                // size. With a top of 770, a distance of 36 and a height of 50, the new Y is 756.
                child.Bounds = new RectangleF(new PointF(floatingRectangle.X,
                    pageBodyOffset + headerFooterDistance - floatingRectangle.Height),
                    floatingRectangle.Size);
                floatingRectangle = child.Bounds;
                // A picture met more than once keeps the rectangle recorded first.
                if (!toolsForWrapping.ContainsKey(floatingPicture))
                {
                    // The wrap rectangle grows by the picture's wrap distances on each side. With
                    // X 100, Y 756, size 80 x 50, 9 left and right and 0 top and bottom, it
                    // becomes (91, 756, 98, 50).
                    toolsForWrapping.Add(floatingPicture, new RectangleF(floatingRectangle.X - floatingPicture.WrapDistanceLeft,
                        floatingRectangle.Y - floatingPicture.WrapDistanceTop,
                        floatingRectangle.Width + floatingPicture.WrapDistanceLeft + floatingPicture.WrapDistanceRight,
                        floatingRectangle.Height + floatingPicture.WrapDistanceBottom + floatingPicture.WrapDistanceTop));
                }
            }
            PositionWrappedPictures(child, pageBodyOffset, headerFooterDistance, toolsForWrapping);
        }
    }

    /// <summary>
    /// Copies the rectangles collected by PositionWrappedPictures onto the matching wrapping
    /// entries in Owner.WrapInfos, matched by picture. Entries that are not wrapping, and pictures
    /// that were not collected, are left unchanged.
    /// </summary>
    private void ApplyPictureClips(Dictionary<DocPicture, RectangleF> toolsForWrapping)
    {
        if (Owner.WrapInfos.Count <= 0)
        {
            return;
        }
        if (toolsForWrapping == null || toolsForWrapping.Count <= 0)
        {
            return;
        }
        foreach (WrapInfo wrapInfo in Owner.WrapInfos)
        {
            if (!wrapInfo.IsWrapping)
            {
                continue;
            }
            LayoutItem item = wrapInfo.Item;
            DocPicture floatingPicture = item as DocPicture;
            if (floatingPicture == null || !toolsForWrapping.ContainsKey(floatingPicture))
            {
                continue;
            }
            RectangleF toolRect = toolsForWrapping[floatingPicture];
            wrapInfo.Bounds = new RectangleF(toolRect.Location, toolRect.Size);
            // The Region is cleared together with the bounds change, as OffsetFrameY also does.
            wrapInfo.Region = null;
        }
    }

    /// <summary>
    /// Shifts the wrap areas that move with the footer content by dy.
    /// </summary>
    private void AdjustFloatingObjects(float dy)
    {
        if (Owner.WrapInfos.Count <= 0)
        {
            return;
        }
        foreach (WrapInfo wrapInfo in Owner.WrapInfos)
        {
            if (!wrapInfo.IsWrapping)
            {
                continue;
            }
            LayoutItem item = wrapInfo.Item;
            Table table = item as Table;
            if (table != null)
            {
                // A table is shifted only when it is absolutely positioned relative to a
                // paragraph. Any other table is skipped and never reaches the picture checks.
                if (((PositionedElement)table).Format.UseAbsolutePosition
                    && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)
                {
                    OffsetFrameY(wrapInfo, dy);
                }
                continue;
            }
            DocPicture floatingPicture = item as DocPicture;
            if (floatingPicture == null || floatingPicture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                continue;
            }
            // Pictures anchored to a paragraph, a line or the bottom margin area follow the
            // footer. Other non-inline origins stay where they are.
            if (floatingPicture.VerticalOrigin == VerticalOrigin.Paragraph
                || floatingPicture.VerticalOrigin == VerticalOrigin.Line
                || floatingPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea)
            {
                OffsetFrameY(wrapInfo, dy);
            }
        }
    }

    /// <summary>
    /// Moves only Y. X and the size are kept.
    /// </summary>
    private void OffsetFrameY(WrapInfo wrapInfo, float dy)
    {
        if (wrapInfo == null)
        {
            return;
        }
        RectangleF bounds = wrapInfo.Bounds;
        wrapInfo.Bounds = new RectangleF(new PointF(bounds.X, bounds.Y + dy), bounds.Size);
        wrapInfo.Region = null;
    }

    /// <summary>
    /// Keeps each text-wrapping picture inside the page height. Other children are searched
    /// recursively, while the children of a wrapping picture are not visited.
    /// </summary>
    private void KeepPicturesOnPage(LayoutBox3 box)
    {
        for (int i = 0; i < box.Children.Count; i++)
        {
            LayoutBox3 child = box.Children[i];
            DocPicture floatingPicture = child.Container as DocPicture;
            if (floatingPicture == null
                || floatingPicture.TextWrappingStyle == TextWrappingStyle.Inline
                || floatingPicture.TextWrappingStyle == TextWrappingStyle.Behind
                || floatingPicture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                KeepPicturesOnPage(child);
                continue;
            }
            // HeightScale is a percentage, so a height of 200 at 50 gives 100.
            float height = floatingPicture.Height * floatingPicture.HeightScale / 100f;
            RectangleF bounds = child.Bounds;
            float pageHeight = Owner.PageSetup.PageSize.Height;
            // A picture that overflows the bottom but fits on the page is aligned to the bottom
            // edge. With a page height of 842, Y 800 and height 100, the new Y is 742. A picture
            // that starts above the page, or is taller than the page, is moved to Y 0. Only Y
            // changes, and the box keeps its own height.
            if (bounds.Y + height > pageHeight && height <= pageHeight)
            {
                child.Bounds = new RectangleF(bounds.X, pageHeight - height, bounds.Width, bounds.Height);
            }
            else if (bounds.Y < 0f || height > pageHeight)
            {
                child.Bounds = new RectangleF(bounds.X, 0f, bounds.Width, bounds.Height);
            }
        }
    }

    /// <summary>
    /// Recurses through every non-null child and turns off wrap-around on any table found at any
    /// depth.
    /// </summary>
    internal void DisableTableTextWrap(LayoutBox3 box)
    {
        for (int i = 0; i < box.Children.Count; i++)
        {
            LayoutBox3 child = box.Children[i];
            if (child == null)
            {
                continue;
            }
            Table table = child.Container as Table;
            if (table != null)
            {
                if (table.TableFormat.WrapTextAround)
                {
                    table.TableFormat.WrapTextAround = false;
                }
                if (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    table.TableFormat.WrapTextAround = false;
                }
            }
            // This branch checks the parent's container and casts the child. A child that is not a
            // picture gives null and is left as it is.
            if (box.Container is DocPicture)
            {
                DocPicture floatingPicture = child.Container as DocPicture;
                if (floatingPicture != null && floatingPicture.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    floatingPicture.TextWrappingStyle = TextWrappingStyle.Square;
                }
            }
            DisableTableTextWrap(child);
        }
    }
}
