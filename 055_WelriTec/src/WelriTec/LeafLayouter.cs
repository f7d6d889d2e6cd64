/*
 * Decides whether the leaf widget being laid out fits in the current layout area. IsBeyondLastTab
 * handles text ranges in paragraphs with tab stops. It caches the last meaningful tab position on
 * the paragraph, flags the paragraph when a positioned item reaches the client width, and then
 * compares the area's left edge plus an offset with that cached tab. IsOutOfArea checks pictures,
 * OLE pictures and other non-text objects against the area bounds, using the area's width as the
 * height limit in vertical layout. It then checks single-character text and symbols against
 * table-cell client widths, and uses IsIndentBeyondWidth for paragraph indents. The paragraph's
 * HasCalculatedTabPosition, LastTabPosition and IsItemsOutOfArea values are shared state written
 * here and read again on later calls.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.OMath;
using System.Drawing.Drawing2D;


namespace WelriTec
{
    internal partial class LeafLayouter : LayouterBase
    {
        #region Methods

        /// <summary>
        /// Returns true only for a text range whose paragraph is flagged IsItemsOutOfArea and whose
        /// area X plus offset reaches the cached last tab position; every other path returns false.
        /// </summary>
        bool IsBeyondLastTab(float offset)
        {
            Paragraph paragraph = null;
            Section section = null;
            int tabCount = 0;
            Tab tab = null;
            int tabIndex = 0;
            PositionedLayoutInfo layoutInfo = null;
            float pageRight = 0f;
            RectangleF bounds;
            bool result = false;

            if (!(GetLayoutWidget() is TextRange))
                return result;

            // An empty-paragraph owner takes precedence over the layout paragraph when choosing
            // whose tabs apply.
            if ((GetLayoutWidget() as TextRange).OwnerEmptyParagraph != null)
            {
                paragraph = (GetLayoutWidget() as TextRange).OwnerEmptyParagraph;
            }
            else
            {
                paragraph = (GetLayoutWidget() as TextRange).GetLayoutParagraph();
            }

            if (paragraph == null)
                return result;

            section = paragraph.GetOwnerSection();
            tabCount = paragraph != null ? paragraph.Format.Tabs.Count : 0;

            // With no tab stops, or when the paragraph reports that tab layout isn't needed, there
            // is nothing to compare against.
            if (tabCount <= 0 || !paragraph.IsTabLayoutNeeded())
                return result;

            // The scan runs once per paragraph; setting the flag first means later calls reuse
            // LastTabPosition.
            if (!paragraph.HasCalculatedTabPosition)
            {
                paragraph.HasCalculatedTabPosition = true;
                tab = paragraph.Format.Tabs[tabCount - 1];
                tabIndex = tabCount - 2;

                // Walks backward past left-justified tabs at position 0. With tabs 72, 144 and a
                // left tab at 0, the scan stops at 144. If every tab is such a tab, the loop ends
                // when tabIndex drops below 0, and the first tab's position 0 is used.
                while (tab.Justification == TabJustification.Left && tab.Position == 0 && tabIndex >= 0)
                {
                    tab = paragraph.Format.Tabs[tabIndex];
                    tabIndex--;
                }

                paragraph.LastTabPosition = tab.Position;
            }

            if (((ILayoutWidget)GetLayoutWidget()).GetLayoutInfo() is PositionedLayoutInfo)
            {
                layoutInfo = ((ILayoutWidget)GetLayoutWidget()).GetLayoutInfo() as PositionedLayoutInfo;
                // pageRight is the right edge of the text area measured from the page's left side,
                // that is, the client width plus the left margin.
                pageRight = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                // Only positioned items whose left edge, shifted by the area's X, reaches the
                // client width are examined. Rounding to two decimals keeps tiny float differences
                // from changing the comparison.
                if (layoutInfo.GetLeft() + CurrentArea.GetBounds().X >= section.PageSetup.ClientWidth)
                {
                    if (Math.Round(layoutInfo.Positioning.GetHorizontalPosition(), 2) >= Math.Round(pageRight, 2)
                        || (layoutInfo.Positioning.GetHorizontalOrigin() == 0 && layoutInfo.Positioning.GetHorizontalPosition() == 0f))
                    {
                        // The flag is set only when the last tab itself lies at or beyond the
                        // client width, and it stays on the paragraph for later calls.
                        if (paragraph.LastTabPosition >= section.PageSetup.ClientWidth)
                            paragraph.IsItemsOutOfArea = true;
                    }
                }
            }

            // Example: area X 400 plus offset 30 gives 430, which is at least a LastTabPosition of
            // 420, so the result is true.
            if (paragraph.IsItemsOutOfArea)
            {
                bounds = CurrentArea.GetBounds();
                if (bounds.X + offset >= paragraph.LastTabPosition)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the item doesn't fit. Text ranges and split text skip the first block
        /// and are judged only by the single-character and symbol checks below.
        /// </summary>
        bool IsOutOfArea(SizeF size)
        {
            DocumentObject item = null;
            Paragraph paragraph = null;
            DocumentObject owner = null;
            float cellWidth = 0f;
            TextRange textRange = null;
            float availableWidth = 0f;
            bool result = false;

            // OLE objects are measured through their picture, so the picture rules below apply to
            // them too.
            if (GetLayoutWidget() is DocPicture)
            {
                item = GetLayoutWidget() as DocPicture;
            }
            else if (GetLayoutWidget() is DocOleObject)
            {
                item = (GetLayoutWidget() as DocOleObject).OlePicture;
            }
            else
            {
                item = GetLayoutWidget() as DocumentObject;
            }

            // Size checks run only when area checking is on and both area limits are nonzero;
            // under these conditions a non-picture item is reported out of area outright.
            if (GetLayoutOptions().IsAreaCheckEnabled()
                && !(GetLayoutWidget() is TextRange)
                && !(GetLayoutWidget() is TextSplitWidget)
                && CurrentArea.GetWidthLimit() != 0
                && CurrentArea.GetHeightLimit() != 0)
            {
                DocPicture picture = item as DocPicture;
                if (picture == null)
                {
                    result = true;
                }
                else if (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    paragraph = picture.OwnerParagraph;
                    if (paragraph == null)
                    {
                        owner = picture.Owner;
                        while (owner != null && !(owner is Paragraph))
                        {
                            owner = owner.Owner;
                        }
                        paragraph = owner as Paragraph;
                    }

                    // A picture taller than the area counts only if its paragraph forbids
                    // splitting. In vertical layout the area's width acts as the height limit.
                    if (size.Height > CurrentArea.GetBounds().Height
                        && paragraph != null
                        && ((ILayoutWidget)paragraph).GetLayoutInfo().IsSplitForbidden()
                        && !GetLayoutOptions().IsVerticalLayout())
                    {
                        result = true;
                    }
                    else if (GetLayoutOptions().IsVerticalLayout() && size.Height > CurrentArea.GetBounds().Width)
                    {
                        result = true;
                    }

                    // A picture that fits in height but is wider than the area is also out. This
                    // check only ever sets true, so it keeps an earlier true.
                    if (size.Height <= CurrentArea.GetBounds().Height
                        && size.Width > CurrentArea.GetBounds().Width
                        && !GetLayoutOptions().IsVerticalLayout())
                    {
                        result = true;
                    }
                    else if (GetLayoutOptions().IsVerticalLayout()
                        && size.Height <= CurrentArea.GetBounds().Width
                        && size.Width > CurrentArea.GetBounds().Height)
                    {
                        result = true;
                    }

                    // An inline picture in a table that fits in height and is no wider than its
                    // cell is accepted even when wider than the area, which clears an earlier
                    // true. If the grandparent isn't a cell, cellWidth is 0 and any positive width
                    // fails the last test.
                    if (picture.TextWrappingStyle == TextWrappingStyle.Inline && GetOwnerBody(item) is Table)
                    {
                        if (item.Owner.Owner is TableCell)
                        {
                            cellWidth = (item.Owner.Owner as TableCell).LayoutWidth;
                        }
                        else
                        {
                            cellWidth = 0f;
                        }

                        if (size.Height <= CurrentArea.GetBounds().Height
                            && size.Width > CurrentArea.GetBounds().Width
                            && size.Width <= cellWidth)
                        {
                            result = false;
                        }
                    }
                }
            }

            if (GetLayoutWidget() is TextRange)
            {
                textRange = GetLayoutWidget() as TextRange;
            }
            else if (GetLayoutWidget() is TextSplitWidget)
            {
                textRange = (GetLayoutWidget() as TextSplitWidget).GetSourceObject() as TextRange;
            }
            else
            {
                textRange = null;
            }
            availableWidth = CurrentArea.GetBounds().Width;

            bool isSingleCharacter = (textRange != null && textRange.Text.Length == 1)
                || (GetLayoutWidget() is TextSplitWidget
                    && (GetLayoutWidget() as TextSplitWidget).GetText() != null
                    && (GetLayoutWidget() as TextSplitWidget).GetText().Length == 1);

            // For one-character text in a cell, the host's client width for that range replaces
            // the area width.
            if (isSingleCharacter && textRange.OwnerParagraph != null)
            {
                if (textRange.OwnerParagraph.IsInCell)
                {
                    availableWidth = GetLayoutHost().GetClientWidth(textRange);
                    if (size.Width > availableWidth)
                        result = true;
                }

                // Whether or not the paragraph is in a cell, an indent beyond the available width
                // forces the result to true.
                if (IsIndentBeyondWidth(textRange))
                    result = true;
            }

            // Symbols in table cells get the same client-width check.
            if (GetLayoutWidget() is Symbol && (GetLayoutWidget() as Symbol).OwnerParagraph.IsInCell)
            {
                availableWidth = GetLayoutHost().GetClientWidth(GetLayoutWidget() as DocumentObject);
                if (size.Width > availableWidth)
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Compares the left margin plus any first-line indent with the page client width or the
        /// cell layout width. When the item or its paragraph is null, both values stay 0 and the
        /// method returns false.
        /// </summary>
        private bool IsIndentBeyondWidth(ParagraphBase item)
        {
            float indent = 0f;
            float availableWidth = 0f;

            if (item != null && item.OwnerParagraph != null)
            {
                DocumentObject owner = item;
                // Climbs the owner chain until it reaches a section or a table or the chain ends;
                // the nearest of the two decides which width applies.
                while (!(owner is Section) && !(owner is Table) && owner.Owner != null)
                {
                    owner = owner.Owner;
                }

                if (owner is Section)
                {
                    RectangleF clientBounds = (PageArea as PageLayoutArea).GetClientBounds();
                    availableWidth = clientBounds.Width;
                }

                if (owner is Table)
                {
                    availableWidth = (item.OwnerParagraph.OwnerTextBody as TableCell).LayoutWidth;
                }

                ParagraphLayoutInfo layoutInfo = ((ILayoutWidget)item.OwnerParagraph).GetLayoutInfo() as ParagraphLayoutInfo;
                if (layoutInfo.HasFirstLineIndent())
                {
                    // Example: a left margin of 500 and a first-line indent of -20 give an indent
                    // of 480, which exceeds an available width of 468, so the method returns true.
                    indent = (float)layoutInfo.GetMargins().GetLeft() + layoutInfo.GetFirstLineIndent();
                }
                else
                {
                    indent = (float)layoutInfo.GetMargins().GetLeft();
                }
            }

            return indent > availableWidth;
        }
        #endregion
    }
}
