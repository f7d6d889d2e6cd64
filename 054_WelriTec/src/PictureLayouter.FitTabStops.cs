/*
 * Decides whether the hosted item overflows the layout area, for tab stops, pictures, OLE objects,
 * single characters and symbols. FitTabStops finds the owning paragraph of a TextRange host and
 * works out its last meaningful tab position once. It then flags the paragraph as out of area and
 * compares that position with the current area X plus an offset. CanFitInArea returns true when
 * the item does not fit; most of its checks can only raise the result, but inline pictures can be
 * reset to false. HasRoomInContainer backs the single-character check by comparing paragraph
 * content width with its section or cell width. Flags set on the paragraph persist across calls.
 */
#pragma warning disable

internal partial class PictureLayouter : LayoutBase
{
    /// <summary>
    /// Determines whether the tab stops of the owning paragraph reach past the page's client width.
    /// </summary>
    /// <param name="offset">Horizontal offset added to the current layout area.</param>
    /// <returns></returns>
    private bool FitTabStops(float offset)
    {
        // result stays false on every early return, so a non-TextRange host, no paragraph, no tabs
        // or a false cap() all report no overflow.
        bool result = false;

        WelriTec.Fields.TextRange textRange = Host() as WelriTec.Fields.TextRange;
        if (textRange == null)
        {
            return result;
        }

        WelriTec.Documents.Paragraph paragraph;
        // An empty-paragraph owner takes precedence over OwnerParagraph.
        if (textRange.OwnerEmptyParagraph != null)
        {
            paragraph = textRange.OwnerEmptyParagraph;
        }
        else
        {
            paragraph = textRange.OwnerParagraph;
        }
        if (paragraph == null)
        {
            return result;
        }

        WelriTec.Section section = paragraph.GetOwnerSection();
        int tabCount = paragraph.Format.Tabs.Count;
        // The tabCount <= 0 guard also keeps the index tabCount - 1 below in range.
        if (tabCount <= 0 || !paragraph.cap())
        {
            return result;
        }

        // Cached on the paragraph, so later calls for any item of the same paragraph reuse
        // LastTabPosition.
        if (!paragraph.HasCalculatedTabPosition)
        {
            paragraph.HasCalculatedTabPosition = true;
            WelriTec.Tab tab = paragraph.Format.Tabs[tabCount - 1];
            int index = tabCount - 2;
            // Walks backward past left-justified stops at 0. Example: tabs at 72, 0, 0, all left:
            // Tabs[2] moves to Tabs[1], then Tabs[0], and the loop stops at 72. If every stop is
            // left at 0, the loop ends with index -1 and uses Tabs[0].
            while (tab.Justification == WelriTec.Documents.TabJustification.Left && tab.Position == 0f && index >= 0)
            {
                tab = paragraph.Format.Tabs[index];
                index--;
            }
            paragraph.LastTabPosition = tab.Position;
        }

        // Only a TabStopLayout can set the out-of-area flag here; other hosts rely on a flag
        // already set on the paragraph.
        TabStopLayout tabLayout = ((LayoutElement2)Host()).GetLayoutInfo() as TabStopLayout;
        if (tabLayout != null)
        {
            // rightEdge includes the left margin and is used only for the current stop; the other
            // comparisons use ClientWidth alone.
            float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            float baseSpacing = tabLayout.Margin;
            System.Drawing.RectangleF bounds = LayoutGeometry.hvp();
            // Example: ClientWidth 468, Margin 10, bounds.X 460 gives 470 >= 468, so the current
            // stop is checked.
            if (baseSpacing + bounds.X >= section.PageSetup.ClientWidth)
            {
                // Positions are rounded to two decimals so float noise cannot make a stop at
                // exactly the right edge compare as just short of it. A stop whose justification and position are
                // both zero also counts as reaching the edge.
                bool reachesEdge = System.Math.Round(tabLayout.currentStop.Position, 2) >= System.Math.Round(rightEdge, 2)
                    || (tabLayout.currentStop.Justification == 0 && tabLayout.currentStop.Position == 0f);
                if (reachesEdge && paragraph.LastTabPosition >= section.PageSetup.ClientWidth)
                {
                    // Set but never cleared here, so it stays true for later calls on this
                    // paragraph.
                    paragraph.IsItemsOutOfArea = true;
                }
            }
        }

        if (paragraph.IsItemsOutOfArea)
        {
            System.Drawing.RectangleF area = LayoutGeometry.hvp();
            // Example: LastTabPosition 480, area.X 470, offset 12 gives 482 >= 480, so the result
            // is true.
            if (area.X + offset >= paragraph.LastTabPosition)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Determines whether the hosted item of the specified size does not fit the current layout area.
    /// </summary>
    /// <param name="size">The size of the item.</param>
    /// <returns></returns>
    private bool CanFitInArea(System.Drawing.SizeF size)
    {
        bool result = false;

        WelriTec.DocumentObject item;
        // OLE objects are judged by their OlePicture, so the picture rules below apply to them.
        if (Host() is WelriTec.Fields.DocPicture)
        {
            item = Host() as WelriTec.Fields.DocPicture;
        }
        else if (Host() is WelriTec.Fields.DocOleObject)
        {
            item = (Host() as WelriTec.Fields.DocOleObject).OlePicture;
        }
        else
        {
            item = Host() as WelriTec.DocumentObject;
        }

        if (ejc().HasFixedHeight
            && !(Host() is WelriTec.Fields.TextRange)
            && !(Host() is TextSegment)
            && LayoutGeometry.hvh() != 0d
            && LayoutGeometry.hvg() != 0d)
        {
            WelriTec.Fields.DocPicture picture = item as WelriTec.Fields.DocPicture;
            // Only in-cell or inline pictures are measured; other pictures leave result unchanged,
            // while a non-picture item sets true below.
            if (picture != null && (picture.LayoutInCell || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline))
            {
                WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
                // Falls back to the nearest Paragraph up the Owner chain; if none is found, the
                // first height test cannot fire.
                if (paragraph == null)
                {
                    WelriTec.DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is WelriTec.Documents.Paragraph))
                    {
                        owner = owner.Owner;
                    }
                    paragraph = owner as WelriTec.Documents.Paragraph;
                }

                // When __n2c624232cdd221771294dfbb() is true, height is compared against the area
                // width, here and in the else-if below.
                if ((size.Height > LayoutGeometry.hvp().Height
                        && paragraph != null
                        && (((LayoutElement2)paragraph).GetLayoutInfo() as LayoutInfo).HasFixedHeight
                        && !ejc().__n2c624232cdd221771294dfbb())
                    || (ejc().__n2c624232cdd221771294dfbb() && size.Height > LayoutGeometry.hvp().Width))
                {
                    result = true;
                }

                // Example: area 200 wide and 100 high, size 250 by 80: height fits, width exceeds,
                // so true.
                if (size.Height <= LayoutGeometry.hvp().Height
                    && size.Width > LayoutGeometry.hvp().Width
                    && !ejc().__n2c624232cdd221771294dfbb())
                {
                    result = true;
                }
                else if (ejc().__n2c624232cdd221771294dfbb()
                    && size.Height <= LayoutGeometry.hvp().Width
                    && size.Width > LayoutGeometry.hvp().Height)
                {
                    result = true;
                }

                // Inline pictures too wide only for the area are reset to false if they fit the
                // enclosing cell or section width; these checks use the unswapped axes.
                if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    WelriTec.DocumentObject container = FindAnchorContainer(item);
                    if (container is WelriTec.Table)
                    {
                        float cellWidth;
                        if (item.Owner.Owner is WelriTec.TableCell)
                        {
                            cellWidth = (item.Owner.Owner as WelriTec.TableCell).LayoutWidth;
                        }
                        else
                        {
                            // With cellWidth 0, any positive width fails the test below and result
                            // is kept.
                            cellWidth = 0f;
                        }

                        if (size.Height <= LayoutGeometry.hvp().Height
                            && size.Width > LayoutGeometry.hvp().Width
                            && size.Width <= cellWidth)
                        {
                            result = false;
                        }
                    }
                    else if (container is WelriTec.Section)
                    {
                        // Example: client width 468, area width 300, picture 400 wide with fitting
                        // height gives false.
                        float clientWidth = (container as WelriTec.Section).PageSetup.ClientWidth;
                        if (size.Height <= LayoutGeometry.hvp().Height
                            && size.Width > LayoutGeometry.hvp().Width
                            && size.Width <= clientWidth)
                        {
                            result = false;
                        }
                    }
                }
            }
            else if (picture == null)
            {
                result = true;
            }
        }

