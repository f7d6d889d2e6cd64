/*
 * Moves and resizes the rectangle a piece of text is laid out in so that it avoids the floating
 * frames recorded in ColumnBalancer, or widens it by a table's right cell padding. Frame
 * rectangles in ColumnBalancer.oxd and their wrapping styles in ColumnBalancer.oxe are read as
 * parallel lists by index. The content area comes from currentTableCell. Each change to the
 * rectangle is passed on to owx. DetachLayoutHook passes GeometryHelper to currentTableCell only
 * when owj() yields a ViewState with a CurrentIndex above -1.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;

internal class FloatingPictureLayout : LayoutBase2
{
    /// <summary>
    /// Adjusts the rectangle that text will take up so that it flows around floating frames.
    /// </summary>
    internal void AdjustTextWrapBounds(Document2 documentObject, SizeF size, ref RectangleF rect)
    {
        TextRange range = null;
        Paragraph ownerParagraph = null;
        float leftMargin = 0;
        Section section = null;
        RectangleF paraBounds = RectangleF.Empty;
        DocumentObject docObj = null;

        // The text range is taken either directly or, for a fragment, from its mku() result when
        // that is a TextRange.
        if (documentObject is TextRange)
        {
            range = documentObject as TextRange;
        }
        else if (documentObject is TextFragment && (documentObject as TextFragment).mku() is TextRange)
        {
            range = (documentObject as TextFragment).mku() as TextRange;
        }

        if (range != null)
        {
            if (range.OwnerParagraph != null)
            {
                ownerParagraph = range.OwnerParagraph;
            }
            else
            {
                ownerParagraph = range.OwnerEmptyParagraph;
            }
        }
        else if (documentObject is ParagraphBase)
        {
            ownerParagraph = (documentObject as ParagraphBase).OwnerParagraph;
        }

        // Processing goes on only when no owner paragraph was found or its format has
        // FrameVerticalPos equal to 2.
        if (ownerParagraph != null && ownerParagraph.Format != null && ownerParagraph.Format.FrameVerticalPos != 2)
            return;

        if (ownerParagraph == null && documentObject is TextRange)
        {
            TextRange textRange = documentObject as TextRange;
            if (textRange.OwnerEmptyParagraph != null)
            {
                section = textRange.OwnerEmptyParagraph.adne();
                if (((LayoutItem2)section).__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b())
                    return;
            }
        }

        // The steps from here stop early when there are no frames, inside a header or footer, and
        // for paragraphs that are themselves frames.
        if (ColumnBalancer.oxd.Count <= 0)
            return;
        if ((currentTableCell as PageLayoutItem).GetIsHeaderFooter())
            return;
        if (ownerParagraph != null && ownerParagraph.Format.IsFrame)
            return;

        paraBounds = (currentTableCell as PageLayoutItem).GetContentArea();
        for (int i = 0; i < ColumnBalancer.oxd.Count; i++)
        {
            RectangleF frame = ColumnBalancer.oxd[i];
            // Frames lying more than 16 units outside the content area horizontally are skipped;
            // for example, a content X of 100 and a frame Right of 80 gives 100 > 96, so that
            // frame is ignored.
            if (paraBounds.X > frame.Right + 16f || paraBounds.Right < frame.X - 16f)
                continue;

            TextWrappingStyle wrapStyle = ColumnBalancer.oxe[i];
            // The text counts as overlapping when its top edge or its bottom edge (rect.Y plus the
            // measured height) falls in the half-open span [frame.Y, frame.Bottom).
            bool overlaps = (rect.Y >= frame.Y && rect.Y < frame.Bottom) ||
                (rect.Y + size.Height >= frame.Y && rect.Y + size.Height < frame.Bottom);

            if (!overlaps ||
                wrapStyle == TextWrappingStyle.Inline ||
                wrapStyle == TextWrappingStyle.TopAndBottom ||
                wrapStyle == TextWrappingStyle.InFrontOfText ||
                wrapStyle == TextWrappingStyle.Behind)
            {
                // Top-and-bottom wrapping pushes the text below the frame and takes the pushed
                // distance off its height: Y 100, Height 500 and Bottom 150 give Y 150 and Height
                // 450.
                if (overlaps && wrapStyle == TextWrappingStyle.TopAndBottom)
                {
                    rect.Height = rect.Height - (frame.Bottom - rect.Y);
                    rect.Y = frame.Bottom;
                    owx(rect);
                }
                continue;
            }

            docObj = documentObject as DocumentObject;
            // Walks the owner chain up to the nearest enclosing Paragraph, which is used for the
            // alignment check below.
            while (docObj != null && !(docObj is Paragraph))
            {
                docObj = docObj.Owner;
            }

            leftMargin = 0f;
            if (documentObject is ParagraphBase)
            {
                Paragraph indentParagraph = (documentObject as ParagraphBase).OwnerParagraph;
                if (indentParagraph == null && documentObject is TextRange)
                {
                    indentParagraph = (documentObject as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
                }
                if (indentParagraph != null)
                {
                    leftMargin = (float)(((LayoutItem2)indentParagraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).__ne29c9c180c6279b0b02abd6a().ipf();
                }
                // Only a negative ipf() value is kept, as its absolute value: -12 gives a margin
                // of 12, while 8 gives 0.
                leftMargin = leftMargin < 0f ? Math.Abs(leftMargin) : 0f;
            }

            Paragraph alignedParagraph = docObj as Paragraph;
            // A line that is not left-aligned and would straddle the frame's left edge is moved
            // below the frame instead of being split around it.
            if (alignedParagraph != null &&
                alignedParagraph.Format.HorizontalAlignment != HorizontalAlignment.Left &&
                rect.X < frame.X &&
                rect.X + size.Width > frame.X)
            {
                rect.Height = rect.Height - (frame.Bottom - rect.Y);
                rect.Y = frame.Bottom;
                owx(rect);
                continue;
            }

            // When the text starts inside the frame, it is narrowed by the covered part and moved
            // to the frame's right edge. For example, X 100, Width 300, frame X 50 and Right 200
            // give Width 200 and X 200.
            if (rect.X >= frame.X && rect.X < frame.Right)
            {
                rect.Width = rect.Width - (frame.Right - rect.X) - leftMargin;
                // Below 16 units the width is recomputed from tlv().Right; if that is still too
                // narrow, the text drops below the frame and takes tlu()'s width.
                if (rect.Width < 16f)
                {
                    rect.Width = LayoutHelper.tlv().Right - frame.Right - leftMargin;
                    if (rect.Width < 16f)
                    {
                        rect.Height = rect.Height - (frame.Bottom - rect.Y);
                        rect.Y = frame.Bottom;
                        rect.Width = LayoutHelper.tlu().Width;
                        owx(rect);
                        continue;
                    }
                }
                rect.X = frame.Right;
                owx(rect);
                continue;
            }

            // When the frame starts inside the text, the text keeps the part left of it: X 100 and
            // frame.X 300 give Width 200, less leftMargin.
            if (frame.X > rect.X && rect.Right > frame.X)
            {
                rect.Width = frame.X - rect.X - leftMargin;
                if (!(rect.Width < 16f))
                {
                    owx(rect);
                    continue;
                }
                // If the left part is narrower than 16, the space right of the frame is tried, and
                // failing that the text moves below the frame.
                rect.Width = LayoutHelper.tlv().Right - frame.Right - leftMargin;
                if (rect.Width < 16f)
                {
                    rect.Height = rect.Height - (frame.Bottom - rect.Y);
                    rect.Y = frame.Bottom;
                }
                else
                {
                    rect.X = frame.Right;
                }
                owx(rect);
                continue;
            }

            if (rect.X > frame.X)
            {
                // Text that starts past the frame's right edge is widened out to tlv().Right.
                if (rect.X > frame.Right)
                {
                    rect.Width = LayoutHelper.tlv().Right - rect.X - leftMargin;
                    owx(rect);
                }
                else if (rect.X < frame.Right)
                {
                    rect.Width = rect.Width - (frame.Right - rect.X);
                    rect.X = frame.Right;
                    owx(rect);
                }
            }
        }
    }

    protected override void DetachLayoutHook()
    {
        bool flag = false;
        // flag is true only when owj() returns a ViewState whose CurrentIndex is 0 or more.
        ViewState state = owj() as ViewState;
        if (state != null)
            flag = state.CurrentIndex > -1;
        else
            flag = false;

        if (flag)
        {
            if (GeometryHelper != null)
                currentTableCell.__n5feceb66ffc86f38d952786c(GeometryHelper);
        }
    }

    private void ExpandForCellPadding(Document2 documentObject, SizeF size, ref RectangleF rect)
    {
        float padding = default(float);
        TextRange textRange = default(TextRange);
        Paragraph paragraph = default(Paragraph);
        // Nothing changes unless the measured width is larger than the rectangle and the object is
        // a TextRange.
        if ((size.Width <= rect.Width || !(documentObject is TextRange)))
        {
            return;
        }
        textRange = (documentObject as TextRange);
        if (((textRange.OwnerParagraph == null) ? false : textRange.OwnerParagraph.IsInCell))
        {
            paragraph = textRange.OwnerParagraph;
            if ((paragraph.Owner is TableCell))
            {
                // The table is reached three owners up from the paragraph; its right padding is
                // added to the width, so Width 100 with padding 5 becomes 105.
                padding = ((paragraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right);
                rect = new RectangleF(rect.X, rect.Y, (rect.Width + padding), rect.Height);
                owx(rect);
            }
        }
    }
}
