/*
 * Adjusts the bounds of the element being laid out once it has been measured, widening them by the
 * element's margins and then moving a shared cursor on oxb: right in horizontal mode, down in
 * vertical mode. Floating pictures and text boxes, absolutely positioned tables and empty
 * hyperlink fields are skipped. Plain cell paragraphs, top-level tables and generic shapes instead
 * shrink the remaining area of the LayoutContext2 through ClampToFrame, so later content starts
 * below them. LayoutParagraphFrame and LayoutTableFrame grow framed elements toward their frame
 * height, pass frame position and width on through oyk, and return Margin when the frame ends at
 * this element.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
    protected virtual void LayoutElement()
    {
        // Passed with an empty string to BookmarkStart.b to get the text that is measured for the
        // break height in vertical mode.
        int stringKey = 10;

        // A picture that is not inline is left out of the flow, so it neither moves the cursor nor
        // shrinks the area.
        if (oyb.iua() is DocPicture && (oyb.iua() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return;
        }

        if (oyb.iua() is Field)
        {
            Field field = oyb.iua() as Field;
            // A hyperlink field with no text is flagged through its Identity with true and
            // produces no layout change.
            if (field.Type == FieldType.FieldHyperlink && field.Text.Length == 0)
            {
                oyb.iua().Identity().__nef2d127de37b942baad06145(true);
                return;
            }
        }

        // Unlike the table and shape cases below, this clamps the area and then still falls
        // through to the normal bounds and cursor update.
        if (oyb.iua() is Paragraph && IsPlainCellParagraph(oyb.iua() as Paragraph))
        {
            ClampToFrame();
        }

        if (oyb.iua() is Table)
        {
            Table table = oyb.iua() as Table;
            if (table.IsTextBox)
            {
                // Text-box tables only take part in the flow when inline; floating ones return
                // here.
                if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    return;
                }
            }
            else if (IsTopLevelTable(table))
            {
                // A top-level table consumes the area and returns without moving the cursor.
                ClampToFrame();
                return;
            }
            else if (table.Document.Settings.zje() != 15
                || !(table.OwnerTextBody is HeaderFooter)
                || FloatComparer.cnf(oxk().tmn(), table.LayoutWidth) > 0)
            {
                // Reached when zje() is not 15, the table is outside a header or footer, or
                // oxk().tmn() compares greater than the table's layout width; in those cases an
                // absolutely positioned table is skipped.
                if ((oyb.iua() as TableModel).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
                {
                    return;
                }
            }
        }

        // Every other shape, except pictures, text boxes and OLE objects, only shrinks the area.
        if (oyb.iua() is ShapeObject
            && !(oyb.iua() is DocPicture)
            && !(oyb.iua() is TextBox)
            && !(oyb.iua() is DocOleObject))
        {
            ClampToFrame();
            return;
        }

        // Margins grow the bounds on all four sides, e.g. bounds (10,20,100,30) with ipq=2, ipt=3,
        // ipv=4, ipx=5 become (8,17,106,38).
        SpacingMetrics margins = oyb.iua().Identity().__nc6f3ac57944a531490cd3990();
        RectangleF bounds = oyb.itw();
        bounds.X -= (float)margins.ipq();
        if (owx.iua().Identity() is ParagraphFormat2)
        {
            SpacingMetrics ownerSpacing = owx.iua().Identity().__ne29c9c180c6279b0b02abd6a();
            ParagraphFormat2 ownerFormat = owx.iua().Identity() as ParagraphFormat2;
            // Under these conditions the owner paragraph's own top spacing is also subtracted from
            // Y, so the top edge reaches above both spacings.
            if (!oyb.ist() && !ownerFormat.pbw() && ownerFormat.pcc())
            {
                bounds.Y -= (float)(margins.ipt() + ownerSpacing.ipt());
            }
            else
            {
                bounds.Y -= (float)margins.ipt();
            }
        }
        else
        {
            bounds.Y -= (float)margins.ipt();
        }
        bounds.Width += (float)(margins.ipq() + margins.ipv());
        bounds.Height += (float)(margins.ipt() + margins.ipx());

        switch (oxj().__n8527a891e224136950ff32ca())
        {
            case LayoutMode2.Horizontal:
            {
                RectangleF available = oxb.tmv();
                // With no width left, the cursor is moved through tmq for a PAGE or NUMPAGES
                // field, or for a text range just before one, and through tmp otherwise.
                if (available.Width <= 0f)
                {
                    IHasIdentity candidate;
                    if (oyb.iua() is TextRange)
                    {
                        candidate = oyb.iua();
                    }
                    else if (oyb.iua() is FieldWrapper)
                    {
                        candidate = (oyb.iua() as FieldWrapper).mlt();
                    }
                    else
                    {
                        candidate = null;
                    }

                    bool isPageField = false;
                    TextRange textRange = candidate as TextRange;
                    if (textRange != null)
                    {
                        // A text range whose next sibling is a PAGE or NUMPAGES field is handled
                        // like the field itself.
                        Field nextField = textRange.NextSibling as Field;
                        if (nextField != null
                            && nextField.DocumentObjectType == DocumentObjectType.Field
                            && (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages))
                        {
                            isPageField = true;
                        }
                    }
                    if (!isPageField)
                    {
                        Field candidateField = candidate as Field;
                        if (candidateField != null
                            && candidateField.DocumentObjectType == DocumentObjectType.Field
                            && (candidateField.Type == FieldType.FieldPage || candidateField.Type == FieldType.FieldNumPages))
                        {
                            isPageField = true;
                        }
                    }

                    if (isPageField)
                    {
                        oxb.tmq(bounds.Right);
                    }
                    else
                    {
                        oxb.tmp(bounds.Right);
                    }
                }
                else
                {
                    oxb.tmp(bounds.Right);
                }
                // The stored bounds include the margins added above.
                oyb.isl(bounds);
                return;
            }
            case LayoutMode2.Vertical:
            {
                if (oyb.iua() is Paragraph)
                {
                    Paragraph paragraph = oyb.iua() as Paragraph;
                    // Framed paragraphs outside a cell return before the cursor is moved; the
                    // check at the third condition below covers every such paragraph, whatever its
                    // text or vertical position.
                    if (paragraph.Format != null
                        && paragraph.Format.IsFrame
                        && paragraph.Format.FrameVerticalPos != 2
                        && paragraph.Text.Length > 0
                        && !paragraph.IsInCell)
                    {
                        return;
                    }
                    if (paragraph.IsInCell && paragraph.adoj())
                    {
                        return;
                    }
                    if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)
                    {
                        return;
                    }

                    RectangleF itemBounds = oyb.itw();
                    // Extra height is added only to an item measured at zero height, and not for
                    // the empty end-of-section paragraph or a visible column break that does not
                    // close an IF field here.
                    bool addBreakHeight = itemBounds.Height == 0f
                        && (!(oxc as LayoutContext2).gns() || paragraph.ChildObjects.Count > 0)
                        && !(paragraph != null && paragraph.IsEndOfSection && paragraph.IsEmptyParagraph)
                        && !(ContainsColumnBreak() && !AllTextHidden() && !ContainsIfFieldEndingHere());
                    if (addBreakHeight)
                    {
                        float breakHeight;
                        // ehm() selects which measuring path is used for the text in the
                        // paragraph's BreakCharacterFormat.
                        if (oxl().ehm())
                        {
                            SizeF breakSize = oxl().elx(BookmarkStart.b("", stringKey), oxl().ema(paragraph.BreakCharacterFormat), (StringFormat)null);
                            breakHeight = breakSize.Height;
                        }
                        else
                        {
                            SizeF breakSize = oxl().emg(BookmarkStart.b("", stringKey), oxl().elt(paragraph.BreakCharacterFormat), (StringFormat)null);
                            breakHeight = breakSize.Height;
                        }

                        LineSpacingRule spacingRule = LineSpacingRule.Multiple;
                        float lineSpacing = -1f;
                        float lineHeight = ComputeLineHeight(oyb, ref spacingRule, ref lineSpacing);
                        float extraHeight;
                        if (spacingRule == LineSpacingRule.AtLeast)
                        {
                            extraHeight = Math.Max(breakHeight, lineHeight);
                        }
                        else
                        {
                            extraHeight = lineHeight;
                        }
                        // A new rectangle is built so the location is kept and only the height
                        // grows.
                        bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + extraHeight));
                        oyb.isl(bounds);
                    }

                    SpacingMetrics paragraphSpacing = oyb.iua().Identity().__ne29c9c180c6279b0b02abd6a();
                    RectangleF currentBounds = oyb.itw();
                    // Paragraphs with a real bottom border get the ipx spacing added both to the
                    // local bounds that move the cursor and to the stored item bounds, which lack
                    // the margins.
                    if (currentBounds.Height > 0f
                        && paragraphSpacing.ips() != 0f
                        && !paragraph.Format.Borders.NoBorder
                        && paragraph.Format.Borders.Bottom.BorderType != BorderStyle.None
                        && (oyb.iua().Identity() as ParagraphFormat2).pca())
                    {
                        bounds.Height += (float)paragraphSpacing.ipx();
                        RectangleF adjusted = oyb.itw();
                        adjusted.Height += (float)paragraphSpacing.ipx();
                        oyb.isl(adjusted);
                    }
                }
                // Non-paragraph elements also reach this point, so the cursor always moves to the
                // margin-expanded bottom.
                oxb.tmk(bounds.Bottom);
                return;
            }
            default:
                return;
        }
    }

    /// <summary>
    /// Expands the bounds by margins as LayoutElement does, clamps their bottom into the range from
    /// gnq().Top to gnq().Bottom, and stores gnq() cut to start at that bottom. With area Y=100,
    /// height 500: bottom 250 gives Y=250, height 350; bottom 50 keeps Y=100, height 500; bottom
    /// 700 gives Y=600, height 0.
    /// </summary>
    private void ClampToFrame()
    {
        SpacingMetrics margins = oyb.iua().Identity().__nc6f3ac57944a531490cd3990();
        RectangleF bounds = oyb.itw();
        bounds.X -= (float)margins.ipq();
        bounds.Y -= (float)margins.ipt();
        bounds.Width += (float)(margins.ipq() + margins.ipv());
        bounds.Height += (float)(margins.ipt() + margins.ipx());
        float bottom = bounds.Bottom;

        if (bottom < (oxc as LayoutContext2).gnq().Top)
        {
            bottom = (oxc as LayoutContext2).gnq().Top;
        }
        else if (bottom > (oxc as LayoutContext2).gnq().Bottom)
        {
            bottom = (oxc as LayoutContext2).gnq().Bottom;
        }

        RectangleF area = (oxc as LayoutContext2).gnq();
        // Height is computed before Y moves, because area.Bottom still reads the old Y here.
        area.Height = area.Bottom - bottom;
        area.Y = bottom;
        (oxc as LayoutContext2).gnl(area);
    }

    private DropCapPosition2 LayoutParagraphFrame(Paragraph A_0)
    {
        DropCapPosition2 result = DropCapPosition2.Normal;
        RectangleF bounds = oyb.itw();
        RectangleF area = (oxc as LayoutContext2).gnq();
        // An empty area is first seeded with the element's bounds so the later gnq() reads have a
        // value.
        if (area.IsEmpty)
        {
            (oxc as LayoutContext2).gnl(bounds);
        }

        if (!A_0.IsInSameFrameWithNextSibling)
        {
            if (A_0.Format.FrameHeight != 0)
            {
                ushort heightFlags = (ushort)A_0.Format.FrameHeight;
                bool exactHeight = (heightFlags & 0x8000) != 0;
                float usedHeight = bounds.Bottom - (oxc as LayoutContext2).gnr().Y;
                // With bit 0x8000 clear, the height always becomes FrameHeightEx measured from
                // gnr().Y, which can shrink it; with the bit set it only grows. E.g. gnr().Y=100,
                // bottom 160, FrameHeightEx 80: used 60, so height grows by 20.
                if (!exactHeight || usedHeight < A_0.Format.FrameHeightEx)
                {
                    bounds.Height += A_0.Format.FrameHeightEx - usedHeight;
                }
                oyb.isl(bounds);
            }
            result = DropCapPosition2.Margin;
        }

        // Frame X and width are forwarded unless the width rule is Exact.
        if (A_0.Format.FrameWidthRule != ScanMode.Exact)
        {
            oyk(A_0.Format.FrameX, A_0.Format.FrameWidthEx);
        }

        bool extendToArea = true;
        if (A_0.IsInCell && (A_0.OwnerTextBody as TableCell).OwnerRow.OwnerTable.IsFrame)
        {
            extendToArea = false;
        }

        // Framed paragraphs that are not inside a framed table and end above the area's Y are
        // extended down to it.
        if (A_0 != null && A_0.Format.IsFrame && extendToArea && bounds.Bottom < (oxc as LayoutContext2).gnq().Y)
        {
            bounds.Height += (oxc as LayoutContext2).gnq().Y - bounds.Bottom;
        }
        return result;
    }

    /// <summary>
    /// Same flow as LayoutParagraphFrame for tables, except that with bit 0x8000 clear the height
    /// is stretched to the area's bottom rather than to FrameHeightEx.
    /// </summary>
    private DropCapPosition2 LayoutTableFrame(Table A_0)
    {
        DropCapPosition2 result = DropCapPosition2.Normal;
        RectangleF bounds = oyb.itw();
        RectangleF area = (oxc as LayoutContext2).gnq();
        if (area.IsEmpty)
        {
            (oxc as LayoutContext2).gnl(bounds);
        }

        if (!A_0.IsInSameFrameWithNextSibling)
        {
            if (A_0.FrameFormat.FrameHeight != 0)
            {
                ushort heightFlags = (ushort)A_0.FrameFormat.FrameHeight;
                bool exactHeight = (heightFlags & 0x8000) != 0;
                if (!exactHeight)
                {
                    // E.g. bounds bottom 300 and area bottom 500 add 200 to the height, so the
                    // table reaches the area's bottom.
                    bounds.Height = bounds.Height + (oxc as LayoutContext2).gnq().Bottom - bounds.Bottom;
                }
                else
                {
                    float usedHeight = bounds.Bottom - (oxc as LayoutContext2).gnr().Y;
                    if (usedHeight < A_0.FrameFormat.FrameHeightEx)
                    {
                        bounds.Height += A_0.FrameFormat.FrameHeightEx - usedHeight;
                    }
                }
                oyb.isl(bounds);
            }
            result = DropCapPosition2.Margin;
        }

        // The first paragraph of the first cell supplies the frame X, width and Y; the table must
        // have at least one row, cell and paragraph.
        Paragraph firstParagraph = A_0.Rows[0].Cells[0].Paragraphs[0];
        oyk(firstParagraph.Format.FrameX, firstParagraph.Format.FrameWidthEx);
        oyk(firstParagraph.Format.FrameY);
        // Reads the bounds again, so any height change stored above is included.
        oyk(firstParagraph, oyb.itw());
        return result;
    }
}
