/*
 * Finds the rectangle left for text beside or below a floating shape, and measures the content of
 * a layout. ComputeWrappedBounds starts from the available rectangle, then moves, narrows or
 * shortens it based on the shape's wrapping style and wrap side. It returns an empty rectangle
 * when text may not or cannot go next to the shape. MeasureContentSize picks a measuring path by
 * the type that ctq() returns, adding character spacing to the width where it is set.
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FrameLayoutEngine : TableLayoutBase
{
    private RectangleF ComputeWrappedBounds(ClipRegionShape shape, RectangleF availableBounds, RectangleF containerBounds, float spacing)
    {
        // Writing the test as "not greater than zero" also catches NaN, so negative and NaN
        // spacing both become 0.
        if (!(spacing > 0f))
            spacing = 0f;

        PointF location = availableBounds.Location;
        RectangleF result = availableBounds;
        RectangleF shapeBounds = shape.Bounds();

        // A shape with an empty bounding box leaves no wrapped area, so the result is the empty
        // rectangle.
        if (shapeBounds.IsEmpty)
        {
            result = default(RectangleF);
        }
        else
        {
            TextWrappingStyle wrappingStyle = shape.Transform().oja();
            // These three styles do not push text aside, so no wrapped rectangle is produced.
            if (wrappingStyle == TextWrappingStyle.Behind
                || wrappingStyle == TextWrappingStyle.Inline
                || wrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                result = default(RectangleF);
            }
            else if (wrappingStyle == TextWrappingStyle.TopAndBottom)
            {
                // For top-and-bottom wrapping, text resumes under the shape's bottom, offset by
                // mvg(). The height later loses the shape's height plus mvj().
                location.Y = (float)ctk().__n4fc82b26aecb47d2868c4efb().mvg() + shapeBounds.Bottom;
                RectangleF columnBounds = ctl().snh();
                // If the column begins right of the current point, text moves to the column start
                // and the width becomes the container width minus the column's offset. For
                // example, container X 50 and width 400 with column X 80 give width 370.
                if (columnBounds.X > location.X)
                {
                    location.X = columnBounds.X;
                    result.Width = containerBounds.Width - (columnBounds.X - containerBounds.X);
                }
                result = new RectangleF(location, new SizeF(result.Width, result.Height - shapeBounds.Height - (float)ctk().__n4fc82b26aecb47d2868c4efb().mvj()));
            }
            else
            {
                location.Y += (float)ctk().__n4fc82b26aecb47d2868c4efb().mvg();
                float leftMargin = ctm().lei().ohg().Margins.Left;
                SizeF pageSize = ctm().lei().ohg().PageSize;
                // The right limit is the page width minus the right margin. For example, page
                // width 612 and right margin 72 give 540.
                float rightLimit = pageSize.Width - ctm().lei().ohg().Margins.Right;

                switch (shape.Transform().ojc())
                {
                    case TextWrappingType.Both:
                        // A shape at or left of the left margin, with the point left of the column
                        // start, sends text to the shape's right plus spacing. A width of zero or
                        // less gives the empty rectangle.
                        if (shapeBounds.X <= leftMargin && location.X < ctl().snh().X)
                        {
                            location.X = shapeBounds.Right + spacing;
                            result.Width = containerBounds.Width - shapeBounds.Width - spacing;
                            if (result.Width > 0f)
                                result = new RectangleF(location, new SizeF(result.Width, result.Height));
                            else
                                result = default(RectangleF);
                        }
                        else if (shapeBounds.Right >= rightLimit
                            && (location.X > shapeBounds.X || (location.X <= leftMargin && shapeBounds.X <= leftMargin)))
                        {
                            location.Y = shapeBounds.Bottom;
                            float height = result.Height - (shapeBounds.Bottom - result.Y);
                            result = new RectangleF(location, new SizeF(result.Width, height));
                            if (shape.IsFilled()
                                && (wrappingStyle == TextWrappingStyle.Through || wrappingStyle == TextWrappingStyle.Tight))
                                csy.cvn(shapeBounds.Bottom);
                        }
                        else if (location.X > shapeBounds.X && location.X < shapeBounds.Right && shapeBounds.Right < rightLimit)
                        {
                            location.X = shapeBounds.Right + spacing;
                            // This branch subtracts from the container's right edge. For example,
                            // container right 450, shape right 300 and spacing 10 give width 140.
                            result.Width = containerBounds.Right - shapeBounds.Right - spacing;
                            result = new RectangleF(location, result.Size);
                        }
                        else
                        {
                            result = default(RectangleF);
                        }
                        break;

                    case TextWrappingType.Left:
                        location.X = ctl().snh().X;
                        // Right minus Width is the shape's left edge, so the width runs from the
                        // column start to the shape. For example, shape X 200 and column X 72 give
                        // 128.
                        result.Width = shapeBounds.Right - shapeBounds.Width - location.X;
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;

                    case TextWrappingType.Right:
                    {
                        RectangleF columnBounds = ctl().snh();
                        // When the column starts at or before the shape's right edge, text goes
                        // right of the shape if the container leaves room. Otherwise it drops
                        // below the shape at the column start.
                        if (columnBounds.X <= shapeBounds.Right)
                        {
                            // For example, container X 50, width 400 and shape right 300 leave
                            // 150.
                            float remainingWidth = containerBounds.Width - (shapeBounds.Right - containerBounds.X);
                            if (remainingWidth > 0f)
                            {
                                location.X = shapeBounds.Right;
                                result.Width = remainingWidth;
                            }
                            else
                            {
                                location.X = columnBounds.X;
                                location.Y = shapeBounds.Bottom;
                                result.Width = containerBounds.Width - (columnBounds.X - containerBounds.X);
                                if (shape.IsFilled()
                                    && (wrappingStyle == TextWrappingStyle.Through || wrappingStyle == TextWrappingStyle.Tight))
                                    csy.cvn(shapeBounds.Bottom);
                            }
                        }
                        else
                        {
                            location.X = columnBounds.X;
                            result.Width = containerBounds.Width - (columnBounds.X - containerBounds.X);
                        }
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;
                    }

                    case TextWrappingType.Largest:
                    {
                        // The space left of the shape, measured from the left margin, is compared
                        // with the space to its right, and ties go left. For example, margin 72,
                        // shape left 200, shape width 100 and container width 468 give 128 left
                        // against 240 right, so the right side wins.
                        float leftSpace = shapeBounds.Left - leftMargin;
                        float rightSpace = containerBounds.Width - leftSpace - shapeBounds.Width;
                        if (leftSpace >= rightSpace)
                        {
                            location.X = ctl().snh().X;
                            if (location.X > leftMargin)
                                result.Width = leftSpace - (location.X - leftMargin) - 1f;
                            else
                                result.Width = leftSpace - 1f;
                        }
                        else
                        {
                            RectangleF columnBounds = ctl().snh();
                            if (columnBounds.X <= shapeBounds.Right)
                            {
                                location.X = shapeBounds.Right;
                                result.Width = rightSpace;
                            }
                            else
                            {
                                location.X = columnBounds.X;
                                // A column starting past the shape's right edge loses that gap
                                // from the right-side width.
                                result.Width = rightSpace - (columnBounds.X - shapeBounds.Right);
                            }
                        }
                        result = new RectangleF(location, new SizeF(result.Width, result.Height));
                        break;
                    }

                    default:
                        result = default(RectangleF);
                        break;
                }
            }
        }

        // A non-empty result that does not start at the column's X, when ctn().cvr() is empty, may
        // be indented. For a ParagraphLayout whose hgs() is true, the result shifts right by hfs()
        // and narrows by the same amount. For example, hfs 18 turns X 300 and width 140 into X 318
        // and width 122.
        if (!result.IsEmpty && result.X != ctl().snh().X && ctn().cvr().Count == 0)
        {
            ParagraphLayout paragraphLayout = ctk() as ParagraphLayout;
            if (paragraphLayout != null && paragraphLayout.hgs() && paragraphLayout.hfs() > 0f)
                result = new RectangleF(result.X + paragraphLayout.hfs(), result.Y, result.Width - paragraphLayout.hfs(), result.Height);
        }
        return result;
    }

    private SizeF MeasureContentSize(TableLayoutBase layout)
    {
        // A null layout measures as SizeF.Empty.
        if (layout == null)
            return SizeF.Empty;

        SizeF size = default(SizeF);
        Paragraph paragraph;

        if (layout.ctq() is TextRange)
        {
            TextRange textRange = layout.ctq() as TextRange;
            // When Text is empty, TextToSplit is measured instead, and the spacing below uses that
            // string's length.
            string text = textRange.Text.Length > 0 ? textRange.Text : textRange.TextToSplit;
            // Unless the range is IsFieldToTextRange, rrb() runs on the owner paragraph before
            // measuring. That paragraph is OwnerEmptyParagraph if set, otherwise fh().
            if (!textRange.IsFieldToTextRange)
            {
                paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.fh();
                paragraph.rrb();
            }

            bool isSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            // Small caps text is measured through lhe with the flag, and all other text through
            // lhn.
            if (isSmallCaps)
                size = ctm().lhe(text, textRange.CharacterFormat.Font, (StringFormat)null, isSmallCaps);
            else
                size = ctm().lhn(text, textRange.CharacterFormat.Font, (StringFormat)null);

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                // The extra width comes from the measured string's length. For example, 5
                // characters with spacing 2 add 10.
                float extraWidth = text.Length * textRange.CharacterFormat.CharacterSpacing;
                size = new SizeF(size.Width + extraWidth, size.Height);
            }
        }
        else if (layout.ctq() is TextSegment)
        {
            TextSegment segment = layout.ctq() as TextSegment;
            // A segment measures only its own text, sbf(), using the character format of the range
            // returned by sbh().
            TextRange textRange = segment.sbh() as TextRange;
            if (!textRange.IsFieldToTextRange)
            {
                paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.fh();
                paragraph.rrb();
            }

            bool isSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            if (isSmallCaps)
                size = ctm().lhe(segment.sbf(), textRange.CharacterFormat.Font, (StringFormat)null, isSmallCaps);
            else
                size = ctm().lhn(segment.sbf(), textRange.CharacterFormat.Font, (StringFormat)null);

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                // The per-character spacing rule here counts the characters of the segment's text.
                float extraWidth = segment.sbf().Length * textRange.CharacterFormat.CharacterSpacing;
                size = new SizeF(size.Width + extraWidth, size.Height);
            }
        }
        else
        {
            // Any other content is treated as both ParagraphBase and DocumentElement. It is
            // measured by its own method, which receives ctm().
            paragraph = (layout.ctq() as ParagraphBase).fh();
            paragraph.rrb();
            size = (layout.ctq() as DocumentElement).__nd4735e3a265e16eee03f5971(ctm());
        }

        return size;
    }
}
