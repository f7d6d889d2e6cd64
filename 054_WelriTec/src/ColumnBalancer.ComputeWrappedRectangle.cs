internal partial class ColumnBalancer : LayoutBase {
    /// <summary>
    /// Returns the part of frameRect where text can flow beside or below the wrap shape in region.
    /// An empty rectangle means no text fits there. Most branches keep frameRect's height and
    /// change only the start point and width, with area supplying the reference width and left
    /// edge.
    /// </summary>
    private System.Drawing.RectangleF ComputeWrappedRectangle(WrapShape region, System.Drawing.RectangleF frameRect, System.Drawing.RectangleF area, float spacing) {
        System.Drawing.PointF location;
        System.Drawing.RectangleF rectangleF4;
        float leftMargin = default, rightEdge = default;
        // A negative spacing becomes zero. NaN also becomes zero, because the comparison with 0f
        // is false.
        spacing = spacing > 0f ? spacing : 0f;
        location = frameRect.Location;
        rectangleF4 = frameRect;
        // Shapes with empty bounds, and shapes drawn behind, inline with or in front of the text,
        // don't push text aside, so these cases return the default rectangle.
        if (region.GetBounds().IsEmpty
            || region.GetStyle().WrapStyle == WelriTec.Documents.TextWrappingStyle.Behind
            || region.GetStyle().WrapStyle == WelriTec.Documents.TextWrappingStyle.Inline
            || region.GetStyle().WrapStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
        {
            rectangleF4 = default(System.Drawing.RectangleF);
        }
        else if (region.GetStyle().WrapStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
        {
            // For top-and-bottom wrapping, text restarts below the shape. With a top margin of 72
            // and a shape bottom of 200, Y becomes 272.
            location.Y = (float)eio().GetMargins().GetTop() + region.GetBounds().Bottom;
            // If the frame starts left of the container's client X, the start snaps to that X and
            // the width loses the gap. For area X 50, width 400 and client X 70, the width becomes
            // 380.
            if (GetContainer().GetClientBounds().X > location.X)
            {
                location.X = GetContainer().GetClientBounds().X;
                rectangleF4.Width = area.Width - (GetContainer().GetClientBounds().X - area.X);
            }
            float width = rectangleF4.Width;
            float height = rectangleF4.Height;
            float height2 = region.GetBounds().Height;
            // Height loses the shape's height and the bottom margin. For height 600, shape height
            // 150 and bottom margin 72, the height becomes 378.
            rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height - height2 - (float)eio().GetMargins().GetBottom()));
        }
        else
        {
            // Side wrapping keeps the frame's Y plus the top margin. The section's left margin and
            // right edge tell whether the shape touches either side of the text column.
            location.Y += (float)eio().GetMargins().GetTop();
            leftMargin = eiq().GetSection().PageSetup.Margins.Left;
            System.Drawing.SizeF pageSize = eiq().GetSection().PageSetup.PageSize;
            // For a page width of 612 and a right margin of 72, rightEdge is 540.
            rightEdge = pageSize.Width - eiq().GetSection().PageSetup.Margins.Right;
            switch (region.GetStyle().WrapType) {
            case WelriTec.Documents.TextWrappingType.Both:
                // The shape sits at or left of the left margin and the frame starts left of client
                // X, so text moves to the right of the shape. For area width 468, shape width 100
                // and spacing 9, the width is 359. A width of zero or less gives an empty
                // rectangle.
                if (region.GetBounds().X <= leftMargin && location.X < GetContainer().GetClientBounds().X)
                {
                    location.X = region.GetBounds().Right + spacing;
                    rectangleF4.Width = area.Width - region.GetBounds().Width - spacing;
                    if (rectangleF4.Width > 0f)
                    {
                        rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(rectangleF4.Width, rectangleF4.Height));
                    }
                    else
                    {
                        rectangleF4 = default(System.Drawing.RectangleF);
                    }
                }
                else if (region.GetBounds().Right >= rightEdge
                    && (location.X > region.GetBounds().X
                        || (location.X <= leftMargin && region.GetBounds().X <= leftMargin)))
                {
                    // The shape reaches the right edge, so no side room is left and text drops
                    // below it. Height loses the part of the shape below the frame top: frame Y
                    // 100, height 500 and shape bottom 250 give Y 250 and height 350.
                    location.Y = region.GetBounds().Bottom;
                    float remainingHeight = rectangleF4.Height - (region.GetBounds().Bottom - rectangleF4.Y);
                    rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(rectangleF4.Width, remainingHeight));
                }
                else if (location.X > region.GetBounds().X
                    && location.X < region.GetBounds().Right
                    && region.GetBounds().Right < rightEdge)
                {
                    // The frame start lies inside the shape's horizontal span and the shape ends
                    // before the right edge. Text starts after the shape, and the width is
                    // measured to area.Right: area right 540, shape right 300 and spacing 9 give X
                    // 309 and width 231.
                    location.X = region.GetBounds().Right + spacing;
                    rectangleF4.Width = area.Right - region.GetBounds().Right - spacing;
                    rectangleF4 = new System.Drawing.RectangleF(location, rectangleF4.Size);
                }
                else
                {
                    // Any other position of the shape under Both wrapping leaves no usable
                    // rectangle.
                    rectangleF4 = default(System.Drawing.RectangleF);
                }
                break;
            case WelriTec.Documents.TextWrappingType.Left:
                // Left wrapping keeps text left of the shape, starting at client X. Right minus
                // Width is the shape's left edge, so shape X 300 and client X 72 give width 228.
                location.X = GetContainer().GetClientBounds().X;
                rectangleF4.Width = region.GetBounds().Right - region.GetBounds().Width - location.X;
                rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(rectangleF4.Width, rectangleF4.Height));
                break;
            case WelriTec.Documents.TextWrappingType.Right:
                // The shape's right edge is at or past client X, so the space right of the shape
                // decides the layout. For area X 72, width 468 and shape right 400, that space is
                // 140.
                if (GetContainer().GetClientBounds().X <= region.GetBounds().Right)
                {
                    float rightSpace = area.Width - (region.GetBounds().Right - area.X);
                    if (rightSpace > 0f)
                    {
                        location.X = region.GetBounds().Right;
                        rectangleF4.Width = rightSpace;
                    }
                    else
                    {
                        // No room on the right, so text restarts at client X below the shape.
                        // Height shrinks as in the Both case, and the width runs from client X to
                        // the area's right side.
                        location.X = GetContainer().GetClientBounds().X;
                        location.Y = region.GetBounds().Bottom;
                        rectangleF4.Height = rectangleF4.Height - (region.GetBounds().Bottom - rectangleF4.Y);
                        rectangleF4.Width = area.Width - (GetContainer().GetClientBounds().X - area.X);
                    }
                }
                else
                {
                    // Client X is already past the shape's right edge, so the shape doesn't block
                    // this frame.
                    location.X = GetContainer().GetClientBounds().X;
                    rectangleF4.Width = area.Width - (GetContainer().GetClientBounds().X - area.X);
                }
                // Y still carries the top-margin shift unless the text was moved below the shape.
                rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(rectangleF4.Width, rectangleF4.Height));
                break;
            case WelriTec.Documents.TextWrappingType.Largest:
                {
                    // Largest wrapping picks the wider side of the shape, and a tie goes to the
                    // left. For left margin 72, shape left 200, shape width 100 and area width
                    // 468, left is 128 and right is 240, so text goes right.
                    float leftSpace = region.GetBounds().Left - leftMargin;
                    float largestRightSpace = area.Width - leftSpace - region.GetBounds().Width;
                    if (leftSpace >= largestRightSpace)
                    {
                        location.X = GetContainer().GetClientBounds().X;
                        if (location.X > leftMargin)
                        {
                            // A client X inside the left side narrows the left space by its offset
                            // from the margin. The extra 1 keeps the width's end just short of the
                            // shape's left edge.
                            rectangleF4.Width = leftSpace - (location.X - leftMargin) - 1f;
                        }
                        else
                        {
                            rectangleF4.Width = leftSpace - 1f;
                        }
                    }
                    else if (GetContainer().GetClientBounds().X <= region.GetBounds().Right)
                    {
                        location.X = region.GetBounds().Right;
                        rectangleF4.Width = largestRightSpace;
                    }
                    else
                    {
                        location.X = GetContainer().GetClientBounds().X;
                        // Client X lies past the shape, so the right space also loses the gap
                        // between the shape's right edge and client X.
                        rectangleF4.Width = largestRightSpace - (GetContainer().GetClientBounds().X - region.GetBounds().Right);
                    }
                    rectangleF4 = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(rectangleF4.Width, rectangleF4.Height));
                    break;
                }
            default:
                // Wrapping types not handled above give an empty rectangle.
                rectangleF4 = default(System.Drawing.RectangleF);
                break;
            }
        }
        // A paragraph indent is added only to a rectangle that doesn't start at the client X, and
        // only while the block holds no laid-out item yet. This keeps the indent from being applied
        // twice.
        if (!rectangleF4.IsEmpty
            && rectangleF4.X != GetContainer().GetClientBounds().X
            && PageBounds.Children().Count == 0
            && GetLayoutInfo() is ParagraphLayoutInfo paragraphInfo
            && paragraphInfo.IsSplit()
            && paragraphInfo.GetFirstLineIndent() > 0f)
        {
            // The right edge stays fixed while the start moves. X 309, width 231 and indent 18
            // become X 327 and width 213.
            rectangleF4 = new System.Drawing.RectangleF(rectangleF4.X + paragraphInfo.GetFirstLineIndent(), rectangleF4.Y, rectangleF4.Width - paragraphInfo.GetFirstLineIndent(), rectangleF4.Height);
        }
        // An empty result tells the caller that this frame has no room for text next to the shape.
        return rectangleF4;
    }

    /// <summary>
    /// Measures the owner of a layout item. A text range or a text segment is measured as a string
    /// with its character format, and any other owner measures itself through IMeasurable. A null
    /// item gives SizeF.Empty.
    /// </summary>
    private System.Drawing.SizeF MeasureElementSize(LayoutBase value)
    {
        if (value == null)
        {
            return System.Drawing.SizeF.Empty;
        }
        System.Drawing.SizeF result = default;
        WelriTec.Documents.Paragraph ownerParagraphValue;
        if (value.GetOwner() is WelriTec.Fields.TextRange textRange)
        {
            // When Text is empty, the pending TextToSplit is measured instead, and the
            // character-spacing count below uses the same string.
            string str = textRange.Text.Length > 0 ? textRange.Text : textRange.TextToSplit;
            bool isSmallCaps;
            // The owner paragraph is taken first from the field owner, then from an
            // empty-paragraph owner, and otherwise from OwnerParagraph.
            if (textRange.IsFieldToTextRange)
            {
                ownerParagraphValue = textRange.FieldOwner as WelriTec.Documents.Paragraph;
            }
            else if (textRange.OwnerEmptyParagraph != null)
            {
                ownerParagraphValue = textRange.OwnerEmptyParagraph;
                // Every owner paragraph except a field's owner has its owner section looked up
                // before measuring.
                ownerParagraphValue.GetOwnerSection();
            }
            else
            {
                ownerParagraphValue = textRange.OwnerParagraph;
                ownerParagraphValue.GetOwnerSection();
            }
            isSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            // Only small-caps text uses the MeasureString overload that takes the small-caps flag.
            if (isSmallCaps)
            {
                result = eiq().MeasureString(str, textRange.CharacterFormat.Font, null, isSmallCaps);
            }
            else
            {
                result = eiq().MeasureString(str, textRange.CharacterFormat.Font, null);
            }
            // Extra spacing is added once per character measured. Text of length 4 with spacing 1.5
            // adds 6 to the width.
            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                result = new System.Drawing.SizeF(result.Width + (float)(str.Length * textRange.CharacterFormat.CharacterSpacing), result.Height);
            }
        }
        else if (value.GetOwner() is TextSegment segment)
        {
            // A segment takes its font, small-caps flag and character spacing from the owning
            // TextRange, but only the segment's own text is measured.
            WelriTec.Fields.TextRange ownerRange = segment.GetOwnerItem() as WelriTec.Fields.TextRange;
            if (ownerRange.IsFieldToTextRange)
            {
                ownerParagraphValue = ownerRange.FieldOwner as WelriTec.Documents.Paragraph;
            }
            else if (ownerRange.OwnerEmptyParagraph != null)
            {
                ownerParagraphValue = ownerRange.OwnerEmptyParagraph;
                ownerParagraphValue.GetOwnerSection();
            }
            else
            {
                ownerParagraphValue = ownerRange.OwnerParagraph;
                ownerParagraphValue.GetOwnerSection();
            }
            bool isSmallCaps2 = ownerRange.CharacterFormat.IsSmallCaps;
            if (isSmallCaps2)
            {
                result = eiq().MeasureString(segment.GetText(), ownerRange.CharacterFormat.Font, null, isSmallCaps2);
            }
            else
            {
                result = eiq().MeasureString(segment.GetText(), ownerRange.CharacterFormat.Font, null);
            }
            if (ownerRange.CharacterFormat.CharacterSpacing != 0f)
            {
                // For a segment the spacing is counted over the segment's own text.
                result = new System.Drawing.SizeF(result.Width + (float)(segment.GetText().Length * ownerRange.CharacterFormat.CharacterSpacing), result.Height);
            }
        }
        else
        {
            // Every other owner is cast both to ParagraphBase, to find its paragraph, and to
            // IMeasurable, to measure itself with the same eiq() object used for text.
            ownerParagraphValue = (value.GetOwner() as WelriTec.Fields.ParagraphBase).OwnerParagraph;
            ownerParagraphValue.GetOwnerSection();
            result = (value.GetOwner() as IMeasurable).Measure(eiq());
        }
        return result;
    }
}
