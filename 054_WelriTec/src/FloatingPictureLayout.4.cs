/*
 * Decides whether text at the end of the available width must be broken so that the following text
 * range is not left alone, and builds a two-part split when it must. LayoutRun returns null
 * whenever no split is made. Otherwise it returns a LayoutItem for the first part, stores the
 * remainder in ovv and sets ovu to LayoutStatus.Splitted. Symbols take a separate path that can
 * only set a flag and set ovu to NotFitted. Several paths read and shorten the list from
 * Context().owm().itl() and lower the counter read by Context().oxj(), so they expect that list to
 * hold the items that earlier layout steps added.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : LayoutBase2
{
    /// <summary>
    /// Returns the LayoutItem for the kept part of a split, or null when the element is left as it
    /// is. Results other than that item are passed back through ovu, ovv and ovx.
    /// </summary>
    private LayoutItem LayoutRun(Document2 element, SizeF usedSize, RectangleF bounds, float availableWidth)
    {
        // Key passed to every BookmarkStart.b call below. Each marker comparison in this method
        // uses the string that call returns.
        int stringKey = 18;
        // When CanFitWidth accepts the width already used, nothing needs breaking and the method
        // leaves at once.
        if (CanFitWidth(usedSize.Width))
        {
            return null;
        }
        // Symbols are handled only while the flag read by __n6f4b6612125fb3a0daecd279 on their
        // owner is false. This path never splits and always returns null.
        if (element is Symbol && !((LayoutItem2)element).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279())
        {
            Symbol symbol = element as Symbol;
            TextRange symbolNext = GetNextTextRange(symbol);
            if (symbolNext == null)
            {
                return null;
            }
            string symbolText = symbolNext.Text;
            // StartsWith("#") is false for an empty string, so the separate length check below is
            // still needed before symbolText[0] is read.
            if (symbolText.StartsWith("#"))
            {
                return null;
            }
            if (symbolText.Length <= 0)
            {
                return null;
            }
            if (CharClassifier.ess(symbolText[0]))
            {
                return null;
            }
            // Only the first word of the next range is measured, with trailing spaces removed so
            // that they add no width.
            string[] words = SplitWords(symbolNext.Text);
            if (words != null && words.Length > 1)
            {
                symbolText = words[0].TrimEnd(' ');
            }
            else
            {
                symbolText = symbolNext.Text.TrimEnd(' ');
            }
            SizeF symbolSize = owl().eli(symbolNext, symbolText);
            // Wider words may overflow by up to 0.4 and narrower ones by up to 1. Example:
            // availableWidth 100, used 90, word 10.3 gives a remaining of -0.3, which counts as
            // fitting. A word of 10.5 gives -0.5 ≤ -0.4, so the owner is flagged and ovu becomes
            // NotFitted.
            float symbolTolerance = symbolSize.Width > 0.5 ? -0.4f : -1f;
            // Rounding to one decimal keeps tiny float differences from deciding the comparison.
            float symbolRemaining = (float)Math.Round(availableWidth - usedSize.Width - symbolSize.Width, 1);
            if (symbolRemaining <= symbolTolerance)
            {
                ((LayoutItem2)element).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
                ovu = LayoutStatus.NotFitted;
            }
            return null;
        }

        // Set by whichever rule below produces parts; only a true value reaches the code that
        // builds the result.
        bool hasSplit = false;
        TextRange textRange;
        // A TextFragment is traced back to its TextRange through mku(), and its own text is taken
        // from mkt() rather than from the whole range.
        if (element is TextRange)
        {
            textRange = element as TextRange;
        }
        else if (element is TextFragment)
        {
            textRange = (element as TextFragment).mku() as TextRange;
        }
        else
        {
            textRange = null;
        }
        string text;
        if (element is TextRange)
        {
            text = (element as TextRange).Text;
        }
        else if (element is TextFragment)
        {
            text = (element as TextFragment).mkt();
        }
        else
        {
            text = null;
        }
        // Only set for runs owned by a Paragraph. When it is set, its pcd().Right later bounds how
        // far the kept head may reach.
        BaseDocumentFormatter formatter = null;
        if (textRange != null && textRange.Owner is Paragraph)
        {
            formatter = (textRange.Owner as LayoutItem2).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
        }
        // Written as !(x > 0) so that a NaN width also leads to the early exit, along with zero
        // and negative widths.
        if (!(availableWidth > 0f))
        {
            return null;
        }
        if (textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return null;
        }
        // Null text always exits here. Empty text exits only when TextToSplit is empty as well, so
        // a range with an empty current text but something in TextToSplit goes on.
        if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(textRange.TextToSplit)))
        {
            return null;
        }

        // Without a following range there is nothing to keep together with this one.
        TextRange nextRange = GetNextTextRange(textRange);
        if (nextRange == null)
        {
            return null;
        }
        string nextText = string.Empty;
        bool inCell = false;
        float cellWidth = 0f;
        // Falls back to the caller's width when the range has no Section; otherwise the page
        // client width is used.
        float lineWidth = availableWidth;
        Section section = textRange.aom();
        if (section != null)
        {
            lineWidth = section.PageSetup.ClientWidth;
        }
        // Only the first line of the next range is measured, again with trailing spaces trimmed.
        string[] lines = SplitIntoLines(nextRange.Text);
        if (lines != null && lines.Length > 1)
        {
            nextText = lines[0].TrimEnd(' ');
        }
        else
        {
            nextText = nextRange.Text.TrimEnd(' ');
        }
        SizeF nextSize = owl().eli(nextRange, nextText);

        float indent = 0f;
        // Cell case, when the range's grandparent is a TableCell. The group of runs must fit
        // within the cell width less the indent computed here, or no split is tried.
        if (textRange.Owner != null && textRange.Owner.Owner != null && textRange.Owner.Owner is TableCell)
        {
            Paragraph paragraph = Context().oxn(textRange);
            LayoutItem2 paragraphItem = paragraph;
            indent = (float)(paragraphItem.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipa()
                + paragraphItem.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipf());
            // Only a negative first-line indent counts. Example: LayoutWidth 200, padding 10,
            // first-line indent -5 gives a cellWidth of 185; a positive indent is ignored.
            float firstLineIndent = paragraph.Format.FirstLineIndent < 0f ? paragraph.Format.FirstLineIndent : 0f;
            TableCell cell = textRange.Owner.Owner as TableCell;
            float padding = cell.CellFormat.SamePaddingsAsTable
                ? cell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth
                : cell.CellFormat.Paddings.PaddingWidth;
            cellWidth = cell.LayoutWidth - padding + firstLineIndent;
            int previousCount = 0;
            TextRange previous = GetPreviousTextRange(textRange, ref previousCount);
            // Collects the widths of the preceding runs, going back until one contains the marker
            // or the total passes cellWidth.
            if (previous != null && !text.Contains(BookmarkStart.b("", stringKey)))
            {
                float width = usedSize.Width;
                while (previous != null && previous.DocumentObjectType == DocumentObjectType.TextRange)
                {
                    if (previous.Text.Contains(BookmarkStart.b("", stringKey)))
                    {
                        break;
                    }
                    Document2 previousElement = previous;
                    width += previousElement.__nd4735e3a265e16eee03f5971(owl()).Width;
                    // FloatComparer.taldaren is given a tolerance of 0.005, so a total only just
                    // over cellWidth does not stop the walk.
                    if (FloatComparer.taldaren(width, cellWidth, 0.005) > 0)
                    {
                        break;
                    }
                    previous = previous.PreviousSibling as TextRange;
                }
                // When the walk stopped at a run holding the marker, only that run's text after
                // the last occurrence is added.
                if (previous != null && previous.Text.Contains(BookmarkStart.b("", stringKey)))
                {
                    string tail = previous.Text.Substring(previous.Text.LastIndexOf(BookmarkStart.b("", stringKey)) + 1);
                    SizeF tailSize;
                    // owl().egw() chooses between the two measuring calls, each fed a value
                    // derived from the run's CharacterFormat.
                    if (owl().egw())
                    {
                        tailSize = owl().eli(tail, owl().ell(previous.CharacterFormat), (StringFormat)null);
                    }
                    else
                    {
                        tailSize = owl().elr(tail, owl().ele(previous.CharacterFormat), (StringFormat)null);
                    }
                    width += tailSize.Width;
                }
                // If even the collected runs plus the next word cannot fit in the cell, moving
                // them would not help, so no split is made.
                if (width + nextSize.Width > cellWidth - indent)
                {
                    return null;
                }
            }
            else if (element is TextRange && previous == null && !text.Contains(BookmarkStart.b("", stringKey))
                && usedSize.Width + nextSize.Width > cellWidth - indent)
            {
                return null;
            }
            // Makes the later fit test compare against cellWidth instead of lineWidth.
            inCell = true;
        }

        // The box spans the used width plus the next word. The FloatingItem that lgx returns for
        // it is later tested through hif() for emptiness and width.
        RectangleF checkBounds = new RectangleF(bounds.Location, new SizeF(usedSize.Width + nextSize.Width, usedSize.Height));
        FloatingItem floatingItem = owl().ehu().lgx(checkBounds, (LayoutItem2)textRange);
        // Unless compression is turned off for the section, the width from irt plus half of
        // nextRange.ka(false) widens bounds to the left and increases availableWidth. The
        // compressed-punctuation list that applies is emptied afterwards.
        if (section != null && section.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress)
        {
            float compression = Context().owm().irt(textRange, owl());
            Context().owm().irv(Context().owm().itl().Count);
            nextRange.kc(owl(), false);
            compression += nextRange.ka(false) / 2f;
            bounds.X -= compression;
            bounds.Width += compression;
            availableWidth += compression;
            if (nextRange.hj != null)
            {
                (nextRange.hj as CellRunList).eux().RemoveRange(0, (nextRange.hj as CellRunList).eux().Count);
            }
            else
            {
                nextRange.CompressedPunctuations.RemoveRange(0, nextRange.CompressedPunctuations.Count);
            }
        }

        // Same tolerance rule as for symbols, applied to the next range's first line.
        float tolerance = nextSize.Width > 0.5 ? -0.4f : -1f;
        float remaining = (float)Math.Round(availableWidth - usedSize.Width - nextSize.Width, 1);
        bool endsWithPunctuation = nextText.Length > 0 && char.IsPunctuation(nextText[nextText.Length - 1]);
        // A split is forced on overflow beyond the tolerance, or when room is left but the
        // floating item's width would use it up. Example: remaining 5 and hif() width 6 gives 5 -
        // 6 ≤ 0, so a split is forced.
        bool mustSplit = remaining <= tolerance
            || (remaining > 0f && !floatingItem.hif().IsEmpty && remaining - floatingItem.hif().Width <= 0f);
        if (!mustSplit)
        {
            // Without a forced split, the method goes on only inside the tolerance band. Example:
            // nextSize 3 gives a tolerance of -0.4, and a remaining of -0.2 continues only if
            // nextText ends in punctuation and OverflowPunc is off.
            if (!(remaining < 0f) || !(remaining > tolerance) || !endsWithPunctuation
                || nextRange.OwnerParagraph.Format.OverflowPunc)
            {
                return null;
            }
        }

        bool previousMatches = false;
        // parts[0] is the piece kept at the current position and parts[1] the remainder handed
        // back through ovv.
        DocumentElement2[] parts = new DocumentElement2[2];
        // Default start for the kept part: bounds shifted back by the ipa() and ipd() values from
        // owj(), with a zero size. It is replaced when earlier items are taken back.
        RectangleF startBounds = new RectangleF(
            new PointF((float)(bounds.X - owj().__neb1e33e8a81b697b75855af6().ipa()),
                (float)(bounds.Y - owj().__neb1e33e8a81b697b75855af6().ipd())),
            new SizeF(0f, 0f));
        int previousIndex = 0;
        TextRange previousRange = GetPreviousTextRange(textRange, ref previousIndex);
        string previousText = string.Empty;
        if (previousRange != null)
        {
            previousText = previousRange.Text;
            if (MatchesBookmarkPattern(previousText))
            {
                previousMatches = true;
            }
        }
        // HasBeenSplitted is set when a lone marker is split below. When the same range arrives
        // here again, the flag is cleared and no second split is made.
        if (textRange != null && text == BookmarkStart.b("", stringKey)
            && (textRange.HasBeenSplitted || !floatingItem.hif().IsEmpty))
        {
            textRange.HasBeenSplitted = false;
            return null;
        }

        // A lone marker before text without one is moved whole: the kept part is empty and the
        // marker becomes the remainder.
        if (text == BookmarkStart.b("", stringKey) && nextText != BookmarkStart.b("", stringKey)
            && !nextText.Contains(BookmarkStart.b("", stringKey)) && !nextText.Contains(BookmarkStart.b("", stringKey)))
        {
            parts[0] = new TextFragment(textRange, string.Empty);
            parts[1] = new TextFragment(textRange, BookmarkStart.b("", stringKey));
            hasSplit = true;
            textRange.HasBeenSplitted = true;
        }
        else
        {
            // When this stays false, the first branch below is taken. When it is true, the later
            // else-if rules are tried in order.
            bool checkTrailingPunctuation;
            if (text.EndsWith(BookmarkStart.b("", stringKey)) || nextText.StartsWith(BookmarkStart.b("", stringKey))
                || text.Length <= 0 || nextText.Length <= 0)
            {
                checkTrailingPunctuation = true;
            }
            else
            {
                // Each of the three tests below uses CharClassifier.est on the next text's first
                // character, and the last two also look at the current text's last character.
                char lastChar = text[text.Length - 1];
                if (IsApostropheOrPunctuation(lastChar) && !CharClassifier.est(lastChar) && CharClassifier.est(nextText[0]))
                {
                    checkTrailingPunctuation = true;
                }
                else if (char.IsPunctuation(nextText, 0) && CharClassifier.est(nextText[0]))
                {
                    checkTrailingPunctuation = true;
                }
                else
                {
                    checkTrailingPunctuation = owl().eld(text) || owl().eld(nextText) || previousMatches;
                }
            }

            if (!checkTrailingPunctuation)
            {
                Paragraph ownerParagraph = nextRange.OwnerParagraph;
                // Checked only when the next text starts with a CharClassifier.ess character. rest
                // is the paragraph text from the next range's StartPos; if it trims to one
                // character, no split is made.
                if (ownerParagraph != null && CharClassifier.ess(nextText[0]))
                {
                    string rest = ownerParagraph.Text.Substring(nextRange.StartPos);
                    if (rest.TrimEnd().Length == 1)
                    {
                        return null;
                    }
                    // Does not split when both the current text and the rest are made only of
                    // punctuation.
                    if (IsApostropheOrPunctuation(text[text.Length - 1]) && text.Length > 1 && rest.Length > 1
                        && IsAllPunctuation(text) && IsAllPunctuation(rest))
                    {
                        return null;
                    }
                }
                // A punctuation-only stretch across the previous, current and next texts is left
                // unbroken.
                if (!text.Contains(BookmarkStart.b("", stringKey)) && text.Length > 0 && IsAllPunctuation(text)
                    && nextText.Length > 1 && char.IsPunctuation(nextText[0]) && IsAllPunctuation(nextText)
                    && previousText.Length > 0 && char.IsPunctuation(previousText[previousText.Length - 1])
                    && IsAllPunctuation(previousText))
                {
                    return null;
                }

                // Splits at the last space of the current text, then drops whole words while the
                // head still meets a floating item or runs past the formatter's right edge.
                // Example: "one two three" starts with head "one two"; after one drop spaceIndex
                // is 3, giving "one " and "two three".
                if (text.Contains(BookmarkStart.b("", stringKey)))
                {
                    string fullText = text;
                    int spaceIndex = fullText.LastIndexOf(' ');
                    string head = fullText.Substring(0, spaceIndex);
                    SizeF headSize = owl().egw()
                        ? owl().eli(head, owl().ell(textRange.CharacterFormat), (StringFormat)null)
                        : owl().elr(head, textRange.CharacterFormat.Font, (StringFormat)null);
                    checkBounds = new RectangleF(bounds.Location, headSize);
                    floatingItem = owl().ehu().lgx(checkBounds, (LayoutItem2)textRange);
                    while (!floatingItem.hif().IsEmpty)
                    {
                        // head is always a prefix of fullText, so a space index found in head is
                        // also valid in fullText.
                        spaceIndex = head.LastIndexOf(' ');
                        if (spaceIndex <= 0)
                        {
                            break;
                        }
                        head = head.Substring(0, spaceIndex);
                        headSize = owl().egw()
                            ? owl().eli(head, owl().ell(textRange.CharacterFormat), (StringFormat)null)
                            : owl().elr(head, textRange.CharacterFormat.Font, (StringFormat)null);
                        checkBounds = new RectangleF(bounds.Location, headSize);
                        floatingItem = owl().ehu().lgx(checkBounds, (LayoutItem2)textRange);
                    }
                    if (formatter != null)
                    {
                        // This loop only re-measures the head; floatingItem is not refreshed here.
                        while (FloatComparer.taldaren(checkBounds.Right, formatter.pcd().Right, 0.005) > 0)
                        {
                            spaceIndex = head.LastIndexOf(' ');
                            if (spaceIndex <= 0)
                            {
                                break;
                            }
                            head = head.Substring(0, spaceIndex);
                            headSize = owl().egw()
                                ? owl().eli(head, owl().ell(textRange.CharacterFormat), (StringFormat)null)
                                : owl().elr(head, textRange.CharacterFormat.Font, (StringFormat)null);
                            checkBounds = new RectangleF(bounds.Location, headSize);
                        }
                    }
                    parts[0] = new TextFragment(textRange, fullText.Substring(0, spaceIndex + 1));
                    parts[1] = new TextFragment(textRange,
                        fullText.Substring(spaceIndex + 1, fullText.Length - spaceIndex - 1).TrimStart());
                    hasSplit = true;
                    if (text == BookmarkStart.b("", stringKey))
                    {
                        textRange.HasBeenSplitted = true;
                    }
                }
                else
                {
                    // Walks back from the current range itself, adding each run's width to the
                    // next word's. count is the number of runs that fit in lineWidth before a
                    // marker or the width limit stops the walk.
                    int count = 0;
                    TextRange run = textRange;
                    float width = nextSize.Width;
                    while (run != null && run.DocumentObjectType == DocumentObjectType.TextRange)
                    {
                        if (run.Text.Contains(BookmarkStart.b("", stringKey)))
                        {
                            break;
                        }
                        Document2 runElement = run;
                        width += runElement.__nd4735e3a265e16eee03f5971(owl()).Width;
                        if (FloatComparer.taldaren(width, lineWidth, 0.005) > 0)
                        {
                            break;
                        }
                        count++;
                        run = run.PreviousSibling as TextRange;
                    }
                    // When the run that stopped the walk has no marker, LastIndexOf returns -1, so
                    // the +1 gives index 0 and the whole text is measured.
                    if (run != null && !run.Text.EndsWith(BookmarkStart.b("", stringKey)))
                    {
                        string tail = run.Text.Substring(run.Text.LastIndexOf(BookmarkStart.b("", stringKey)) + 1);
                        SizeF tailSize = owl().egw()
                            ? owl().eli(tail, owl().ell(run.CharacterFormat), (StringFormat)null)
                            : owl().elr(tail, run.CharacterFormat.Font, (StringFormat)null);
                        width += tailSize.Width;
                    }
                    bool fits = inCell ? width <= cellWidth : width <= lineWidth;
                    // Only goes on if the walked runs are all still in the itl() list, so the
                    // entry count places from its end exists.
                    if (fits && run != null && Context().owm().itl().Count > 0 && count <= Context().owm().itl().Count)
                    {
                        string runText = run.Text;
                        // The list entry may hold a shorter fragment than the run, in which case
                        // the entry's text is used.
                        LayoutItem2 lastItem = Context().owm().itl().iue(Context().owm().itl().Count - count).itk();
                        if (lastItem is TextRange && runText.Length != (lastItem as TextRange).Text.Length)
                        {
                            runText = (lastItem as TextRange).Text;
                        }
                        else if (lastItem is TextFragment && runText.Length != (lastItem as TextFragment).mkt().Length)
                        {
                            runText = (lastItem as TextFragment).mkt();
                        }
                        // Lowers the counter by the number of runs taken back and starts the kept
                        // part at that entry's itg() bounds.
                        if (Context().oxj() != count || runText.Contains(BookmarkStart.b("", stringKey)))
                        {
                            Context().oxk(Context().oxj() - count);
                            startBounds = Context().owm().itl().iue(Context().owm().itl().Count - count).itg();
                            if (runText.Contains(BookmarkStart.b("", stringKey)))
                            {
                                int spaceIndex = runText.LastIndexOf(' ');
                                parts[0] = new TextFragment(run, runText.Substring(0, spaceIndex + 1));
                                parts[1] = new TextFragment(run,
                                    runText.Substring(spaceIndex + 1, runText.Length - spaceIndex - 1).TrimStart(' '));
                                hasSplit = true;
                            }
                            else
                            {
                                // The empty kept part gets a new TextRange attached to the run's
                                // owner, with its font and size copied. When the document is null,
                                // the run itself is used instead.
                                TextRange emptyRange = run;
                                if (textRange.Document != null)
                                {
                                    emptyRange = new TextRange(textRange.Document);
                                    emptyRange.aok(run.Owner);
                                    emptyRange.CharacterFormat.Font = run.CharacterFormat.Font;
                                    emptyRange.CharacterFormat.FontSize = run.CharacterFormat.FontSize;
                                }
                                parts[0] = new TextFragment(emptyRange, string.Empty);
                                parts[1] = new TextFragment(run, runText.TrimStart());
                                hasSplit = true;
                            }
                            if (text == BookmarkStart.b("", stringKey))
                            {
                                textRange.HasBeenSplitted = true;
                            }
                            // Drops the last count entries from itl() so that the taken-back runs
                            // are laid out again from the remainder; iss() is called after the
                            // removal.
                            for (int i = 0; i < count; i++)
                            {
                                Context().owm().itl().iub(Context().owm().itl().Count - 1);
                            }
                            Context().owm().iss();
                        }
                    }
                }
            }
            else if (!text.Contains(BookmarkStart.b("", stringKey)) && !MatchesBookmarkPattern(text)
                && !text.StartsWith(BookmarkStart.b("", stringKey)) && text.Length > 0
                && CharClassifier.est(text[text.Length - 1]) && previousRange != null
                && !previousText.EndsWith(BookmarkStart.b("", stringKey))
                && !previousText.Contains(BookmarkStart.b("", stringKey)) && !previousMatches)
            {
                // Starts at 1 to count the current range. This also means count ≤ Count can only
                // hold when the list is not empty.
                int count = 1;
                TextRange run = previousRange;
                float width = nextSize.Width;
                while (run != null && run.DocumentObjectType == DocumentObjectType.TextRange)
                {
                    if (run.Text.Contains(BookmarkStart.b("", stringKey)))
                    {
                        break;
                    }
                    Document2 runElement = run;
                    width += runElement.__nd4735e3a265e16eee03f5971(owl()).Width;
                    if (FloatComparer.taldaren(width, lineWidth, 0.005) > 0)
                    {
                        break;
                    }
                    count++;
                    run = run.PreviousSibling as TextRange;
                }
                if (run != null && !run.Text.EndsWith(BookmarkStart.b("", stringKey)))
                {
                    string tail = run.Text.Substring(run.Text.LastIndexOf(BookmarkStart.b("", stringKey)) + 1);
                    SizeF tailSize;
                    if (owl().egw())
                    {
                        tailSize = owl().eli(tail, owl().ell(run.CharacterFormat), (StringFormat)null);
                    }
                    else
                    {
                        tailSize = owl().elr(tail, run.CharacterFormat.Font, (StringFormat)null);
                    }
                    width += tailSize.Width;
                }
                bool fits = inCell ? width <= cellWidth : width <= lineWidth;
                if (fits && run != null && count <= Context().owm().itl().Count)
                {
                    string runText = run.Text;
                    LayoutItem2 lastItem = Context().owm().itl().iue(Context().owm().itl().Count - count).itk();
                    if (lastItem is TextRange && runText.Length != (lastItem as TextRange).Text.Length)
                    {
                        runText = (lastItem as TextRange).Text;
                    }
                    else if (lastItem is TextFragment && runText.Length != (lastItem as TextFragment).mkt().Length)
                    {
                        runText = (lastItem as TextFragment).mkt();
                    }
                    // Only acts when the list entry still holds the run's full text, so a run that
                    // was already split is not taken back.
                    if (runText == run.Text)
                    {
                        Context().oxk(Context().oxj() - count);
                        startBounds = Context().owm().itl().iue(Context().owm().itl().Count - count).itg();
                        if (run.Text.Contains(BookmarkStart.b("", stringKey)))
                        {
                            int spaceIndex = runText.LastIndexOf(' ');
                            parts[0] = new TextFragment(run, runText.Substring(0, spaceIndex + 1));
                            parts[1] = new TextFragment(run,
                                runText.Substring(spaceIndex + 1, runText.Length - spaceIndex - 1).TrimStart());
                            hasSplit = true;
                        }
                        else
                        {
                            TextRange emptyRange = run;
                            if (textRange.Document != null)
                            {
                                emptyRange = new TextRange(textRange.Document);
                                emptyRange.aok(run.Owner);
                                emptyRange.CharacterFormat.Font = run.CharacterFormat.Font;
                                emptyRange.CharacterFormat.FontSize = run.CharacterFormat.FontSize;
                            }
                            parts[0] = new TextFragment(emptyRange, string.Empty);
                            parts[1] = new TextFragment(run, runText.TrimStart());
                            hasSplit = true;
                        }
                        if (text == BookmarkStart.b("", stringKey))
                        {
                            textRange.HasBeenSplitted = true;
                        }
                        for (int i = 0; i < count; i++)
                        {
                            Context().owm().itl().iub(Context().owm().itl().Count - 1);
                        }
                        Context().owm().iss();
                    }
                }
            }
            else if (nextRange.Text.Length > 1 && !nextRange.Text.Contains(BookmarkStart.b("", stringKey))
                && !MatchesBookmarkPattern(nextRange.Text) && !text.Contains(BookmarkStart.b("", stringKey))
                && !MatchesBookmarkPattern(text))
            {
                int splitIndex = 0;
                for (int i = text.Length - 1; i >= 0; i--)
                {
                    string character = text.Substring(i, 1);
                    if (char.IsPunctuation(character.ToCharArray()[0]) && CharClassifier.ess(character.ToCharArray()[0]))
                    {
                        splitIndex = i + 1;
                        hasSplit = true;
                        break;
                    }
                }
                if (hasSplit)
                {
                    // CharClassifier.esu may move the split index further. Example: for "ab,cd"
                    // with ',' qualifying, i = 2 gives 3 before that adjustment, then "ab," and
                    // "cd".
                    splitIndex += CharClassifier.esu(text, splitIndex);
                    // A split after the first character whose first character passes est moves the
                    // whole text instead, leaving an empty kept part.
                    if (splitIndex == 1 && CharClassifier.est(textRange.Text.ToCharArray()[0]))
                    {
                        parts[0] = new TextFragment(textRange, string.Empty);
                        parts[1] = new TextFragment(textRange, text.TrimStart());
                    }
                    else
                    {
                        parts[0] = new TextFragment(textRange, text.Substring(0, splitIndex));
                        parts[1] = new TextFragment(textRange, text.Substring(splitIndex).TrimStart());
                    }
                    if (text == BookmarkStart.b("", stringKey))
                    {
                        textRange.HasBeenSplitted = true;
                    }
                }
            }
            else if (!(element is TextFragment) && textRange.TextToSplit == BookmarkStart.b("", stringKey)
                && !nextRange.Text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                parts[0] = new TextFragment(textRange, string.Empty);
                parts[1] = new TextFragment(textRange, BookmarkStart.b("", stringKey));
                hasSplit = true;
                if (text == BookmarkStart.b("", stringKey))
                {
                    textRange.HasBeenSplitted = true;
                }
            }
        }

        // None of the rules produced parts, so the element is left as it is.
        if (!hasSplit)
        {
            return null;
        }
        // The kept part is placed at startBounds' location with its own measured size, which is
        // the taken-back entry's position when runs were pulled back.
        ovx = new LayoutItem((LayoutItem2)parts[0]);
        SizeF firstSize = parts[0].__nd4735e3a265e16eee03f5971(owl());
        ovx.irv(new RectangleF(startBounds.Location, firstSize));
        // The remainder is stored in ovv and the status set to Splitted, so the caller goes on
        // laying out from it.
        if (parts[1] != null)
        {
            ovv = parts[1];
            ovu = LayoutStatus.Splitted;
        }
        return ovx;
    }
}
