internal partial class FontResolver : DocumentPaginator, System.IDisposable {
    /// <summary>
    /// Finds how much horizontal room is left on a line. It picks a reference right edge among the
    /// children, then subtracts that edge and info's __nc6f3ac57944a531490cd3990().ipv() from
    /// line.Descent. With zero or one child, the line's own Bounds().Right is used instead of
    /// walking the children.
    /// </summary>
    internal double MeasureRemainingSpace(LayoutBlock line) {
        ParagraphLayoutInfo info = line.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        double remaining = 0d;
        float right = 0f;
        int count = line.Children().Count;
        // The first child is flagged with IsContinued(true) and the last with IsSplit before
        // measuring; the guard keeps an empty child list from being indexed.
        if (count > 0) {
            line.Children().ItemAt(0).IsContinued(true);
            line.Children().ItemAt(count - 1).IsSplit = true;
        }
        // Empty and single-child lines both take this path. For example, Descent 400,
        // Bounds().Right 250 and ipv() 10 give 140.
        if (count <= 1) {
            float width = line.Descent;
            System.Drawing.RectangleF lineBounds = line.Bounds();
            remaining = width - lineBounds.Right - info.__nc6f3ac57944a531490cd3990().ipv();
            return remaining;
        }
        // Each pass can overwrite right, so the result is the edge from the last child that set
        // it, or the value held when a break ends the loop.
        for (int i = 0; i < count; i++) {
            LayoutBlock child = line.Children().ItemAt(i);
            // Inline text-box tables and inline pictures set right here even though the type
            // filter below then skips them.
            if (child.Owner() is WelriTec.Table) {
                WelriTec.Table table = child.Owner() as WelriTec.Table;
                if (table.IsTextBox
                    && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null
                    && table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    right = child.Bounds().Right;
                }
            }
            if (child.Owner() is WelriTec.Fields.DocPicture
                && (child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                right = child.Bounds().Right;
            }
            // Only text ranges, text segments, OLE objects and bookmark starts or ends reach the
            // alignment handling; other children affect right only through the inline checks
            // above.
            if (!(child.Owner() is WelriTec.Fields.TextRange)
                && !(child.Owner() is TextSegment)
                && !(child.Owner() is WelriTec.Fields.DocOleObject)
                && !(child.Owner() is WelriTec.BookmarkStart)
                && !(child.Owner() is WelriTec.BookmarkEnd)) {
                continue;
            }
            // In centered or right-aligned paragraphs, a child placed by a right or centered tab
            // stop can take its edge from the tab offset instead of its own bounds.
            if (info.HorizontalAlignment == Spire.Layouting.HorizontalAlignment.Center || info.HorizontalAlignment == Spire.Layouting.HorizontalAlignment.Right) {
                TabStopLayout tabStop = child.Owner().GetLayoutInfo() as TabStopLayout;
                if (tabStop != null && (child.TabAlignment == WelriTec.Documents.TabJustification.Right || child.TabAlignment == WelriTec.Documents.TabJustification.Centered)) {
                    int lastIndex = i;
                    // lastIndex stays i when the tab child is already the last child; otherwise
                    // FindLastItemIndex searches the children after it.
                    if (i < count - 1) {
                        lastIndex = FindLastItemIndex(line, i + 1);
                    }
                    float tabOffset;
                    // A nonzero Margin is used as the offset directly. Otherwise the offset is the
                    // distance from the child's X to the stop's Position, e.g. stop 300 and X 220
                    // give 80.
                    if (tabStop.Margin != 0f) {
                        tabOffset = tabStop.Margin;
                    } else {
                        tabOffset = tabStop.currentStop.Position - child.Bounds().X;
                    }
                    // The tab edge is used only when the tab content runs to the end of the line.
                    // If that edge lies past the last child's right edge, the loop stops so this
                    // value is kept instead of the child's own Right.
                    if (lastIndex == count - 1) {
                        right = child.Bounds().Left + tabOffset;
                        if (right > line.Children().ItemAt(line.Children().Count - 1).Bounds().Right) {
                            break;
                        }
                    }
                }
            } else if (info.HorizontalAlignment == Spire.Layouting.HorizontalAlignment.Justify) {
                // In justified paragraphs, trailing items that ShouldBreakBefore accepts are
                // stepped over backwards, and the remaining last child's right edge ends the
                // search at once.
                int lastNodeIndex = FindNodeIndex(line.Children(), line.Children().ItemAt(count - 1), false);
                right = line.Children().ItemAt(lastNodeIndex).Bounds().Right;
                break;
            }
            System.Drawing.RectangleF bounds = child.Bounds();
            // A negative width puts the visible edge on the left, so Left is taken instead of
            // Right.
            if (bounds.Width < 0f) {
                right = child.Bounds().Left;
            } else {
                right = child.Bounds().Right;
            }
        }
        remaining = line.Descent - right - info.__nc6f3ac57944a531490cd3990().ipv();
        return remaining;
    }
    /// <summary>
    /// Walks siblings from start, forward or backward, while ShouldBreakBefore lets the node be
    /// passed over, and returns the index of the node where the walk stops. If the walk runs off
    /// the end of the siblings, start's own index is returned instead.
    /// </summary>
    internal int FindNodeIndex(ChildItemList collection, LayoutBlock start, bool forward) {
        LayoutBlock node = start;
        while (node != null && ShouldBreakBefore(node, forward)) {
            if (forward) {
                node = node.NextSibling();
            } else {
                node = node.PreviousSibling();
            }
        }
        if (node == null) {
            node = start;
        }
        return collection.IndexOf(node);
    }
    /// <summary>
    /// Reports whether a node can be passed over at a line end: text that is empty or only spaces,
    /// or an item that takes no room in the flow. fromStart picks which end of the text is trimmed.
    /// </summary>
    private bool ShouldBreakBefore(LayoutBlock node, bool fromStart) {
        WelriTec.Fields.TextRange range = node.Owner() as WelriTec.Fields.TextRange;
        TextSegment field = node.Owner() as TextSegment;
        char[] spaces = new char[] { ' ' };
        if (field != null) {
            string fieldText = field.GetText();
            if (fieldText == null) {
                return false;
            }
            // Only plain spaces are trimmed. Non-empty text that loses nothing stops the walk, and
            // text that trims to nothing is passable. For example, "ab " trimmed at the end gives
            // "ab", so the result is false; "   " gives "", so the result is true.
            string trimmedField = fromStart ? fieldText.TrimStart(spaces) : fieldText.TrimEnd(spaces);
            if (fieldText == trimmedField && !string.IsNullOrEmpty(fieldText)) {
                return false;
            }
            return trimmedField.Length <= 0;
        }
        // A text form field is passable only when no text range follows it; otherwise it falls
        // through to the Field check and returns false.
        if (node.Owner() is WelriTec.Fields.TextFormField) {
            if (node.NextSibling() == null || !(node.NextSibling().Owner() is WelriTec.Fields.TextRange)) {
                return true;
            }
        }
        if (node.Owner() is WelriTec.Fields.Field) {
            return false;
        }
        if (range != null) {
            string text = range.Text;
            if (text == null) {
                return false;
            }
            string trimmed = fromStart ? text.TrimStart(spaces) : text.TrimEnd(spaces);
            if (text == trimmed && !string.IsNullOrEmpty(text)) {
                return false;
            }
            return trimmed.Length <= 0;
        }
        // Shapes placed in front of or behind text take no room in the line, so they are passable.
        if (node.Owner() is global::ShapeObject) {
            global::ShapeObject shape = node.Owner() as global::ShapeObject;
            return shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                || shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind;
        }
        return node.Owner() is WelriTec.BookmarkStart
            || node.Owner() is WelriTec.BookmarkEnd
            || node.Owner() is WelriTec.Break;
    }
    /// <summary>
    /// Trims trailing space from a line, walking backwards from its last child. A run ending with
    /// the string from BookmarkStart.b is re-measured without its trailing spaces, and runs left
    /// empty are removed. The walk stops at the first non-text child or at text with real content.
    /// </summary>
    private void AdjustTextRuns(LayoutBlock line) {
        if (line == null) {
            return;
        }
        if (line.Children().Count <= 0) {
            return;
        }
        bool removed = false;
        // Going from the end keeps the indexes of children not yet visited valid after a Remove.
        for (int i = line.Children().Count - 1; i >= 0; i--) {
            LayoutBlock child = line.Children().ItemAt(i);
            if (!(child.Owner() is WelriTec.Fields.TextRange) && !(child.Owner() is TextSegment)) {
                break;
            }
            string text;
            if (child.Owner() is WelriTec.Fields.TextRange) {
                text = (child.Owner() as WelriTec.Fields.TextRange).Text;
            } else if (child.Owner() is TextSegment) {
                text = (child.Owner() as TextSegment).GetText();
            } else {
                text = string.Empty;
            }
            if (!string.IsNullOrEmpty(text) && text.EndsWith(WelriTec.BookmarkStart.b("", 19))) {
                WelriTec.Fields.TextRange range;
                if (child.Owner() is WelriTec.Fields.TextRange) {
                    range = child.Owner() as WelriTec.Fields.TextRange;
                } else if (child.Owner() is TextSegment) {
                    range = (child.Owner() as TextSegment).GetSourceItem() as WelriTec.Fields.TextRange;
                } else {
                    range = null;
                }
                // A segment is measured through its source TextRange; if none is found, the child
                // is left alone and the walk moves left.
                if (range == null) {
                    continue;
                }
                text = text.TrimEnd(new char[] { ' ' });
                System.Drawing.SizeF size = MeasureText(range, text);
                System.Drawing.RectangleF bounds = child.Bounds();
                // Only the width changes to the measured size; location and height are kept.
                child.Bounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(size.Width, bounds.Height)));
                if (text.Length > 0) {
                    break;
                }
                // A run that is empty after trimming is removed unless it is the only child, so
                // the line never ends up with no children.
                if (line.Children().Count <= 1) {
                    continue;
                }
                line.Children().Remove(child);
                removed = true;
                continue;
            }
            // Other text stops the walk when it is non-empty; empty text is removed under the same
            // only-child rule.
            if (!string.IsNullOrEmpty(text)) {
                break;
            }
            if (line.Children().Count <= 1) {
                break;
            }
            line.Children().Remove(child);
            removed = true;
        }
        // Width is recalculated once after all removals rather than after each one.
        if (removed) {
            line.RecalculateWidth();
        }
    }
    /// <summary>
    /// Moves children vertically to match the paragraph's line spacing rule. It finds the paragraph
    /// directly or through ParagraphHolder.cqq(), and leaves lines owned by anything else
    /// unchanged. Only the AtLeast and Exactly rules move anything.
    /// </summary>
    private void LayoutParagraph(LayoutBlock line, bool isLastLine) {
        WelriTec.Documents.Paragraph paragraph;
        if (line.Owner() is WelriTec.Documents.Paragraph) {
            paragraph = line.Owner() as WelriTec.Documents.Paragraph;
        } else if (line.Owner() is ParagraphHolder && (line.Owner() as ParagraphHolder).cqq() is WelriTec.Documents.Paragraph) {
            paragraph = (line.Owner() as ParagraphHolder).cqq() as WelriTec.Documents.Paragraph;
        } else {
            paragraph = null;
        }
        if (paragraph == null) {
            return;
        }
        ParagraphLayoutInfo format = line.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        // Abs makes the spacing non-negative before it is compared or used in offsets.
        float lineSpacing = System.Math.Abs(format.pcg());
        WelriTec.LineSpacingRule rule = format.pci();
        if (rule == WelriTec.LineSpacingRule.AtLeast) {
            System.Drawing.RectangleF lineBounds = line.Bounds();
            // If the line is already taller than the spacing, allowing 0.005 through
            // FloatComparer.cnf, nothing moves.
            if (FloatComparer.cnf(lineBounds.Height, lineSpacing, 0.005f) > 0) {
                return;
            }
            int count = line.Children().Count;
            for (int i = 0; i < count; i++) {
                LayoutBlock child = line.Children().ItemAt(i);
                // Children whose layout info reports IsSkipped keep their position.
                if ((child.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped()) {
                    continue;
                }
                // Each child moves down by the spare height times an ascent share. Non-text
                // children use 1 and take the full spare height; text uses eqz/(eqz+erd) from its
                // font metrics. For example, spacing 20, height 14, eqz 0.8 and erd 0.2 give 6 ×
                // 0.8 = 4.8.
                float ascentRatio = 1f;
                if (child.Owner() is WelriTec.Fields.TextRange || child.Owner() is TextSegment) {
                    WelriTec.Fields.TextRange range;
                    if (child.Owner() is WelriTec.Fields.TextRange) {
                        range = child.Owner() as WelriTec.Fields.TextRange;
                    } else {
                        range = (child.Owner() as TextSegment).GetSourceItem() as WelriTec.Fields.TextRange;
                    }
                    FontMetrics rangeMetrics = GetRangeMetricsDefault(range);
                    ascentRatio = (float)(rangeMetrics.eqz() / (rangeMetrics.eqz() + rangeMetrics.erd()));
                }
                System.Drawing.RectangleF bounds = child.Bounds();
                child.Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y + (lineSpacing - bounds.Height) * ascentRatio, bounds.Width, bounds.Height));
            }
        } else if (rule == WelriTec.LineSpacingRule.Exactly) {
            float lineHeight = MeasureLineHeight(line);
            FontMetrics metrics = line.Spacing;
            // Both the line metrics' erg() and the measured line height must be positive, or
            // nothing moves.
            if (!(metrics.erg() > 0d)) {
                return;
            }
            if (!(lineHeight > 0f)) {
                return;
            }
            int count = line.Children().Count;
            for (int i = 0; i < count; i++) {
                LayoutBlock child = line.Children().ItemAt(i);
                if ((child.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped()) {
                    continue;
                }
                // With the DontMakeSpaceForUL option, the offset is spacing times the line's
                // ascent share minus (lineHeight − erd); without it, AlignTabContent places the
                // child. For example, spacing 18, share 0.75, lineHeight 16 and erd 3 give 13.5 −
                // 13 = 0.5.
                if (paragraph.Document.Settings.Compatibility.GetOption(WelriTec.Documents.CompatibilityOptions.DontMakeSpaceForUL)) {
                    float ascentRatio = (float)(metrics.eqz() / (metrics.eqz() + metrics.erd()));
                    float descentOffset = lineHeight - (float)metrics.erd();
                    System.Drawing.RectangleF bounds = child.Bounds();
                    child.Bounds(new System.Drawing.RectangleF(bounds.X, bounds.Y + (lineSpacing * ascentRatio - descentOffset), bounds.Width, bounds.Height));
                } else {
                    AlignTabContent(lineSpacing, lineHeight, child, paragraph, metrics);
                }
            }
        }
    }
}
