/*
 * Moves the items of one laid-out line after measuring. ᜀ(spr᪃, bool) shifts items down for
 * AtLeast and Exactly line spacing, using ᜈ for the tallest item and the alignment helper for the
 * Exactly case. ᜇ and ᜆ walk the line's items for decimal tab alignment: they compute a horizontal
 * offset with ᜀ(spr᪃, int, bool) and apply it over an index range with the six-argument ᜀ. The
 * remaining overloads supply widths from the page setup, the table cell or the text before a
 * separator character.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class spr᪼ : RendererBase, IDisposable
{
    private void ᜀ(spr᪃ A_0, bool A_1)
    {
        Paragraph paragraph;
        // The paragraph comes either from the line's own element or from the inner element of an
        // sprẑ wrapper; any other owner leaves the line untouched.
        if (A_0.dpy() is Paragraph)
        {
            paragraph = A_0.dpy() as Paragraph;
        }
        else if ((A_0.dpy() is sprẑ) && ((A_0.dpy() as sprẑ).ᜁ() is Paragraph))
        {
            paragraph = (A_0.dpy() as sprẑ).ᜁ() as Paragraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph == null)
        {
            return;
        }
        sprἾ format = A_0.dpy().GetLayoutInfo() as sprἾ;
        // The absolute value is used, so a negative spacing value still gives a positive line
        // height.
        float lineHeight = Math.Abs(format.gav());
        LineSpacingRule rule = format.ᝌ();
        switch (rule)
        {
            case LineSpacingRule.AtLeast:
            {
                RectangleF bounds = A_0.dpv();
                // A nonzero result here ends the method before any item is moved.
                if (t.ᜀ(bounds.Height, lineHeight, 0.005f) > 0)
                {
                    return;
                }
                int count = A_0.ᜈ().Count;
                for (int i = 0; i < count; i++)
                {
                    spr᪃ item = A_0.ᜈ().ᜀ(i);
                    // Items whose layout info reports ᜅ() keep their position. The same skip
                    // appears in every loop below.
                    if (item.dpy().GetLayoutInfo().ᜅ())
                    {
                        continue;
                    }
                    // Non-text items keep a ratio of 1, so they drop by the whole gap. Text items
                    // drop by the fraction ᜇ/(ᜇ+ᜈ) of their font metrics. For example, lineHeight
                    // 20, item height 12 and ratio 0.8 move the item down by (20-12)*0.8 = 6.4.
                    float ratio = 1f;
                    if ((item.dpy() is TextRange) || (item.dpy() is TextSegment))
                    {
                        TextRange textRange;
                        if (item.dpy() is TextRange)
                        {
                            textRange = item.dpy() as TextRange;
                        }
                        else
                        {
                            // A TextSegment is measured with the font of its source TextRange.
                            textRange = (item.dpy() as TextSegment).Source as TextRange;
                        }
                        FontMetrics textMetrics = ᜆ(textRange);
                        ratio = (float)(textMetrics.ᜇ() / (textMetrics.ᜇ() + textMetrics.ᜈ()));
                    }
                    RectangleF rect = item.dpv();
                    item.ᜁ(new RectangleF(rect.X, rect.Y + (lineHeight - rect.Height) * ratio, rect.Width, rect.Height));
                }
                break;
            }
            case LineSpacingRule.Exactly:
            {
                float maxHeight = ᜈ(A_0);
                FontMetrics metrics = A_0.ᜢ();
                // Both guards keep the later division by metrics.ᜎ() in the alignment helper away
                // from zero. They also skip lines whose items all have no height.
                if (!(metrics.ᜎ() > 0d))
                {
                    return;
                }
                if (!(maxHeight > 0f))
                {
                    return;
                }
                int count = A_0.ᜈ().Count;
                for (int i = 0; i < count; i++)
                {
                    spr᪃ item = A_0.ᜈ().ᜀ(i);
                    if (item.dpy().GetLayoutInfo().ᜅ())
                    {
                        continue;
                    }
                    // With this compatibility option set, every item shares one shift built from
                    // the line metrics, whatever the paragraph alignment. Otherwise the alignment
                    // helper chooses the shift.
                    if (paragraph.Document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontMakeSpaceForUL))
                    {
                        float ascentRatio = (float)(metrics.ᜇ() / (metrics.ᜇ() + metrics.ᜈ()));
                        float shift = maxHeight - (float)metrics.ᜈ();
                        RectangleF rect = item.dpv();
                        item.ᜁ(new RectangleF(rect.X, rect.Y + (lineHeight * ascentRatio - shift), rect.Width, rect.Height));
                    }
                    else
                    {
                        this.ᜀ(lineHeight, maxHeight, item, paragraph, metrics);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// A_0 is the line height, A_1 the tallest item height and A_4 the line metrics. Each case
    /// moves only Y. Alignments not listed, such as Top, leave the item where it is.
    /// </summary>
    private void ᜀ(float A_0, float A_1, spr᪃ A_2, Paragraph A_3, FontMetrics A_4)
    {
        switch (A_3.Format.TextAlignment)
        {
            case TextAlignment.Center:
            {
                RectangleF rect = A_2.dpv();
                // The item is centred in the spare height. For example, line height 20 and tallest
                // item 14 move it down by 3.
                A_2.ᜁ(new RectangleF(rect.X, rect.Y + (A_0 - A_1) / 2f, rect.Width, rect.Height));
                return;
            }
            case TextAlignment.Bottom:
            {
                RectangleF rect = A_2.dpv();
                A_2.ᜁ(new RectangleF(rect.X, rect.Y + (A_0 - A_1), rect.Width, rect.Height));
                return;
            }
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
            {
                // Dividing by ᜎ() is safe only because the Exactly branch has already checked that
                // ᜎ() is positive.
                float ratio = (float)(A_4.ᜇ() / A_4.ᜎ());
                float extra;
                if (A_4.IsActive())
                {
                    // The extra term applies only when the metrics report IsActive(). It scales
                    // the difference between ᜂ() and ᜎ() by the remainder of the ratio.
                    extra = (float)((A_4.ᜂ() - A_4.ᜎ()) * (1f - ratio));
                }
                else
                {
                    extra = 0f;
                }
                float shift = A_1 - (float)A_4.ᜈ() - extra;
                RectangleF rect = A_2.dpv();
                A_2.ᜁ(new RectangleF(rect.X, rect.Y + (A_0 * ratio - shift), rect.Width, rect.Height));
                return;
            }
        }
    }

    private float ᜈ(spr᪃ A_0)
    {
        // Returns 0 for an empty line or when every item is skipped.
        float maxHeight = 0f;
        int count = A_0.ᜈ().Count;
        for (int i = 0; i < count; i++)
        {
            spr᪃ item = A_0.ᜈ().ᜀ(i);
            if (item.dpy().GetLayoutInfo().ᜅ())
            {
                continue;
            }
            maxHeight = Math.Max(maxHeight, item.dpv().Height);
        }
        return maxHeight;
    }

    private void ᜇ(spr᪃ A_0)
    {
        // aligned is true after a range has been shifted. pending marks that an offset was
        // computed for the range that begins at start.
        bool aligned = false;
        bool pending = false;
        int start = 0;
        float offset = 0f;
        for (int i = 0; i < A_0.ᜈ().Count; i++)
        {
            sprᾭ tab = A_0.ᜈ().ᜀ(i).dpy().GetLayoutInfo() as sprᾭ;
            // A non-decimal item or a tab item closes the current range from start to i. The
            // six-argument ᜀ always returns true, so aligned becomes true.
            if ((A_0.ᜈ().ᜀ(i).dpq() != WelriTec.Documents.TabJustification.Decimal) || (tab != null))
            {
                aligned = this.ᜀ(A_0, start, pending, i, offset, false);
                pending = false;
            }
            else if (aligned)
            {
                start = i;
                aligned = false;
                pending = true;
                offset = this.ᜀ(A_0, start, false);
            }
            if (i == A_0.ᜈ().Count - 1)
            {
                aligned = this.ᜀ(A_0, start, pending, i, offset, false);
                sprᾭ lastTab = A_0.ᜈ().ᜀ(i).dpy().GetLayoutInfo() as sprᾭ;
                // When the final item is a decimal tab, its width is stretched so that its right
                // edge lands exactly on lastTab.cfu.ᜂ().
                if ((lastTab != null) && (lastTab.cfu.ᜁ() == WelriTec.Documents.TabJustification.Decimal))
                {
                    spr᪃ item = A_0.ᜈ().ᜀ(i);
                    RectangleF rect = item.dpv();
                    item.ᜁ(new RectangleF(rect.X, rect.Y, lastTab.cfu.ᜂ() - rect.X, rect.Height));
                }
            }
        }
    }

    private void ᜆ(spr᪃ A_0)
    {
        int start = 0;
        float offset = 0f;
        bool aligned = false;
        Paragraph paragraph = ᜅ(A_0);
        if (paragraph == null)
        {
            return;
        }
        for (int i = 0; i < A_0.ᜈ().Count; i++)
        {
            bool decimalTab;
            // This test does not depend on i. It passes only for a paragraph inside a table cell
            // whose first tab stop is Decimal.
            if (!paragraph.IsInCell || (paragraph.Format.Tabs.Count == 0))
            {
                decimalTab = false;
            }
            else
            {
                decimalTab = paragraph.Format.Tabs[0].Justification == TabJustification.Decimal;
            }
            if (!decimalTab)
            {
                continue;
            }
            // start stays 0 here, so each shift covers the line from its first item. Steps
            // alternate between computing an offset with cell rules and applying it. A single-item
            // line only computes the offset.
            if (aligned || (A_0.ᜈ().Count == 1))
            {
                aligned = false;
                offset = this.ᜀ(A_0, start, true);
            }
            else
            {
                aligned = this.ᜀ(A_0, start, false, i, offset, true);
            }
            // The last item gets one more shift if the loop ended on an offset computation.
            if (i == A_0.ᜈ().Count - 1 && !aligned)
            {
                aligned = this.ᜀ(A_0, start, false, i, offset, true);
            }
        }
    }

    private bool ᜀ(spr᪃ A_0, int A_1, bool A_2, int A_3, float A_4, bool A_5)
    {
        while (A_1 <= A_3)
        {
            spr᪃ item = A_0.ᜈ().ᜀ(A_1);
            // In cell mode every item in the range moves. Otherwise only decimal text items move,
            // and only when an offset is pending.
            if (A_5)
            {
                RectangleF rect = item.dpv();
                item.ᜁ(new RectangleF(rect.X + A_4, rect.Y, rect.Width, rect.Height));
            }
            else if ((item.dpq() == WelriTec.Documents.TabJustification.Decimal) && !(item.dpy().GetLayoutInfo() is sprᾭ) && A_2)
            {
                RectangleF rect = item.dpv();
                item.ᜁ(new RectangleF(rect.X + A_4, rect.Y, rect.Width, rect.Height));
            }
            A_1++;
        }
        return true;
    }

    private float ᜀ(spr᪃ A_0, int A_1, bool A_2)
    {
        float result = 0f;
        float totalWidth = 0f;
        float available = 0f;
        // lastIndex ends the run of items measured from A_1. textWidth is the width before the
        // separator character.
        int lastIndex = ᜀ(A_0, A_1);
        Paragraph paragraph = ᜅ(A_0);
        float textWidth = ᜀ(A_0, A_1, lastIndex);
        float tabPosition;
        if (paragraph.Format.Tabs.Count > 0)
        {
            tabPosition = paragraph.Format.Tabs[0].Position;
        }
        else
        {
            tabPosition = 0f;
        }
        for (int i = A_1; i <= lastIndex; i++)
        {
            totalWidth += A_0.ᜈ().ᜀ(i).dpv().Width;
        }
        if (A_2)
        {
            TableCell cell = paragraph.Owner as TableCell;
            // The cell's usable width is its LayoutWidth minus two values read from the cell's
            // ᜀ.ᜠ().
            available = (float)(cell.LayoutWidth - (((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜅ() + ((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜇ()));
        }
        else
        {
            available = ᜀ(paragraph);
            // Outside a cell, A_1 must be at least 1, and the previous item's layout info must be
            // an sprᾭ. The tab position then becomes relative to the X of the run's first item.
            sprᾭ previousTab = A_0.ᜈ().ᜀ(A_1 - 1).dpy().GetLayoutInfo() as sprᾭ;
            tabPosition = previousTab.cfu.ᜂ() - A_0.ᜈ().ᜀ(A_1).dpv().X;
        }
        // The run is moved so that its separator sits on the tab, unless the text after the
        // separator would then overflow. In that case the run is pushed flush to the available
        // width. For example, tab 100, textWidth 30, totalWidth 50 and available 400 give an
        // offset of 70. If the text before the separator is not shorter than the tab position, the
        // offset is 0.
        if (textWidth < tabPosition)
        {
            if (totalWidth - textWidth < available - tabPosition)
            {
                result = tabPosition - textWidth;
            }
            else
            {
                result = available - totalWidth;
            }
        }
        return result;
    }

    private float ᜀ(Paragraph A_0)
    {
        // Climbs the Owner chain to the enclosing Section. The result is 0 if none is found.
        DocumentObject owner = A_0;
        float width = 0f;
        while (!(owner is Section) && (owner != null))
        {
            owner = owner.Owner;
        }
        if (owner is Section)
        {
            width = (owner as Section).PageSetup.ClientWidth;
        }
        return width;
    }

    internal float ᜀ(Section A_0)
    {
        float width = 0f;
        if (A_0 != null)
        {
            width = A_0.PageSetup.ClientWidth;
        }
        return width;
    }

    internal float ᜀ(Paragraph A_0, int A_1, int A_2)
    {
        float width = 0f;
        if (A_0.ChildObjects.Count == 0)
        {
            return width;
        }
        int index = 0;
        int separator = 0;
        bool found = false;
        // The helper returns the child index and, through the ref arguments, the accumulated
        // width, the separator code and whether a separator was found.
        index = ᜀ(A_0, A_1, A_2, ref width, ref separator, ref found);
        if (!(A_0.ChildObjects[index] is TextRange))
        {
            return width;
        }
        if (!found)
        {
            return width;
        }
        TextRange textRange = A_0.ChildObjects[index] as TextRange;
        // Only the text before the first separator is measured. For "12.50" split on '.', only
        // "12" is added.
        string[] parts = textRange.Text.Split(new char[] { (char)separator });
        SizeF size = ᜀ(textRange, parts[0]);
        width += size.Width;
        return width;
    }

    internal float ᜀ(spr᪃ A_0, int A_1, int A_2)
    {
        float width = 0f;
        if (A_0.ᜈ().Count == 0)
        {
            return width;
        }
        int index = 0;
        int separator = 0;
        bool found = false;
        // This mirrors the Paragraph overload but reads the line's items instead of the
        // paragraph's child objects.
        index = ᜀ(A_0, A_1, A_2, ref width, ref separator, ref found);
        if (!(A_0.ᜈ().ᜀ(index).dpy() is TextRange))
        {
            return width;
        }
        if (!found)
        {
            return width;
        }
        TextRange textRange = A_0.ᜈ().ᜀ(index).dpy() as TextRange;
        string[] parts = textRange.Text.Split(new char[] { (char)separator });
        SizeF size = ᜀ(textRange, parts[0]);
        width += size.Width;
        return width;
    }
}