        WelriTec.Fields.TextRange textRange;
        if (Host() is WelriTec.Fields.TextRange)
        {
            textRange = Host() as WelriTec.Fields.TextRange;
        }
        else if (Host() is TextSegment)
        {
            textRange = (Host() as TextSegment).hrx() as WelriTec.Fields.TextRange;
        }
        else
        {
            textRange = null;
        }

        // A single character comes either from the text range's Text or from the segment's hrw()
        // string.
        bool isSingleCharacter = (textRange != null && textRange.Text.Length == 1)
            || (Host() is TextSegment
                && (Host() as TextSegment).hrw() != null
                && (Host() as TextSegment).hrw().Length == 1);

        // textRange is null when the host is a TextSegment whose hrx is not a TextRange, and
        // then this check is skipped.
        if (isSingleCharacter && textRange != null && textRange.OwnerParagraph != null)
        {
            if (textRange.OwnerParagraph.IsInCell)
            {
                // The width is compared with the value GetAvailableHeight returns for this text
                // range.
                float textWidth = eje().GetAvailableHeight((WelriTec.DocumentObject)textRange);
                if (size.Width > textWidth)
                {
                    result = true;
                }
            }

            // Runs whether or not the paragraph is in a cell.
            if (HasRoomInContainer((WelriTec.Fields.ParagraphBase)textRange))
            {
                result = true;
            }
        }

