/*
 * Lays out one line block vertically and shifts it horizontally. LayoutPage moves each child onto
 * the line and offsets raised or lowered runs by their character position. It then resizes the
 * block's bounds according to the paragraph's line spacing rule and, when enabled, the section's
 * line grid, before PositionChildren runs. AlignVertically and ApplyOffset move the block sideways
 * by an offset plus the width that MeasureContentWidth recovers by trimming trailing spaces from
 * the line's last text children.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBlock : IDisposable
{
    /// <summary>
    /// Steps run in a fixed order: measure the content, pick metrics, read the paragraph format,
    /// move the children, then resize the bounds. The children must already be moved when the
    /// bounds are resized, because the resize reads their tops and bottoms. Every path returns
    /// false.
    /// </summary>
    public bool LayoutPage(FontResolver layouter)
    {
        // These defaults apply when the line is owned by neither a paragraph nor a paragraph
        // slice: the Multiple rule, no grid and no minimum spacing.
        LineSpacingRule spacingRule = LineSpacingRule.Multiple;
        bool snapToGrid = false;
        float linePitch = 0f;
        float lineSpacing = 0f;
        // MaxValue marks that no child of that kind has been seen yet; the check before the
        // children are realigned depends on it.
        float minShiftedTop = float.MaxValue;
        float minUnshiftedTop = float.MaxValue;
        // Both start at 0, so maxRaise only records positive positions and minLower only records
        // negative ones.
        float maxRaise = 0f;
        float minLower = 0f;
        bool hasRaised = false;
        bool hasLowered = false;
        bool hasUnshifted = false;
        bool hasScript = false;
        bool hasScriptLowered = false;
        float minScriptLower = 0f;
        Paragraph paragraph = null;

        // Any other owner leaves paragraph null, which skips paragraph metrics, the spacing rule
        // and grid snapping.
        object owner = Owner();
        if (owner is Paragraph)
        {
            paragraph = owner as Paragraph;
        }
        else if (owner is CollectionSlice)
        {
            paragraph = (owner as CollectionSlice).GetParagraph() as Paragraph;
        }

        double ascent;
        double descent;
        double contentHeight;
        MeasureContent(layouter, out ascent, out descent, out contentHeight);

        FontMetrics metrics;
        // A zero or negative spacing height means no usable metrics are stored, so they are
        // measured from the paragraph. A line owned by neither a paragraph nor a paragraph slice
        // keeps the stored spacing.
        if (Spacing.Height() <= 0d && paragraph != null)
        {
            metrics = layouter.GetParagraphMetrics(paragraph);
        }
        else
        {
            metrics = Spacing;
        }
        // The ratio divides by the stored Spacing font height, not by metrics. For example,
        // content 30 high with a font height of 20 gives 1.5, so the line height becomes 30.
        if (contentHeight / Spacing.GetFontHeight() > 1.2f)
        {
            metrics.LineHeight(contentHeight);
        }

        if (paragraph != null)
        {
            ParagraphLayoutInfo format = Owner().GetLayoutInfo() as ParagraphLayoutInfo;
            spacingRule = format.GetLineSpacingRule();
            // The absolute value is used as a minimum height in the AtLeast branches and in the
            // fit-to-children branch.
            lineSpacing = Math.Abs(format.LineSpacing);
            if (format.SnapToGrid)
            {
                Section section = paragraph.GetSection();
                // Snapping needs a section whose pitch type is neither NoGrid nor SnapToChars. The
                // pitch is rounded to two decimals, so 15.606 becomes 15.61.
                if (section != null
                    && section.PageSetup.PitchType != GridPitchType.NoGrid
                    && section.PageSetup.PitchType != GridPitchType.SnapToChars)
                {
                    snapToGrid = true;
                    linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                }
            }
        }

        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children().ItemAt(i);
            if (child == null || (child.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
            {
                continue;
            }

            // ComputeLineOffset supplies the child's vertical offset before any raise or lowering
            // is applied.
            double offset = ComputeLineOffset(paragraph, metrics, layouter, child);
            float position = 0f;
            object childOwner = child.Owner();
            if (childOwner is ParagraphBase || childOwner is TextSegment)
            {
                if ((child.Owner().GetLayoutInfo() as LayoutInfo).IsFloating)
                {
                    hasScript = true;
                }

                ParagraphBase run;
                if (childOwner is ParagraphBase)
                {
                    run = childOwner as ParagraphBase;
                }
                else
                {
                    run = (object)((TextSegment)childOwner).GetSourceItem() as ParagraphBase;
                }
                WelriTec.Formatting.CharacterFormat info = run.CharacterFormat;
                position = info.Position;

                // A zero position counts as unshifted, and a positive one as raised. A negative
                // one counts as lowered, or as script-lowered when its layout info is floating.
                if (position == 0f)
                {
                    hasUnshifted = true;
                }
                else if (position > 0f)
                {
                    hasRaised = true;
                    maxRaise = Math.Max(maxRaise, position);
                }
                else if (!(child.Owner().GetLayoutInfo() as LayoutInfo).IsFloating)
                {
                    hasLowered = true;
                    minLower = Math.Min(minLower, position);
                }
                else
                {
                    hasScriptLowered = true;
                    minScriptLower = Math.Min(minScriptLower, position);
                }
                // Bottom minus Top gives the height, so y grows downward. A position of 3
                // therefore moves the child 3 up, and -2 moves it 2 down.
                offset -= position;
            }

            child.Move(0d, offset, true);
            float childTop = child.Bounds().Top;
            // Tops are taken after the move and kept apart for unshifted and shifted children.
            // Children whose owner is not a run also count as unshifted here.
            if (position == 0f)
            {
                minUnshiftedTop = Math.Min(minUnshiftedTop, childTop);
            }
            else
            {
                minShiftedTop = Math.Min(minShiftedTop, childTop);
            }
        }

        // True when no run has a non-zero position.
        bool fitToChildren = !hasRaised && !hasLowered && !hasScriptLowered;

        // AtLeast always resizes. Multiple resizes only when some run is shifted, so an unshifted
        // Multiple line and every other rule keep their bounds.
        if (spacingRule == LineSpacingRule.AtLeast
            || (spacingRule == LineSpacingRule.Multiple && !fitToChildren))
        {
            if (fitToChildren)
            {
                // Only reachable under AtLeast. The bottom starts at the current bottom, so the
                // line never gets shorter, and it is stretched down to the lowest child.
                float bottom = bounds.Bottom;
                for (int i = 0; i < Children().Count; i++)
                {
                    LayoutBlock child = Children().ItemAt(i);
                    // This pass checks for a null owner rather than a null child.
                    if (child.Owner() == null || (child.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
                    {
                        continue;
                    }
                    if (bottom < child.Bounds().Bottom)
                    {
                        bottom = child.Bounds().Bottom;
                    }
                }
                float height = bottom - bounds.Top;
                height = Math.Max(height, lineSpacing);
                bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
            }
            else
            {
                // A non-zero PreferredWidth() stands in for the current height.
                float baseHeight = PreferredWidth() == 0f ? bounds.Height : PreferredWidth();
                // The raise and the lowered depth go to both context and metrics.
                context.Floor((double)maxRaise);
                context.Ceiling((double)Math.Abs(minLower));
                metrics.Floor((double)maxRaise);
                metrics.Ceiling((double)Math.Abs(minLower));

                // If the highest child top differs from the block top, all children move by the
                // difference. For example, a topmost child at 12 with a block top of 10 moves
                // everything by -2.
                float topMost = Math.Min(minUnshiftedTop, minShiftedTop);
                if (topMost != float.MaxValue && topMost != bounds.Top)
                {
                    MoveChildren(0d, (double)(bounds.Top - topMost), true);
                }

                float raise = maxRaise;
                float lower = Math.Abs(minLower);
                float scriptLower = Math.Abs(minScriptLower);
                // When every positioned item is raised and none sits on the baseline, the font
                // descent already holds part of the raise, so only the part beyond it adds height.
                // A raise of 10 with a descent of 7 adds 3, and a negative result is clamped to 0.
                if (hasRaised && !hasLowered && !hasUnshifted)
                {
                    raise -= (float)Spacing.GetDescent();
                    if (raise < 0f)
                    {
                        raise = 0f;
                    }
                }
                else if (!hasRaised && hasLowered && !hasUnshifted)
                {
                    lower -= (float)Spacing.GetAscent();
                    if (lower < 0f)
                    {
                        lower = 0f;
                    }
                }
                // Script-lowered depth is also reduced by the ascent, and only the larger of the
                // two depths counts. A lower of 4 and a script lower of 6 give 6.
                if (hasScriptLowered)
                {
                    scriptLower -= (float)Spacing.GetAscent();
                    if (scriptLower < 0f)
                    {
                        scriptLower = 0f;
                    }
                    lower = Math.Max(lower, scriptLower);
                }

                // The total vertical room the shifted runs need beyond the normal line.
                float extra = raise + lower;
                if (extra < 0f)
                {
                    extra = 0f;
                }

                switch (spacingRule)
                {
                    case LineSpacingRule.AtLeast:
                        if (snapToGrid)
                        {
                            // Both values are rounded to two decimals. The line only grows when
                            // the required height exceeds the current one by more than 0.01, so
                            // this branch never shrinks it.
                            float current = (float)Math.Round((double)bounds.Height, 2);
                            float required = (float)Math.Round((double)((float)metrics.GetLineSpacing() + extra), 2);
                            if (required - current > 0.01)
                            {
                                // Rounds the height up to the next multiple of the grid pitch;
                                // with a pitch of 18 and a required height of 40, 40 % 18 is 4, so
                                // 14 is added and the line becomes 54. A height already on the
                                // grid stays as it is.
                                if (required % linePitch != 0f)
                                {
                                    required += linePitch - required % linePitch;
                                }
                                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, required));
                            }
                        }
                        else
                        {
                            // Without the grid, the height is set outright to the metrics spacing
                            // plus extra, with lineSpacing as a floor, so it can end up smaller
                            // than before.
                            float required = (float)metrics.GetLineSpacing() + extra;
                            required = Math.Max(required, lineSpacing);
                            bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, required));
                        }
                        break;
                    case LineSpacingRule.Multiple:
                        if (snapToGrid)
                        {
                            float current = bounds.Height;
                            float required = (float)metrics.GetLineSpacing() + extra;
                            // Unless metrics.Combined() exceeds the current height, required
                            // becomes the current height. The difference is then 0 and the bounds
                            // stay as they are.
                            if (!(metrics.Combined() > bounds.Height))
                            {
                                required = bounds.Height;
                            }
                            if (required - current > 0.01)
                            {
                                if (required % linePitch != 0f)
                                {
                                    required += linePitch - required % linePitch;
                                }
                                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, required));
                            }
                        }
                        else
                        {
                            // Starts from baseHeight, which is the current height or the non-zero
                            // PreferredWidth().
                            float height = baseHeight;
                            if (!hasScript)
                            {
                                height += extra;
                            }
                            else
                            {
                                // With sub- or superscripts, the extra depth from the raise is not
                                // added on top of the height. Only the space the line holds beyond
                                // its content is kept, then the lowered depth or the ascent plus
                                // the full raise and lower is added back.
                                float excess = height - (float)contentHeight;
                                if (raise + (float)Spacing.GetAscent() < contentHeight)
                                {
                                    height = (float)contentHeight + excess + lower;
                                }
                                else
                                {
                                    height = excess + (float)Spacing.GetAscent() + extra;
                                }
                            }
                            bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, height));
                        }
                        break;
                }
            }
        }

        // Runs after the bounds are final, so children are placed against the resized line.
        PositionChildren();
        return false;
    }

    /// <summary>
    /// The trimmed trailing-space width is added before halving, and the move is horizontal. An
    /// offset of 20 with 6 trimmed moves the block by 13.
    /// </summary>
    public void AlignVertically(FontResolver layouter, double offset)
    {
        offset += MeasureContentWidth(layouter);
        offset /= 2d;
        Move(offset, 0d, true);
    }

    /// <summary>
    /// Same as AlignVertically without halving: an offset of 20 with 6 trimmed moves the block by
    /// 26.
    /// </summary>
    public void ApplyOffset(FontResolver layouter, double offset)
    {
        offset += MeasureContentWidth(layouter);
        Move(offset, 0d, true);
    }

    /// <summary>
    /// Returns the total width removed by trimming trailing spaces from the line's last text
    /// children, and narrows each trimmed child's bounds to match. An empty line returns 0.
    /// </summary>
    private double MeasureContentWidth(FontResolver layouter)
    {
        double trimmedWidth = 0d;
        if (Children().Count <= 0)
        {
            return trimmedWidth;
        }

        // Walks from the last child toward the first, because only trailing spaces count.
        for (int i = Children().Count - 1; i >= 0; i--)
        {
            LayoutBlock child = Children().ItemAt(i);
            object owner = child.Owner();
            TextSegment shape = owner as TextSegment;

            if (shape != null && shape.GetText() != null)
            {
                shape.GetSourceItem();
                int length = shape.GetText().Length;
                // The segment's text is replaced by its trimmed form, so a later call finds
                // nothing left to trim there.
                shape.Text = shape.GetText().TrimEnd(' ');
                int trimmed = length - shape.GetText().Length;
                if (trimmed > 0)
                {
                    SizeF size = shape.Measure(layouter);
                    // Bounds 50 wide that measure 38 after trimming add 12 to the total.
                    trimmedWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }
                // The walk stops at the first child with non-space text. An empty or all-space
                // child lets the walk continue to the one before it.
                if (trimmed != length)
                {
                    return trimmedWidth;
                }
                continue;
            }

            if (owner is TextRange)
            {
                TextRange range = owner as TextRange;
                string text = range.Text;
                // A text range keeps its text; only the trimmed string is measured and the bounds
                // are narrowed.
                int trimmed = text.Length - text.TrimEnd(' ').Length;
                if (trimmed > 0)
                {
                    SizeF size = layouter.MeasureText(range, range.Text.TrimEnd(' '));
                    trimmedWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }
                if (trimmed != text.Length)
                {
                    return trimmedWidth;
                }
                continue;
            }

            // An inline picture, text box or OLE picture ends the walk with the width found so
            // far. Non-inline ones and other owners are passed over.
            if (owner is DocPicture
                && (owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return trimmedWidth;
            }
            if (owner is TextBox
                && (owner as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return trimmedWidth;
            }
            if (owner is DocOleObject
                && (owner as DocOleObject).OlePicture != null
                && (owner as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return trimmedWidth;
            }
        }
        return trimmedWidth;
    }
}
