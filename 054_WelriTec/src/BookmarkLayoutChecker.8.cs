/*
 * Adjusts the rectangle an element will be laid out in, so that text wraps around floating objects
 * or gets extra room in a table cell, and restores a saved layout context. NarrowFreeRectangle
 * finds the paragraph that owns the element and returns early for several cases, such as headers
 * and footers, framed paragraphs or when no floating objects are recorded. Otherwise it tests the
 * bounds against each recorded floating rectangle in turn. The bounds are passed by ref, so each
 * floating rectangle is tested against bounds already moved by earlier ones. Every change is
 * passed on through UpdateClientArea.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
internal partial class BookmarkLayoutChecker : LayoutBase2
{
    #region Methods

    internal void NarrowFreeRectangle(LayoutElement element, SizeF size, ref RectangleF bounds)
    {
        Paragraph paragraph=null;
        WelriTec.Fields.TextRange textRange=null;
        // A text range is taken either directly or from a field's result range, so field output
        // wraps like plain text.
        if(element is WelriTec.Fields.TextRange)
        {
            textRange=element as WelriTec.Fields.TextRange;
        }
        else if(element is FieldResult&&(element as FieldResult).GetResultRange() is WelriTec.Fields.TextRange)
        {
            textRange=(element as FieldResult).GetResultRange() as WelriTec.Fields.TextRange;
        }
        if(textRange!=null)
        {
            paragraph=textRange.OwnerParagraph;
            // A range with no owning paragraph falls back to its empty-paragraph owner.
            if(paragraph==null)
                paragraph=textRange.OwnerEmptyParagraph;
        }
        else if(element is WelriTec.Fields.ParagraphBase)
        {
            paragraph=(element as WelriTec.Fields.ParagraphBase).OwnerParagraph;
        }
        // A paragraph whose format has a FrameVerticalPos other than 2 leaves the bounds
        // unchanged; a null Format passes through to the checks below.
        if(paragraph!=null&&paragraph.Format!=null&&paragraph.Format.FrameVerticalPos!=2)
        {
            return;
        }
        if(paragraph==null&&(element as WelriTec.Fields.TextRange)!=null&&(element as WelriTec.Fields.TextRange).OwnerEmptyParagraph!=null)
        {
            WelriTec.Section section=(element as WelriTec.Fields.TextRange).OwnerEmptyParagraph.GetOwnerSection();
            if(((DocumentElement2)section).Bounds().IsHidden())
            {
                return;
            }
        }
        if(FloatingObjectLayouter.FloatingBounds.Count<=0)
            return;
        if((LayoutArea as LayoutPage).IsHeaderFooter2())
            return;
        if(paragraph!=null&&paragraph.Format.IsFrame)
            return;
        RectangleF contentBounds=(LayoutArea as LayoutPage).ContentBounds2();
        for(int i=0;i<FloatingObjectLayouter.FloatingBounds.Count;i++)
        {
            RectangleF floating=FloatingObjectLayouter.FloatingBounds[i];
            // Floating rectangles that lie more than 16 units to the left or right of the page
            // content area are ignored.
            if(contentBounds.X>floating.Right+16f||contentBounds.Right<floating.X-16f)
                continue;
            // Only the top edge and the bottom edge (Y plus the element height) are tested against
            // the half-open span [floating.Y, floating.Bottom). For example, with floating Y=100
            // and Bottom=200, bounds Y=90 and height 20 overlap, because 110 falls inside.
            bool overlaps=(bounds.Y>=floating.Y&&bounds.Y<floating.Bottom)||(bounds.Y+size.Height>=floating.Y&&bounds.Y+size.Height<floating.Bottom);
            WelriTec.Documents.TextWrappingStyle wrapStyle=FloatingObjectLayouter.FloatingWrapStyles[i];
            // Side wrapping applies to any wrap style except the four listed here. TopAndBottom is
            // handled in the final branch.
            if(overlaps&&wrapStyle!=WelriTec.Documents.TextWrappingStyle.Inline&&wrapStyle!=WelriTec.Documents.TextWrappingStyle.TopAndBottom&&wrapStyle!=WelriTec.Documents.TextWrappingStyle.InFrontOfText&&wrapStyle!=WelriTec.Documents.TextWrappingStyle.Behind)
            {
                WelriTec.DocumentObject owner=element as WelriTec.DocumentObject;
                // Climbs the Owner chain to the nearest Paragraph, whose horizontal alignment
                // picks the branch below.
                while(owner!=null&&!(owner is WelriTec.Documents.Paragraph))
                {
                    owner=owner.Owner;
                }
                float indent=0;
                if(element is WelriTec.Fields.ParagraphBase&&(element as WelriTec.Fields.ParagraphBase).OwnerParagraph!=null)
                {
                    indent=(float)(((DocumentElement2)(element as WelriTec.Fields.ParagraphBase).OwnerParagraph).Bounds() as BoxMetrics).GetIndents().GetRightIndent();
                }
                else if(element is WelriTec.Fields.TextRange)
                {
                    Paragraph formatOwner=(element as WelriTec.Fields.TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
                    if(formatOwner!=null)
                        indent=(float)(((DocumentElement2)formatOwner).Bounds() as BoxMetrics).GetIndents().GetRightIndent();
                }
                // Only a negative right indent is kept, as a positive amount. For example, -12
                // gives 12 and 8 gives 0.
                indent=indent<0?Math.Abs(indent):0;
                // A paragraph that is not left-aligned and straddles the floating object's left
                // edge moves below it. Height shrinks by the same amount, so the bottom edge stays
                // put.
                if(owner!=null&&(owner as WelriTec.Documents.Paragraph).Format.HorizontalAlignment!=HorizontalAlignment.Left&&bounds.X<floating.X&&bounds.X+size.Width>floating.X)
                {
                    bounds.Height-=floating.Bottom-bounds.Y;
                    bounds.Y=floating.Bottom;
                    UpdateClientArea(bounds);
                }
                else if(bounds.X>=floating.X&&bounds.X<floating.Right)
                {
                    // The bounds start inside the floating object, so the part it covers is cut
                    // off. For example, X=50, width 300, floating X=40 and Right=140 give width
                    // 210 with no indent, and X becomes 140.
                    bounds.Width=bounds.Width-(floating.Right-bounds.X)-indent;
                    // If less than 16 units remain, the space right of the object up to the client
                    // edge is tried. If that is also too narrow, the element drops below the
                    // object at full page width.
                    if(bounds.Width<16f)
                    {
                        bounds.Width=PageMetrics.GetClientBounds().Right-floating.Right-indent;
                        if(bounds.Width<16f)
                        {
                            float offset=floating.Bottom-bounds.Y;
                            bounds.Y=floating.Bottom;
                            bounds.Width=PageMetrics.GetPageBounds().Width;
                            bounds.Height-=offset;
                            UpdateClientArea(bounds);
                        }
                        else
                        {
                            bounds.X=floating.Right;
                            UpdateClientArea(bounds);
                        }
                    }
                    else
                    {
                        bounds.X=floating.Right;
                        UpdateClientArea(bounds);
                    }
                }
                else if(floating.X>bounds.X&&bounds.Right>floating.X)
                {
                    // The object starts inside the bounds, so only the part left of it is kept. If
                    // that part is under 16 units wide, the right side or the space below is tried
                    // instead.
                    bounds.Width=floating.X-bounds.X-indent;
                    if(bounds.Width<16f)
                    {
                        bounds.Width=PageMetrics.GetClientBounds().Right-floating.Right-indent;
                        if(bounds.Width<16f)
                        {
                            bounds.Height-=floating.Bottom-bounds.Y;
                            bounds.Y=floating.Bottom;
                            UpdateClientArea(bounds);
                        }
                        else
                        {
                            bounds.X=floating.Right;
                            UpdateClientArea(bounds);
                        }
                    }
                    else
                    {
                        UpdateClientArea(bounds);
                    }
                }
                else if(bounds.X>floating.X&&bounds.X>floating.Right)
                {
                    // Bounds lying wholly right of the object are widened to reach the client
                    // area's right edge, minus the indent.
                    bounds.Width=PageMetrics.GetClientBounds().Right-bounds.X-indent;
                    UpdateClientArea(bounds);
                }
            }
            else if(overlaps&&wrapStyle==WelriTec.Documents.TextWrappingStyle.TopAndBottom)
            {
                // TopAndBottom objects always push the element below them, keeping the bottom edge
                // fixed.
                bounds.Height-=floating.Bottom-bounds.Y;
                bounds.Y=floating.Bottom;
                UpdateClientArea(bounds);
            }
        }
    }


    /// <summary>
    /// Restores the saved context only when the layout node has a non-negative index and a context
    /// was stored.
    /// </summary>
    protected override void RestoreSelection()
    {
        NodeProperties properties=GetLayoutNode() as NodeProperties;
        bool hasSelection=properties!=null&&properties.GetIndex()>-1;
        if(hasSelection&&CurrentLayoutContext!=null)
        {
            LayoutArea.RestoreContext(CurrentLayoutContext);
        }
    }
    /// <summary>
    /// Widens the bounds only when a text range in a table-cell paragraph is wider than the space
    /// given. The extra width is the table's right padding, and the table is reached as the cell's
    /// owner's owner.
    /// </summary>
    private void AddCellPadding(LayoutElement element, SizeF size, ref RectangleF bounds)
    {
        if(size.Width<=bounds.Width)
        {
            return;
        }
        WelriTec.Fields.TextRange textRange=element as WelriTec.Fields.TextRange;
        if(textRange==null||textRange.OwnerParagraph==null)
        {
            return;
        }
        Paragraph paragraph=textRange.OwnerParagraph;
        if(paragraph.IsInCell)
        {
            if(paragraph.Owner is WelriTec.TableCell)
            {
                float right=(paragraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
                bounds=new RectangleF(bounds.X, bounds.Y, bounds.Width+right, bounds.Height);
                UpdateClientArea(bounds);
            }
        }
    }
    #endregion
}
