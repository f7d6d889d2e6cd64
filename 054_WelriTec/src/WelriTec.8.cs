internal partial class spr᪺ : RendererBase, System.IDisposable {
    /// <summary>
    /// Shifts each child of a line down so the line honours its paragraph's AtLeast or Exactly line
    /// spacing. The paragraph is taken from the line's object, either directly or through the
    /// wrapper's ᜁ(). Any other object, or any other spacing rule, returns with no change.
    /// </summary>
    private void ᜀ(spr᪁ A_0, bool A_1)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        if (A_0.dph() is WelriTec.Documents.Paragraph)
            paragraph = A_0.dph() as WelriTec.Documents.Paragraph;
        else if (A_0.dph() is sprẍ && (A_0.dph() as sprẍ).ᜁ() is WelriTec.Documents.Paragraph)
            paragraph = (A_0.dph() as sprẍ).ᜁ() as WelriTec.Documents.Paragraph;
        if (paragraph == null)
            return;
        sprἺ lineFormat = A_0.dph().GetLayoutInfo() as sprἺ;
        // Math.Abs makes sure a negative stored spacing still gives a positive target height for
        // the shifts below.
        float lineSpacing = System.Math.Abs(lineFormat.gac());
        WelriTec.LineSpacingRule rule = lineFormat.ᝌ();
        switch (rule)
        {
            case WelriTec.LineSpacingRule.AtLeast:
                {
                    System.Drawing.RectangleF bounds = A_0.dpe();
                    // A positive result when the line height is compared with the spacing, at a
                    // 0.005 tolerance, leaves the line as it is, so only lines shorter than the
                    // spacing get moved.
                    if (t.ᜀ(bounds.Height, lineSpacing, 0.005f) > 0)
                        return;
                    int count = A_0.ᜈ().Count;
                    for (int index = 0; index < count; ++index)
                    {
                        spr᪁ item = A_0.ᜈ().ᜀ(index);
                        // Children whose layout info returns true from ᜅ() are skipped here, as in
                        // every loop of this file.
                        if (item.dph().GetLayoutInfo().ᜅ())
                            continue;
                        // Non-text children keep a ratio of 1, so all the extra space goes above
                        // them. With spacing 20 and height 14 the child moves down by 6.
                        float ratio = 1f;
                        if (item.dph() is WelriTec.Fields.TextRange || item.dph() is TextSegment)
                        {
                            WelriTec.Fields.TextRange textRange = item.dph() is WelriTec.Fields.TextRange
                                ? item.dph() as WelriTec.Fields.TextRange
                                : (item.dph() as TextSegment).Source as WelriTec.Fields.TextRange;
                            FontMetrics metrics = ᜆ(textRange);
                            // The ratio is the first metric over the sum of both. With values 0.8
                            // and 0.2 it is 0.8, so with spacing 20 and height 14 the child moves
                            // down by 4.8.
                            ratio = (float)(metrics.ᜇ() / (metrics.ᜇ() + metrics.ᜈ()));
                        }
                        System.Drawing.RectangleF rect = item.dpe();
                        item.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y + (lineSpacing - rect.Height) * ratio, rect.Width, rect.Height));
                    }
                    break;
                }
            case WelriTec.LineSpacingRule.Exactly:
                {
                    // The tallest child height is used instead of the line's own rectangle.
                    float maxHeight = ᜈ(A_0);
                    FontMetrics metrics = A_0.ᜢ();
                    // A non-positive metric value or a zero tallest height, as on a line whose
                    // children are all skipped, leaves the line unchanged.
                    if (!(metrics.ᜎ() > 0d))
                        return;
                    if (!(maxHeight > 0f))
                        return;
                    int count = A_0.ᜈ().Count;
                    for (int index = 0; index < count; ++index)
                    {
                        spr᪁ item = A_0.ᜈ().ᜀ(index);
                        if (item.dph().GetLayoutInfo().ᜅ())
                            continue;
                        // Unless the DontMakeSpaceForUL option is set, each child is placed by the
                        // alignment-aware helper. With the option set, the inline formula below is
                        // used.
                        if (!paragraph.Document.Settings.ᜃ().ᜁ(WelriTec.Documents.CompatibilityOptions.DontMakeSpaceForUL))
                        {
                            ᜀ(lineSpacing, maxHeight, item, paragraph, metrics);
                            continue;
                        }
                        float ascentRatio = (float)(metrics.ᜇ() / (metrics.ᜇ() + metrics.ᜈ()));
                        float descentGap = maxHeight - (float)metrics.ᜈ();
                        System.Drawing.RectangleF rect = item.dpe();
                        // Example: spacing 24, ratio 0.8, tallest 16 and second metric 3 give a
                        // gap of 13 and a shift of 19.2 - 13 = 6.2.
                        item.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y + (lineSpacing * ascentRatio - descentGap), rect.Width, rect.Height));
                    }
                    break;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Moves one line child vertically according to the paragraph's text alignment. gap1 is the
    /// spacing and contMaxHeight is the tallest child. Any alignment not listed leaves the child in
    /// place.
    /// </summary>
    private void ᜀ(
      float gap1,
      float contMaxHeight,
      spr᪁ line,
      WelriTec.Documents.Paragraph para,
      FontMetrics ps)
    {
        float ratio;
        float top;
        System.Drawing.RectangleF rect;
        switch (para.Format.TextAlignment)
        {
            case WelriTec.Documents.TextAlignment.Center:
                rect = line.dpe();
                // Center adds half the free space. Spacing 20 with a tallest child of 14 moves it
                // by 3.
                line.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y + (gap1 - contMaxHeight) / 2f, rect.Width, rect.Height));
                return;
            case WelriTec.Documents.TextAlignment.Bottom:
                rect = line.dpe();
                // Bottom adds all of the free space, so 20 and 14 move the child by 6.
                line.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y + (gap1 - contMaxHeight), rect.Width, rect.Height));
                return;
            case WelriTec.Documents.TextAlignment.Baseline:
            case WelriTec.Documents.TextAlignment.Auto:
                // Baseline and Auto share one ratio, the quotient of two metrics. A top correction
                // is added only when IsActive() is true; otherwise it is zero.
                ratio = (float)(ps.ᜇ() / ps.ᜎ());
                if (ps.IsActive())
                    top = (float)((ps.ᜂ() - ps.ᜎ()) * (1f - ratio));
                else
                    top = 0f;
                break;
            default:
                return;
        }
        // The same placement as the inline Exactly formula, except that the top correction is also
        // subtracted from the offset.
        float offset = contMaxHeight - (float)ps.ᜈ() - top;
        rect = line.dpe();
        line.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y + (gap1 * ratio - offset), rect.Width, rect.Height));
    }

    /// <summary>
    /// Returns the tallest height among the line's non-skipped children. An empty line, or one
    /// whose children are all skipped, gives 0.
    /// </summary>
    private float ᜈ(spr᪁ A_0)
    {
        float maxHeight = 0f;
        int count = A_0.ᜈ().Count;
        for (int index = 0; index < count; ++index)
        {
            spr᪁ item = A_0.ᜈ().ᜀ(index);
            if (item.dph().GetLayoutInfo().ᜅ())
                continue;
            maxHeight = System.Math.Max(maxHeight, item.dpe().Height);
        }
        return maxHeight;
    }

    /// <summary>
    /// Walks the line's children and moves runs of decimal-justified items sideways. The helper's
    /// result is always true and sets aligned, so a run can start only at a decimal item that comes
    /// right after a non-decimal item or a tab item. A decimal item at index 0 does not start one.
    /// </summary>
    private void ᜇ(spr᪁ A_0)
    {
        bool aligned = false;
        bool shiftDecimal = false;
        int start = 0;
        float offset = 0f;
        for (int index = 0; index < A_0.ᜈ().Count; ++index)
        {
            spr᪁ item = A_0.ᜈ().ᜀ(index);
            TabLayoutInfo tab = item.dph().GetLayoutInfo() as TabLayoutInfo;
            if (item.doz() != WelriTec.Documents.TabJustification.Decimal || tab != null)
            {
                aligned = ᜀ(A_0, start, shiftDecimal, index, offset, false);
                shiftDecimal = false;
            }
            else if (aligned)
            {
                start = index;
                aligned = false;
                shiftDecimal = true;
                // The offset for the new run is computed once, when the run begins, and is reused
                // when the run is flushed.
                offset = ᜀ(A_0, start, false);
            }
            // At the last child, any pending run is flushed through the end of the line.
            if (index != A_0.ᜈ().Count - 1)
                continue;
            aligned = ᜀ(A_0, start, shiftDecimal, index, offset, false);
            if (item.dph().GetLayoutInfo() is TabLayoutInfo)
            {
                TabLayoutInfo lastTab = item.dph().GetLayoutInfo() as TabLayoutInfo;
                if (lastTab.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Decimal)
                {
                    System.Drawing.RectangleF rect = item.dpe();
                    // A trailing decimal tab is widened to reach its stop. With X at 50 and the
                    // stop at 120, the width becomes 70.
                    item.ᜁ(new System.Drawing.RectangleF(rect.X, rect.Y, lastTab.currentTab.GetPosition() - rect.X, rect.Height));
                }
            }
        }
    }

    /// <summary>
    /// Handles lines in table cells whose first tab stop is decimal, shifting all items measured
    /// against the cell width. The condition does not depend on the index. Because the range helper
    /// always returns true, the passes alternate: one recomputes the offset and the next shifts
    /// items 0 through index.
    /// </summary>
    private void ᜆ(spr᪁ A_0)
    {
        int start = 0;
        float offset = 0f;
        bool aligned = false;
        WelriTec.Documents.Paragraph para = ᜅ(A_0);
        if (para == null)
            return;
        for (int index = 0; index < A_0.ᜈ().Count; ++index)
        {
            bool isDecimal = para.IsInCell && para.Format.Tabs.Count != 0 && para.Format.Tabs[0].Justification == WelriTec.Documents.TabJustification.Decimal;
            if (!isDecimal)
                continue;
            if (aligned || A_0.ᜈ().Count == 1)
            {
                aligned = false;
                offset = ᜀ(A_0, start, true);
            }
            else
            {
                aligned = ᜀ(A_0, start, false, index, offset, true);
            }
            if (index == 0)
                aligned = ᜀ(A_0, start, false, index, offset, true);
        }
    }

    /// <summary>
    /// Moves items from start through end inclusive by offset and always returns true. With
    /// shiftAll every item moves. Otherwise only decimal-justified items without tab layout info
    /// move, and only when shiftDecimal is set.
    /// </summary>
    private bool ᜀ(
      spr᪁ A_0,
      int start,
      bool shiftDecimal,
      int end,
      float offset,
      bool shiftAll)
    {
        for (; start <= end; ++start)
        {
            spr᪁ item = A_0.ᜈ().ᜀ(start);
            if (!shiftAll)
            {
                if (item.doz() != WelriTec.Documents.TabJustification.Decimal)
                    continue;
                if (item.dph().GetLayoutInfo() is TabLayoutInfo)
                    continue;
                if (!shiftDecimal)
                    continue;
            }
            System.Drawing.RectangleF rect = item.dpe();
            item.ᜁ(new System.Drawing.RectangleF(rect.X + offset, rect.Y, rect.Width, rect.Height));
        }
        return true;
    }

    /// <summary>
    /// Computes the sideways offset for a decimal run starting at A_1. A_2 selects cell width or
    /// section width as the space available.
    /// </summary>
    private float ᜀ(spr᪁ A_0, int A_1, bool A_2)
    {
        float result = 0f;
        float itemsWidth = 0f;
        float available = 0f;
        int end = ᜀ(A_0, A_1);
        WelriTec.Documents.Paragraph para = ᜅ(A_0);
        float textWidth = ᜀ(A_0, A_1, end);
        // The first tab stop serves as the default target. Outside a cell it is replaced below.
        float tabPosition = para.Format.Tabs.Count > 0 ? para.Format.Tabs[0].Position : 0f;
        for (int index = A_1; index <= end; ++index)
            itemsWidth += A_0.ᜈ().ᜀ(index).dpe().Width;
        if (A_2)
        {
            WelriTec.TableCell cell = para.Owner as WelriTec.TableCell;
            available = (float)(cell.LayoutWidth - (((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜅ() + ((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜇ()));
        }
        else
        {
            available = ᜀ(para);
            TabLayoutInfo previousTab = A_0.ᜈ().ᜀ(A_1 - 1).dph().GetLayoutInfo() as TabLayoutInfo;
            // The target becomes the previous item's tab position relative to the run's first
            // item. A tab at 200 with the item at 150 gives 50.
            tabPosition = previousTab.currentTab.GetPosition() - A_0.ᜈ().ᜀ(A_1).dpe().X;
        }
        // Example: text width 30, target 50, run width 40 and available 100 give 20. If the rest
        // of the run would overflow, the offset becomes available minus run width. Text already at
        // or past the target gives 0.
        if (textWidth < tabPosition)
        {
            if (itemsWidth - textWidth < available - tabPosition)
                result = tabPosition - textWidth;
            else
                result = available - itemsWidth;
        }
        return result;
    }

    /// <summary>
    /// Climbs the owner chain to the nearest Section and returns its client width, or 0 if there is
    /// none.
    /// </summary>
    private float ᜀ(WelriTec.Documents.Paragraph A_0)
    {
        float num = 0.0f;
        for (WelriTec.DocumentObject documentObject = A_0; documentObject != null; documentObject = documentObject.Owner)
        {
            if (documentObject is WelriTec.Section)
            {
                num = (documentObject as WelriTec.Section).PageSetup.ClientWidth;
                break;
            }
        }
        return num;
    }

    internal float ᜀ(WelriTec.Section A_0)
    {
        float num = 0.0f;
        // A null section gives a width of 0.
        if (A_0 != null)
            num = A_0.PageSetup.ClientWidth;
        return num;
    }

    internal float ᜀ(WelriTec.Documents.Paragraph A_0, int A_1, int A_2)
    {
        float num1 = 0.0f;
        if (A_0.ChildObjects.Count == 0)
            return num1;
        int num3 = 0;
        bool flag = false;
        // The ref overload returns a child index, a running width, a character code and a flag.
        int num2 = ᜀ(A_0, A_1, A_2, ref num1, ref num3, ref flag);
        if (A_0.ChildObjects[num2] is WelriTec.Fields.TextRange && flag)
        {
            WelriTec.Fields.TextRange textRange = A_0.ChildObjects[num2] as WelriTec.Fields.TextRange;
            // When flagged, the width of that text range up to the first occurrence of the
            // character is added. If the character is absent, the whole text is measured.
            System.Drawing.SizeF sizeF = ᜀ(textRange, textRange.Text.Split((char)num3)[0]);
            num1 += sizeF.Width;
        }
        return num1;
    }

    internal float ᜀ(spr᪁ A_0, int A_1, int A_2)
    {
        float num1 = 0.0f;
        // Mirrors the paragraph overload, using the line's children instead; an empty line gives
        // 0.
        if (A_0.ᜈ().Count == 0)
            return num1;
        int num3 = 0;
        bool flag = false;
        int num2 = ᜀ(A_0, A_1, A_2, ref num1, ref num3, ref flag);
        if (A_0.ᜈ().ᜀ(num2).dph() is WelriTec.Fields.TextRange && flag)
        {
            WelriTec.Fields.TextRange textRange = A_0.ᜈ().ᜀ(num2).dph() as WelriTec.Fields.TextRange;
            System.Drawing.SizeF sizeF = ᜀ(textRange, textRange.Text.Split((char)num3)[0]);
            num1 += sizeF.Width;
        }
        return num1;
    }
}
