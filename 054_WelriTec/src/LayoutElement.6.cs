/*
 * Lays out the children of one line: it computes each child's vertical offset, shifts each child
 * by its character raise or lower position, and then, depending on the paragraph's line-spacing
 * rule, resizes the rectangle dno to fit raised, lowered or inline content, sometimes rounding up
 * to a grid pitch. It also trims trailing spaces from the last text-bearing children and shifts
 * the line horizontally by the freed width, either in full or halved. TrimTrailingSpaces rewrites
 * field text and child bounds, so each call changes later measurements.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement
{
    public bool LayoutBlocks(LayoutContext context)
    {
        // These defaults stay in force when the owner is neither a paragraph nor a fragment:
        // Multiple spacing, no grid and no minimum height.
        LineSpacingRule rule = LineSpacingRule.Multiple;
        bool snapToGrid = false;
        float gridPitch = 0f;
        float minHeight = 0f;
        // float.MaxValue marks that no child top has been recorded yet; the check before the
        // realigning Offset relies on it.
        float positionedTop = float.MaxValue;
        float normalTop = float.MaxValue;
        float maxRaise = 0f;
        float maxLower = 0f;
        bool hasRaised = false;
        bool hasLowered = false;
        bool hasUnpositioned = false;
        bool hasInlineObject = false;
        bool hasLoweredObject = false;
        float maxObjectLower = 0f;
        Paragraph paragraph = null;

        // A fragment is resolved to its parent paragraph; for any other owner, paragraph stays
        // null and the spacing and grid lookups are skipped.
        if (Owner() is Paragraph)
        {
            paragraph = Owner() as Paragraph;
        }
        else if (Owner() is ParagraphFragment)
        {
            paragraph = (Owner() as ParagraphFragment).Parent() as Paragraph;
        }

        double contentHeight;
        double textHeight;
        double lineHeight;
        MeasureContent(context, out contentHeight, out textHeight, out lineHeight);

        FontMetrics metrics;
        // A non-positive style font size falls back to metrics taken from the paragraph through
        // the context, which is only possible when a paragraph was found.
        if (Style.FontSize() <= 0d && paragraph != null)
        {
            metrics = context.GetMetrics(paragraph);
        }
        else
        {
            metrics = Style;
        }

        // The measured height replaces the metrics height only when it exceeds the style line
        // height by more than 20%; for example, with a style height of 10 and a measured 13, the
        // ratio is 1.3, so the height becomes 13.
        if (lineHeight / Style.LineHeight() > 1.2f)
        {
            metrics.Height(lineHeight);
        }

        if (paragraph != null)
        {
            ParagraphLayoutInfo layoutInfo = Owner().Indexer() as ParagraphLayoutInfo;
            rule = layoutInfo.LineSpacingRule;
            // A negative spacing value is used by its magnitude as the minimum line height.
            minHeight = Math.Abs(layoutInfo.LineSpacing);
            // Snapping needs a section whose pitch type is neither NoGrid nor SnapToChars; the
            // pitch is rounded to two decimals for the modulo steps below.
            if (layoutInfo.SnapToGrid)
            {
                Section section = paragraph.GetSection();
                if (section != null
                    && section.PageSetup.PitchType != GridPitchType.NoGrid
                    && section.PageSetup.PitchType != GridPitchType.SnapToChars)
                {
                    snapToGrid = true;
                    gridPitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                }
            }
        }

        for (int i = 0; i < Children().Count; i++)
        {
            LayoutElement child = Children().GetAt(i);
            if (child == null || child.Owner().Indexer().IsSkipped())
            {
                continue;
            }

            double offset = ComputeLineOffset(paragraph, metrics, context, child);
            float position = 0f;
            // Only paragraph items and field layouts carry a character position; other children
            // keep position 0 and count toward normalTop.
            if (child.Owner() is ParagraphBase || child.Owner() is FieldLayout)
            {
                if (child.Owner().Indexer().IsInlineObject())
                {
                    hasInlineObject = true;
                }

                ParagraphBase item = child.Owner() is ParagraphBase
                    ? child.Owner() as ParagraphBase
                    : (child.Owner() as FieldLayout).FieldItem() as ParagraphBase;
                position = item.CharacterFormat.Position;
                // Zero means unpositioned, positive means raised, and negative means lowered or,
                // for inline objects, a lowered object; maxLower and maxObjectLower start at 0 and
                // only decrease.
                if (position == 0f)
                {
                    hasUnpositioned = true;
                }
                else if (position > 0f)
                {
                    hasRaised = true;
                    maxRaise = Math.Max(maxRaise, position);
                }
                else if (!child.Owner().Indexer().IsInlineObject())
                {
                    hasLowered = true;
                    maxLower = Math.Min(maxLower, position);
                }
                else
                {
                    hasLoweredObject = true;
                    maxObjectLower = Math.Min(maxObjectLower, position);
                }

                // Subtracting the position moves raised items up and lowered items down; for
                // example, an offset of 4 with a position of 3 gives 1.
                offset -= position;
            }

            child.OffsetAll(0d, offset, true);
            float top = child.Bounds().Top;
            if (position == 0f)
            {
                normalTop = Math.Min(normalTop, top);
            }
            else
            {
                positionedTop = Math.Min(positionedTop, top);
            }
        }

        // The height is changed only for AtLeast, or for Multiple when some child is raised or
        // lowered; any other rule leaves dno as measured.
        bool noOffsets = !hasRaised && !hasLowered && !hasLoweredObject;
        if (rule == LineSpacingRule.AtLeast || (rule == LineSpacingRule.Multiple && !noOffsets))
        {
            // This branch is reached only under AtLeast. It grows the height to the lowest child
            // bottom but keeps it at least minHeight; for example, with a top of 100, a lowest
            // bottom of 115 and minHeight 18, the height is 18.
            if (noOffsets)
            {
                float bottom = dno.Bottom;
                for (int i = 0; i < Children().Count; i++)
                {
                    LayoutElement child = Children().GetAt(i);
                    if (child.Owner() == null || child.Owner().Indexer().IsSkipped())
                    {
                        continue;
                    }

                    if (bottom < child.Bounds().Bottom)
                    {
                        bottom = child.Bounds().Bottom;
                    }
                }

                float fittedHeight = bottom - dno.Top;
                fittedHeight = Math.Max(fittedHeight, minHeight);
                dno = new RectangleF(dno.X, dno.Y, dno.Width, fittedHeight);
            }
            else
            {
                float height;
                // A MaxWidth of zero keeps the current dno height as the base; otherwise MaxWidth
                // is used as the base height.
                if (MaxWidth == 0f)
                {
                    height = dno.Height;
                }
                else
                {
                    height = MaxWidth;
                }

                doi.RaiseOffset((double)maxRaise);
                doi.LowerOffset((double)Math.Abs(maxLower));
                metrics.RaiseOffset((double)maxRaise);
                metrics.LowerOffset((double)Math.Abs(maxLower));

                // This shifts the whole element so the topmost child lines up with dno.Top; it is
                // skipped when no child top was recorded.
                float top = Math.Min(normalTop, positionedTop);
                if (top != float.MaxValue && top != dno.Top)
                {
                    Offset(0d, (double)(dno.Top - top), true);
                }

                float raise = maxRaise;
                float lower = Math.Abs(maxLower);
                float objectLower = Math.Abs(maxObjectLower);
                // When every positioned child is raised, or every one is lowered, with no
                // unpositioned text, the font's ascent or descent already covers part of the
                // shift, so only the remainder, clamped at 0, adds height; for example, a raise of
                // 6 with an ascent of 8 adds nothing.
                if (hasRaised && !hasLowered && !hasUnpositioned)
                {
                    raise -= (float)Style.Ascent();
                    if (raise < 0f)
                    {
                        raise = 0f;
                    }
                }
                else if (!hasRaised && hasLowered && !hasUnpositioned)
                {
                    lower -= (float)Style.Descent();
                    if (lower < 0f)
                    {
                        lower = 0f;
                    }
                }

                // Lowered inline objects are reduced by the descent the same way and then merged
                // with the text lowering by taking the larger value.
                if (hasLoweredObject)
                {
                    objectLower -= (float)Style.Descent();
                    if (objectLower < 0f)
                    {
                        objectLower = 0f;
                    }

                    lower = Math.Max(lower, objectLower);
                }

                float extra = raise + lower;
                if (extra < 0f)
                {
                    extra = 0f;
                }

                if (rule == LineSpacingRule.AtLeast)
                {
                    if (snapToGrid)
                    {
                        // Both heights are rounded to two decimals, and dno grows only when the
                        // required height exceeds the current one by more than 0.01; the result is
                        // rounded up to the next multiple of the pitch, so 20 with a pitch of 18
                        // becomes 36.
                        float currentHeight = (float)Math.Round((double)dno.Height, 2);
                        float requiredHeight = (float)Math.Round((double)((float)metrics.Height() + extra), 2);
                        if (requiredHeight - currentHeight > 0.01)
                        {
                            if (requiredHeight % gridPitch != 0f)
                            {
                                requiredHeight += gridPitch - requiredHeight % gridPitch;
                            }
                            dno = new RectangleF(dno.Location, new SizeF(dno.Width, requiredHeight));
                        }
                    }
                    else
                    {
                        // Without a grid, the height is set to the metrics height plus extra, at
                        // least minHeight, even when that is smaller than the current height.
                        float requiredHeight = (float)metrics.Height() + extra;
                        requiredHeight = Math.Max(requiredHeight, minHeight);
                        dno = new RectangleF(new PointF(dno.X, dno.Y), new SizeF(dno.Width, requiredHeight));
                    }
                }
                else if (snapToGrid)
                {
                    float currentHeight = dno.Height;
                    float requiredHeight = (float)metrics.Height() + extra;
                    // Under Multiple with a grid, the required height is used only when the
                    // metrics total height exceeds the current height, and then it is rounded up
                    // to the pitch as under AtLeast, without the two-decimal rounding.
                    float newHeight = metrics.TotalHeight() > dno.Height ? requiredHeight : dno.Height;
                    if (newHeight - currentHeight > 0.01)
                    {
                        if (newHeight % gridPitch != 0f)
                        {
                            newHeight += gridPitch - newHeight % gridPitch;
                        }
                        dno = new RectangleF(dno.Location, new SizeF(dno.Width, newHeight));
                    }
                }
                else
                {
                    float newHeight = height;
                    // Without inline objects, the extra raise and lower space is simply added to
                    // the base height.
                    if (!hasInlineObject)
                    {
                        newHeight += extra;
                    }
                    else
                    {
                        // baseHeight is the part of the height above the measured line height; for
                        // example, with a height of 30, a line height of 20, a raise of 4, a
                        // descent of 5 and no lower, raisedBottom is 9, which is below 20, so the
                        // height stays 20 + 10 + 0 = 30.
                        float baseHeight = newHeight - (float)lineHeight;
                        float raisedBottom = raise + (float)Style.Descent();
                        if (!(raisedBottom < lineHeight))
                        {
                            newHeight = baseHeight + (float)Style.Descent();
                            newHeight += extra;
                        }
                        else
                        {
                            newHeight = (float)lineHeight + baseHeight + lower;
                        }
                    }

                    dno = new RectangleF(new PointF(dno.X, dno.Y), new SizeF(dno.Width, newHeight));
                }
            }
        }

        // The children are laid out after dno reaches its final size; the method returns false on
        // every path.
        LayoutChildren();
        return false;
    }

    /// <summary>
    /// The freed trailing-space width is added before halving, and the element moves along x only;
    /// for example, an offset of 10 with 4 trimmed gives a shift of 7.
    /// </summary>
    public void CenterVertically(LayoutContext context, double offset)
    {
        offset += TrimTrailingSpaces(context);
        offset /= 2d;
        OffsetAll(offset, 0d, true);
    }

    /// <summary>
    /// Same as CenterVertically, but the whole offset plus the trimmed width is applied.
    /// </summary>
    public void SetBounds(LayoutContext context, double offset)
    {
        offset += TrimTrailingSpaces(context);
        OffsetAll(offset, 0d, true);
    }

    /// <summary>
    /// Walks the children from last to first, shrinks the width of fields and text ranges to their
    /// width without trailing spaces, and returns the total width removed. The walk stops at the
    /// first child that keeps non-space text or at an inline picture, text box or OLE picture;
    /// children that are only spaces, and all other kinds, are passed over.
    /// </summary>
    private double TrimTrailingSpaces(LayoutContext context)
    {
        double trimmedWidth = 0d;
        if (Children().Count <= 0)
        {
            return trimmedWidth;
        }

        for (int i = Children().Count - 1; i >= 0; i--)
        {
            LayoutElement child = Children().GetAt(i);
            FieldLayout field = child.Owner() as FieldLayout;
            if (field != null && field.Text() != null)
            {
                field.FieldItem();
                int length = field.Text().Length;
                field.Text(field.Text().TrimEnd(' '));
                int removed = length - field.Text().Length;
                if (removed > 0)
                {
                    SizeF size = field.Measure(context);
                    trimmedWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }

                // When text remains after trimming, this child ends the visible line; empty or
                // all-space text lets the walk continue to the previous child.
                if (removed != length)
                {
                    return trimmedWidth;
                }

                continue;
            }

            if (child.Owner() is TextRangeBase)
            {
                // Unlike fields, the range's text is not changed; only the trimmed copy is
                // measured to shrink the bounds.
                TextRange range = child.Owner() as TextRange;
                string text = range.Text;
                int removed = text.Length - text.TrimEnd(' ').Length;
                if (removed > 0)
                {
                    SizeF size = context.MeasureString(range, range.Text.TrimEnd(' '));
                    trimmedWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }

                if (removed != text.Length)
                {
                    return trimmedWidth;
                }

                continue;
            }

            // Inline pictures, text boxes and OLE pictures stop the walk because they occupy the
            // end of the line; floating ones are passed over.
            if (child.Owner() is DocPicture && (child.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return trimmedWidth;
            }

            if (child.Owner() is TextBox && (child.Owner() as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return trimmedWidth;
            }

            if (child.Owner() is DocOleObject)
            {
                DocOleObject oleObject = child.Owner() as DocOleObject;
                if (oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return trimmedWidth;
                }
            }
        }

        return trimmedWidth;
    }
}
