/*
 * Turns hyperlinks, bookmark fields and paragraph outline levels into layout records, and finds
 * how much of a text run fits a given width. File, web and e-mail links go to boundsCollections as
 * name-to-rectangle pairs; bookmark targets become BookmarkEntry records that are added to the
 * elt() list once per name and then filled from the matching level of the elu() tree.
 * FindFitLength sums measured segment widths to find the first segment that overflows, then hands
 * off to another FindFitLength overload. FindWordBreak picks the last character index to keep on a
 * line by measuring ever longer prefixes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
    #region method

    private void CollectHyperlink(Hyperlink hyperlink, RectangleF bounds)
    {
        string target = "";
        // Link types with no branch below leave target empty, so AddBoundsEntry records nothing
        // for them.
        HyperlinkType hyperlinkType = hyperlink.Type;
        if (hyperlinkType == HyperlinkType.FileLink)
        {
            target = hyperlink.FilePath;
        }
        else if (hyperlinkType == HyperlinkType.WebLink || hyperlinkType == HyperlinkType.EMailLink)
        {
            target = hyperlink.Uri;
        }
        else if (hyperlinkType == HyperlinkType.Bookmark)
        {
            // The bookmark branch returns early and does not reach AddBoundsEntry.
            Dictionary<string, BookmarkEntry> dictionary = new Dictionary<string, BookmarkEntry>();
            BookmarkEntry entry = new BookmarkEntry();
            // The entry's name is the field value with every occurrence of the BookmarkStart.b("",
            // 17) string removed.
            entry.hhj(hyperlink.Field.Value.Replace(BookmarkStart.b("", 17), string.Empty));
            // The lowercased bookmark name is checked, so the prefix test ignores case; names with
            // the prefix take CurrentBounds and set the flag instead of using the link's own
            // bounds.
            if (!hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("", 17)))
            {
                entry.hhh(bounds);
            }
            else
            {
                entry.hhh(CurrentBounds);
                entry.hhj(true);
            }
            entry.hhh(CurrentLevel());
            dictionary.Add(entry.hhn(), entry);
            // A name already present in any dictionary of elt() is not added again, so the first
            // entry for a name is the one kept.
            if (!ContainsBookmark(entry.hhn()))
            {
                elt().Add(dictionary);
            }
            // Top-level matches copy target bounds, page number and text and stop the scan;
            // otherwise non-empty children are searched recursively.
            foreach (BookmarkLevel level in elu())
            {
                if (level.Name == entry.hhn())
                {
                    entry.hhj(level.TargetBounds);
                    entry.hhl(level.TargetPageNumber);
                    entry.hhl(level.Text);
                    break;
                }
                if (level.ChildObjects.Count > 0)
                {
                    FillBookmarkEntry(entry, level);
                }
            }
            return;
        }
        AddBoundsEntry(target, bounds);
    }

    /// <summary>
    /// Searches depth first under parent; a match stops only the loop at the current depth.
    /// </summary>
    private void FillBookmarkEntry(BookmarkEntry entry, BookmarkLevel parent)
    {
        foreach (BookmarkLevel bookmarkLevel in parent.ChildObjects)
        {
            if (bookmarkLevel.Name == entry.hhn())
            {
                entry.hhj(bookmarkLevel.TargetBounds);
                entry.hhl(bookmarkLevel.TargetPageNumber);
                entry.hhl(bookmarkLevel.Text);
                break;
            }
            if (bookmarkLevel.ChildObjects.Count > 0)
            {
                FillBookmarkEntry(entry, bookmarkLevel);
            }
        }
    }

    internal void CollectFieldBookmarks(Field field, LayoutItem item)
    {
        Dictionary<string, BookmarkEntry> dictionary = new Dictionary<String, BookmarkEntry>();
        BookmarkEntry entry = new BookmarkEntry();
        // Empty entries are dropped, so the name is the second space-separated token of
        // field.pl(); fewer than two tokens throws IndexOutOfRangeException.
        entry.hhj(field.pl().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        entry.hhh(item.itg());
        entry.hhh(CurrentLevel());
        dictionary.Add(entry.hhn(), entry);
        if (!ContainsBookmark(entry.hhn()))
        {
            elt().Add(dictionary);
        }
        // Unlike CollectHyperlink, this looks only at top-level levels and their direct children,
        // not deeper descendants.
        foreach (BookmarkLevel level in elu())
        {
            if (level.Name == entry.hhn())
            {
                entry.hhj(level.TargetBounds);
                entry.hhl(level.TargetPageNumber);
                entry.hhl(level.Text);
                break;
            }
            foreach (BookmarkLevel child in level.ChildObjects)
            {
                if (child.Name == entry.hhn())
                {
                    entry.hhj(child.TargetBounds);
                    entry.hhl(child.TargetPageNumber);
                    entry.hhl(child.Text);
                    break;
                }
            }
        }
    }

    private void AddBoundsEntry(string text, RectangleF bounds)
    {
        Dictionary<string, RectangleF> dictionary;
        // Null or empty names are ignored, which drops unrecognized link types.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        dictionary = new Dictionary<string, RectangleF>();
        dictionary.Add(text, bounds);
        if (!boundsCollections.Contains(dictionary))
        {
            boundsCollections.Add(dictionary);
        }
    }

    private bool ContainsBookmark(string name)
    {
        foreach (Dictionary<string, BookmarkEntry> dictionary in elt())
        {
            if (dictionary.ContainsKey(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns without change when the entry has no name, the document has no TOC, or the name
    /// lacks the BookmarkStart.b("", 8) prefix.
    /// </summary>
    internal void ApplyOutlineLevel(Paragraph paragraph, BookmarkEntry entry)
    {
        int num;
        if (entry.hhn() == null)
        {
            return;
        }
        if (paragraph.Document.TOC == null)
        {
            return;
        }
        if (!entry.hhn().StartsWith(BookmarkStart.b("", 8)))
        {
            return;
        }
        num = paragraph.Format.OutlineLevelEx;
        paragraph.Document.TOC.acp();
        entry.hhh(paragraph.Text);
        // The outline level is taken when it is one of the TOC levels. Otherwise, if the entry's
        // level is still 0, the paragraph's level is used only when it is at most 9. Level 3
        // outside TOCLevels on a zero entry gives 3; level 12 leaves 0.
        if (paragraph.Document.TOC.TOCLevels.Contains(num))
        {
            entry.hhj(num);
        }
        if (entry.hhj() != 0)
        {
            return;
        }
        if (paragraph.Format.OutlineLevelEx > 9)
        {
            return;
        }
        entry.hhj(paragraph.Format.OutlineLevelEx);
    }

    internal int FindFitLength(string text, ITextMeasurer measurer, string context, double maxWidth, bool measureAll, bool breakAnywhere, float lineWidth, float remainingWidth)
    {
        int num = -1;
        int start;
        int length;
        double usedWidth;
        SizeF sizeF;
        if (text == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 16));
        }
        if (measurer == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 16));
        }
        if (maxWidth < 0d)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16), maxWidth, BookmarkStart.b("", 16));
        }
        // A zero lineWidth means the caller gave none, so it defaults to maxWidth.
        if (lineWidth == 0f)
        {
            lineWidth = (float)maxWidth;
        }
        if (text.Length == 0)
        {
            return num;
        }
        // Nothing fits when maxWidth is 0 and lineWidth is non-negative, so -1 is returned.
        if (maxWidth <= 0d && lineWidth >= 0f)
        {
            return num;
        }
        start = 0;
        usedWidth = 0d;
        // Each FindWordBreakIndex result is used as a segment length. For maxWidth 100 and
        // segments of width 40, 40, 40, two segments are taken (80), the third would reach 120 and
        // stops the loop. length then holds the overflowing segment, or -1 if all fit.
        while ((length = FindWordBreakIndex(text, start)) > -1)
        {
            sizeF = measurer.MeasureString(this, text.Substring(start, length));
            if (sizeF.Width + usedWidth > maxWidth)
            {
                break;
            }
            usedWidth += sizeF.Width;
            start += length;
        }
        num = FindFitLength(text, measurer, context, length, num, measureAll, breakAnywhere, maxWidth, lineWidth);
        return num;
    }

    internal int FindWordBreak(string text, ITextMeasurer measurer, int mode, int breakIndex, bool measureAll, bool breakAnywhere,
        double maxWidth, float remainingWidth, float lineWidth)
    {
        SizeF sizeF = default(SizeF);
        // Prefixes are measured one character longer each pass; index ends as the count of leading
        // characters that fit. For "abcdef" where "abcde" first exceeds maxWidth, index is 4 and
        // breakIndex becomes 3.
        if (breakIndex < 0 || measureAll || breakAnywhere)
        {
            int index = 0;
            while (index < text.Length)
            {
                sizeF = measurer.MeasureString(this, text.Substring(0, index + 1));
                if (sizeF.Width > maxWidth)
                {
                    break;
                }
                index++;
            }
            if (index < text.Length)
            {
                breakIndex = index - 1;
                // When not even the first character fits and breakAnywhere is set, it is kept
                // anyway if its width exceeds the height from GetAvailableHeight; a negative
                // remainingWidth also forces index 0.
                if (breakIndex == -1 && breakAnywhere)
                {
                    float availableHeight = GetAvailableHeight(measurer as TextRange);
                    if (sizeF.Width > availableHeight)
                    {
                        breakIndex = 0;
                    }
                }
                if (remainingWidth < 0f)
                {
                    breakIndex = 0;
                }
            }
            string[] array = text.Split(new[] { ' ' });
            int spaceNumber = breakIndex;
            // On a full-width line without wide characters, the break moves back to the space
            // before the word it falls in. spaceNumber drops by each word's length plus its space.
            // For "ab cd" with breakIndex 3, "ab" leaves spaceNumber 0, then "cd" contains it, so
            // breakIndex becomes 2, the space.
            if (!ContainsWideChar(text) && !breakAnywhere
                && Math.Round((double)lineWidth, 2) == Math.Round(maxWidth, 2) && mode != 1)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].Length - 1 <= spaceNumber)
                    {
                        spaceNumber -= (array[i].Length + 1);
                        continue;
                    }
                    breakIndex -= spaceNumber + 1;
                    break;
                }
            }
        }
        // In mode 1, the whole text is kept, shown by -1, when it fits the remaining width, or
        // when remainingWidth is above maxWidth, on a full-width line where
        // ExceedsWidthAfterPrevious is false.
        if (mode == 1 && !ContainsWideChar(text))
        {
            SizeF textSize = measurer.MeasureString(this, text);
            if (Math.Round((double)lineWidth, 2) == Math.Round(maxWidth, 2)
                && !ExceedsWidthAfterPrevious(measurer as TextRange, textSize, remainingWidth))
            {
                if (textSize.Width <= remainingWidth || Math.Round((double)remainingWidth, 2) > Math.Round(maxWidth, 2))
                {
                    breakIndex = -1;
                }
            }
        }
        // Any negative result, including -1 from mode 1 or an unset index when all prefixes fit,
        // means keep everything, so the last character index is returned.
        if (breakIndex < 0)
        {
            breakIndex = text.Length - 1;
        }
        return breakIndex;
    }
    #endregion
}
