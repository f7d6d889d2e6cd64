internal partial class FrameLayout : System.IDisposable {
    /// <summary>
    /// Places each non-floating child vertically, records any baseline shift per child, and then
    /// may resize the line's bounds. Bounds are resized only under the AtLeast rule, or under the
    /// Multiple rule when some child is shifted. CompleteLayout runs last, and the method always
    /// returns false.
    /// </summary>
    public bool LayoutPage(LayoutContext context) {
        WelriTec.LineSpacingRule spacingRule = WelriTec.LineSpacingRule.Multiple;
        bool snapToLinePitch = false;
        float linePitch = 0f;
        float minLineSpacing = 0f;
        float shiftedTop = float.MaxValue;
        float normalTop = float.MaxValue;
        float maxRaise = 0f;
        float minLower = 0f;
        float minObjectLower = 0f;
        bool hasRaised = false;
        bool hasLowered = false;
        bool hasNormal = false;
        bool hasInlineObject = false;
        bool hasLoweredObject = false;
        WelriTec.Documents.Paragraph paragraph = null;

        // The paragraph comes from the parent itself or from a ParagraphHost's owner. If it stays
        // null, line spacing rules and grid snapping are not read and the defaults above are kept.
        if (Parent() is WelriTec.Documents.Paragraph) {
            paragraph = Parent() as WelriTec.Documents.Paragraph;
        }
        else if (Parent() is ParagraphHost) {
            paragraph = (Parent() as ParagraphHost).OwnerParagraph() as WelriTec.Documents.Paragraph;
        }

        double maxHeight, lineHeight, ascent;
        MeasureBounds(context, out maxHeight, out lineHeight, out ascent);
        // After these clamps, lineHeight <= maxHeight <= bounds.Height.
        if (maxHeight > bounds.Height) {
            maxHeight = bounds.Height;
        }
        if (lineHeight > maxHeight) {
            lineHeight = maxHeight;
        }

        Spacing spacing;
        // Paragraph spacing from the context is used only when the padding has no positive
        // leading. Otherwise the padding's own spacing applies.
        if (Padding().Leading() <= 0d && paragraph != null) {
            spacing = context.GetSpacing(paragraph);
        }
        else {
            spacing = Padding();
        }
        // An unusually tall ascent replaces the line height. For example, font height 10 and
        // ascent 13 give a ratio of 1.3, so the line height becomes 13.
        if (ascent / Padding().FontHeight() > 1.2f) {
            spacing.LineHeight(ascent);
        }

        if (paragraph != null) {
            ParagraphLayoutFormat format = Parent().Format() as ParagraphLayoutFormat;
            spacingRule = format.SpacingRule();
            // The absolute value acts as a floor for the computed line height in the AtLeast
            // paths.
            minLineSpacing = System.Math.Abs(format.LineSpacing());
            if (format.SnapToGrid()) {
                WelriTec.Section section = paragraph.OwnerSection();
                // Snapping applies only for grid pitch types other than NoGrid and SnapToChars.
                // The pitch is rounded to two decimals so the remainder arithmetic below is
                // stable.
                if (section != null
                    && section.PageSetup.PitchType != WelriTec.Documents.GridPitchType.NoGrid
                    && section.PageSetup.PitchType != WelriTec.Documents.GridPitchType.SnapToChars) {
                    snapToLinePitch = true;
                    linePitch = (float)System.Math.Round((double)section.PageSetup.LinePitch, 2);
                }
            }
        }

        for (int index = 0; index < Children().Count; index++) {
            FrameLayout child = Children().ItemAt(index);
            // Skipped children take no part in shift tracking or in the top and bottom
            // calculations.
            if (child == null || child.Parent().Format().IsFloating()) {
                continue;
            }
            // Subtracting the shift from the offset moves raised text up and lowered text down.
            // For example, an offset of 12 with a shift of 3 moves the child by 9.
            double offset = MeasureParagraphHeight(paragraph, spacing, context, child);
            float shift = 0f;
            if (child.Parent() is WelriTec.Fields.ParagraphBase || child.Parent() is TextSegment) {
                if (child.Parent().Format().IsInlineObject()) {
                    hasInlineObject = true;
                }
                WelriTec.Fields.ParagraphBase item;
                if (child.Parent() is WelriTec.Fields.ParagraphBase) {
                    item = child.Parent() as WelriTec.Fields.ParagraphBase;
                }
                else {
                    item = (child.Parent() as TextSegment).Item() as WelriTec.Fields.ParagraphBase;
                }
                CharacterLayoutFormat characterFormat = ((FormatHolder)item.CharacterFormat).LayoutFormat() as CharacterLayoutFormat;
                shift = characterFormat.BaselineShift();
                // Zero shift counts as normal, and positive shifts keep the largest raise.
                // Negative shifts keep the most negative value, tracked separately for text and
                // for inline objects.
                if (shift == 0f) {
                    hasNormal = true;
                }
                else if (shift > 0f) {
                    hasRaised = true;
                    maxRaise = System.Math.Max(maxRaise, shift);
                }
                else if (!child.Parent().Format().IsInlineObject()) {
                    hasLowered = true;
                    minLower = System.Math.Min(minLower, shift);
                }
                else {
                    hasLoweredObject = true;
                    minObjectLower = System.Math.Min(minObjectLower, shift);
                }
                offset -= shift;
            }
            child.MoveBy(0d, offset, true);
            // The top is read after the move, so it reflects the shifted position.
            float top = child.Frame().Top;
            if (shift == 0f) {
                normalTop = System.Math.Min(normalTop, top);
            }
            else {
                shiftedTop = System.Math.Min(shiftedTop, top);
            }
        }

        bool noShift = !hasRaised && !hasLowered && !hasLoweredObject;

        // Other rules leave the bounds as computed earlier. Multiple without any shift also lands
        // here untouched.
        if (spacingRule == WelriTec.LineSpacingRule.AtLeast
            || (spacingRule == WelriTec.LineSpacingRule.Multiple && !noShift)) {
            // Only the AtLeast rule reaches this branch, because Multiple needs a shift. Bounds
            // grow to the lowest child bottom but are never smaller than minLineSpacing.
            if (noShift) {
                float bottom = bounds.Bottom;
                for (int index = 0; index < Children().Count; index++) {
                    FrameLayout child = Children().ItemAt(index);
                    if (child.Parent() == null || child.Parent().Format().IsFloating()) {
                        continue;
                    }
                    if (bottom < child.Frame().Bottom) {
                        bottom = child.Frame().Bottom;
                    }
                }
                float height = bottom - bounds.Top;
                height = System.Math.Max(height, minLineSpacing);
                bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, height);
            }
            else {
                // A zero Height() falls back to the current bounds height.
                float frameHeight = Height() == 0f ? bounds.Height : Height();
                currentMetrics.RaisedOffset((double)maxRaise);
                currentMetrics.LoweredOffset((double)System.Math.Abs(minLower));
                spacing.RaisedOffset((double)maxRaise);
                spacing.LoweredOffset((double)System.Math.Abs(minLower));
                // The whole frame is moved so its highest child sits on bounds.Top. For example,
                // with a top of 100 and a topmost child at 97, everything shifts by 3.
                float topMost = System.Math.Min(normalTop, shiftedTop);
                if (topMost != float.MaxValue && topMost != bounds.Top) {
                    ShiftBy(0d, (double)(bounds.Top - topMost), true);
                }

                float raise = maxRaise;
                float lower = System.Math.Abs(minLower);
                float objectLower = System.Math.Abs(minObjectLower);
                // When every shifted child is raised and none is normal, the padding ascent
                // absorbs part of the raise, floored at 0. For example, a raise of 4 with an
                // ascent of 10 gives 0. Lowering is treated the same way against the descent.
                if (hasRaised && !hasLowered && !hasNormal) {
                    raise -= (float)Padding().Ascent();
                    if (raise < 0f) {
                        raise = 0f;
                    }
                }
                else if (!hasRaised && hasLowered && !hasNormal) {
                    lower -= (float)Padding().Descent();
                    if (lower < 0f) {
                        lower = 0f;
                    }
                }
                // Lowered inline objects are reduced by the descent, and the larger of the text
                // and object lowering wins.
                if (hasLoweredObject) {
                    objectLower -= (float)Padding().Descent();
                    if (objectLower < 0f) {
                        objectLower = 0f;
                    }
                    lower = System.Math.Max(lower, objectLower);
                }
                // The result is the extra height that the shifts add on top of the line height.
                float extra = raise + lower;
                if (extra < 0f) {
                    extra = 0f;
                }

                switch (spacingRule) {
                case WelriTec.LineSpacingRule.AtLeast:
                    if (snapToLinePitch) {
                        // Heights are compared at two decimals. If more height is needed, it is
                        // rounded up to the next pitch step. For example, a required height of 20
                        // with a pitch of 18 leaves a remainder of 2, giving 20 + 16 = 36.
                        float currentHeight = (float)System.Math.Round((double)bounds.Height, 2);
                        float requiredHeight = (float)System.Math.Round((double)((float)spacing.LineHeight() + extra), 2);
                        if (requiredHeight - currentHeight > 0.01) {
                            float remainder = requiredHeight % linePitch;
                            requiredHeight += linePitch - remainder;
                            bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, requiredHeight));
                        }
                    }
                    else {
                        // Without the grid, the height is the line height plus the shift extra,
                        // floored at minLineSpacing.
                        float height = (float)spacing.LineHeight() + extra;
                        height = System.Math.Max(height, minLineSpacing);
                        bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.SizeF(bounds.Width, height));
                    }
                    break;
                case WelriTec.LineSpacingRule.Multiple:
                    if (snapToLinePitch) {
                        float currentHeight = bounds.Height;
                        float requiredHeight = (float)spacing.LineHeight() + extra;
                        // Unless the spacing's total height exceeds the current bounds, the
                        // required height equals the current height, so the check below leaves the
                        // bounds unchanged.
                        if (!(spacing.TotalHeight() > bounds.Height)) {
                            requiredHeight = bounds.Height;
                        }
                        if (requiredHeight - currentHeight > 0.01) {
                            float remainder = requiredHeight % linePitch;
                            requiredHeight += linePitch - remainder;
                            bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, requiredHeight));
                        }
                    }
                    else {
                        // For plain text, the frame height simply gains the shift extra.
                        float height = frameHeight;
                        if (!hasInlineObject) {
                            height += extra;
                        }
                        else {
                            // Inline objects use the part of the frame below the ascent. For
                            // example, frame 20, ascent 15, raise 2, descent 4 and lower 3 give 2
                            // + 4 < 15, so the height is 15 + 5 + 3 = 23.
                            float below = height - (float)ascent;
                            float raiseWithDescent = raise + (float)Padding().Descent();
                            if (raiseWithDescent < ascent) {
                                height = (float)ascent + below + lower;
                            }
                            else {
                                height = below + (float)Padding().Descent();
                                height += extra;
                            }
                        }
                        bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(bounds.X, bounds.Y), new System.Drawing.SizeF(bounds.Width, height));
                    }
                    break;
                }
            }
        }

        CompleteLayout();
        return false;
    }
    /// <summary>
    /// Adds the width freed by trimming trailing spaces to the offset, halves the sum, and moves
    /// the frame horizontally. For example, an offset of 10 with 4 trimmed gives a move of 7.
    /// </summary>
    public void AdjustBounds(LayoutContext context, double offset) {
        offset += MeasureWidth(context);
        offset /= 2d;
        MoveBy(offset, 0d, true);
    }
    /// <summary>
    /// Same as AdjustBounds, except the full sum is applied without halving.
    /// </summary>
    public void ExtendBounds(LayoutContext context, double offset) {
        offset += MeasureWidth(context);
        MoveBy(offset, 0d, true);
    }
    /// <summary>
    /// Walks the children from last to first, trimming trailing spaces and narrowing each trimmed
    /// frame to the measured width. It returns the total width removed. The walk stops at the first
    /// child that still has visible text, or at an inline picture, text box or OLE object.
    /// </summary>
    private double MeasureWidth(LayoutContext context) {
        double trimmedWidth = 0d;
        for (int index = Children().Count - 1; index >= 0; index--) {
            FrameLayout child = Children().ItemAt(index);
            TextSegment segment = child.Parent() as TextSegment;
            if (segment != null && segment.Text() != null) {
                segment.Item();
                int length = segment.Text().Length;
                // The segment's text is replaced with the trimmed string, so the change persists
                // after layout.
                segment.Text(segment.Text().TrimEnd(' '));
                int trimmed = length - segment.Text().Length;
                if (trimmed > 0) {
                    System.Drawing.SizeF size = segment.Measure(context);
                    trimmedWidth += child.Frame().Width - size.Width;
                    child.Frame(new System.Drawing.RectangleF(child.Frame().X, child.Frame().Y, size.Width, child.Frame().Height));
                }
                // A segment made entirely of spaces lets the walk continue to the previous child.
                // Any remaining text ends it.
                if (trimmed != length) {
                    return trimmedWidth;
                }
            }
            else if (child.Parent() is TextRun) {
                WelriTec.Fields.TextRange range = child.Parent() as WelriTec.Fields.TextRange;
                string text = range.Text;
                int trimmed = text.Length - text.TrimEnd(' ').Length;
                if (trimmed > 0) {
                    // Only the frame width changes here. The range's text itself is left
                    // untrimmed.
                    System.Drawing.SizeF size = context.MeasureString(range, range.Text.TrimEnd(' '));
                    trimmedWidth += child.Frame().Width - size.Width;
                    child.Frame(new System.Drawing.RectangleF(child.Frame().X, child.Frame().Y, size.Width, child.Frame().Height));
                }
                if (trimmed != text.Length) {
                    return trimmedWidth;
                }
            }
            else {
                // Inline objects end the scan, while non-inline objects and other child kinds are
                // passed over.
                if (child.Parent() is WelriTec.Fields.DocPicture
                    && (child.Parent() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    return trimmedWidth;
                }
                if (child.Parent() is WelriTec.Fields.TextBox
                    && (child.Parent() as WelriTec.Fields.TextBox).Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    return trimmedWidth;
                }
                if (child.Parent() is WelriTec.Fields.DocOleObject
                    && (child.Parent() as WelriTec.Fields.DocOleObject).OlePicture != null
                    && (child.Parent() as WelriTec.Fields.DocOleObject).OlePicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    return trimmedWidth;
                }
            }
        }
        return trimmedWidth;
    }
}
