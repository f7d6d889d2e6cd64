/*
 * Lays out inline text for the owner item: splitting runs into words, placing text after tab
 * characters, and deciding whether an item may float over text. ApplyTabAlignment reads the
 * previous tab's options and gap width from LayoutContext as a SectionLayouter. It shifts the text
 * rectangle for centered, right or decimal tabs, then measures the gap to the next tab stop. It
 * writes that gap and the current tab back into the context, so each call depends on the state the
 * previous tab call left behind. CanFloatOverText combines marker, tab, fit, area and wrap checks
 * into one answer.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentLayoutHelper : LayoutBase {
    /// <summary>
    /// Splits on single spaces and folds each empty entry back in as a space, leading spaces onto
    /// the first word and later ones onto the preceding word; e.g. "  a b  c" gives "  a ", "b  ",
    /// "c". Null or empty input returns null, and input of only spaces returns an empty array.
    /// </summary>
    private string[] SplitWords(string A_0) {
        string[] array = null;
        if (!string.IsNullOrEmpty(A_0)) {
            array = A_0.Split(' ');
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            string text = string.Empty;
            int i = 0;
            int num = array.Length;
            while (i < num) {
                string text2 = array[i];
                if (string.IsNullOrEmpty(text2)) {
                    if (list.Count == 0) {
                        text += ' ';
                    } else {
                        list[list.Count - 1] += ' ';
                    }
                } else if (list.Count > 0) {
                    list[list.Count - 1] += ' ';
                    list.Add(text2);
                } else {
                    list.Add(text + text2);
                }
                i++;
            }
            Array.Clear(array, 0, array.Length);
            array = null;
            return list.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Straight and typographic apostrophes are excluded, so they do not count as breaking
    /// punctuation.
    /// </summary>
    private bool IsBreakingPunctuation(char A_0) {
        return char.IsPunctuation(A_0) && A_0 != '\'' && A_0 != '’';
    }

    private void ApplyTabAlignment(ref System.Drawing.RectangleF A_0, ref System.Drawing.SizeF A_1) {
        SectionLayouter context = (object)LayoutContext as SectionLayouter;
        float num = A_0.X;
        // Measures how far the text has moved since the previous tab gap began; e.g. position 100,
        // spacing 40 and X 120 give 60.
        float num2 = A_0.X - (context.Options.GetPosition() - context.Spacing);
        // A centered tab takes half that distance only while the half is smaller than the previous
        // gap; with the numbers above, X moves to 130 unless the rectangle ends sooner.
        if (context.Options.GetJustification() == WelriTec.Documents.TabJustification.Centered && num2 / 2f < context.Spacing) {
            num = context.Options.GetPosition() + num2 / 2f;
            if (A_0.Right < context.Options.GetPosition() + num2 / 2f) {
                num = A_0.Right;
            }
            A_0.Width -= num - A_0.X;
            A_0.X = num;
            ejc(A_0);
        } else if (context.Options.GetJustification() == WelriTec.Documents.TabJustification.Right && A_0.X < context.Options.GetPosition()) {
            num = context.Options.GetPosition();
            A_0.Width -= num - A_0.X;
            A_0.X = num;
            ejc(A_0);
        } else if (context.Options.GetJustification() == WelriTec.Documents.TabJustification.Decimal) {
            // AlignToDecimalTab may also update num, which is used below as the start for
            // measuring the next gap.
            AlignToDecimalTab(ref A_0, ref num, num2);
        }

        LayoutItem owner = GetOwner();
        TabLayout tabLayout = ((IIndexable)owner).GetLayoutInfo() as TabLayout;
        float indent = 0f;
        bool inTableCell = IsInTableCell();
        TextRange s;
        if (owner is TextSegment) {
            s = (owner as TextSegment).Source() as TextRange;
        } else {
            s = owner as TextRange;
        }
        Paragraph obj = s.OwnerParagraph;
        // Inside a table cell, tab positions are measured from the cell's content left edge
        // instead of the paragraph's.
        if (inTableCell && owner is TextRange) {
            TableCell cell = obj.Owner as TableCell;
            tabLayout.SetLeftIndent(((object)cell.aec as CellLayout).GetContentLeft());
        }

        Section section = FindOwnerSection(s);
        // In later columns of a multi-column section, each tab stop is shifted by the width plus
        // spacing of every preceding column.
        if (section != null && section.Columns.Count > 1) {
            SectionLayouter columnState = (object)LayoutContext as SectionLayouter;
            if (columnState != null && columnState.ItemIndex > 0) {
                int columnCount = columnState.ItemIndex;
                float columnOffset = 0f;
                for (int i = 0; i < columnCount; i++) {
                    columnOffset += section.Columns[i].Width + section.Columns[i].Space;
                }
                int tabCount = tabLayout.TabStops.Count;
                for (int j = 0; j < tabCount; j++) {
                    // Stops are only rewritten while the tab definitions and computed stops line
                    // up one to one.
                    if (tabLayout.GetTabs().Count != tabLayout.GetTabStops().Count) {
                        continue;
                    }
                    TabLayout.TabStop tabStop = tabLayout.GetTabStops()[j];
                    float position;
                    if (tabLayout.GetTabs()[j].Position != 0f) {
                        position = tabLayout.GetTabs()[j].Position;
                    } else {
                        position = tabLayout.GetTabs()[j].DeletePosition / 20f;
                    }
                    tabStop.SetPosition(position + (float)tabLayout.GetLeftIndent() + columnOffset);
                }
            }
        }

        // A positive first-line indent makes the indent zero here; otherwise the paragraph's left
        // indent is the boundary that tabs may stop at.
        if (obj.Format.FirstLineIndent > 0f) {
            indent = 0f;
        } else {
            indent = obj.Format.LeftIndent;
        }
        float num3 = (float)tabLayout.GetNextTabPosition((double)num, obj);
        // When the gap would cross the indent boundary, it is cut to end exactly at the indent;
        // e.g. indent 36, left indent 0, num 10 and a gap of 50 become a gap of 26.
        if (num < indent + tabLayout.GetLeftIndent() && num3 + num > indent + tabLayout.GetLeftIndent() && obj.Format.FirstLineIndent != 0f) {
            num3 = indent - (num - (float)tabLayout.GetLeftIndent());
        }
        // Without explicit tab stops, a gap too short to reach a nonzero indent is extended to it,
        // unless the document option checked here is set.
        if (!s.Document.DOP.rbl().rny() && tabLayout.TabStops.Count == 0 && indent != 0f && num + num3 < indent + tabLayout.GetLeftIndent()) {
            num3 = indent - (num - (float)tabLayout.GetLeftIndent());
        }
        if (num > indent + tabLayout.GetLeftIndent() && s.CharacterFormat.CharacterSpacing != 0f) {
            num3 += s.CharacterFormat.CharacterSpacing;
        }
        // In a table cell the gap is clamped to the width from LayoutMetrics, except for a default
        // left tab at position zero.
        if (inTableCell && num3 > LayoutMetrics.hvb().Width
            && (tabLayout.CurrentTab.GetJustification() != WelriTec.Documents.TabJustification.Left || tabLayout.CurrentTab.GetPosition() != 0f)) {
            num3 = LayoutMetrics.hvb().Width;
        }
        A_1.Width = num3;
        // A centered, right or decimal tab reserves no width unless the next text range is also a
        // tab.
        if ((tabLayout.GetJustification() == WelriTec.Documents.TabJustification.Centered
            || tabLayout.GetJustification() == WelriTec.Documents.TabJustification.Right
            || tabLayout.GetJustification() == WelriTec.Documents.TabJustification.Decimal)
            && !IsFollowedByTabbedText()) {
            A_1.Width = 0f;
        }
        // These values feed the next call for the following tab.
        context.Spacing = num3;
        tabLayout.SetExtraOffset(num3);
        context.Options = tabLayout.CurrentTab;
    }

    /// <summary>
    /// Matches text beginning with a run of ASCII letters, digits or the symbols &amp; . - ? :
    /// enclosed in fullwidth parentheses, fullwidth hyphens or ASCII hyphens.
    /// </summary>
    private bool IsEnclosedWord(string A_0) {
        return new System.Text.RegularExpressions.Regex("^\\（[a-zA-Z&0-9\\.\\-?\\:]{1,}\\）").IsMatch(A_0) || new System.Text.RegularExpressions.Regex("^\\－[a-zA-Z&0-9\\.\\-?\\:]{1,}\\－").IsMatch(A_0) || new System.Text.RegularExpressions.Regex("^\\-[a-zA-Z&0-9\\.\\-?\\:]{1,}\\-").IsMatch(A_0);
    }

    private void AlignToDecimalTab(ref System.Drawing.RectangleF A_0, ref float A_1, float A_2) {
        Paragraph ownerParagraph = (this.GetOwner() as TextRange).OwnerParagraph;
        int num = ownerParagraph.ChildObjects.IndexOf(this.GetOwner() as TextRange);
        int num2 = 0;
        // Searches backward for the nearest earlier text range laid out as a tab; if none is
        // found, measuring starts at index 0.
        for (int i = num - 1; i >= 0; i--) {
            if (ownerParagraph.ChildObjects[i] is TextRange && ((IIndexable)(ownerParagraph.ChildObjects[i] as LayoutItem)).GetLayoutInfo() is TabLayout) {
                num2 = i;
                break;
            }
        }
        float width = this.eiq().MeasureParagraphText(ownerParagraph, num2, num);
        SectionLayouter context = (object)LayoutContext as SectionLayouter;
        // Text is shifted only when it fits in the previous gap: X becomes the tab position plus
        // the remaining distance after subtracting the measured width.
        if (width < context.Spacing) {
            A_2 -= width;
            A_1 = context.Options.GetPosition() + A_2;
            A_0.Width -= A_1 - A_0.X;
            A_0.X = A_1;
            this.ejc(A_0);
        }
    }

    private bool IsFollowedByTabbedText() {
        bool found = false;
        Paragraph paragraph = null;
        TextRange textRange = null;
        LayoutItem obj = this.GetOwner();
        if (obj is TextRange) {
            paragraph = (obj as TextRange).OwnerParagraph;
            textRange = obj as TextRange;
        } else if (obj is TextSegment && (obj as TextSegment).Source() is TextRange) {
            paragraph = ((obj as TextSegment).Source() as TextRange).OwnerParagraph;
            textRange = (obj as TextSegment).Source() as TextRange;
        }
        if (paragraph == null || textRange == null) {
            return false;
        }
        // Finds the owner in the paragraph, then answers for the first text range after it,
        // skipping items that are not text ranges.
        for (int i = 0; i < paragraph.Items.Count - 1; i++) {
            ParagraphBase item = paragraph.Items[i];
            if (found) {
                TextRange next = paragraph.Items[i] as TextRange;
                if (next != null) {
                    return ((IIndexable)next).GetLayoutInfo() as TabLayout != null;
                }
            } else if ((object)item == (object)textRange) {
                found = true;
            }
        }
        return false;
    }

    internal bool CanFloatOverText(System.Drawing.SizeF A_0) {
        bool result = false;
        // Evaluated before the marker check, though only used after the fit test.
        bool flag = this.IsObjectOutOfArea(A_0);
        // A FreeHand marker always allows floating, ahead of every other check.
        if (this.HasFreeHandMarker()) {
            return true;
        }
        if (this.ExceedsLastTab(A_0.Width)) {
            return false;
        }
        bool fits;
        // Pictures and OLE objects use their own placement check; all other items use the generic
        // fit test.
        if (this.GetOwner() is DocPicture || this.GetOwner() is DocOleObject) {
            fits = this.CheckFloatingPlacement(A_0);
        } else {
            fits = LayoutMetrics.hur(A_0);
        }
        // The result is true only when the item does not fit, is not outside the area, and text
        // wrapping is not requested.
        if (!fits && !flag) {
            bool wrap = false;
            if (this.GetOwner() is TextRange || this.GetOwner() is TextSegment) {
                wrap = this.ShouldWrapText(A_0);
            }
            result = !wrap;
        }
        return result;
    }

    private bool HasFreeHandMarker() {
        // The check is a case-sensitive substring test on the text of a range or segment.
        if (this.GetOwner() is TextRange && (this.GetOwner() as TextRange).Text.Contains("FreeHand")) {
            return true;
        }
        if (this.GetOwner() is TextSegment) {
            string text = (this.GetOwner() as TextSegment).Text;
            return text != null && text.Contains("FreeHand");
        }
        return false;
    }
}
