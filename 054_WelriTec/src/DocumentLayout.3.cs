/*
 * Tests rectangles against the regions of the layout's floating items, finds the table cell or
 * frame that holds a paragraph or text range, and computes how far right a paragraph's first word
 * must start to clear floating objects with Square, Through or Tight wrapping. Both overlap tests
 * read the shared Items collection and call Items.hka() before walking it. GetFloatingOffsetY and
 * the two thin overloads all lead to LayoutFloatingObjectCore. That method measures the word,
 * places its box at the left margin, and repeatedly asks FindFloatingObjectAt for an obstacle,
 * letting PlaceFloatingRect push the box right past it or down a line.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec;
using System.Drawing;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentLayout : IDisposable
{
    /// <summary>
    /// Returns true only for the first item whose region is visible inside A_0, whose hju() equals
    /// A_2, and whose hjo() anchor lies below A_1 in the owner chain. An empty Items collection
    /// returns false at once. Each cloned region is disposed by the using block on every path,
    /// including the early break.
    /// </summary>
    internal bool CollectVisibleOverlap(RectangleF A_0, DocumentElement2 A_1, bool A_2)
    {
        if (Items.Count <= 0)
        {
            return false;
        }
        bool flag = false;
        A_0 = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
        Items.hka();
        foreach (FloatingItem item in Items)
        {
            using (System.Drawing.Region region = item.hjq().Clone())
            {
                region.Intersect(A_0);
                if (!item.hjq().IsVisible(A_0))
                {
                    continue;
                }
                if (item.hju() == A_2 && IsOwnedBy(A_1, item.hjo() as DocumentObject))
                {
                    flag = true;
                    break;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Walks the owner chain up from A_1 and matches on each object's Owner, so A_1 itself never
    /// counts as a match, only its ancestors do. A null A_1 returns false.
    /// </summary>
    private bool IsOwnedBy(DocumentElement2 A_0, DocumentObject A_1)
    {
        for (DocumentObject ownerF = A_1; ownerF != null; ownerF = ownerF.Owner)
        {
            if (ownerF.Owner == A_0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Behaves like CollectVisibleOverlap without the wrapping and ownership filter: any item whose
    /// region is visible inside A_0 is enough.
    /// </summary>
    internal bool HasIntersectingItem(RectangleF A_0)
    {
        if (Items.Count <= 0)
        {
            return false;
        }
        bool flag = false;
        A_0 = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
        Items.hka();
        foreach (FloatingItem item in Items)
        {
            using (System.Drawing.Region region = item.hjq().Clone())
            {
                region.Intersect(A_0);
                if (!item.hjq().IsVisible(A_0))
                {
                    continue;
                }
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns the entry whose hjl() bounds reach lowest, meaning the largest Bottom. On a tie the
    /// earlier entry is kept. The list must be non-empty, because element 0 is read without a
    /// check.
    /// </summary>
    private FloatingItem DisposeItems(List<FloatingItem> A_0)
    {
        FloatingItem lowest = A_0[0];
        for (int i = 1; i < A_0.Count; i++)
        {
            if (lowest.hjl().Bottom < A_0[i].hjl().Bottom)
            {
                lowest = A_0[i];
            }
        }
        return lowest;
    }

    private bool TryGetTableCell(TextRange A_0, ref Table A_1, ref TableCell A_2)
    {
        return TryGetTableCellFromParagraph((ParagraphBase)A_0, ref A_1, ref A_2);
    }

    /// <summary>
    /// Looks for the containing paragraph in three places, in order: the direct Owner if it is a
    /// Paragraph, then OwnerParagraph, then a TextRange's OwnerEmptyParagraph. The first source
    /// found decides the result. When it reports true, the cell is the paragraph's Owner and the
    /// table is three owner levels above the paragraph. On false, A_1 and A_2 keep their incoming
    /// values.
    /// </summary>
    private bool TryGetTableCellFromParagraph(ParagraphBase A_0, ref Table A_1, ref TableCell A_2)
    {
        bool flag = false;
        if (A_0.Owner != null && A_0.Owner is Paragraph)
        {
            flag = ((A_0.Owner as Paragraph).IsInCell);
            if (flag)
            {
                A_2 = (A_0.Owner as Paragraph).Owner as TableCell;
                A_1 = (A_0.Owner as Paragraph).Owner.Owner.Owner as Table;
            }
        }
        else if (A_0.OwnerParagraph != null)
        {
            flag = A_0.OwnerParagraph.IsInCell;
            if (flag)
            {
                A_2 = A_0.OwnerParagraph.Owner as TableCell;
                A_1 = A_0.OwnerParagraph.Owner.Owner.Owner as Table;
            }
        }
        else if (A_0 is TextRange && (A_0 as TextRange).OwnerEmptyParagraph != null)
        {
            flag = (A_0 as TextRange).OwnerEmptyParagraph.IsInCell;
            if (flag)
            {
                A_2 = (A_0 as TextRange).OwnerEmptyParagraph.Owner as TableCell;
                A_1 = (A_0 as TextRange).OwnerEmptyParagraph.Owner.Owner.Owner as Table;
            }
        }
        else
        {
            flag = false;
        }
        return flag;
    }

    private bool IsInFrameTextRange(TextRange A_0)
    {
        return IsInFrameParagraph(A_0);
    }

    /// <summary>
    /// A paragraph outside a cell is judged by its own layout object's IsFrame(). A paragraph
    /// inside a cell is judged by the table three owner levels up. If no table is found there, the
    /// result is false.
    /// </summary>
    private bool IsInFrameParagraph(ParagraphBase A_0)
    {
        Paragraph paragraph = A_0.OwnerParagraph;
        if (paragraph == null && A_0 is TextRange)
        {
            paragraph = (A_0 as TextRange).OwnerEmptyParagraph;
        }
        if (paragraph == null)
        {
            return false;
        }
        if (!paragraph.IsInCell)
        {
            return (((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).IsFrame();
        }
        if (!(paragraph.Owner.Owner.Owner is Table))
        {
            return false;
        }
        return (paragraph.Owner.Owner.Owner as PositionedObject).__n4e07408562bedb8b60ce05c1().IsFrame;
    }

    /// <summary>
    /// The paragraph's own frame test comes first, so a framed paragraph in a cell returns true
    /// without looking at its table.
    /// </summary>
    private bool IsInFrameOrCell(Paragraph A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        if ((((DocumentElement2)A_0).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).IsFrame())
        {
            return true;
        }
        if (!A_0.IsInCell)
        {
            return false;
        }
        return (A_0.Owner.Owner.Owner as Table).IsFrame;
    }

    /// <summary>
    /// Unlike IsInFrameParagraph, this only follows OwnerParagraph and does not fall back to
    /// OwnerEmptyParagraph.
    /// </summary>
    private bool IsParagraphInFrame(ParagraphBase A_0)
    {
        if (A_0.OwnerParagraph != null)
        {
            Paragraph paragraph = A_0.OwnerParagraph;
            return IsInFrameOrCell(paragraph);
        }
        return false;
    }

    private bool IsFrameTable(Table A_0)
    {
        return A_0 != null && A_0.IsFrame;
    }

    /// <summary>
    /// pointF keeps the caller's original point, taken before Y may be replaced by A_1.pde().
    /// Behind and InFrontOfText use the adjusted point as both the start and the target Y. Every
    /// other wrapping style keeps the original point as the target.
    /// </summary>
    internal float GetFloatingOffsetY(Paragraph A_0, BoxMetrics A_1, PointF A_2, FontResolver A_3, TextBoxFormat A_4)
    {
        PointF pointF = A_2;
        if (A_1 != null)
        {
            A_2.Y = A_1.pde();
        }
        if (A_4.TextWrappingStyle == TextWrappingStyle.Behind || A_4.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return LayoutFloatingObject(A_0, A_2, A_3, A_2);
        }
        return LayoutFloatingObject(A_0, A_2, A_3, pointF);
    }

    internal float LayoutFloatingObject(Paragraph A_0, PointF A_1, FontResolver A_2, PointF A_3)
    {
        bool flag = false;
        return LayoutFloatingObjectChecked(A_0, A_1, A_2, A_3, ref flag);
    }

    internal float LayoutFloatingObjectChecked(Paragraph A_0, PointF A_1, FontResolver A_2, PointF A_3, ref bool A_4)
    {
        return LayoutFloatingObjectCore(A_0, A_1, A_2, A_3, ref A_4, null);
    }

    /// <summary>
    /// A_4 is set to true whenever a wrapping obstacle is anchored in A_0's own items. When A_5 is
    /// given, an obstacle anchored after A_5 in that list stops the shift and the result is 0.
    /// </summary>
    internal float LayoutFloatingObjectCore(Paragraph A_0, PointF A_1, FontResolver A_2, PointF A_3, ref bool A_4, DocumentObject A_5)
    {
        if (A_2.emr())
        {
            return 0f;
        }
        float num = 0f;
        // If adot() returns nothing, a temporary TextRange with the paragraph break's character
        // format is measured instead, so that size reflects the paragraph's font.
        TextRange textRange = A_0.adot();
        if (textRange == null)
        {
            textRange = new TextRange(A_0.Document);
            textRange.ApplyCharacterFormat(A_0.BreakCharacterFormat);
        }
        string text = textRange.Text;
        // Only the first space-separated word is measured. Text that is empty or all spaces falls
        // back to the fixed string.
        string[] array = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (array.Length > 0)
        {
            text = array[0];
        }
        else
        {
            text = BookmarkStart.b("y", 6);
        }
        text = text.Replace(BookmarkStart.b("y", 6), BookmarkStart.b("y", 6));
        SizeF size;
        if (A_2.eic())
        {
            size = A_2.MeasureText(text, A_2.ResolveFormat(textRange.CharacterFormat), null);
        }
        else
        {
            size = A_2.MeasureTextWithFont(text, A_2.GetFont(textRange.CharacterFormat), null);
        }
        Section section = A_0.adpb();
        float left = section.PageSetup.Margins.Left;
        // num2 is the largest x at which the measured box still fits on the line. For example, a
        // left margin of 72, a client width of 468 and a word width of 10 give 72 + 468 − 10 =
        // 530.
        float num2 = left + section.PageSetup.ClientWidth - size.Width;
        A_1 = new PointF(left, A_1.Y);
        System.Drawing.RectangleF rectangleF2 = new System.Drawing.RectangleF(A_1, size);
        FloatingItem floatingItem = FindFloatingObjectAt(rectangleF2, textRange);
        while (true)
        {
            System.Drawing.RectangleF bounds = floatingItem.hjl();
            // Only obstacles with non-empty bounds and a Square, Through or Tight style push the
            // box. Any other obstacle falls through to the target-Y check.
            if (!bounds.IsEmpty && (floatingItem.hjn().hix() == TextWrappingStyle.Square || floatingItem.hjn().hix() == TextWrappingStyle.Through || floatingItem.hjn().hix() == TextWrappingStyle.Tight))
            {
                bool reachedLimit = false;
                object anchor = floatingItem.hjo();
                if (anchor is ParagraphBase && A_0.Items.Contains(anchor as DocumentObject))
                {
                    A_4 = true;
                    if (A_5 != null && A_0.Items.InnerList.IndexOf(anchor) > A_0.Items.InnerList.IndexOf(A_5))
                    {
                        num = 0f;
                        reachedLimit = true;
                    }
                }
                if (!reachedLimit)
                {
                    System.Drawing.RectangleF rectangleF3 = PlaceFloatingRect(floatingItem, A_1, left, num2, size, ref num);
                    if (rectangleF3.IsEmpty)
                    {
                        floatingItem = new FloatingItem();
                    }
                    else
                    {
                        floatingItem = FindFloatingObjectAt(rectangleF3, textRange);
                    }
                    continue;
                }
            }
            // Once the current Y has reached the target according to cnw with a 0.05 tolerance, or
            // when there is no target, num is the final offset. Otherwise the box is probed again
            // at (num, target Y), and the loop resumes only if an obstacle is found there.
            if (A_3.IsEmpty || FloatComparer.cnw(A_1.Y, A_3.Y, 0.05f) >= 0)
            {
                return num;
            }
            System.Drawing.RectangleF rectangleF4 = new System.Drawing.RectangleF(new PointF(num, A_3.Y), size);
            floatingItem = FindFloatingObjectAt(rectangleF4, textRange);
            if (floatingItem.hjl().IsEmpty)
            {
                return num;
            }
            A_1 = rectangleF4.Location;
            rectangleF2 = rectangleF4;
            floatingItem = FindFloatingObjectAt(rectangleF2, textRange);
        }
    }

    /// <summary>
    /// Returns the next box to test and updates the running offset in A_5. An empty rectangle means
    /// there is no further position to try.
    /// </summary>
    private System.Drawing.RectangleF PlaceFloatingRect(FloatingItem A_0, PointF A_1, float A_2, float A_3, SizeF A_4, ref float A_5)
    {
        // A negative limit means the word is wider than the client area, so the offset resets to
        // 0.
        if (A_3 < 0f)
        {
            A_5 = 0f;
            return default(System.Drawing.RectangleF);
        }
        System.Drawing.RectangleF rectangleF = A_0.hjl();
        // The box moves just past the obstacle's right edge only when its x lies within [X, Right)
        // of the obstacle and that edge is still below the limit. For example, with x = 72, an
        // obstacle spanning 72–200 and a limit of 530, the offset becomes 200.
        if (A_1.X >= rectangleF.X && A_1.X < rectangleF.Right && rectangleF.Right < A_3)
        {
            A_5 = rectangleF.Right;
            return new System.Drawing.RectangleF(new PointF(A_5, A_1.Y), A_4);
        }
        // If the offset has already passed the limit, it resets to 0 and the box drops by one
        // measured line height back to the left margin.
        if (A_5 >= A_3)
        {
            A_5 = 0f;
            A_1.Y += A_4.Height;
            return new System.Drawing.RectangleF(new PointF(A_2, A_1.Y), A_4);
        }
        A_5 = 0f;
        return default(System.Drawing.RectangleF);
    }
}
