/// <summary>
/// Works out body-layout geometry: it finds the first section under a document node, narrows a text
/// area around a floating item according to the item's wrapping style and type, and measures a
/// run's size, with optional snapping to the section's line grid. The methods keep no fields of
/// their own. ComputeWrappedBounds and MeasureRunSize read the current layout context through
/// jfa(), jfb(), jfc() and jfd(), so that context must be set before they run. An empty rectangle
/// from ComputeWrappedBounds means no usable area, and MeasureRunSize returns the raw measured size
/// unless grid snapping applies.
/// </summary>
internal class BodyLayouter : LayoutBase
{
    /// <summary>
    /// Recognizes two tree shapes. The first is a Document node whose first child is a Section. The
    /// second is a ParagraphHolder owned by a Document whose first child is a holder owned by a
    /// Section, or is itself a Section. firstItem is assigned only when a section is found;
    /// otherwise the caller's value stays and null is returned.
    /// </summary>
    private WelriTec.Section FindFirstSection(LayoutNode node, ref DocumentItem firstItem)
    {
        if (node.gbv() is WelriTec.Document && node.gba().Count > 0 && node.gba()[0].gbv() is WelriTec.Section)
        {
            firstItem = node.gba()[0].gbv();
            return node.gba()[0].gbv() as WelriTec.Section;
        }

        ParagraphHolder holder = node.gbv() as ParagraphHolder;
        // An empty child list skips both checks and falls through to null.
        if (holder != null && holder.cdf() is WelriTec.Document && node.gba().Count > 0)
        {
            ParagraphHolder firstHolder = node.gba()[0].gbv() as ParagraphHolder;
            if (firstHolder != null && firstHolder.cdf() is WelriTec.Section)
            {
                firstItem = node.gba()[0].gbv();
                // Here firstItem is the child holder while the returned value is that holder's
                // owning section, so the two differ.
                return firstHolder.cdf() as WelriTec.Section;
            }

            if (node.gba()[0].gbv() is WelriTec.Section)
            {
                firstItem = node.gba()[0].gbv();
                return node.gba()[0].gbv() as WelriTec.Section;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the part of area where text may go beside the floating item. clientArea supplies the
    /// full content width and left edge used to compute the remaining widths.
    /// </summary>
    private System.Drawing.RectangleF ComputeWrappedBounds(FloatingItemInfo floatingItem, System.Drawing.RectangleF area, System.Drawing.RectangleF clientArea)
    {
        System.Drawing.PointF location = area.Location;
        System.Drawing.RectangleF result = area;
        System.Drawing.RectangleF itemBounds = floatingItem.faz();
        // The style is read only for an item with bounds; for an empty item the default is never
        // used, because the check below already returns empty.
        WelriTec.Documents.TextWrappingStyle wrappingStyle = itemBounds.IsEmpty ? default(WelriTec.Documents.TextWrappingStyle) : floatingItem.fbb().fao();

        if (itemBounds.IsEmpty
            || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
            || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
            || wrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
        {
            // For an item without bounds, and for the Behind, Inline and InFrontOfText styles, no
            // wrapped area is produced.
            result = default(System.Drawing.RectangleF);
        }
        else if (wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
        {
            // TopAndBottom restarts text below the item plus the fyw() spacing and reduces the
            // height by the item height and fyx(). Example: item bottom 200, height 80, fyw 6, fyx
            // 4, area height 500 gives Y 206 and height 416.
            location.Y = (float)((BoxSpacing)jfa()).__n6b86b273ff34fce19d6b804e().fyw() + itemBounds.Bottom;
            System.Drawing.RectangleF region = jfb().mad();
            // If the region from jfb().mad() starts right of the area, X moves there and the width
            // loses that offset from clientArea.X.
            if (region.X > location.X)
            {
                location.X = region.X;
                result.Width = clientArea.Width - (region.X - clientArea.X);
            }

            result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, result.Height - itemBounds.Height - (float)((BoxSpacing)jfa()).__n6b86b273ff34fce19d6b804e().fyx()));
        }
        else
        {
            // For the remaining styles, the top spacing is added to Y, and the page margins and
            // size define the left margin and right edge used below.
            location.Y += (float)((BoxSpacing)jfa()).__n6b86b273ff34fce19d6b804e().fyw();
            float marginLeft = jfc().csn().hmt().Margins.Left;
            System.Drawing.SizeF pageSize = jfc().csn().hmt().PageSize;
            float rightEdge = pageSize.Width - jfc().csn().hmt().Margins.Right;

            switch (floatingItem.fbb().faq())
            {
                case WelriTec.Documents.TextWrappingType.Both:
                    // The item sits at or left of the left margin, and the area starts left of the
                    // region, so text goes to the item's right. Example: client width 400, item
                    // width 150 gives width 250; a width of zero or less yields empty.
                    if (itemBounds.X <= marginLeft && location.X < jfb().mad().X)
                    {
                        location.X = itemBounds.Right;
                        result.Width = clientArea.Width - itemBounds.Width;
                        if (result.Width > 0f)
                        {
                            result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, result.Height));
                        }
                        else
                        {
                            result = default(System.Drawing.RectangleF);
                        }
                    }
                    else if (itemBounds.Right >= rightEdge
                        && (location.X > itemBounds.X || (location.X <= marginLeft && itemBounds.X <= marginLeft)))
                    {
                        // The item reaches the right edge, leaving no room beside it, so text
                        // drops below the item and loses the height the item covers past result.Y.
                        location.Y = itemBounds.Bottom;
                        float height = result.Height - (itemBounds.Bottom - result.Y);
                        result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, height));
                    }
                    else if (location.X > itemBounds.X && location.X < itemBounds.Right && itemBounds.Right < rightEdge)
                    {
                        // The area starts inside the item's horizontal span and the item ends
                        // before the right edge, so text moves to the item's right and runs to
                        // clientArea.Right.
                        location.X = itemBounds.Right;
                        result.Width = clientArea.Right - itemBounds.Right;
                        result = new System.Drawing.RectangleF(location, result.Size);
                    }
                    else
                    {
                        result = default(System.Drawing.RectangleF);
                    }

                    break;

                case WelriTec.Documents.TextWrappingType.Left:
                    location.X = jfb().mad().X;
                    // Right minus Width equals the item's left edge, so the width spans from the
                    // region's X to the item. Example: item left 300, region X 72 gives width 228.
                    result.Width = itemBounds.Right - itemBounds.Width - location.X;
                    result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, result.Height));
                    break;

