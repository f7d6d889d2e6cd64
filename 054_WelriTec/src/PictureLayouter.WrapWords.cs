using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class PictureLayouter : LayoutBase
{
    /// <summary>
    /// Splits text on single spaces into pieces that each keep the spaces after them, so when the
    /// text has at least one non-space character the pieces join back into the input. It returns
    /// null for null or empty text. Example: " ab  c" splits to ["", "ab", "", "c"], and the result
    /// is [" ab  ", "c"].
    /// </summary>
    private string[] WrapWords(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        string[] words = text.Split(new char[] { ' ' });
        List<string> lines = new List<string>();
        // Spaces before the first word have no piece to attach to yet, so they are collected here
        // and put in front of the first word. For text made only of spaces, no piece is ever
        // added, these spaces are dropped and the result is an empty array.
        string leading = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            if (string.IsNullOrEmpty(word))
            {
                if (lines.Count == 0)
                {
                    leading = leading + ' ';
                }
                else
                {
                    lines[lines.Count - 1] = lines[lines.Count - 1] + ' ';
                }
            }
            else if (lines.Count > 0)
            {
                // The space between two words goes onto the end of the previous piece, not the
                // start of the new one, so each piece ends with its own spaces.
                lines[lines.Count - 1] = lines[lines.Count - 1] + ' ';
                lines.Add(word);
            }
            else
            {
                lines.Add(leading + word);
            }
        }
        Array.Clear(words, 0, words.Length);
        return lines.ToArray();
    }

    /// <summary>
    /// Any Unicode punctuation counts as a break point except the ASCII apostrophe and U+2019, so
    /// contractions such as "don't" stay in one piece.
    /// </summary>
    private bool IsBreakingPunctuation(char character)
    {
        if (!char.IsPunctuation(character))
        {
            return false;
        }
        if (character == '\'')
        {
            return false;
        }
        if (character == '\u2019')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works out how wide a tab is at the current layout position and stores the result back into
    /// the section layouter. A centered, right or decimal previous stop may first move bounds
    /// right. Then the host's tab stops are shifted for table cells and later columns. The aligned
    /// width is then corrected for indents, character spacing and cell width.
    /// </summary>
    private void MeasureTabRegion(ref RectangleF bounds, ref SizeF size)
    {
        float position = bounds.X;
        // offset is how far the bounds start past the previous tab's region, which is its stop
        // position minus the stored Spacing. For a centered stop at 100 with Spacing 40 and
        // bounds.X 110, offset is 50, half of it (25) is below 40, and position becomes 125.
        float offset = bounds.X - ((LayoutContext as SectionLayouter).Options.Position - (LayoutContext as SectionLayouter).Spacing);
        if ((LayoutContext as SectionLayouter).Options.Justification == TabJustification.Centered
            && offset / 2f < (LayoutContext as SectionLayouter).Spacing)
        {
            position = (LayoutContext as SectionLayouter).Options.Position + offset / 2f;
            // If the bounds end before the centered target, position is clamped to bounds.Right
            // and the width drops to zero.
            if (bounds.Right < (LayoutContext as SectionLayouter).Options.Position + offset / 2f)
            {
                position = bounds.Right;
            }
            // Width shrinks by the shift before X moves, so the right edge stays where it was.
            bounds.Width -= position - bounds.X;
            bounds.X = position;
            ejq(bounds);
        }
        else if ((LayoutContext as SectionLayouter).Options.Justification == TabJustification.Right
            && bounds.X < (LayoutContext as SectionLayouter).Options.Position)
        {
            position = (LayoutContext as SectionLayouter).Options.Position;
            bounds.Width -= position - bounds.X;
            bounds.X = position;
            ejq(bounds);
        }
        else if ((LayoutContext as SectionLayouter).Options.Justification == TabJustification.Decimal)
        {
            AdjustTabPosition(ref bounds, ref position, offset);
        }

        DocElement host = (DocElement)Host();
        // Offset and stop positions are written into this layout info, so the Align call below
        // uses the adjusted stops.
        TabStopLayout tabs = ((LayoutElement2)host).GetLayoutInfo() as TabStopLayout;
        float indent = 0f;
        bool inCell = IsInTableCellText();
        TextRange range;
        if (host is TextSegment)
        {
            range = (host as TextSegment).SourceRange() as TextRange;
        }
        else
        {
            range = host as TextRange;
        }
        Paragraph paragraph = range.OwnerParagraph;
        if (inCell && host is TextRange)
        {
            TableCell cell = paragraph.Owner as TableCell;
            // In a table cell, stop positions are measured from the cell's content left edge.
            tabs.Offset = (double)(cell.LayoutInfo as CellLayoutInfo).GetContentLeft();
        }

        // In the second and later columns, each stop moves right by the widths and spaces of all
        // earlier columns. Example: ItemIndex 2 with two columns of width 200 and space 20 gives a
        // columnOffset of 440, which is added to the saved position and Offset.
        Section section = FindParentSection(range);
        if (section != null
            && section.Columns.Count > 1
            && LayoutContext is SectionLayouter
            && (LayoutContext as SectionLayouter).ItemIndex > 0)
        {
            int columnCount = (LayoutContext as SectionLayouter).ItemIndex;
            float columnOffset = 0f;
            for (int i = 0; i < columnCount; i++)
            {
                columnOffset += section.Columns[i].Width + section.Columns[i].Space;
            }
            int stopCount = tabs.TabStops.Count;
            for (int i = 0; i < stopCount; i++)
            {
                // Stops are rebuilt only when SavedTabs and TabStops have the same length, because
                // they are paired by index.
                if (tabs.SavedTabs.Count != tabs.TabStops.Count)
                {
                    continue;
                }
                TabStopLayout.TabStop entry = tabs.TabStops[i];
                float tabPosition;
                if (tabs.SavedTabs[i].Position != 0f)
                {
                    tabPosition = tabs.SavedTabs[i].Position;
                }
                else
                {
                    // A saved position of zero falls back to DeletePosition divided by 20.
                    tabPosition = tabs.SavedTabs[i].DeletePosition / 20f;
                }
                entry.Position = tabPosition + (float)tabs.Offset + columnOffset;
            }
        }

        // With a positive first-line indent, indent stays zero; otherwise it is the left indent.
        if (paragraph.Format.FirstLineIndent > 0f)
        {
            indent = 0f;
        }
        else
        {
            indent = paragraph.Format.LeftIndent;
        }
        float width = (float)tabs.Align((double)position, paragraph);
        // If the aligned tab would cross the indent boundary (indent plus Offset) and there is a
        // first-line indent, the tab ends at that boundary instead.
        if (position < indent + tabs.Offset
            && width + position > indent + tabs.Offset
            && paragraph.Format.FirstLineIndent != 0f)
        {
            width = indent - (position - (float)tabs.Offset);
        }
        // With no tab stops, and unless NoTabHangIndent is set, a tab that would end before the
        // indent is stretched to reach it. Example: position 10, Offset 0, indent 36 and an
        // aligned width of 8 end at 18, so the width becomes 26.
        if (!range.Document.DOP.GetCompatibility().GetOption(CompatibilityOptions.NoTabHangIndent)
            && tabs.TabStops.Count == 0
            && indent != 0f
            && position + width < indent + tabs.Offset)
        {
            width = indent - (position - (float)tabs.Offset);
        }
        if (position > indent + tabs.Offset && range.CharacterFormat.CharacterSpacing != 0f)
        {
            width += range.CharacterFormat.CharacterSpacing;
        }
        // Inside a cell the width is capped at the client area width, but not for a left stop at
        // position zero.
        if (inCell
            && width > LayoutGeometry.GetClientArea().Width
            && (tabs.currentStop.Justification != TabJustification.Left || tabs.currentStop.Position != 0f))
        {
            width = LayoutGeometry.GetClientArea().Width;
        }

        size.Width = width;
        // A centered, right or decimal stop with no later tab run takes no width here. Its full
        // width is still stored in Spacing, Margin and Options, which the branches at the top of
        // this method read.
        if ((tabs.CurrentJustification == TabJustification.Centered
            || tabs.CurrentJustification == TabJustification.Right
            || tabs.CurrentJustification == TabJustification.Decimal)
            && !HasNextTabRun())
        {
            size.Width = 0f;
        }
        (LayoutContext as SectionLayouter).Spacing = width;
        tabs.Margin = width;
        (LayoutContext as SectionLayouter).Options = tabs.currentStop;
    }

    /// <summary>
    /// Returns true as soon as the text matches any of three regular expressions, tried in order.
    /// The expressions are built again on every call.
    /// </summary>
    private bool IsSpecialPhrase(string text)
    {
        Regex first = new Regex("");
        if (first.IsMatch(text))
        {
            return true;
        }
        Regex second = new Regex("");
        Regex third = new Regex("");
        if (second.IsMatch(text))
        {
            return true;
        }
        if (third.IsMatch(text))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For a decimal stop, measures the paragraph text from the nearest earlier tab range up to the
    /// host. If that text is narrower than the stored Spacing, the bounds move to the stop position
    /// plus offset minus that width. With no earlier tab range, measuring starts at index 0.
    /// </summary>
    private void AdjustTabPosition(ref RectangleF bounds, ref float position, float offset)
    {
        Paragraph paragraph = (Host() as TextRange).OwnerParagraph;
        // end is the host's own index, so the search for an earlier tab range starts just before
        // it.
        int end = paragraph.ChildObjects.IndexOf(Host() as TextRange);
        int start = 0;
        for (int i = end - 1; i >= 0; i--)
        {
            if (paragraph.ChildObjects[i] is TextRange
                && ((LayoutElement2)(paragraph.ChildObjects[i] as DocElement)).GetLayoutInfo() is TabStopLayout)
            {
                start = i;
                break;
            }
        }
        float textWidth = eje().MeasureParagraphText(paragraph, start, end);
        if (textWidth < (LayoutContext as SectionLayouter).Spacing)
        {
            offset -= textWidth;
            position = (LayoutContext as SectionLayouter).Options.Position + offset;
            bounds.Width -= position - bounds.X;
            bounds.X = position;
            ejq(bounds);
        }
    }

    /// <summary>
    /// Finds the host's text range, either directly or through a segment's source range, and
    /// reports whether the next text range after it in the paragraph has tab stop layout info.
    /// Non-text items in between are skipped. It returns false when the host has no text range or
    /// no later text range is found.
    /// </summary>
    private bool HasNextTabRun()
    {
        bool found = false;
        Paragraph paragraph = null;
        TextRange current = null;
        if (Host() is TextRange)
        {
            paragraph = (Host() as TextRange).OwnerParagraph;
            current = Host() as TextRange;
        }
        else if (Host() is TextSegment && (Host() as TextSegment).SourceRange() is TextRange)
        {
            paragraph = ((Host() as TextSegment).SourceRange() as TextRange).OwnerParagraph;
            current = (Host() as TextSegment).SourceRange() as TextRange;
        }
        if (paragraph == null || current == null)
        {
            return false;
        }
        for (int i = 0; i < paragraph.Items.Count - 1; i++)
        {
            ParagraphBase item = paragraph.Items[i];
            if (!found)
            {
                // The comparison is by reference, so only the host's own item starts the search.
                if ((object)item == (object)current)
                {
                    found = true;
                }
                continue;
            }
            TextRange next = paragraph.Items[i] as TextRange;
            if (next != null)
            {
                return ((LayoutElement2)next).GetLayoutInfo() as TabStopLayout != null;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true for marker text. It returns false when FitTabStops accepts the width, when the
    /// wrap or geometry check passes, or when the area fits. Otherwise it returns the inverse of
    /// CanFitTextRange, which is true for hosts that are not text.
    /// </summary>
    internal bool CanFitTabContent(SizeF size)
    {
        bool fitsArea = CanFitInArea(size);
        if (ContainsMarkerText())
        {
            return true;
        }
        if (FitTabStops(size.Width))
        {
            return false;
        }
        bool wraps;
        // Pictures and OLE objects use the floating-picture wrap test; every other host uses the
        // geometry fit.
        if (Host() is DocPicture || Host() is DocOleObject)
        {
            wraps = ShouldWrapFloatingPicture(size);
        }
        else
        {
            wraps = LayoutGeometry.CanFit(size);
        }
        if (wraps || fitsArea)
        {
            return false;
        }
        bool fitsText;
        if (Host() is TextRange || Host() is TextSegment)
        {
            fitsText = CanFitTextRange(size);
        }
        else
        {
            fitsText = false;
        }
        return !fitsText;
    }

    /// <summary>
    /// Checks a text range's Text, or a segment's GetText result, against two substrings. A segment
    /// with null text, or a host that is neither type, gives false.
    /// </summary>
    private bool ContainsMarkerText()
    {
        if (Host() is TextRange)
        {
            if ((Host() as TextRange).Text.Contains(""))
            {
                return true;
            }
            if ((Host() as TextRange).Text.Contains(""))
            {
                return true;
            }
        }
        if (!(Host() is TextSegment))
        {
            return false;
        }
        if ((Host() as TextSegment).GetText() == null)
        {
            return false;
        }
        if ((Host() as TextSegment).GetText().Contains(""))
        {
            return true;
        }
        return (Host() as TextSegment).GetText().Contains("");
    }
}
