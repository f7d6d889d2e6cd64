internal partial class FontResolver : DocumentPaginator, System.IDisposable {
    internal double MeasureRemainingSpace(LayoutNode line) {
        ParagraphLayoutInfo info = line.iua().Identity() as ParagraphLayoutInfo;
        double remaining = 0d;
        float right = 0f;
        int count = line.iub().Count;
        if (count > 0) {
            line.iub().iuu(0).itk(true);
            line.iub().iuu(count - 1).iti(true);
        }
        if (count <= 1) {
            float width = line.ita();
            System.Drawing.RectangleF lineBounds = line.itw();
            remaining = width - lineBounds.Right - info.__nc6f3ac57944a531490cd3990().ipv();
            return remaining;
        }
        for (int i = 0; i < count; i++) {
            LayoutNode child = line.iub().iuu(i);
            if (child.iua() is WelriTec.Table) {
                WelriTec.Table table = child.iua() as WelriTec.Table;
                if (table.IsTextBox
                    && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null
                    && table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    right = child.itw().Right;
                }
            }
            if (child.iua() is WelriTec.Fields.DocPicture
                && (child.iua() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                right = child.itw().Right;
            }
            if (!(child.iua() is WelriTec.Fields.TextRange)
                && !(child.iua() is FieldWrapper)
                && !(child.iua() is WelriTec.Fields.DocOleObject)
                && !(child.iua() is WelriTec.BookmarkStart)
                && !(child.iua() is WelriTec.BookmarkEnd)) {
                continue;
            }
            if (info.paw() == TableAlignment.Center || info.paw() == TableAlignment.Right) {
                TabStopLayout tabStop = child.iua().Identity() as TabStopLayout;
                if (tabStop != null && (child.itn() == CpuTier.TabLeader || child.itn() == CpuTier.Tab)) {
                    int lastIndex = i;
                    if (i < count - 1) {
                        lastIndex = FindLastItemIndex(line, i + 1);
                    }
                    float tabOffset;
                    if (tabStop.Margin != 0f) {
                        tabOffset = tabStop.Margin;
                    } else {
                        tabOffset = tabStop.currentStop.evt() - child.itw().X;
                    }
                    if (lastIndex == count - 1) {
                        right = child.itw().Left + tabOffset;
                        if (right > line.iub().iuu(line.iub().Count - 1).itw().Right) {
                            break;
                        }
                    }
                }
            } else if (info.paw() == TableAlignment.Justify) {
                int lastNodeIndex = FindNodeIndex(line.iub(), line.iub().iuu(count - 1), false);
                right = line.iub().iuu(lastNodeIndex).itw().Right;
                break;
            }
            System.Drawing.RectangleF bounds = child.itw();
            if (bounds.Width < 0f) {
                right = child.itw().Left;
            } else {
                right = child.itw().Right;
            }
        }
        remaining = line.ita() - right - info.__nc6f3ac57944a531490cd3990().ipv();
        return remaining;
    }
    internal int FindNodeIndex(ElementCollection collection, LayoutNode start, bool forward) {
        LayoutNode node = start;
        while (node != null && ShouldBreakBefore(node, forward)) {
            if (forward) {
                node = node.iud();
            } else {
                node = node.iuc();
            }
        }
        if (node == null) {
            node = start;
        }
        return collection.IndexOf(node);
    }
    private bool ShouldBreakBefore(LayoutNode node, bool fromStart) {
        WelriTec.Fields.TextRange range = node.iua() as WelriTec.Fields.TextRange;
        FieldWrapper field = node.iua() as FieldWrapper;
        char[] spaces = new char[] { ' ' };
        if (field != null) {
            string fieldText = field.GetText();
            if (fieldText == null) {
                return false;
            }
            string trimmedField = fromStart ? fieldText.TrimStart(spaces) : fieldText.TrimEnd(spaces);
            if (fieldText == trimmedField && !string.IsNullOrEmpty(fieldText)) {
                return false;
            }
            return trimmedField.Length <= 0;
        }
        if (node.iua() is WelriTec.Fields.TextFormField) {
            if (node.iud() == null || !(node.iud().iua() is WelriTec.Fields.TextRange)) {
                return true;
            }
        }
        if (node.iua() is WelriTec.Fields.Field) {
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
        if (node.iua() is global::ShapeObject) {
            global::ShapeObject shape = node.iua() as global::ShapeObject;
            return shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                || shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind;
        }
        return node.iua() is WelriTec.BookmarkStart
            || node.iua() is WelriTec.BookmarkEnd
            || node.iua() is WelriTec.Break;
    }
    private void AdjustTextRuns(LayoutNode line) {
        if (line == null) {
            return;
        }
        if (line.iub().Count <= 0) {
            return;
        }
        bool removed = false;
        for (int i = line.iub().Count - 1; i >= 0; i--) {
            LayoutNode child = line.iub().iuu(i);
            if (!(child.iua() is WelriTec.Fields.TextRange) && !(child.iua() is FieldWrapper)) {
                break;
            }
            string text;
            if (child.iua() is WelriTec.Fields.TextRange) {
                text = (child.iua() as WelriTec.Fields.TextRange).Text;
            } else if (child.iua() is FieldWrapper) {
                text = (child.iua() as FieldWrapper).GetText();
            } else {
                text = string.Empty;
            }
            if (!string.IsNullOrEmpty(text) && text.EndsWith(WelriTec.BookmarkStart.b("", 19))) {
                WelriTec.Fields.TextRange range;
                if (child.iua() is WelriTec.Fields.TextRange) {
                    range = child.iua() as WelriTec.Fields.TextRange;
                } else if (child.iua() is FieldWrapper) {
                    range = (child.iua() as FieldWrapper).GetTextRange() as WelriTec.Fields.TextRange;
                } else {
                    range = null;
                }
                if (range == null) {
                    continue;
                }
                text = text.TrimEnd(new char[] { ' ' });
                System.Drawing.SizeF size = elx(range, text);
                System.Drawing.RectangleF bounds = child.itw();
                child.isl(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(size.Width, bounds.Height)));
                if (text.Length > 0) {
                    break;
                }
                if (line.iub().Count <= 1) {
                    continue;
                }
                line.iub().iut(child);
                removed = true;
                continue;
            }
            if (!string.IsNullOrEmpty(text)) {
                break;
            }
            if (line.iub().Count <= 1) {
                break;
            }
            line.iub().iut(child);
            removed = true;
        }
        if (removed) {
            line.ResizeWidthToChildren();
        }
    }
    private void LayoutParagraph(LayoutNode line, bool isLastLine) {
        WelriTec.Documents.Paragraph paragraph;
        if (line.iua() is WelriTec.Documents.Paragraph) {
            paragraph = line.iua() as WelriTec.Documents.Paragraph;
        } else if (line.iua() is ParagraphHolder && (line.iua() as ParagraphHolder).cqq() is WelriTec.Documents.Paragraph) {
            paragraph = (line.iua() as ParagraphHolder).cqq() as WelriTec.Documents.Paragraph;
        } else {
            paragraph = null;
        }
        if (paragraph == null) {
            return;
        }
        ParagraphLayoutInfo format = line.iua().Identity() as ParagraphLayoutInfo;
        float lineSpacing = System.Math.Abs(format.pcg());
        WelriTec.LineSpacingRule rule = format.pci();
        if (rule == WelriTec.LineSpacingRule.AtLeast) {
            System.Drawing.RectangleF lineBounds = line.itw();
            if (FloatComparer.cnf(lineBounds.Height, lineSpacing, 0.005f) > 0) {
                return;
            }
            int count = line.iub().Count;
            for (int i = 0; i < count; i++) {
                LayoutNode child = line.iub().iuu(i);
                if (child.iua().Identity().IsSkipped()) {
                    continue;
                }
                float ascentRatio = 1f;
                if (child.iua() is WelriTec.Fields.TextRange || child.iua() is FieldWrapper) {
                    WelriTec.Fields.TextRange range;
                    if (child.iua() is WelriTec.Fields.TextRange) {
                        range = child.iua() as WelriTec.Fields.TextRange;
                    } else {
                        range = (child.iua() as FieldWrapper).GetTextRange() as WelriTec.Fields.TextRange;
                    }
                    FontMetrics rangeMetrics = GetRangeMetricsDefault(range);
                    ascentRatio = (float)(rangeMetrics.eqz() / (rangeMetrics.eqz() + rangeMetrics.erd()));
                }
                System.Drawing.RectangleF bounds = child.itw();
                child.isl(new System.Drawing.RectangleF(bounds.X, bounds.Y + (lineSpacing - bounds.Height) * ascentRatio, bounds.Width, bounds.Height));
            }
        } else if (rule == WelriTec.LineSpacingRule.Exactly) {
            float lineHeight = MeasureLineHeight(line);
            FontMetrics metrics = line.ish();
            if (!(metrics.erg() > 0d)) {
                return;
            }
            if (!(lineHeight > 0f)) {
                return;
            }
            int count = line.iub().Count;
            for (int i = 0; i < count; i++) {
                LayoutNode child = line.iub().iuu(i);
                if (child.iua().Identity().IsSkipped()) {
                    continue;
                }
                if (paragraph.Document.Settings.zjf().zjo(ListLevelNumber2.ExactLineHeightBaseline)) {
                    float ascentRatio = (float)(metrics.eqz() / (metrics.eqz() + metrics.erd()));
                    float descentOffset = lineHeight - (float)metrics.erd();
                    System.Drawing.RectangleF bounds = child.itw();
                    child.isl(new System.Drawing.RectangleF(bounds.X, bounds.Y + (lineSpacing * ascentRatio - descentOffset), bounds.Width, bounds.Height));
                } else {
                    AlignTabContent(lineSpacing, lineHeight, child, paragraph, metrics);
                }
            }
        }
    }
}