        if (Host() is WelriTec.Fields.Symbol && (Host() as WelriTec.Fields.Symbol).OwnerParagraph.IsInCell)
        {
            float symbolWidth = eje().GetAvailableHeight(Host() as WelriTec.DocumentObject);
            if (size.Width > symbolWidth)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Determines whether the paragraph content of the specified item is wider than its enclosing section or table cell.
    /// </summary>
    /// <param name="item">The paragraph item.</param>
    /// <returns></returns>
    private bool HasRoomInContainer(WelriTec.Fields.ParagraphBase item)
    {
        // Both widths start at 0, so a null item or owner paragraph returns false, since 0 > 0
        // fails.
        float contentWidth = 0f;
        float containerWidth = 0f;

        if (item != null && item.OwnerParagraph != null)
        {
            WelriTec.DocumentObject container = item;
            // Stops at the nearest Section or Table, or at the root; if neither is found,
            // containerWidth stays 0 and any positive content width returns true.
            while (!(container is WelriTec.Section) && !(container is WelriTec.Table) && container.Owner != null)
            {
                container = container.Owner;
            }

            if (container is WelriTec.Section)
            {
                // Section width comes from eix's LastBounds, not from PageSetup.
                System.Drawing.RectangleF bounds = (eix as SectionLayouter).LastBounds;
                containerWidth = bounds.Width;
            }

            if (container is WelriTec.Table)
            {
                containerWidth = (item.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).LayoutWidth;
            }

            ParagraphLayoutInfo layoutInfo = ((LayoutElement2)item.OwnerParagraph).GetLayoutInfo() as ParagraphLayoutInfo;
            // Split paragraphs add IndentOffset. Example: ude() 300 plus 36 gives 336 against a
            // container of 320, so true.
            if (layoutInfo.IsSplit())
            {
                contentWidth = (float)layoutInfo.__n4fc82b26aecb47d2868c4efb().ude() + layoutInfo.IndentOffset;
            }
            else
            {
                contentWidth = (float)layoutInfo.__n4fc82b26aecb47d2868c4efb().ude();
            }
        }

        return contentWidth > containerWidth;
    }
}
