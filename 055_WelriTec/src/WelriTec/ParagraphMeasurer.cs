/*
 * Wraps a text run at a break point chosen by looking at the text range that follows it, either
 * inside the run or by moving trailing runs off the current line. WrapTextRange resolves the run's
 * text and its next sibling, checks widths against the table cell or section client width, then
 * picks a split strategy from punctuation, unbreakable text and filler markers. It shares state
 * with the layouter: it may lower LayoutedCount and remove widgets from CurrentLine. On success it
 * stores the first part in m_layoutedWidget and the remainder in m_splittedWidget, and sets
 * m_state to Splitted. A null result means no split was made here.
 */
using System;
using System.Linq;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using Spire.Layouting;
namespace WelriTec
{
    internal partial class ParagraphMeasurer : BaseMeasurer
    {
        /// <summary>
        /// Returns null whenever no split applies. Otherwise returns the laid-out first part.
        /// usedSize is the run's measured size, and availableWidth is compared with usedSize plus
        /// the next run's width.
        /// </summary>
        private LayoutedWidget WrapTextRange(ILeafWidget widget, SizeF usedSize, RectangleF rect, float availableWidth)
        {
            bool isSplitted = false;
            bool isInCell = false;
            float cellWidth = 0;
            // Starts as availableWidth and is replaced by the section's client width when a
            // section is found; it is the limit for runs outside a table cell.
            float clientWidth = availableWidth;
            string nextText = string.Empty;
            ISplitLeafWidget[] splitWidgets = null;
            RectangleF bounds = new RectangleF();
            TextRange textRange = null;
            string text = null;

            if (IsEmptyWidth(usedSize.Width))
                return null;

            // A SplitStringWidget is resolved to its underlying TextRange for formatting and
            // siblings, while text below comes from the split part, so text can be shorter than
            // textRange.Text.
            if (widget is TextRange)
                textRange = widget as TextRange;
            else if (widget is SplitStringWidget)
                textRange = (widget as SplitStringWidget).GetRealWidget() as TextRange;

            if (widget is TextRange)
                text = (widget as TextRange).Text;
            else if (widget is SplitStringWidget)
                text = (widget as SplitStringWidget).GetSplittedText();

            if (!(availableWidth > 0f) || textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange)
                return null;
            // An empty but non-null text still goes on when TextToSplit has content; a null text
            // always stops here.
            if (string.IsNullOrEmpty(text) && (text == null || string.IsNullOrEmpty(textRange.TextToSplit)))
                return null;

            // Only a directly following TextRange sibling can be paired with this run; anything
            // else ends the wrap with null.
            TextRange nextRange = null;
            if (textRange.NextSibling is TextRange && (textRange.NextSibling as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
                nextRange = textRange.NextSibling as TextRange;
            if (nextRange == null)
                return null;

            Section section = GetSection(textRange);
            if (section != null)
                clientWidth = section.PageSetup.ClientWidth;

            // When ValueFromSequence yields more than one value, only the first is used as the
            // next run's text; trailing spaces are trimmed in both cases so they don't count
            // toward nextSize.
            string[] fieldValues = ValueFromSequence(nextRange.Text);
            if (fieldValues != null && fieldValues.Length > 1)
                nextText = fieldValues[0].TrimEnd(' ');
            else
                nextText = nextRange.Text.TrimEnd(' ');
            SizeF nextSize = Measurer.MeasureText(nextRange, nextText);

            // Inside a table cell the limit is the cell layout width minus padding (the table's
            // paddings when the cell shares them), and the checks below further subtract the
            // paragraph's left and right indents.
            if (textRange.Owner != null && textRange.Owner.Owner != null && textRange.Owner.Owner is TableCell)
            {
                Paragraph para = layouter.GetParagraph(textRange);
                float indent = para.Format.LeftIndent + para.Format.RightIndent;
                TableCell cell = textRange.Owner.Owner as TableCell;
                float rightMargin = cell.CellFormat.SamePaddingsAsTable ? (cell.Owner.Owner as Table).TableFormat.Paddings.PaddingWidth : cell.CellFormat.Paddings.PaddingWidth;
                cellWidth = cell.LayoutWidth - rightMargin;
                TextRange prTr = textRange.PreviousSibling as TextRange;
                // Line width is rebuilt by walking back over preceding TextRange siblings until
                // one contains the filler marker, then adding the width of the text after that
                // marker's last occurrence. Example: usedSize 40, earlier runs of 20 and 30, and a
                // marker run whose tail measures 10 give lineWidth 100.
                if (prTr != null && !text.Contains(BookmarkStart.bookmarkFiller))
                {
                    float lineWidth = usedSize.Width;
                    while (prTr != null && prTr.DocumentObjectType == DocumentObjectType.TextRange && !prTr.Text.Contains(BookmarkStart.bookmarkFiller))
                    {
                        lineWidth += ((ILeafWidget)prTr).Measure(Measurer).Width;
                        prTr = prTr.PreviousSibling as TextRange;
                    }
                    if (prTr != null && prTr.Text.Contains(BookmarkStart.bookmarkFiller))
                    {
                        string tail = prTr.Text.Substring(prTr.Text.LastIndexOf(BookmarkStart.bookmarkFiller) + 1);
                        lineWidth += Measurer.MeasureString(tail, Measurer.GetFont(prTr.CharacterFormat), null).Width;
                    }
                    // If the line so far plus the next run already exceeds the cell's inner width,
                    // no split is made here.
                    if (lineWidth + nextSize.Width > cellWidth - indent)
                        return null;
                }
                else if (widget is TextRange && prTr == null && !text.Contains(BookmarkStart.bookmarkFiller)
                    && usedSize.Width + nextSize.Width > cellWidth - indent)
                {
                    // A whole run with no previous sibling is checked against the same cell limit
                    // using only its own width.
                    return null;
                }
                isInCell = true;
            }

            // The run is laid out in a box as wide as itself plus the next run; the last bounds of
            // that trial layout are checked below.
            RectangleF layoutRect = new RectangleF(rect.Location, new SizeF(usedSize.Width + nextSize.Width, usedSize.Height));
            LayoutedRange range = Measurer.DocumentLayouter.LayoutWidget(layoutRect, textRange);
            // Tolerance on the rounded leftover width: -0.4 when the next run has real width, -1
            // otherwise. Example: availableWidth 100, usedSize 70 and nextSize 30.2 give ent -0.2,
            // which is above -0.4 and not positive, so null is returned. With nextSize 35, ent is
            // -5, this block is skipped and splitting goes on. With a positive ent, splitting goes
            // on only when the trial layout left non-empty last bounds.
            float end = nextSize.Width > 0.5 ? -0.4f : -1f;
            float ent = (float)Math.Round(availableWidth - usedSize.Width - nextSize.Width, 1);
            if (ent > end)
            {
                if (!(ent > 0f))
                    return null;
                if (range.GetLastBounds().IsEmpty)
                    return null;
            }

            splitWidgets = new ISplitLeafWidget[2];
            IWidgetContainer container = (IWidgetContainer)GetWidget();
            // By default the result is placed at rect's origin, made relative to the owner area's
            // page left and top. The branches that move runs back replace this with the bounds of
            // a widget already on the line.
            bounds = new RectangleF(new PointF((float)(rect.X - container.GetOwnerArea().GetPageLeft()), (float)(rect.Y - container.GetOwnerArea().GetPageTop())), new SizeF(0, 0));
            TextRange prevRange = textRange.PreviousSibling as TextRange;
            bool isPrevUnsplittable = prevRange != null && IsNonSplittableText(prevRange.Text);

            // Any of these makes the pair unbreakable between text and nextText: a filler marker
            // at the junction, an empty side, a word character followed by punctuation, leading
            // punctuation in nextText, unbreakable text on either side, or an unsplittable
            // previous run. The length checks come before the checks that index text and nextText,
            // so short-circuiting keeps those index reads in range.
            bool keepWithNext = text.EndsWith(BookmarkStart.bookmarkFiller)
                || nextText.StartsWith(BookmarkStart.bookmarkFiller)
                || text.Length <= 0
                || nextText.Length <= 0
                || (IsWordCharacter(text[text.Length - 1]) && !Measurer.IsCharPunctation(text[text.Length - 1]) && Measurer.IsCharPunctation(nextText[0]))
                || (char.IsPunctuation(nextText, 0) && Measurer.IsCharPunctation(nextText[0]))
                || Measurer.IsUnbreakableText(text)
                || Measurer.IsUnbreakableText(nextText)
                || isPrevUnsplittable;

            if (!keepWithNext)
            {
                Paragraph nextPara = nextRange.OwnerParagraph;
                // When nextText starts with a break character, null is returned if the rest of the
                // paragraph from the next run has one visible character, or if both sides carry
                // word characters.
                if (nextPara != null && Measurer.IsBreakChar(nextText[0]))
                {
                    string restText = nextPara.Text.Substring(nextRange.StartPos);
                    if (restText.TrimEnd().Length == 1)
                        return null;
                    if (IsWordCharacter(text[text.Length - 1]) && text.Length > 1 && restText.Length > 1
                        && HasWordCharacters(text) && HasWordCharacters(restText))
                        return null;
                }

                // Text containing the filler is split at a space. It starts at the last space and
                // moves left one word at a time while laying out the left part still reports
                // non-empty last bounds. It stops at the first fit or when no earlier space is
                // left. Example: "ab cd ef" first tries "ab cd"; if that overflows it tries "ab",
                // and if that fits the parts are "ab " and "cd ef".
                if (text.Contains(BookmarkStart.bookmarkFiller))
                {
                    string fullText = text;
                    int spaceIndex = fullText.LastIndexOf(' ');
                    string leftText = fullText.Substring(0, spaceIndex);
                    SizeF leftSize = Measurer.MeasureString(leftText, textRange.CharacterFormat.Font, null);
                    range = Measurer.DocumentLayouter.LayoutWidget(new RectangleF(rect.Location, leftSize), textRange);
                    while (!range.GetLastBounds().IsEmpty)
                    {
                        spaceIndex = leftText.LastIndexOf(' ');
                        if (spaceIndex <= 0)
                            break;
                        leftText = leftText.Substring(0, spaceIndex);
                        leftSize = Measurer.MeasureString(leftText, textRange.CharacterFormat.Font, null);
                        range = Measurer.DocumentLayouter.LayoutWidget(new RectangleF(rect.Location, leftSize), textRange);
                    }
                    splitWidgets[0] = new SplitStringWidget(textRange, fullText.Substring(0, spaceIndex + 1));
                    splitWidgets[1] = new SplitStringWidget(textRange, fullText.Substring(spaceIndex + 1, fullText.Length - spaceIndex - 1).TrimStart());
                    isSplitted = true;
                }
                else
                {
                    // Otherwise the run and its preceding filler-free TextRange siblings move to
                    // the next line as a group. count is how many runs were walked. width is their
                    // total plus the next run, plus the part of the stopping run after its last
                    // filler, or its whole text when it has no marker.
                    int count = 0;
                    TextRange current = textRange;
                    float width = nextSize.Width;
                    while (current != null && current.DocumentObjectType == DocumentObjectType.TextRange && !current.Text.Contains(BookmarkStart.bookmarkFiller))
                    {
                        width += ((ILeafWidget)current).Measure(Measurer).Width;
                        count++;
                        current = current.PreviousSibling as TextRange;
                    }
                    if (current != null && !current.Text.EndsWith(BookmarkStart.bookmarkFiller))
                    {
                        string tail = current.Text.Substring(current.Text.LastIndexOf(BookmarkStart.bookmarkFiller) + 1);
                        width += Measurer.MeasureString(tail, current.CharacterFormat.Font, null).Width;
                    }
                    // The group may move only if it fits the cell width, without the indent
                    // reduction used above, or the client width, and the line holds at least count
                    // widgets.
                    bool fits = isInCell ? width <= cellWidth : width <= clientWidth;
                    if (fits && current != null
                        && layouter.CurrentLine.ChildWidgets.Count > 0
                        && count <= layouter.CurrentLine.ChildWidgets.Count)
                    {
                        string currentText = current.Text;
                        // The line widget count positions from the end is consulted. Its text
                        // replaces current's when the lengths differ, so a run that was already
                        // split is handled by its visible part.
                        IWidget lineWidget = layouter.CurrentLine.ChildWidgets[layouter.CurrentLine.ChildWidgets.Count - count].Widget;
                        if (lineWidget is TextRange && currentText.Length != (lineWidget as TextRange).Text.Length)
                            currentText = (lineWidget as TextRange).Text;
                        else if (lineWidget is SplitStringWidget && currentText.Length != (lineWidget as SplitStringWidget).GetSplittedText().Length)
                            currentText = (lineWidget as SplitStringWidget).GetSplittedText();

                        // LayoutedCount is reduced by count, and the same number of trailing
                        // widgets is removed below so they are laid out again. The bounds of the
                        // first of them become the result's position.
                        layouter.LayoutedCount = layouter.LayoutedCount - count;
                        bounds = layouter.CurrentLine.ChildWidgets[layouter.CurrentLine.ChildWidgets.Count - count].Bounds;
                        if (currentText.Contains(BookmarkStart.bookmarkFiller))
                        {
                            int spaceIndex = currentText.LastIndexOf(' ');
                            splitWidgets[0] = new SplitStringWidget(current, currentText.Substring(0, spaceIndex + 1));
                            splitWidgets[1] = new SplitStringWidget(current, currentText.Substring(spaceIndex + 1, currentText.Length - spaceIndex - 1).TrimStart(' '));
                        }
                        else
                        {
                            // Without a filler, the first part is an empty string on a new
                            // TextRange with current's owner, font and font size (current itself
                            // when there is no document), so the empty part measures with the same
                            // formatting while all the text moves to the second part.
                            TextRange emptyRange = current;
                            if (textRange.Document != null)
                            {
                                emptyRange = new TextRange(textRange.Document);
                                emptyRange.SetOwner(current.Owner);
                                emptyRange.CharacterFormat.Font = current.CharacterFormat.Font;
                                emptyRange.CharacterFormat.FontSize = current.CharacterFormat.FontSize;
                            }
                            splitWidgets[0] = new SplitStringWidget(emptyRange, string.Empty);
                            splitWidgets[1] = new SplitStringWidget(current, currentText.TrimStart());
                        }
                        isSplitted = true;
                        for (int i = 0; i < count; i++)
                        {
                            layouter.CurrentLine.ChildWidgets.RemoveAt(layouter.CurrentLine.ChildWidgets.Count - 1);
                        }
                        // After removal, the line's bounds are recomputed from its remaining
                        // widgets.
                        layouter.CurrentLine.UpdateBounds();
                    }
                }
            }
            else
            {
                // When the pair can't break but text ends in punctuation, the break moves back
                // before the previous run, as long as neither text nor the previous run has a
                // filler or is unsplittable.
                bool canMoveBack = !text.Contains(BookmarkStart.bookmarkFiller)
                    && !IsNonSplittableText(text)
                    && !text.StartsWith(BookmarkStart.bookmarkFiller)
                    && text.Length > 0
                    && Measurer.IsCharPunctation(text[text.Length - 1])
                    && prevRange != null
                    && !prevRange.Text.EndsWith(BookmarkStart.bookmarkFiller)
                    && !prevRange.Text.Contains(BookmarkStart.bookmarkFiller)
                    && !isPrevUnsplittable;

                if (canMoveBack)
                {
                    // count starts at 1 so that textRange itself is among the widgets taken off
                    // the line, although its width isn't added; the walk then starts from
                    // prevRange as in the branch above.
                    int count = 1;
                    TextRange current = prevRange;
                    float width = nextSize.Width;
                    while (current != null && current.DocumentObjectType == DocumentObjectType.TextRange && !current.Text.Contains(BookmarkStart.bookmarkFiller))
                    {
                        width += ((ILeafWidget)current).Measure(Measurer).Width;
                        count++;
                        current = current.PreviousSibling as TextRange;
                    }
                    if (current != null && !current.Text.EndsWith(BookmarkStart.bookmarkFiller))
                    {
                        string tail = current.Text.Substring(current.Text.LastIndexOf(BookmarkStart.bookmarkFiller) + 1);
                        width += Measurer.MeasureString(tail, current.CharacterFormat.Font, null).Width;
                    }
                    bool fits = isInCell ? width <= cellWidth : width <= clientWidth;
                    // Unlike the branch above, this test doesn't require the line to be non-empty;
                    // a zero widget count fails it anyway, because count is at least 1.
                    if (fits && current != null && count <= layouter.CurrentLine.ChildWidgets.Count)
                    {
                        string currentText = current.Text;
                        IWidget lineWidget = layouter.CurrentLine.ChildWidgets[layouter.CurrentLine.ChildWidgets.Count - count].Widget;
                        if (lineWidget is TextRange && currentText.Length != (lineWidget as TextRange).Text.Length)
                            currentText = (lineWidget as TextRange).Text;
                        else if (lineWidget is SplitStringWidget && currentText.Length != (lineWidget as SplitStringWidget).GetSplittedText().Length)
                            currentText = (lineWidget as SplitStringWidget).GetSplittedText();

                        // The move goes ahead only when the line widget's text equals current's
                        // full text; otherwise nothing is split and null is returned.
                        if (currentText == current.Text)
                        {
                            layouter.LayoutedCount = layouter.LayoutedCount - count;
                            bounds = layouter.CurrentLine.ChildWidgets[layouter.CurrentLine.ChildWidgets.Count - count].Bounds;
                            if (current.Text.Contains(BookmarkStart.bookmarkFiller))
                            {
                                int spaceIndex = currentText.LastIndexOf(' ');
                                splitWidgets[0] = new SplitStringWidget(current, currentText.Substring(0, spaceIndex + 1));
                                splitWidgets[1] = new SplitStringWidget(current, currentText.Substring(spaceIndex + 1, currentText.Length - spaceIndex - 1).TrimStart());
                            }
                            else
                            {
                                TextRange emptyRange = current;
                                if (textRange.Document != null)
                                {
                                    emptyRange = new TextRange(textRange.Document);
                                    emptyRange.SetOwner(current.Owner);
                                    emptyRange.CharacterFormat.Font = current.CharacterFormat.Font;
                                    emptyRange.CharacterFormat.FontSize = current.CharacterFormat.FontSize;
                                }
                                splitWidgets[0] = new SplitStringWidget(emptyRange, string.Empty);
                                splitWidgets[1] = new SplitStringWidget(current, currentText.TrimStart());
                            }
                            isSplitted = true;
                            for (int i = 0; i < count; i++)
                            {
                                layouter.CurrentLine.ChildWidgets.RemoveAt(layouter.CurrentLine.ChildWidgets.Count - 1);
                            }
                            layouter.CurrentLine.UpdateBounds();
                        }
                    }
                }
                else if (nextRange.Text.Length <= 1
                    || nextRange.Text.Contains(BookmarkStart.bookmarkFiller)
                    || IsNonSplittableText(nextRange.Text)
                    || text.Contains(BookmarkStart.bookmarkFiller)
                    || IsNonSplittableText(text))
                {
                    // With short, marked or unsplittable text on either side, the only split is
                    // for a whole run whose TextToSplit is exactly the filler marker and whose
                    // next run doesn't start with it; that run becomes an empty part followed by
                    // the marker.
                    if (!(widget is SplitStringWidget)
                        && textRange.TextToSplit == BookmarkStart.bookmarkFiller
                        && !nextRange.Text.StartsWith(BookmarkStart.bookmarkFiller))
                    {
                        splitWidgets[0] = new SplitStringWidget(textRange, string.Empty);
                        splitWidgets[1] = new SplitStringWidget(textRange, BookmarkStart.bookmarkFiller);
                        isSplitted = true;
                    }
                }
                else
                {
                    // Otherwise text is scanned from the end for the last character that is both
                    // punctuation and a break character, and the split falls just after it. If
                    // none is found, isSplitted stays false and null is returned.
                    int splitIndex = 0;
                    for (int i = text.Length - 1; i >= 0; i--)
                    {
                        string symbol = text.Substring(i, 1);
                        if (char.IsPunctuation(symbol.ToCharArray()[0]) && Measurer.IsBreakChar(symbol.ToCharArray()[0]))
                        {
                            splitIndex = i + 1;
                            isSplitted = true;
                            break;
                        }
                    }
                    if (isSplitted)
                    {
                        // GetBreakOffset adjusts the split position from the found break character
                        // before the parts are cut.
                        splitIndex += Measurer.GetBreakOffset(text, splitIndex);
                        // When the split lands after the first character and textRange.Text, not
                        // the split text, starts with punctuation, the whole trimmed text goes to
                        // the second part and the first part is empty.
                        if (splitIndex == 1 && Measurer.IsCharPunctation(textRange.Text.ToCharArray()[0]))
                        {
                            splitWidgets[0] = new SplitStringWidget(textRange, string.Empty);
                            splitWidgets[1] = new SplitStringWidget(textRange, text.TrimStart());
                        }
                        else
                        {
                            // Example: for "one,two", with ',' as a break character and a zero
                            // offset, the split index is 4, giving "one," and "two".
                            splitWidgets[0] = new SplitStringWidget(textRange, text.Substring(0, splitIndex));
                            splitWidgets[1] = new SplitStringWidget(textRange, text.Substring(splitIndex).TrimStart());
                        }
                    }
                }
            }

            // Line widgets are removed and LayoutedCount is lowered only together with setting
            // isSplitted, so a null return here leaves the current line unchanged.
            if (!isSplitted)
                return null;

            // The first part becomes the laid-out widget, sized by its own measurement at the
            // chosen location.
            m_layoutedWidget = new LayoutedWidget((IWidget)splitWidgets[0]);
            SizeF splitSize = ((ILeafWidget)splitWidgets[0]).Measure(Measurer);
            m_layoutedWidget.SetBounds(new RectangleF(bounds.Location, splitSize));
            // The second part is kept as m_splittedWidget, and the state is set to Splitted.
            if (splitWidgets[1] != null)
            {
                m_splittedWidget = splitWidgets[1];
                m_state = LayoutState.Splitted;
            }
            return m_layoutedWidget;
        }
    }
}
