/*
 * Decides where a picture or its owning text belongs and whether a measured size fits there.
 * FindContainerObject climbs the owner chain to the bounding section, frame paragraph or table.
 * CanFitText runs FitsWithinCell and then FitsFrameSize, comparing a size against
 * LayoutHelper.tlv() and the rules of the owning cell, frame or row height. SplitTextToFit breaks
 * the owning TextRange into two TextFragments, places the first with PositionFloatingPicture and
 * keeps the second in ovv. These methods share the owner from Owner(), which is a TextRange or a
 * TextFragment whose mku() is a TextRange.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : LayoutBase2
{

    /// <summary>
    /// Walks up Owner links from A_0 and returns the first match: a Section; a frame paragraph when
    /// A_0 is an inline DocPicture; a Table when the picture is laid out in cell or inline;
    /// otherwise the root object with no owner. For example, an inline picture in a table cell
    /// stops at the Table, while a floating picture with LayoutInCell false climbs to the Section.
    /// </summary>
    private DocumentObject FindContainerObject(DocumentObject A_0)
    {
        DocumentObject current = A_0;
        // picture is null when A_0 is not a DocPicture, so the frame-paragraph test is skipped for
        // other objects.
        DocPicture picture = A_0 as DocPicture;
        while (true)
        {
            if (current is Section)
            {
                return current;
            }
            Paragraph paragraph = current as Paragraph;
            if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame && picture != null)
            {
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return current;
                }
            }
            if (current is Table)
            {
                if (picture.LayoutInCell)
                {
                    return current;
                }
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return current;
                }
            }
            if (current.Owner == null)
            {
                return current;
            }
            current = current.Owner;
        }
    }

    /// <summary>
    /// Returns true only when the owning range sits directly in a TableCell whose table has a
    /// TextBoxFormat or is nested in a text box, and A_0's width does not exceed the width of
    /// tlv(); any other placement gives false.
    /// </summary>
    private bool FitsWithinCell(SizeF A_0)
    {
        TextRange range = null;
        if (Owner() is TextRange)
        {
            range = Owner() as TextRange;
        }
        else if (Owner() is TextFragment && (Owner() as TextFragment).mku() is TextRange)
        {
            range = (Owner() as TextFragment).mku() as TextRange;
        }
        // An empty paragraph owner is the fallback when the range has no OwnerParagraph.
        Paragraph paragraph = range.OwnerParagraph != null ? range.OwnerParagraph : range.OwnerEmptyParagraph;
        if (paragraph == null)
        {
            return false;
        }
        if (!(paragraph.Owner is TableCell))
        {
            return false;
        }
        TableCell cell = paragraph.Owner as TableCell;
        bool inTextBox = cell.OwnerRow != null
            && cell.OwnerRow.OwnerTable != null
            && cell.OwnerRow.OwnerTable.TextBoxFormat != null;
        if (!inTextBox && !IsNestedInTextBox(cell.OwnerRow.OwnerTable))
        {
            return false;
        }
        RectangleF ef = LayoutHelper.tlv();
        return FloatComparer.taldaren((double)A_0.Width, (double)ef.Width) <= 0;
    }

    /// <summary>
    /// Tries FitsWithinCell, then FitsFrameSize on A_0; if both fail, it measures the owning text
    /// again without trailing whitespace and retries FitsFrameSize, so trailing spaces alone do not
    /// make the text fail.
    /// </summary>
    private bool CanFitText(SizeF A_0)
    {
        if (FitsWithinCell(A_0))
        {
            return true;
        }
        bool flag = FitsFrameSize(A_0);
        if (flag)
        {
            return flag;
        }
        TextRange range = null;
        string str = null;
        if (Owner() is TextRange)
        {
            range = Owner() as TextRange;
            str = range.Text;
        }
        else if (Owner() is TextFragment && (Owner() as TextFragment).mku() is TextRange)
        {
            range = (Owner() as TextFragment).mku() as TextRange;
            str = (Owner() as TextFragment).mkt();
        }
        if (range == null || str == null)
        {
            return flag;
        }
        string str2 = str.TrimEnd(new char[0]);
        SizeF size2 = A_0;
        // Remeasuring with owl().eli happens only when trimming changed the text and left
        // something, so all-space text keeps the original size.
        if (str != str2 && !string.IsNullOrEmpty(str2))
        {
            size2 = owl().eli(range, str2);
        }
        // When the trimmed text does not match advc and the range lies in a paragraph, the width
        // is reduced by the ipf() value from that paragraph's formatter chain before the final
        // check.
        if (!advc.IsMatch(str2))
        {
            LayoutItem2 ownerParagraph = range.OwnerParagraph;
            if (ownerParagraph is Paragraph)
            {
                size2.Width = (float)(size2.Width - ownerParagraph.__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipf());
            }
        }
        return FitsFrameSize(size2);
    }

    /// <summary>
    /// For text in a table cell, the result is true once currentTableCell's evd() reaches the
    /// cell's pdu() plus owl().ele of the owner. Otherwise, or when that limit is not reached, it
    /// is true once evd() reaches the right edge of tlv().
    /// </summary>
    private bool IsBeyondRightEdge()
    {
        if (IsInTableCellText())
        {
            TableCell cell = (Owner() as TextRange).OwnerParagraph.OwnerTextBody as TableCell;
            if ((currentTableCell as PageLayoutItem).EnsureState().evd() >= (cell.hj as CellContext).pdu() + owl().ele(Owner() as DocumentObject))
            {
                return true;
            }
        }
        float position = (currentTableCell as PageLayoutItem).EnsureState().evd();
        RectangleF ef = LayoutHelper.tlv();
        return position >= ef.Right;
    }

    /// <summary>
    /// Tests A_0 in stages, returning at the first stage that decides. First come the owj() flag
    /// with the tll/tlm limits, or a position past tlv's right edge. Then frame paragraphs are
    /// judged by FrameHeight, and cells by form-field and exact-row-height rules. Finally plain
    /// width and height are checked against tlv.
    /// </summary>
    private bool FitsFrameSize(SizeF A_0)
    {
        int stringKey = 15;
        bool flag = false;
        if (owj().__n5feceb66ffc86f38d952786c()
            && FloatComparer.taldaren((double)A_0.Width, LayoutHelper.tll()) <= 0
            && FloatComparer.taldaren((double)A_0.Height, LayoutHelper.tlm(), false) <= 0)
        {
            flag = true;
        }
        else
        {
            RectangleF bounds = LayoutHelper.tlv();
            // A position already past the absolute right edge of tlv counts as fitting and ends
            // the test early.
            if (FloatComparer.taldaren((double)(currentTableCell as PageLayoutItem).EnsureState().evd(), (double)Math.Abs(bounds.Right)) > 0)
            {
                flag = true;
            }
        }
        if (flag)
        {
            return flag;
        }

        TextRange range = null;
        if (Owner() is TextRange)
        {
            range = Owner() as TextRange;
        }
        else if (Owner() is TextFragment && (Owner() as TextFragment).mku() is TextRange)
        {
            range = (Owner() as TextFragment).mku() as TextRange;
        }
        if (range == null)
        {
            return flag;
        }

        Paragraph paragraph = range.OwnerParagraph;
        if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
        {
            // A positive FrameHeight checks only width. A zero FrameHeight returns false with no
            // size check. A negative one needs the width to fit and the height to be within the
            // negated tlv height.
            if (paragraph.Format.FrameHeight > 0)
            {
                RectangleF ef2 = LayoutHelper.tlv();
                return FloatComparer.taldaren((double)A_0.Width, (double)ef2.Width) <= 0;
            }
            if (paragraph.Format.FrameHeight >= 0)
            {
                return flag;
            }
            RectangleF ef3 = LayoutHelper.tlv();
            if (FloatComparer.taldaren((double)A_0.Width, (double)ef3.Width) > 0)
            {
                return false;
            }
            RectangleF ef4 = LayoutHelper.tlv();
            return FloatComparer.taldaren((double)A_0.Height, (double)(-ef4.Height), false) <= 0;
        }

        if (paragraph == null || !paragraph.IsInCell)
        {
            return flag;
        }
        Table table = ((TableCell)paragraph.Owner).OwnerRow.OwnerTable;
        // Text boxes and SDT tables keep the earlier result, which is false at this point.
        if (table == null || table.IsTextBox || table.IsSDTTable)
        {
            return flag;
        }
        TableCell cell = paragraph.Owner as TableCell;
        RectangleF ef = LayoutHelper.tlv();

        // Check boxes and drop-downs are accepted if cmt, given a tolerance of 2, passes the
        // width, or if the width exceeds both the tlv width and owl().ele of the field.
        if (range is CheckBoxFormField || range is DropDownFormField)
        {
            if (FloatComparer.cmt((double)A_0.Width, (double)ef.Width, 2d) <= 0)
            {
                return true;
            }
            if (FloatComparer.taldaren(A_0.Width, ef.Width, 0.001f) > 0
                && FloatComparer.taldaren(A_0.Width, owl().ele((DocumentObject)range), 0.001f) > 0)
            {
                return true;
            }
        }

        // In a row of exact height, a size too tall for tlv still fits if its width fits, or if
        // the range text ends with the suffix returned by BookmarkStart.b.
        if (cell != null && cell.OwnerRow != null
            && cell.OwnerRow.HeightType == TableRowHeightType.Exactly
            && FloatComparer.taldaren((double)A_0.Height, (double)ef.Height, false) > 0)
        {
            if (FloatComparer.taldaren((double)A_0.Width, (double)ef.Width) <= 0)
            {
                return true;
            }
            return range.Text.EndsWith(BookmarkStart.b("", stringKey));
        }

        if (FloatComparer.taldaren((double)A_0.Width, (double)ef.Width) > 0)
        {
            return false;
        }
        return FloatComparer.taldaren((double)A_0.Height, (double)ef.Height, false) <= 0;
    }

    /// <summary>
    /// Ignores both arguments, clears ovx and always returns null.
    /// </summary>
    internal LayoutItem ClearPendingLayout(RectangleF A_0, SizeF A_1)
    {
        LayoutItem renderResult = null;
        this.ovx = null;
        return renderResult;
    }

    internal bool IsInTableCellText()
    {
        bool flag = false;
        if (Owner() is TextRange
            && (Owner() as TextRange).OwnerParagraph != null
            && (Owner() as TextRange).OwnerParagraph.IsInCell)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// True only when a next sibling exists and is a TextRange.
    /// </summary>
    internal bool HasTextRangeSibling(TextRange A_0)
    {
        bool flag = false;
        if (A_0.NextSibling != null && A_0.NextSibling is TextRange)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Splits the owning TextRange so the first piece can be placed and the rest carried in ovv,
    /// setting ovu to Splitted. A null element or a height above tlu()'s height instead sets
    /// NotFitted, and owd records whether the height was the cause.
    /// </summary>
    internal void SplitTextToFit(DocumentElement2 A_0, SizeF A_1)
    {
        if (A_0 == null || !(A_1.Height <= LayoutHelper.tlu().Height))
        {
            this.ovu = LayoutStatus.NotFitted;
            this.owd = A_1.Height > LayoutHelper.tlu().Height;
            return;
        }

        DocumentElement2[] renderResult = null;
        // The available width starts as the content-area width, then loses the formatter's ipa,
        // ipf and pbe values, and ozz as well when paw() is true. Inside a cell it is replaced by
        // owl().ele of the range.
        float num3 = (currentTableCell as PageLayoutItem).GetContentArea().Width;
        if ((Owner() as TextRange).OwnerParagraph != null)
        {
            BaseDocumentFormatter constraints = ((LayoutItem2)(Owner() as TextRange).OwnerParagraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
            RectangleF ef2 = (currentTableCell as PageLayoutItem).GetContentArea();
            if (!constraints.paw())
            {
                num3 = ef2.Width - (float)(constraints.__ne29c9c180c6279b0b02abd6a().ipa() + constraints.__ne29c9c180c6279b0b02abd6a().ipf() + constraints.pbe());
            }
            else
            {
                num3 = ef2.Width - (float)(constraints.__ne29c9c180c6279b0b02abd6a().ipa() + constraints.__ne29c9c180c6279b0b02abd6a().ipf() + constraints.ozz() + constraints.pbe());
            }
            if ((Owner() as TextRange).OwnerParagraph.IsInCell)
            {
                num3 = owl().ele((DocumentObject)(Owner() as TextRange));
            }
        }

        // In a FrameLayoutContext nothing is split, and both pieces are A_0 itself.
        if (owj() is FrameLayoutContext)
        {
            renderResult = new DocumentElement2[] { A_0, A_0 };
        }
        else
        {
            DocumentSource adv = Owner() as DocumentSource;
            string num7 = "";
            string[] words = (Owner() as TextRange).Text.Split(new char[] { ' ' });
            DocumentElement2[] parts = new DocumentElement2[2];
            // A single word wider than the limit becomes the first piece with an empty remainder,
            // while a single word that fits gives an empty first piece. Otherwise all words but
            // the last, each followed by a space, form the first piece: "one two three" gives "one
            // two " and "three".
            if (words.Length == 1 && A_1.Width > num3)
            {
                parts[0] = new TextFragment(adv, words[0]);
                parts[1] = new TextFragment(adv, num7.TrimStart(new char[0]));
            }
            else
            {
                for (int k = 0; k < words.Length - 1; k++)
                {
                    num7 = string.Concat(num7, words[k], " ");
                }
                parts[0] = new TextFragment(adv, num7);
                parts[1] = new TextFragment(adv, words[words.Length - 1].TrimStart(new char[0]));
            }
            renderResult = parts;
        }

        this.ovu = LayoutStatus.NotFitted;
        if (renderResult == null)
        {
            return;
        }
        // The first piece is measured again, and if tlq rejects that size its width becomes
        // tlu()'s width before positioning.
        A_1 = renderResult[0].__nd4735e3a265e16eee03f5971(owl());
        if (!LayoutHelper.tlq(A_1))
        {
            A_1.Width = LayoutHelper.tlu().Width;
        }
        PositionFloatingPicture(A_1, (LayoutItem2)renderResult[0]);
        this.ovv = renderResult[1];
        this.ovu = LayoutStatus.Splitted;
    }

    /// <summary>
    /// Returns true when at least one character is above U+00FF, and false for null, empty, or text
    /// entirely within U+0000 to U+00FF.
    /// </summary>
    internal bool IsLatin1Text(string A_0)
    {
        if (string.IsNullOrEmpty(A_0))
        {
            return false;
        }
        char[] chArray = A_0.ToCharArray();
        bool flag = false;
        for (int i = 0; i < chArray.Length; i++)
        {
            if (chArray[i] > 'ÿ')
            {
                flag = true;
                break;
            }
        }
        return flag;
    }
}
