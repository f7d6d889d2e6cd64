/*
 * Decides whether a measured floating text run fits its page, frame or table cell, and splits it
 * when it does not. IsFrameFit tests a size against page metrics, frame paragraph settings or the
 * enclosing cell's bounds. LayoutItems breaks the owner's text at spaces into two ContainerItems.
 * It lays out the first as a floating picture, keeps the second in jep and marks the state
 * Splitted. SplitRemainder gates on HasNextTextRun, IsInTableCell, IsAsciiText and CanPlaceRun,
 * then walks the following sibling runs, but it returns null on every path. Several methods cast
 * Owner to TextRange and dereference it, so they rely on Owner being one.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class FloatingLayoutChecker : LayoutBase
{
    /// <summary>
    /// Treats a FloatComparer.bbi result at or below zero as "within the limit". The first two
    /// tests return true at once. Later branches give frame paragraphs and table cells their own
    /// bounds, and other cases fall back to false.
    /// </summary>
    private bool IsFrameFit(SizeF eachSecSize)
    {
        bool result = false;

        if (jfa().__nd4735e3a265e16eee03f5971()
            && FloatComparer.bbi(eachSecSize.Width, PageMetrics.lzt()) <= 0
            && FloatComparer.bbi(eachSecSize.Height, PageMetrics.lzu(), false) <= 0)
        {
            result = true;
        }
        else if (FloatComparer.bbi((LayoutContext as SectionLayouter).Options.GetPosition(), Math.Abs(PageMetrics.mad().Right)) > 0)
        {
            result = true;
        }

        if (result)
        {
            return result;
        }

        TextRange text = null;
        // The text range comes from Owner directly, or from a ContainerItem through igg(). Any
        // other owner leaves it null, and the method returns false.
        if (Owner is TextRange)
        {
            text = Owner as TextRange;
        }
        else if (Owner is ContainerItem)
        {
            text = (Owner as ContainerItem).igg() as TextRange;
        }

        if (text == null)
        {
            return result;
        }

        Paragraph containerParagraph = text.OwnerParagraph;

        // FrameHeight picks the rule for frame paragraphs. A positive value tests width only. Zero
        // returns the still-false result. A negative value tests width and then height, against
        // the negated mad() height.
        if (containerParagraph != null && containerParagraph.Format != null && containerParagraph.Format.IsFrame)
        {
            if (containerParagraph.Format.FrameHeight > 0)
            {
                return FloatComparer.bbi(eachSecSize.Width, PageMetrics.mad().Width) <= 0;
            }

            if (containerParagraph.Format.FrameHeight >= 0)
            {
                return result;
            }

            if (FloatComparer.bbi(eachSecSize.Width, PageMetrics.mad().Width) > 0)
            {
                return false;
            }

            return FloatComparer.bbi(eachSecSize.Height, -PageMetrics.mad().Height, false) <= 0;
        }

        // Beyond frames, only paragraphs in a cell whose owner's owner's owner is a Table get a
        // bounds test. Text-box and SDT tables return false.
        if (containerParagraph == null || !containerParagraph.IsInCell)
        {
            return result;
        }

        if (!(containerParagraph.Owner.Owner.Owner is Table))
        {
            return result;
        }

        Table table = containerParagraph.Owner.Owner.Owner as Table;

        if (table.IsTextBox)
        {
            return result;
        }

        if (table.IsSDTTable)
        {
            return result;
        }

        _ = table.TableFormat.CellSpacing;

        if (containerParagraph.Owner is TableCell
            && !(containerParagraph.Owner as TableCell).CellFormat.SamePaddingsAsTable)
        {
            _ = (containerParagraph.Owner as TableCell).CellFormat.Paddings.Right;
        }
        else
        {
            _ = table.TableFormat.Paddings.Right;
        }

        RectangleF bounds = PageMetrics.mad();

        // Rows of Exactly height report true when the content is taller than the bounds. Otherwise
        // the width test runs before the height test.
        if ((containerParagraph.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly
            && FloatComparer.bbi(eachSecSize.Height, bounds.Height, false) > 0)
        {
            return true;
        }

        if (FloatComparer.bbi(eachSecSize.Width, bounds.Width) > 0)
        {
            return false;
        }

        return FloatComparer.bbi(eachSecSize.Height, bounds.Height, false) <= 0;
    }

    /// <summary>
    /// Every path returns null. All of them also clear jer, except the IsPastRightEdge branch,
    /// which leaves jer as it was.
    /// </summary>
    internal LayoutNode SplitRemainder(RectangleF prevRestOfLayoutingBounds, SizeF eachSecSize)
    {
        if (eachSecSize.Width == 0f)
        {
            jer = null;
            return null;
        }

        if (!(Owner is TextRange))
        {
            jer = null;
            return null;
        }

        TextRange ownerRange = Owner as TextRange;

        if (IsInTableCell() && ownerRange.OwnerParagraph != null)
        {
            jer = null;
            return null;
        }

        if (!HasNextTextRun(ownerRange))
        {
            jer = null;
            return null;
        }

        if (IsPastRightEdge())
        {
            return null;
        }

        // Stops when the owner's text holds a character above code 255, or when CanPlaceRun says
        // no.
        if (IsAsciiText(ownerRange.Text) || !CanPlaceRun(eachSecSize, prevRestOfLayoutingBounds))
        {
            jer = null;
            return null;
        }

        TextRange textRange = ownerRange.NextSibling as TextRange;
        string text = textRange.Text;
        SizeF workSize = jfc().cvd(textRange, textRange.Text);

        // A following run that starts with CR, an owner that ends with CR, or a next run marked
        // EmptyRunMarker ends the search before any accumulation.
        if (text.StartsWith(ControlChar.CrString)
            || ownerRange.Text.EndsWith(ControlChar.CrString)
            || ((DocumentItem)textRange).Identity() is EmptyRunMarker)
        {
            jer = null;
            return null;
        }

        // Adds the widths of following runs while eachSecSize plus workSize stays under the
        // remaining width. For example, 40 + 30 = 70 against 100 continues. The loop breaks at a
        // run that holds CR or carries an EmptyRunMarker identity.
        while (HasNextTextRun(textRange) && (eachSecSize + workSize).Width < prevRestOfLayoutingBounds.Width)
        {
            textRange = textRange.NextSibling as TextRange;
            if (textRange.Text.Contains(ControlChar.CrString)
                || ((DocumentItem)textRange).Identity() is EmptyRunMarker)
            {
                break;
            }
            workSize += jfc().cvd(textRange, textRange.Text);
            text += textRange.Text;
        }

        jer = null;
        return null;
    }

    /// <summary>
    /// Returns false when Owner is not a TextRange or has no owning paragraph.
    /// </summary>
    internal bool IsInTableCell()
    {
        TextRange textRange = Owner as TextRange;
        if (textRange == null || textRange.OwnerParagraph == null)
        {
            return false;
        }
        return textRange.OwnerParagraph.IsInCell;
    }

    /// <summary>
    /// True only when a next sibling exists and is itself a TextRange.
    /// </summary>
    internal bool HasNextTextRun(TextRange textRange)
    {
        if (textRange.NextSibling == null)
        {
            return false;
        }
        return textRange.NextSibling is TextRange;
    }

    internal void LayoutItems(ElementLayoutItem item, SizeF eachSecSize)
    {
        // The negated comparison also rejects a NaN height. jew is set only for a height overflow,
        // so a null item leaves it false.
        if (item == null || !(eachSecSize.Height <= PageMetrics.mac().Height))
        {
            jeo = LayoutState.NotFitted;
            jew = eachSecSize.Height > PageMetrics.mac().Height;
            return;
        }

        ElementLayoutItem[] pair;
        // Starts from the layouter's last bounds width and subtracts fyu, fyv and the first-line
        // indent, plus IndentOffset for split paragraphs. For example, 400 - (20 + 10 + 15) = 355.
        // Inside a cell, cvq(ownerRange) replaces the result.
        float widthToSplit = (LayoutContext as SectionLayouter).LastBounds.Width;
        TextRange ownerRange = Owner as TextRange;

        if (ownerRange.OwnerParagraph != null)
        {
            ParagraphLayoutInfo parentBodyItemInfo =
                ((DocumentItem)ownerRange.OwnerParagraph).Identity() as ParagraphLayoutInfo;

            if (parentBodyItemInfo.IsSplit())
            {
                widthToSplit = (LayoutContext as SectionLayouter).LastBounds.Width
                    - (float)(parentBodyItemInfo.__n6b86b273ff34fce19d6b804e().fyu()
                    + parentBodyItemInfo.__n6b86b273ff34fce19d6b804e().fyv()
                    + parentBodyItemInfo.IndentOffset
                    + parentBodyItemInfo.GetFirstLineIndent());
            }
            else
            {
                widthToSplit = (LayoutContext as SectionLayouter).LastBounds.Width
                    - (float)(parentBodyItemInfo.__n6b86b273ff34fce19d6b804e().fyu()
                    + parentBodyItemInfo.__n6b86b273ff34fce19d6b804e().fyv()
                    + parentBodyItemInfo.GetFirstLineIndent());
            }

            if (ownerRange.OwnerParagraph.IsInCell)
            {
                widthToSplit = jfc().cvq(ownerRange);
            }
        }

        // An empty-run marker is not split, so both halves are the same item.
        if (jfa() is EmptyRunMarker)
        {
            pair = new ElementLayoutItem[2];
            pair[0] = item;
            pair[1] = item;
        }
        else
        {
            LayoutOwner owner = Owner as LayoutOwner;
            String remainingText = "";
            string[] lines = ownerRange.Text.Split(new char[] { ' ' });
            ElementLayoutItem[] splitBounds = new ElementLayoutItem[2];

            // A single word wider than widthToSplit goes whole into the first half, and the second
            // half gets empty text.
            if (lines.Length == 1 && eachSecSize.Width > widthToSplit)
            {
                splitBounds[0] = new ContainerItem(owner, lines[0]);
                splitBounds[1] = new ContainerItem(owner, remainingText.TrimStart(new char[0]));
            }
            else
            {
                // All words but the last are joined, each followed by CrString, and the last word
                // becomes the second half. For example, "a b c" gives "a" + Cr + "b" + Cr and "c".
                // A single word that fits skips the loop, which leaves the first half empty and
                // the word in the second.
                for (int i = 0; i < lines.Length - 1; i++)
                {
                    remainingText = string.Concat(remainingText, lines[i], ControlChar.CrString);
                }

                splitBounds[0] = new ContainerItem(owner, remainingText);
                // TrimStart with an empty array strips leading whitespace.
                splitBounds[1] = new ContainerItem(owner, lines[lines.Length - 1].TrimStart(new char[0]));
            }
            pair = splitBounds;
        }

        jeo = LayoutState.NotFitted;

        // Only the first half is measured and laid out. When lzy rejects the size, its width is
        // widened to mac() width before LayoutFloatingPicture runs. The second half waits in jep.
        eachSecSize = pair[0].Measure(jfc());
        if (!PageMetrics.lzy(eachSecSize))
        {
            eachSecSize.Width = PageMetrics.mac().Width;
        }

        LayoutFloatingPicture(eachSecSize, (DocumentItem)pair[0]);
        jep = pair[1];
        jeo = LayoutState.Splitted;
    }

    /// <summary>
    /// Checks whether the text holds a character outside the single-byte range.
    /// </summary>
    /// <param name="text">Text range text</param>
    /// <returns>Whether a character above code 255 occurs in the text</returns>
    internal bool IsAsciiText(string text)
    {
        // Null or empty text returns false. The loop stops at the first character above 255.
        if (string.IsNullOrEmpty(text))
            return false;

        var characters = text.ToCharArray();
        var isWhiteSpace = false;

        for (int index = 0; index < characters.Length; index++)
        {
            var characterPosition = characters[index];

            if (characterPosition > 255)
            {
                isWhiteSpace = true;
                break;
            }
        }

        return isWhiteSpace;
    }

    internal bool CanPlaceRun(SizeF eachSecSize, RectangleF prevRestOfLayoutingBounds)
    {
        // HasBoundaryMarker's answer is the fallback for every early return below.
        bool result = HasBoundaryMarker();
        TextRange textRange = Owner as TextRange;

        if (textRange.PreviousSibling != null
            && !(textRange.PreviousSibling is TextRange
                && (textRange.PreviousSibling as TextRange).Text.EndsWith("")))
        {
            return result;
        }

        // Reads the next sibling as a TextRange without a null check.
        TextRange leftRange = textRange.NextSibling as TextRange;

        if (!textRange.Text.StartsWith("")
            || !textRange.Text.EndsWith("")
            || !leftRange.Text.StartsWith("")
            || !leftRange.Text.EndsWith(""))
        {
            return result;
        }

        // Without a CR in the next run, the fallback answer stands.
        int indexOfChar = leftRange.Text.IndexOf(ControlChar.CrString);
        if (indexOfChar == -1)
        {
            return result;
        }

        // A zero font size on the next run is overwritten with the owner's size. This changes the
        // document's formatting before measuring.
        if (leftRange.CharacterFormat.FontSize == 0f)
        {
            leftRange.CharacterFormat.FontSize = textRange.CharacterFormat.FontSize;
        }

        // Measures the next run's text up to and including its first CR, with cvq(leftRange) as
        // the second argument.
        SizeF leftRangeSize = jfc().cvl(
            leftRange.Text.Substring(0, leftRange.Text.IndexOf(ControlChar.CrString) + 1),
            jfc().cvq(leftRange),
            (StringFormat)null);

        // An owner already wider than the remaining bounds returns false.
        if (eachSecSize.Width > prevRestOfLayoutingBounds.Width)
        {
            return false;
        }

        SizeF totalSize = eachSecSize + leftRangeSize;
        // True when the owner plus that leading segment overflows. For example, 60 + 50 = 110
        // against a width of 100 gives true.
        return totalSize.Width > prevRestOfLayoutingBounds.Width;
    }

    /// <summary>
    /// Returns false when the owner ends with CR or the next run starts with CR. The next sibling
    /// is cast to TextRange without a null check.
    /// </summary>
    internal bool HasBoundaryMarker()
    {
        TextRange textRange = Owner as TextRange;

        if (textRange.Text.EndsWith(ControlChar.CrString))
        {
            return false;
        }
        if (textRange.Text.EndsWith(ControlChar.CrString))
        {
            return false;
        }
        if (textRange.Text.EndsWith(ControlChar.CrString))
        {
            return false;
        }

        if ((textRange.NextSibling as TextRange).Text.StartsWith(ControlChar.CrString))
        {
            return false;
        }
        if ((textRange.NextSibling as TextRange).Text.StartsWith(ControlChar.CrString))
        {
            return false;
        }
        if ((textRange.NextSibling as TextRange).Text.StartsWith(ControlChar.CrString))
        {
            return false;
        }

        // With no previous sibling, or one that is not a text range, the answer is true.
        if (textRange.PreviousSibling == null)
        {
            return true;
        }
        if (!(textRange.PreviousSibling is TextRange))
        {
            return true;
        }
        if (!(textRange.PreviousSibling as TextRange).Text.EndsWith(""))
        {
            return true;
        }
        if (!textRange.Text.StartsWith(""))
        {
            return true;
        }
        if (!textRange.Text.EndsWith(""))
        {
            return true;
        }

        if (!(textRange.NextSibling as TextRange).Text.StartsWith(""))
        {
            return false;
        }

        return (textRange.NextSibling as TextRange).Text.EndsWith("");
    }
}
