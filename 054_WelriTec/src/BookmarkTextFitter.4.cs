/*
 * These methods split run text into fragments, test characters and strings for punctuation or
 * whitespace, and size the gap a tab creates. LayoutTextBox does the tab sizing. It reads the stop
 * from gnt() on the LayoutContext2 in oxc and may move the bounds for centre, right or decimal
 * justification. It then shifts tab positions for multi-column sections or a gutter, and takes the
 * width from tabs.FindAlignedPosition. ShiftToFreeSpace and IsInsideTextField are its helpers: the
 * first updates its x by reference, and the second decides whether the reported size is zeroed.
 */
using System;

internal partial class BookmarkTextFitter : LayoutBase2 {
    #region Methods

    /// <summary>
    /// Each punctuation or symbol character closes the current fragment and starts a new one. A
    /// space also closes the fragment if the next character is not a space. For example, "a, b"
    /// gives "a", ", " and "b". Punctuation at the start adds an empty fragment first. Null or
    /// empty text returns null.
    /// </summary>
    private string[] SplitByDelimiters(string text) {
        if (!string.IsNullOrEmpty(text)) {
            var parts = new System.Collections.Generic.List<string>();
            var current = new System.Text.StringBuilder();
            var index = 0;
            var length = text.Length;
            while (index < length) {
                var ch = text[index];
                if (char.IsPunctuation(ch) || char.IsSymbol(ch)) {
                    parts.Add(current.ToString());
                    current = new System.Text.StringBuilder();
                    current.Append(ch);
                } else if (ch != ' ') {
                    current.Append(ch);
                } else {
                    current.Append(ch);
                    var next = index + 1 < length ? text[index + 1] : '\0';
                    // Because next is read from text, the Contains test passes for any real
                    // character. At the end of the text next is '\0', so a trailing space normally
                    // stays in the last fragment.
                    if (next != ' ' && text.Contains(next.ToString())) {
                        parts.Add(current.ToString());
                        current = new System.Text.StringBuilder();
                    }
                }
                index++;
            }
            if (current == null || current.Length <= 0) return parts.ToArray();
            parts.Add(current.ToString());
            current = null;
            return parts.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Every space is kept and attached to the word before it. Spaces before the first word are
    /// prefixed to that word. For example, "  a b  c" gives "  a ", "b  " and "c". Text made only
    /// of spaces returns an empty array, and null or empty text returns null.
    /// </summary>
    private string[] SplitBySpaces(string text) {
        if (!string.IsNullOrEmpty(text)) {
            var words = text.Split(' ');
            var parts = new System.Collections.Generic.List<string>();
            var leading = string.Empty;
            var index = 0;
            while (index < words.Length) {
                var word = words[index];
                if (string.IsNullOrEmpty(word)) {
                    if (parts.Count == 0) {
                        leading = leading + ' ';
                    } else {
                        parts[parts.Count - 1] = parts[parts.Count - 1] + ' ';
                    }
                } else if (parts.Count > 0) {
                    // The separator consumed by Split is put back on the previous fragment before
                    // the new word is added.
                    parts[parts.Count - 1] = parts[parts.Count - 1] + ' ';
                    parts.Add(word);
                } else {
                    parts.Add(leading + word);
                }
                index++;
            }
            Array.Clear(words, 0, words.Length);
            words = null;
            return parts.ToArray();
        }
        return null;
    }

    private bool IsWordChar(char ch) {
        // Returns true only for punctuation other than the straight apostrophe and character code
        // 8217. Letters, digits and spaces return false.
        if (!char.IsPunctuation(ch) || ch.Equals('\'') || ch == 8217) return false;
        return true;
    }

    private void LayoutTextBox(ref System.Drawing.RectangleF bounds, ref System.Drawing.SizeF size) {
        var x = bounds.X;
        // shift is how far bounds.X lies beyond Position() minus gnu(). For a centre stop at 100
        // with gnu() 40 and X 80, shift is 20, so x becomes 110, or bounds.Right if that is
        // smaller.
        var shift = bounds.X - ((oxc as LayoutContext2).gnt().Position() - (oxc as LayoutContext2).gnu());
        if ((oxc as LayoutContext2).gnt().Justification() == CpuTier.Center
            && FloatComparer.cnf(x, (oxc as LayoutContext2).gnt().Position(), 0.5f) != 0
            && shift / 2f < (oxc as LayoutContext2).gnu()) {
            x = (oxc as LayoutContext2).gnt().Position() + shift / 2f;
            if (bounds.Right < (oxc as LayoutContext2).gnt().Position() + shift / 2f) {
                x = bounds.Right;
            }
            // Shrinking the width by the distance moved keeps the right edge where it was before
            // bounds is passed to oxx.
            bounds.Width -= x - bounds.X;
            bounds.X = x;
            oxx(bounds);
        } else if ((oxc as LayoutContext2).gnt().Justification() == CpuTier.Right && bounds.X < (oxc as LayoutContext2).gnt().Position()) {
            x = (oxc as LayoutContext2).gnt().Position();
            bounds.Width -= x - bounds.X;
            bounds.X = x;
            oxx(bounds);
        } else if ((oxc as LayoutContext2).gnt().Justification() == CpuTier.Decimal) {
            // For decimal stops, x is passed by reference, so the shift made in ShiftToFreeSpace
            // feeds the width calculation below.
            ShiftToFreeSpace(ref bounds, ref x, shift);
        }

        var item = adwe();
        var tabs = ((IHasIdentity)item).Identity() as TabStopLayout;
        var inCell = IsInTableCellText();
        var range = item is FieldWrapper
            ? (item as FieldWrapper).mlt() as WelriTec.Fields.TextRange
            : item as WelriTec.Fields.TextRange;
        WelriTec.Documents.Paragraph paragraph = range.he();
        // Only a plain TextRange inside a cell offsets the tabs by the cell layout's peu() value.
        if (inCell && item is WelriTec.Fields.TextRange) {
            var cell = paragraph.Owner as WelriTec.TableCell;
            tabs.Offset((double)(cell.hk as CellLayout2).peu());
        }

        WelriTec.Section section = range.aow();
        var gutter = 0f;
        if (section != null && section.Columns.Count > 1 && oxv() is LayoutContext2
            && (oxv() as LayoutContext2).__n4e07408562bedb8b60ce05c1() > 0) {
            var count = (oxv() as LayoutContext2).__n4e07408562bedb8b60ce05c1();
            var columnsWidth = 0f;
            // Adds the width and spacing of each column before the current one, up to the count
            // taken from oxv().
            for (var column = 0; column < count; column++) {
                columnsWidth += section.Columns[column].Width + section.Columns[column].Space;
            }
            if (!section.PageSetup.GutterAtTop && section.SectPr.agwi() > 0f) {
                var origin = oxl().elz().__n5feceb66ffc86f38d952786c().eig();
                gutter = origin.X - columnsWidth - section.SectPr.agvw();
            }
            // The gutter width agwi() is added only when the measured gutter matches it within
            // 0.05.
            columnsWidth = columnsWidth + (FloatComparer.cnf(gutter, section.SectPr.agwi(), 0.05f) == 0 ? section.SectPr.agwi() : 0f);
            for (var tab = 0; tab < tabs.stops.Count; tab++) {
                // Stops are repositioned only while the saved and current stop lists have equal
                // counts. A saved Position of 0 falls back to DeletePosition divided by 20.
                if (tabs.SavedTabs().Count != tabs.TabStops().Count) continue;
                var stop = tabs.TabStops()[tab];
                var position = tabs.SavedTabs()[tab].Position != 0f
                    ? tabs.SavedTabs()[tab].Position
                    : tabs.SavedTabs()[tab].DeletePosition / 20f;
                stop.Position(position + (float)tabs.Offset() + columnsWidth);
            }
            // The gutter is already included in the stop positions, so it is reset to keep
            // FindAlignedPosition from adding it again.
            gutter = 0f;
        } else if (section != null && !section.PageSetup.GutterAtTop && section.SectPr.agwi() > 0f && !paragraph.IsInCell) {
            var origin = oxl().elz().__n5feceb66ffc86f38d952786c().eig();
            gutter = origin.X - section.SectPr.agvw();
            if (FloatComparer.cnf(gutter, section.SectPr.agwi(), 0.05f) == 0) {
                gutter = section.SectPr.agwi();
                tabs.ks(paragraph, (float)(tabs.Offset() + gutter), tabs);
            }
        }

        // A positive first-line indent gives 0 here; otherwise the left indent is used.
        var lineIndent = paragraph.Format.FirstLineIndent > 0f ? 0f : paragraph.Format.LeftIndent;
        var width = (float)tabs.FindAlignedPosition((double)x, gutter, paragraph);
        // If the box starts before the indent boundary and would end past it, the width is clipped
        // to reach that boundary. For example, with indent 36, offset 0, gutter 0, x 20 and width
        // 30, the width becomes 16.
        if (FloatComparer.cnf(x, (float)(lineIndent + tabs.Offset() + gutter), 0.005f) < 0
            && FloatComparer.cnf(width + x, (float)(lineIndent + tabs.Offset() + gutter), 0.005f) > 0
            && paragraph.Format.FirstLineIndent != 0f) {
            width = lineIndent - (x - (float)tabs.Offset());
        }
        // When there are no tab stops and the box ends short of a nonzero indent, the width is
        // extended to reach the indent, unless zjq() is true.
        if (!range.Document.Settings.zjf().zjq() && tabs.stops.Count == 0 && lineIndent != 0f
            && FloatComparer.cnf(x + width, (float)(lineIndent + tabs.Offset() + gutter), 0.005f) < 0) {
            width = lineIndent - (x - (float)tabs.Offset());
        }
        // Inside a cell the width is capped at the tmv() width, except for a left stop at position
        // 0.
        if (inCell && width > PageGeometry.tmv().Width
            && (tabs.currentStop.Justification() != CpuTier.Left || tabs.currentStop.Position() != 0f)) {
            width = PageGeometry.tmv().Width;
        }

        size.Width = width;
        // Centre, right and decimal tabs outside the text-field case report zero width, but the
        // full width is still stored in the context and the tabs.
        if ((tabs.CurrentJustification() == CpuTier.Center || tabs.CurrentJustification() == CpuTier.Right || tabs.CurrentJustification() == CpuTier.Decimal)
            && !IsInsideTextField()) {
            size.Width = 0f;
        }
        (oxc as LayoutContext2).gnl(width);
        tabs.Margin(width);
        // When the box reaches or passes the current stop's position, that stop is also passed to
        // gnl.
        if (FloatComparer.cnf((double)(x + width), (double)tabs.currentStop.Position()) >= 0) {
            (oxc as LayoutContext2).gnl(tabs.currentStop);
        }
    }

    /// <summary>
    /// Returns true exactly when text contains whitespace or a Unicode punctuation character,
    /// because the separate \p{P} test covers whatever the combined pattern matches. All three
    /// regexes are rebuilt on every call.
    /// </summary>
    private bool MatchesPattern(string text) {
        var whitespace = new System.Text.RegularExpressions.Regex(@"[\s]");
        if (whitespace.IsMatch(text)) return true;
        var combined = new System.Text.RegularExpressions.Regex("[" + @"\p{P}" + whitespace.ToString() + "]");
        var punctuation = new System.Text.RegularExpressions.Regex(@"\p{P}");
        if (combined.IsMatch(text) || punctuation.IsMatch(text)) return true;
        return false;
    }

    /// <summary>
    /// Measures from the nearest earlier TextRange carrying a TabStopLayout, or from item 0 if
    /// there is none, up to the current item. The box moves only when that width is less than
    /// gnu(), and offset is reduced by the measured width first.
    /// </summary>
    private void ShiftToFreeSpace(ref System.Drawing.RectangleF bounds, ref float x, float offset) {
        var context = (oxc as LayoutContext2);
        var paragraph = (adwe() as WelriTec.Fields.TextRange).OwnerParagraph;
        // If the current item is not found, IndexOf gives -1, so the loop is skipped and elx
        // receives 0 and -1.
        var endIndex = paragraph.ChildObjects.IndexOf(adwe() as WelriTec.Fields.TextRange);
        var startIndex = 0;
        var index = endIndex - 1;
        while (index >= 0) {
            if (paragraph.ChildObjects[index] is WelriTec.Fields.TextRange
                && ((IHasIdentity)(paragraph.ChildObjects[index] as IMeasurable)).Identity() is TabStopLayout) {
                startIndex = index;
                break;
            }
            index--;
        }
        var width = oxl().elx(paragraph, startIndex, endIndex);
        if (width < context.gnu()) {
            offset -= width;
            x = context.gnt().Position() + offset;
            bounds.Width -= x - bounds.X;
            bounds.X = x;
            oxx(bounds);
        }
    }

    /// <summary>
    /// Looks for the first TextRange after the current range in paragraph.Items and returns whether
    /// its identity is a TabStopLayout. The last item is never examined, so the answer is false
    /// when the only later TextRange is last.
    /// </summary>
    private bool IsInsideTextField() {
        var found = false;
        WelriTec.Documents.Paragraph paragraph = null;
        WelriTec.Fields.TextRange range = null;
        if (adwe() is WelriTec.Fields.TextRange) {
            paragraph = (adwe() as WelriTec.Fields.TextRange).OwnerParagraph;
            range = adwe() as WelriTec.Fields.TextRange;
        } else if (adwe() is FieldWrapper) {
            if ((adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange) {
                paragraph = ((adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange).OwnerParagraph;
                range = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
            }
        }
        // Returns false when the current item is neither a TextRange nor a FieldWrapper that holds
        // one.
        if (paragraph == null || range == null) return false;
        var index = 0;
        while (index < paragraph.Items.Count - 1) {
            var item = paragraph.Items[index];
            if (found) {
                var next = paragraph.Items[index] as WelriTec.Fields.TextRange;
                if (next != null) {
                    return ((IHasIdentity)next).Identity() as TabStopLayout != null;
                }
            } else if ((object)item == (object)range) {
                found = true;
            }
            index++;
        }
        return false;
    }
    #endregion
}
