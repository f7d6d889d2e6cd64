/*
 * Shifts floating content vertically after layout, keeps floating pictures within the page height,
 * and recursively switches off text wrapping for tables and nested pictures. LayoutFloatingItems
 * filters the current page's floating items and passes each qualifying one to ShiftItem.
 * ArrangeFloatingPicture and ClearWrapping both walk a layout tree depth-first by child index. The
 * nested HeaderFooterRegion forwards rectangle and placement requests to its owning layouter, and
 * its isAlternate flag chooses which owner method is called.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentLayouter : LayoutBase, IDisposable
{
    /// <summary>
    /// An item is shifted only if it is floating and is either a non-inline picture anchored to a
    /// paragraph, line or bottom margin area, or an absolutely positioned table anchored to a
    /// paragraph; any other element is skipped.
    /// </summary>
    private void LayoutFloatingItems(float offset)
    {
        object obj;
        Table table;
        DocPicture docPicture;
        foreach (FloatingItem item in CurrentPage().FloatingItems())
        {
            if (!item.IsFloating())
            {
                continue;
            }
            obj = item.Element();
            if (obj is DocPicture)
            {
                docPicture = obj as DocPicture;
                if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    continue;
                }
                // Pictures with any other vertical origin keep their current position.
                if (docPicture.VerticalOrigin != VerticalOrigin.Paragraph && docPicture.VerticalOrigin != VerticalOrigin.Line && docPicture.VerticalOrigin != VerticalOrigin.BottomMarginArea)
                {
                    continue;
                }
            }
            else
            {
                if (!(obj is Table))
                {
                    continue;
                }
                table = obj as Table;
                if (!((PositionedObject)table).GetTableFormat().UseAbsolutePosition)
                {
                    continue;
                }
                if (((PositionedObject)table).GetTableFormat().TablePosition.VertRelationTo != VerticalRelation.Paragraph)
                {
                    continue;
                }
            }
            ShiftItem(item, offset);
        }
    }

    /// <summary>
    /// Only Y changes, so X and size stay the same: bounds at Y 100 with offset 12.5 end at Y
    /// 112.5. The clip is then reset to null.
    /// </summary>
    private void ShiftItem(FloatingItem item, float offset)
    {
        if (item == null)
        {
            return;
        }
        RectangleF bounds = item.Bounds();
        item.SetBounds(new RectangleF(new PointF(bounds.X, bounds.Y + offset), bounds.Size));
        item.SetClip(null);
    }

    /// <summary>
    /// Children that are not pictures, or are inline, behind-text or in-front pictures, are
    /// searched recursively. Pictures with any other wrapping are clamped but not descended into.
    /// </summary>
    private void ArrangeFloatingPicture(LayoutItem parent)
    {
        int num = 0;
        LayoutItem child;
        while (num < parent.Children().Count)
        {
            child = parent.Children().ItemAt(num);
            DocPicture docPicture = child.Owner() as DocPicture;
            if (docPicture == null || docPicture.TextWrappingStyle == TextWrappingStyle.Inline || docPicture.TextWrappingStyle == TextWrappingStyle.Behind || docPicture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                ArrangeFloatingPicture(child);
                num++;
                continue;
            }
            // HeightScale is a percentage, so a height of 200 at scale 50 gives 100.
            float height = docPicture.Height * docPicture.HeightScale / 100f;
            RectangleF box = child.Box();
            // A picture that fits on the page but runs past its bottom is moved up to end at the
            // bottom edge: page height 792, Y 750 and height 100 give Y 692. A picture starting
            // above the top, or taller than the page, is placed at Y 0. X, width and box height
            // are unchanged.
            if (box.Y + height > CurrentPage().GetPageSetup().PageSize.Height && height <= CurrentPage().GetPageSetup().PageSize.Height)
            {
                child.Box(new RectangleF(child.Box().X, CurrentPage().GetPageSetup().PageSize.Height - height, child.Box().Width, child.Box().Height));
            }
            else if (child.Box().Y < 0f || height > CurrentPage().GetPageSetup().PageSize.Height)
            {
                child.Box(new RectangleF(child.Box().X, 0f, child.Box().Width, child.Box().Height));
            }
            num++;
        }
    }

    /// <summary>
    /// Walks the whole tree. Tables that wrap text, or text boxes in front of text, have wrapping
    /// turned off.
    /// </summary>
    internal void ClearWrapping(LayoutItem parent)
    {
        int num = 0;
        LayoutItem child;
        while (num < parent.Children().Count)
        {
            child = parent.Children().ItemAt(num);
            if (child != null)
            {
                if (child.Owner() is Table)
                {
                    Table table = child.Owner() as Table;
                    if (table.TableFormat.WrapTextAround)
                    {
                        table.TableFormat.SetWrapping(false);
                    }
                    if (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                    {
                        table.TableFormat.SetWrapping(false);
                    }
                }
                // Only children of a picture are affected; any non-inline picture among them gets
                // Square wrapping.
                if (parent.Owner() is DocPicture)
                {
                    DocPicture docPicture = child.Owner() as DocPicture;
                    if (docPicture != null && docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
                    {
                        docPicture.TextWrappingStyle = TextWrappingStyle.Square;
                    }
                }
                ClearWrapping(child);
            }
            num++;
        }
    }

    /// <summary>
    /// Sets the shared IsLayoutActive flag when the type is first used.
    /// </summary>
    static DocumentLayouter()
    {
        IsLayoutActive = true;
    }

    internal class HeaderFooterRegion : LayoutBase
    {
        private DocumentLayouter owner;
        private bool isAlternate;
        private int depth;

        public int Depth()
        {
            return depth;
        }

        public void Depth(int value)
        {
            depth = value;
        }

        public DocumentLayouter Owner()
        {
            return owner;
        }

        public bool IsAlternate()
        {
            return isAlternate;
        }

        public HeaderFooterRegion(DocumentLayouter owner, bool isAlternate)
        {
            this.owner = owner;
            this.isAlternate = isAlternate;
        }

        /// <summary>
        /// Non-alternate regions read both header and footer rectangles; alternate regions use the
        /// footer-only lookup. Either way the owner's return value is passed through.
        /// </summary>
        public bool LayoutPage(out RectangleF headerRect, out RectangleF footerRect, ref int pageIndex, ref bool isLastPage, bool force)
        {
            if (!isAlternate)
            {
                return owner.TryGetHeaderFooterRects(out headerRect, out footerRect);
            }
            return owner.TryGetFooterRects(out headerRect, out footerRect);
        }

        /// <summary>
        /// Non-alternate regions clamp the item to the page bottom; alternate regions lay it out as
        /// a page.
        /// </summary>
        public void PlaceObject(LayoutItem item)
        {
            if (!isAlternate)
            {
                owner.ClampToPageBottom(item);
            }
            else
            {
                owner.LayoutPage(item);
            }
        }

        /// <summary>
        /// Always returns false and leaves handled as it was passed in.
        /// </summary>
        public bool TryWrapObject(ElementWrapper wrapper, LayoutState state, LayoutItem item, ref bool handled)
        {
            return false;
        }

        public void ResetObject(LayoutItem item)
        {
        }
    }
}
