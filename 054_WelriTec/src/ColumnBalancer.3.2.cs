/*
 * Works out where a paragraph's text may go around a floating table, and measures the size of a
 * single layout item's text. ComputeWrappedBounds starts from the paragraph bounds and picks a
 * branch by the table's wrapping style, then by its wrapping type. It returns that rectangle moved
 * and narrowed, or an empty rectangle when no text area remains. Positions come from eio(), eip(),
 * eiq() and eir() on the inherited LayoutBase state, so the results depend on that state being set
 * before the call. MeasureTextSize chooses how to measure by the runtime type of the widget's
 * item, and calls cat() on the owning paragraph first wherever one is looked up.
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ColumnBalancer : LayoutBase
{
    private RectangleF ComputeWrappedBounds(ShapeGeometry tableWidget, RectangleF paraBounds, RectangleF tableBounds, float padding)
    {
        // Negative padding is clamped to zero, so padding can only push text away from the table.
        padding = padding > 0 ? padding : 0;
        PointF loc = paraBounds.Location;
        RectangleF rect = paraBounds;

        // A table with empty bounds, or with a style that does not push text aside (behind,
        // inline, in front), yields an empty rectangle instead of the paragraph bounds.
        if (tableWidget.Bounds().IsEmpty
            || tableWidget.Style().ibz() == TextWrappingStyle.Behind
            || tableWidget.Style().ibz() == TextWrappingStyle.Inline
            || tableWidget.Style().ibz() == TextWrappingStyle.InFrontOfText)
        {
            rect = default(RectangleF);
        }
        else if (tableWidget.Style().ibz() == TextWrappingStyle.TopAndBottom)
        {
            // Text goes below the table, offset by ucr() past its bottom. The height loses the
            // table height plus ucs(): for example, 500 - 100 - 10 = 390.
            loc.Y = (float)eio().__n4fc82b26aecb47d2868c4efb().ucr() + tableWidget.Bounds().Bottom;
            // When hvb().X lies right of the paragraph start, text starts there and the width
            // shrinks by its distance from tableBounds.X. For example, X 72, width 468 and hvb X
            // 100 give a width of 440.
            if (eip().hvb().X > loc.X)
            {
                loc.X = eip().hvb().X;
                rect.Width = tableBounds.Width - (eip().hvb().X - tableBounds.X);
            }
            rect = new RectangleF(loc, new SizeF(rect.Width, rect.Height - tableWidget.Bounds().Height - (float)eio().__n4fc82b26aecb47d2868c4efb().ucs()));
        }
        else
        {
            // The ucr() offset is applied to the top first; some cases below then replace Y with
            // the table bottom.
            loc.Y += (float)eio().__n4fc82b26aecb47d2868c4efb().ucr();
            float leftMargin = eiq().hyv().vka().Margins.Left;         //as there is no client area for this page, so got it from section margins
            SizeF pageSize = eiq().hyv().vka().PageSize;
            float rightMargin = pageSize.Width - eiq().hyv().vka().Margins.Right;
            RectangleF tableRec = tableWidget.Bounds();
            switch (tableWidget.Style().ica())
            {
                case TextWrappingType.Both:
                    // Table at or left of the left margin: text moves past the table's right edge.
                    // For example, a table spanning 72..222 with padding 5 and a width of 468
                    // gives X 227 and width 313. A non-positive width means there is no room.
                    if (tableRec.X <= leftMargin && loc.X < eip().hvb().X)
                    {
                        loc.X = tableRec.Right + padding;
                        rect.Width = tableBounds.Width - tableRec.Width - padding;
                        if (rect.Width > 0)
                        {
                            rect = new RectangleF(loc, new SizeF(rect.Width, rect.Height));
                        }
                        else
                        {
                            rect = default(RectangleF);
                        }
                    }
                    else if (tableRec.Right >= rightMargin
                        && (loc.X > tableRec.X || (loc.X <= leftMargin && tableRec.X <= leftMargin)))
                    {
                        loc.Y = tableRec.Bottom;
                        float height = rect.Height - (tableRec.Bottom - rect.Y);
                        rect = new RectangleF(loc, new SizeF(rect.Width, height));
                    }
                    else if (loc.X > tableRec.X && loc.X < tableRec.Right && tableRec.Right < rightMargin)
                    {
                        loc.X = tableRec.Right + padding;
                        rect.Width = tableBounds.Right - tableRec.Right - padding;
                        rect = new RectangleF(loc, rect.Size);
                    }
                    else
                    {
                        rect = default(RectangleF);
                    }
                    break;
                case TextWrappingType.Left:
                    loc.X = eip().hvb().X;
                    // Right minus Width is the table's left edge, so the width is the gap from
                    // hvb().X to the table. For example, table X 300 and hvb X 72 give 228.
                    rect.Width = tableRec.Right - tableRec.Width - loc.X;
                    rect = new RectangleF(loc, new SizeF(rect.Width, rect.Height));
                    break;
                case TextWrappingType.Right:
                    // The space right of the table is measured within tableBounds. If there is
                    // none, text drops below the table, starting at hvb().X with the width left
                    // after it.
                    if (eip().hvb().X <= tableRec.Right)
                    {
                        float rightSpace = tableBounds.Width - (tableRec.Right - tableBounds.Location.X);
                        if (rightSpace > 0)
                        {
                            loc.X = tableRec.Right;
                            rect.Width = rightSpace;
                        }
                        else
                        {
                            loc.X = eip().hvb().X;
                            loc.Y = tableRec.Bottom;
                            rect.Height = rect.Height - (tableRec.Bottom - rect.Y);
                            rect.Width = tableBounds.Width - (eip().hvb().X - tableBounds.Location.X);
                        }
                    }
                    else
                    {
                        loc.X = eip().hvb().X;
                        rect.Width = tableBounds.Width - (eip().hvb().X - tableBounds.Location.X);
                    }
                    rect = new RectangleF(loc, new SizeF(rect.Width, rect.Height));
                    break;
                case TextWrappingType.Largest:
                    // Text takes whichever side of the table is wider. For example, margin 72,
                    // table X 200, width 150 and bounds width 468 give leftDis 128 and rightDis
                    // 190, so the right side wins. Ties go left.
                    float leftDis = tableRec.Left - leftMargin;
                    float rightDis = tableBounds.Width - leftDis - tableRec.Width;
                    if (leftDis >= rightDis)
                    {
                        loc.X = eip().hvb().X;
                        if (loc.X > leftMargin)
                        {
                            // A start past the margin shortens the left gap by that overlap. The
                            // extra 1 keeps the width just below the gap.
                            rect.Width = leftDis - (loc.X - leftMargin) - 1;
                        }
                        else
                        {
                            rect.Width = leftDis - 1;
                        }
                    }
                    else if (eip().hvb().X <= tableRec.Right)
                    {
                        loc.X = tableRec.Right;
                        rect.Width = rightDis;
                    }
                    else
                    {
                        loc.X = eip().hvb().X;
                        // A start already right of the table takes off the distance between the
                        // table's right edge and hvb().X.
                        rect.Width = rightDis - (eip().hvb().X - tableRec.Right);
                    }
                    rect = new RectangleF(loc, new SizeF(rect.Width, rect.Height));
                    break;
                default:
                    rect = default(RectangleF);
                    break;
            }
        }

        // Empty results, results already starting at hvb().X, and any case where eir().slk() has
        // entries skip the ccy() shift below.
        if (rect.IsEmpty || rect.X == eip().hvb().X || eir().slk().Count != 0)
        {
            return rect;
        }
        CellContentMetrics metrics = eio() as CellContentMetrics;
        // The shift applies only when eio() is a CellContentMetrics with cdw() true and a positive
        // ccy(). The rectangle moves right by ccy() and narrows by the same amount, so its right
        // edge stays put.
        if (metrics != null && metrics.cdw() && metrics.ccy() > 0f)
        {
            rect = new RectangleF(rect.X + metrics.ccy(), rect.Y, rect.Width - metrics.ccy(), rect.Height);
        }
        return rect;
    }

    private SizeF MeasureTextSize(LayoutBase widget)
    {
        // A null widget measures as zero, so callers can add the result without a check.
        if (widget == null)
        {
            return new SizeF(0, 0);
        }
        SizeF s = default(SizeF);
        Paragraph paragraph = null;
        object paragraphItem = widget.eiu();
        if (paragraphItem is TextRange)
        {
            TextRange textRange = paragraphItem as TextRange;
            // When Text is empty, TextToSplit is measured instead, and that same string sets the
            // spacing count.
            string toappend = textRange.Text.Length > 0 ? textRange.Text : textRange.TextToSplit;
            // Field-to-text ranges skip the paragraph lookup. Other ranges use OwnerEmptyParagraph
            // when it is set, else afj(), and run cat() before measuring.
            if (!textRange.IsFieldToTextRange)
            {
                if (textRange.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = textRange.afj();
                }
                paragraph.cat();
            }
            bool txtRangeIsSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            // Small caps goes through the rqj overload that takes the extra flag; other text uses
            // the three-argument form.
            if (txtRangeIsSmallCaps == true)
            {
                s = eiq().rqj(toappend, textRange.CharacterFormat.Font, (StringFormat)null, txtRangeIsSmallCaps);
            }
            else
            {
                s = eiq().rqj(toappend, textRange.CharacterFormat.Font, (StringFormat)null);
            }
            if (textRange.CharacterFormat.CharacterSpacing != 0)
            {
                // Spacing is added once per character of the string measured.
                float toadd = toappend.Length * textRange.CharacterFormat.CharacterSpacing;
                s = new SizeF(s.Width + toadd, s.Height);
            }
        }
        else if (paragraphItem is TextSegment)
        {
            TextSegment segment = paragraphItem as TextSegment;
            // The segment measures its own Text(), but it takes the font, small caps and spacing
            // from its source TextRange.
            TextRange fieldTxtRange = segment.Source() as TextRange;
            if (!fieldTxtRange.IsFieldToTextRange)
            {
                if (fieldTxtRange.OwnerEmptyParagraph != null)
                {
                    paragraph = fieldTxtRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = fieldTxtRange.afj();
                }
                paragraph.cat();
            }
            bool fieldOwnerGetSmallCaps = fieldTxtRange.CharacterFormat.IsSmallCaps;
            if (fieldOwnerGetSmallCaps == true)
            {
                s = eiq().rqj(segment.Text(), fieldTxtRange.CharacterFormat.Font, (StringFormat)null, fieldOwnerGetSmallCaps);
            }
            else
            {
                s = eiq().rqj(segment.Text(), fieldTxtRange.CharacterFormat.Font, (StringFormat)null);
            }
            if (fieldTxtRange.CharacterFormat.CharacterSpacing != 0)
            {
                // The spacing is counted from this segment's text.
                float toadd = segment.Text().Length * fieldTxtRange.CharacterFormat.CharacterSpacing;
                s = new SizeF(s.Width + toadd, s.Height);
            }
        }
        else
        {
            // Any other item is treated as both a ParagraphBase and a LayoutItem, and measures
            // itself through Measure with eiq().
            paragraph = (paragraphItem as ParagraphBase).afj();
            paragraph.cat();
            s = (paragraphItem as LayoutItem).Measure(eiq());
        }

        return s;
    }
}
