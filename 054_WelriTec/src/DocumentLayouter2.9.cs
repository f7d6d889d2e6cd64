/*
 * Adjusts the recorded bounds of the item returned by jts.cwq() once that item has been laid out,
 * with most of the work done for paragraphs, tables and frames. LayoutFrameObjects first filters
 * by item kind, then grows the rectangle from jts.cwo() by the spacing from
 * __n535fa30d7e25dd8a49f15367 and, depending on the children's layout direction, passes its right
 * or bottom edge to csd and the rectangle to jts.cuy. ExpandFrameBounds does the same growth, then
 * passes to iiq a copy of the LayoutContext's iiu area that starts at the grown bottom.
 * LayoutFrameParagraph and LayoutFrameTable seed that area when it is empty and stretch the last
 * item of a frame to the frame height. They return Layouted only for that last item, then call the
 * frame offset helpers.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Formatting;
using WelriTec.Collections;
using System;
using System.Drawing;
using Spire.Layouting;
using WelriTec;

internal partial class DocumentLayouter2 : TableLayoutBase
{
    protected virtual void LayoutFrameObjects()
    {
        // Non-inline pictures return here, so they add no extent to csd.
        if (jts.cwq() is DocPicture && (jts.cwq() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return;
        }
        if (jts.cwq() is Field)
        {
            Field field = jts.cwq() as Field;
            // A hyperlink field with empty text gets true passed to __nef2d127de37b942baad06145 on
            // its box and adds no extent.
            if (field.Type == FieldType.FieldHyperlink && field.Text.Length == 0)
            {
                jts.cwq().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145(true);
                return;
            }
        }
        // There is no return after this call, so a top-level paragraph also goes through the
        // vertical handling below.
        if (jts.cwq() is Paragraph && IsTopLevelParagraph(jts.cwq() as Paragraph))
        {
            ExpandFrameBounds();
        }
        if (jts.cwq() is Table)
        {
            Table table = jts.cwq() as Table;
            if (table.IsTextBox)
            {
                if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    return;
                }
            }
            else
            {
                if (IsNestedTable(table))
                {
                    ExpandFrameBounds();
                    return;
                }
                // True only when drk() returns 15, the table sits in a HeaderFooter and
                // csm().xmw() compares at most equal to LayoutWidth. In that case the
                // absolute-position early return is skipped.
                bool headerFooterFits = table.Document.Settings.drk() == 15 && table.OwnerTextBody is HeaderFooter && FloatComparer.aayf(csm().xmw(), (double)table.LayoutWidth) <= 0;
                if (!headerFooterFits && (jts.cwq() as PositionedElement).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition)
                {
                    return;
                }
            }
        }
        // Shapes other than pictures, text boxes and OLE objects only expand the frame bounds.
        if (jts.cwq() is ShapeObject && !(jts.cwq() is DocPicture) && !(jts.cwq() is WelriTec.Fields.TextBox) && !(jts.cwq() is DocOleObject))
        {
            ExpandFrameBounds();
            return;
        }
        FrameSpacing obj = jts.cwq().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367();
        RectangleF rectangleF = jts.cwo();
        // Spacing grows the rectangle on both sides: with X=100, Width=50, qed=5 and qei=3, X
        // becomes 95 and Width 58, so Right moves from 150 to 153.
        rectangleF.X -= (float)obj.qed();
        if (crz.cwq().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutBox)
        {
            FrameSpacing obj3 = crz.cwq().__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf();
            ParagraphLayoutBox obj2 = crz.cwq().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox;
            // The top spacing of crz's box is added to the own top spacing only when jts.cwe() and
            // ipm() are false and ipr() is true.
            if (!jts.cwe() && !obj2.ipm() && obj2.ipr())
            {
                rectangleF.Y -= (float)(obj.qeg() + obj3.qeg());
            }
            else
            {
                rectangleF.Y -= (float)obj.qeg();
            }
        }
        else
        {
            rectangleF.Y -= (float)obj.qeg();
        }
        rectangleF.Width += (float)(obj.qed() + obj.qei());
        rectangleF.Height += (float)(obj.qeg() + obj.qej());
        ChildrenLayoutDirection direction = csl().__n4fc82b26aecb47d2868c4efb();
        if (direction == ChildrenLayoutDirection.Horizontal)
        {
            RectangleF rectangleF3 = csd.xne();
            // When csd.xne() has no width, page and page-count fields report their right edge
            // through xmt instead of xmu.
            if (rectangleF3.Width <= 0f)
            {
                LayoutItem target = null;
                if (jts.cwq() is TextRange)
                {
                    target = jts.cwq();
                }
                else if (jts.cwq() is TextPiece)
                {
                    target = (jts.cwq() as TextPiece).wvi();
                }
                bool isPageField = false;
                // A text range followed by a FieldPage or FieldNumPages field counts, as does such
                // a field reached directly or through wvi().
                if (target is TextRange && (target as TextRange).NextSibling is Field)
                {
                    Field nextField = (target as TextRange).NextSibling as Field;
                    isPageField = nextField.DocumentObjectType == DocumentObjectType.Field && (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages);
                }
                if (!isPageField && target is Field)
                {
                    Field targetField = target as Field;
                    isPageField = targetField.DocumentObjectType == DocumentObjectType.Field && (targetField.Type == FieldType.FieldPage || targetField.Type == FieldType.FieldNumPages);
                }
                if (isPageField)
                {
                    csd.xmt(rectangleF.Right);
                    jts.cuy(rectangleF);
                    return;
                }
            }
            csd.xmu(rectangleF.Right);
            jts.cuy(rectangleF);
            return;
        }
        // Directions other than horizontal and vertical leave csd untouched.
        if (direction != ChildrenLayoutDirection.Vertical)
        {
            return;
        }
        if (!(jts.cwq() is Paragraph))
        {
            csd.xnd(rectangleF.Bottom);
            return;
        }
        Paragraph paragraph = jts.cwq() as Paragraph;
        // Cell paragraphs with wgo() true, and frame paragraphs outside cells, return without
        // passing a bottom to csd.
        if (paragraph.IsInCell && paragraph.wgo())
        {
            return;
        }
        if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)
        {
            return;
        }
        RectangleF rectangleF4 = jts.cwo();
        bool adjustHeight = false;
        // Extra height is added only to a zero-height paragraph when iiw() is false or the
        // paragraph has children, unless it is both the section's last paragraph and empty. It
        // then also needs no column break, or hidden text, or an IF field boundary.
        if (rectangleF4.Height == 0f && (!((LayoutContext)cse).iiw() || paragraph.ChildObjects.Count > 0))
        {
            if (!paragraph.IsEndOfSection || !paragraph.IsEmptyParagraph)
            {
                adjustHeight = !ContainsColumnBreak() || HasHiddenText() || ContainsIfFieldBoundary();
            }
        }
        if (adjustHeight)
        {
            // Measures the string from ColumnCollection.b with the break character's font, chosen
            // through nvj or nvc by nqy().
            SizeF size = csn().nqy()
                ? csn().nvg(ColumnCollection.b("", 7), csn().nvj(paragraph.BreakCharacterFormat), (StringFormat)null)
                : csn().nvg(ColumnCollection.b("", 7), csn().nvc(paragraph.BreakCharacterFormat), (StringFormat)null);
            float num = size.Height;
            LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
            float lineHeight = ComputeLineHeight(jts, ref lineSpacingRule);
            // With AtLeast the larger value wins: measured 14 and line height 12 give 14. Any
            // other rule takes the line height, 12.
            if (lineSpacingRule == LineSpacingRule.AtLeast)
            {
                num = Math.Max(num, lineHeight);
            }
            else
            {
                num = lineHeight;
            }
            rectangleF = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, rectangleF.Height + num));
            jts.cuy(rectangleF);
        }
        FrameSpacing obj4 = jts.cwq().__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf();
        RectangleF rectangleF5 = jts.cwo();
        // With a bottom border and ipp() true, qej() is added both to the local rectangle, which
        // supplies the bottom passed to xnd, and to the rectangle passed to jts.cuy.
        if (rectangleF5.Height > 0f && obj4.qek() != 0f && !paragraph.Format.Borders.NoBorder && paragraph.Format.Borders.Bottom.BorderType != BorderStyle.None && (jts.cwq().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).ipp())
        {
            rectangleF.Height += (float)obj4.qej();
            RectangleF rectangleF6 = jts.cwo();
            rectangleF6.Height += (float)obj4.qej();
            jts.cuy(rectangleF6);
        }
        csd.xnd(rectangleF.Bottom);
    }

    /// <summary>
    /// Grows the item by its spacing, then passes to iiq the iiu area narrowed so its top sits at
    /// the item's clamped bottom.
    /// </summary>
    private void ExpandFrameBounds()
    {
        FrameSpacing obj = jts.cwq().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367();
        RectangleF rectangleF = jts.cwo();
        rectangleF.X -= (float)obj.qed();
        rectangleF.Y -= (float)obj.qeg();
        rectangleF.Width += (float)(obj.qed() + obj.qei());
        rectangleF.Height += (float)(obj.qeg() + obj.qej());
        float num = rectangleF.Bottom;
        // The bottom is clamped into the area: with Top 100 and Bottom 700, a bottom of 750
        // becomes 700 and the area's height becomes 0, while 300 gives Y 300 and Height 400.
        if (num < ((LayoutContext)cse).iiu().Top)
        {
            num = ((LayoutContext)cse).iiu().Top;
        }
        else if (num > ((LayoutContext)cse).iiu().Bottom)
        {
            num = ((LayoutContext)cse).iiu().Bottom;
        }
        RectangleF rectangleF2 = ((LayoutContext)cse).iiu();
        rectangleF2.Height = rectangleF2.Bottom - num;
        rectangleF2.Y = num;
        ((LayoutContext)cse).iiq(rectangleF2);
    }

    /// <summary>
    /// Returns Layouting while the next sibling shares the frame, so only the frame's last
    /// paragraph applies the frame height.
    /// </summary>
    private FrameLayoutState LayoutFrameParagraph(Paragraph A_0)
    {
        FrameLayoutState frameLayoutState = FrameLayoutState.Layouting;
        RectangleF rectangleF = jts.cwo();
        RectangleF rectangleF2 = ((LayoutContext)cse).iiu();
        if (rectangleF2.IsEmpty)
        {
            ((LayoutContext)cse).iiq(rectangleF);
        }
        if (!A_0.IsInSameFrameWithNextSibling)
        {
            if (A_0.Format.FrameHeight != 0)
            {
                ushort frameHeight = (ushort)A_0.Format.FrameHeight;
                // With the high bit clear, the height is set so the frame spans FrameHeightEx from
                // iiv().Y. With it set, the height only grows when short: Y=200, bottom 260 and
                // FrameHeightEx 100 give num 60, so the height grows by 40 and the bottom reaches
                // 300.
                bool flag2 = (frameHeight & 0x8000) != 0;
                float num = rectangleF.Bottom - ((LayoutContext)cse).iiv().Y;
                if (!flag2 || num < A_0.Format.FrameHeightEx)
                {
                    rectangleF.Height += A_0.Format.FrameHeightEx - num;
                }
                jts.cuy(rectangleF);
            }
            frameLayoutState = FrameLayoutState.Layouted;
        }
        // Horizontal offsetting is done only when the width rule is not Exact.
        if (A_0.Format.FrameWidthRule != FrameSizeRule.Exact)
        {
            OffsetFrameVertically(A_0.Format.FrameX, A_0.Format.FrameWidthEx);
        }
        return frameLayoutState;
    }

    /// <summary>
    /// Works like LayoutFrameParagraph, but takes frame position and wrap settings from the table's
    /// first cell paragraph.
    /// </summary>
    private FrameLayoutState LayoutFrameTable(Table A_0)
    {
        FrameLayoutState frameLayoutState = FrameLayoutState.Layouting;
        RectangleF rectangleF = jts.cwo();
        RectangleF rectangleF2 = ((LayoutContext)cse).iiu();
        if (rectangleF2.IsEmpty)
        {
            ((LayoutContext)cse).iiq(rectangleF);
        }
        if (!A_0.IsInSameFrameWithNextSibling)
        {
            if (A_0.FrameFormat.FrameHeight != 0)
            {
                ushort frameHeight = (ushort)A_0.FrameFormat.FrameHeight;
                bool flag2 = (frameHeight & 0x8000) != 0;
                if (!flag2)
                {
                    // With the high bit clear, the height stretches so the bottom meets
                    // iiu().Bottom: a bottom of 400 and an area bottom of 650 add 250.
                    rectangleF.Height = rectangleF.Height + ((LayoutContext)cse).iiu().Bottom - rectangleF.Bottom;
                }
                else
                {
                    float num = rectangleF.Bottom - ((LayoutContext)cse).iiv().Y;
                    if (num < A_0.FrameFormat.FrameHeightEx)
                    {
                        rectangleF.Height += A_0.FrameFormat.FrameHeightEx - num;
                    }
                }
                jts.cuy(rectangleF);
            }
            frameLayoutState = FrameLayoutState.Layouted;
        }
        // Requires at least one row, one cell and one paragraph, since index 0 is read from each
        // without a check.
        OffsetFrameVertically(A_0.Rows[0].Cells[0].Paragraphs[0].Format.FrameX, A_0.Rows[0].Cells[0].Paragraphs[0].Format.FrameWidthEx);
        PositionFrameOffset(A_0.Rows[0].Cells[0].Paragraphs[0].Format.FrameY);
        ApplyFrameWrap(A_0.Rows[0].Cells[0].Paragraphs[0], jts.cwo());
        return frameLayoutState;
    }
}