                case WelriTec.Documents.TextWrappingType.Right:
                {
                    System.Drawing.RectangleF region = jfb().mad();
                    // If the region starts at or before the item's right edge, text goes right of
                    // the item when the client area has room. Otherwise it moves below the item at
                    // the region's X.
                    if (region.X <= itemBounds.Right)
                    {
                        float remaining = clientArea.Width - (itemBounds.Right - clientArea.Location.X);
                        if (remaining > 0f)
                        {
                            location.X = itemBounds.Right;
                            result.Width = remaining;
                        }
                        else
                        {
                            location.X = jfb().mad().X;
                            location.Y = itemBounds.Bottom;
                            result.Width = clientArea.Width - (jfb().mad().X - clientArea.Location.X);
                        }
                    }
                    else
                    {
                        location.X = jfb().mad().X;
                        result.Width = clientArea.Width - (jfb().mad().X - clientArea.Location.X);
                    }

                    result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, result.Height));
                    break;
                }

                case WelriTec.Documents.TextWrappingType.Largest:
                {
                    // Compares the space left of the item, measured from the margin, with the
                    // space to its right; ties choose the left. Example: margin 72, item left 272,
                    // width 100, client width 468 gives 200 against 168, so left.
                    float leftSpace = itemBounds.Left - marginLeft;
                    float rightSpace = clientArea.Width - leftSpace - itemBounds.Width;
                    if (leftSpace >= rightSpace)
                    {
                        location.X = jfb().mad().X;
                        if (location.X > marginLeft)
                        {
                            // The region's offset past the margin is removed, and one more unit is
                            // taken off the left-side width.
                            result.Width = leftSpace - (location.X - marginLeft) - 1f;
                        }
                        else
                        {
                            result.Width = leftSpace - 1f;
                        }
                    }
                    else
                    {
                        System.Drawing.RectangleF region = jfb().mad();
                        if (region.X <= itemBounds.Right)
                        {
                            location.X = itemBounds.Right;
                            result.Width = rightSpace;
                        }
                        else
                        {
                            location.X = jfb().mad().X;
                            // When the region starts beyond the item's right edge, the gap between
                            // them comes off the right-side space.
                            result.Width = rightSpace - (jfb().mad().X - itemBounds.Right);
                        }
                    }

                    result = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(result.Width, result.Height));
                    break;
                }

                default:
                    result = default(System.Drawing.RectangleF);
                    break;
            }
        }

        // A non-empty result moved away from the region's X while jfd() has no children is shifted
        // right by the paragraph's positive exu() when eys() holds. The width shrinks by the same
        // amount, so the right edge stays put.
        if (!result.IsEmpty && result.X != jfb().mad().X && jfd().gba().Count == 0)
        {
            ParagraphLayoutInfo paragraphInfo = jfa() as ParagraphLayoutInfo;
            if (paragraphInfo != null && paragraphInfo.eys() && paragraphInfo.exu() > 0f)
            {
                result = new System.Drawing.RectangleF(result.X + paragraphInfo.exu(), result.Y, result.Width - paragraphInfo.exu(), result.Height);
            }
        }

        return result;
    }

    /// <summary>
    /// Measures the run's item, adds per-character spacing, and then raises the height to the
    /// section's line pitch when grid snapping applies. A null run gives an empty size.
    /// </summary>
    private System.Drawing.SizeF MeasureRunSize(LayoutBase run)
    {
        if (run == null)
        {
            return default(System.Drawing.SizeF);
        }

        System.Drawing.SizeF size = default(System.Drawing.SizeF);
        WelriTec.Documents.Paragraph paragraph = null;
        WelriTec.Section section = null;

        if (run.jfg() is WelriTec.Fields.TextRange)
        {
            WelriTec.Fields.TextRange textRange = run.jfg() as WelriTec.Fields.TextRange;
            // An empty Text falls back to TextToSplit for measuring.
            string text = textRange.Text.Length > 0 ? textRange.Text : textRange.TextToSplit;

            if (textRange.IsFieldToTextRange)
            {
                // For a field-derived range the section stays null, so grid snapping is skipped at
                // the null check below.
                paragraph = textRange.FieldOwner as WelriTec.Documents.Paragraph;
            }
            else
            {
                paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.yw();
                section = paragraph.vfo();
            }

            bool isSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            if (isSmallCaps)
            {
                // Small caps are measured through cvd with the flag passed; other text goes
                // through cvl.
                size = jfc().cvd(text, textRange.CharacterFormat.Font, (System.Drawing.StringFormat)null, isSmallCaps);
            }
            else
            {
                size = jfc().cvl(text, textRange.CharacterFormat.Font, (System.Drawing.StringFormat)null);
            }

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                // Spacing is added once per character; for example, 10 characters at 0.5 add 5 to
                // the width.
                float spacing = text.Length * textRange.CharacterFormat.CharacterSpacing;
                size = new System.Drawing.SizeF(size.Width + spacing, size.Height);
            }
        }
        else if (run.jfg() is ContainerItem)
        {
            ContainerItem container = run.jfg() as ContainerItem;
            // The container's igg() range supplies ownership and formatting, while the measured
            // string comes from ige().
            WelriTec.Fields.TextRange textRange = container.igg() as WelriTec.Fields.TextRange;

            if (textRange.IsFieldToTextRange)
            {
                paragraph = textRange.FieldOwner as WelriTec.Documents.Paragraph;
            }
            else
            {
                paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.yw();
                section = paragraph.vfo();
            }

            bool isSmallCaps = textRange.CharacterFormat.IsSmallCaps;
            if (isSmallCaps)
            {
                size = jfc().cvd(container.ige(), textRange.CharacterFormat.Font, (System.Drawing.StringFormat)null, isSmallCaps);
            }
            else
            {
                size = jfc().cvl(container.ige(), textRange.CharacterFormat.Font, (System.Drawing.StringFormat)null);
            }

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                float spacing = textRange.Text.Length * textRange.CharacterFormat.CharacterSpacing;
                size = new System.Drawing.SizeF(size.Width + spacing, size.Height);
            }
        }
        else
        {
            paragraph = (run.jfg() as WelriTec.Fields.ParagraphBase).yw();
            section = paragraph.vfo();
            // Any other item is cast as ParagraphBase for ownership and measured by its own
            // LayoutElement method with jfc().
            size = (run.jfg() as LayoutElement).__nd4735e3a265e16eee03f5971(jfc());
        }

        if (paragraph == null || section == null)
        {
            return size;
        }

        // Paragraphs inside a HeaderFooter, or without SnapToGrid, keep the measured size.
        if (paragraph.Owner is WelriTec.HeaderFooter || !paragraph.Format.SnapToGrid)
        {
            return size;
        }

        if (section.PageSetup.PitchType == WelriTec.Documents.GridPitchType.CharsAndLine
            || section.PageSetup.PitchType == WelriTec.Documents.GridPitchType.LinesOnly)
        {
            float linePitch = section.PageSetup.LinePitch;
            // Only CharsAndLine and LinesOnly raise a shorter height to LinePitch; for example, 14
            // becomes 18 with pitch 18, and taller sizes are left alone.
            if (size.Height < linePitch)
            {
                size.Height = linePitch;
            }
        }

        return size;
    }
}
