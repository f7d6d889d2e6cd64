/*
 * Decides whether the current layout item, taken from adwe(), can be placed at a given size.
 * CanFitInBounds runs the checks in a fixed order and returns false at the first one that objects:
 * content-bound checks for pictures and single-character text, the tab-stop position, floating or
 * page-geometry overflow, text splitting and bookmark names with a given prefix. An item whose
 * text holds a given marker is accepted before any of these are read. FitsTabStops stores the last
 * tab position and some flags in the paragraph's ParagraphLayoutInfo, so later calls for the same
 * paragraph reuse that state instead of computing it again.
 */
using System;
using System.Linq;

internal partial class BookmarkTextFitter : LayoutBase2
{
    /// <summary>
    /// Returns true only when no check objects; the size in A_0 is passed unchanged to each helper
    /// that takes one.
    /// </summary>
    internal bool CanFitInBounds(System.Drawing.SizeF A_0)
    {
        // FitsContentBounds runs before the marker shortcut, so it is evaluated on every call, but
        // its result is read only at the combined overflow test below, where true means rejection.
        bool outOfContentBounds = this.FitsContentBounds(A_0);
        // Items whose text contains the marker are accepted whatever their size.
        if (this.HasBookmarkText())
        {
            return true;
        }
        // A true result here means the item reaches past the stored last tab position, so it is
        // rejected.
        if (this.FitsTabStops(A_0.Width))
        {
            return false;
        }

        object item = this.adwe();
        bool overflows;
        // Pictures and OLE objects go through the floating-layout check; every other item uses the
        // page geometry's own overflow test.
        if (item is WelriTec.Fields.DocPicture || item is WelriTec.Fields.DocOleObject)
        {
            overflows = this.ValidateFloatingLayout(A_0);
        }
        else
        {
            overflows = PageGeometry.tmq(A_0);
        }
        if (overflows || outOfContentBounds)
        {
            return false;
        }

        bool needsSplit = false;
        // Only text ranges and field wrappers are tested for splitting; other items leave
        // needsSplit false.
        if (item is WelriTec.Fields.TextRange || item is FieldWrapper)
        {
            needsSplit = this.NeedsTextSplit(A_0);
        }
        if (needsSplit)
        {
            return false;
        }

        WelriTec.BookmarkStart bookmarkStart = item as WelriTec.BookmarkStart;
        // Bookmark starts and ends are rejected when their names begin with the prefix from b("",
        // 2), even if every size check passed.
        if (bookmarkStart != null && bookmarkStart.Name.StartsWith(WelriTec.BookmarkStart.b("", 2)))
        {
            return false;
        }
        WelriTec.BookmarkEnd bookmarkEnd = item as WelriTec.BookmarkEnd;
        if (bookmarkEnd != null && bookmarkEnd.Name.StartsWith(WelriTec.BookmarkStart.b("", 2)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks a text range's Text first, then a field wrapper's mls() string; a wrapper with a null
    /// mls() and any other item type give false.
    /// </summary>
    private bool HasBookmarkText()
    {
        object item = this.adwe();
        WelriTec.Fields.TextRange textRange = item as WelriTec.Fields.TextRange;
        if (textRange != null && textRange.Text.Contains(WelriTec.BookmarkStart.b("TestDoc.png", 4)))
        {
            return true;
        }

        FieldWrapper field = item as FieldWrapper;
        if (field == null || field.mls() == null)
        {
            return false;
        }
        return field.mls().Contains(WelriTec.BookmarkStart.b("TestDoc.png", 4));
    }

    /// <summary>
    /// Only text ranges are tested; it needs an owner paragraph (the empty-paragraph owner first,
    /// else he()) with at least one tab and adnk() true, otherwise it returns false.
    /// </summary>
    private bool FitsTabStops(float A_0)
    {
        bool flag = false;
        WelriTec.Fields.TextRange textRange = this.adwe() as WelriTec.Fields.TextRange;
        if (textRange == null)
        {
            return flag;
        }

        WelriTec.Documents.Paragraph paragraph;
        if (textRange.OwnerEmptyParagraph != null)
        {
            paragraph = textRange.OwnerEmptyParagraph;
        }
        else
        {
            paragraph = textRange.he();
        }
        if (paragraph == null)
        {
            return flag;
        }

        WelriTec.Section section = paragraph.adoe();
        ParagraphLayoutInfo layoutInfo = ((IHasIdentity)paragraph).Identity() as ParagraphLayoutInfo;
        int tabCount = paragraph.Format.TabsEx.Count;
        if (tabCount <= 0 || !paragraph.adnk())
        {
            return flag;
        }

        // The first call for a paragraph marks it with pdl(true) and stores the last tab's
        // position, stepping back over trailing left-aligned tabs at position 0; tabs [L@72, L@0,
        // L@0] store 72, while all-zero tabs stop at index 0 and store 0.
        if (!layoutInfo.pdk())
        {
            layoutInfo.pdl(true);
            WelriTec.Tab tab = paragraph.Format.TabsEx[tabCount - 1];
            int index = tabCount - 2;
            while (tab.Justification == WelriTec.Documents.TabJustification.Left && tab.Position == 0f && index >= 0)
            {
                tab = paragraph.Format.TabsEx[index];
                index--;
            }
            layoutInfo.pdp(tab.Position);
        }

        TabStopLayout tabStop = ((IHasIdentity)this.adwe()).Identity() as TabStopLayout;
        if (tabStop != null)
        {
            // The right edge in page coordinates is client width plus left margin, e.g. 468 + 72 =
            // 540.
            float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            float margin = tabStop.Margin();
            System.Drawing.RectangleF bounds = PageGeometry.tmv();
            // The edge flag is set only when the tab stop's margin plus the current X reaches the
            // client width, the current stop lies at or past the right edge (compared after
            // rounding to two decimals) or has both values zero, and the stored tab position is
            // itself at least the client width.
            if (margin + bounds.X >= section.PageSetup.ClientWidth)
            {
                bool reachesEdge = Math.Round(tabStop.currentStop.evt(), 2) >= Math.Round(rightEdge, 2)
                    || ((int)tabStop.currentStop.evs() == 0 && tabStop.currentStop.evt() == 0f);
                if (reachesEdge && layoutInfo.pdo() >= section.PageSetup.ClientWidth)
                {
                    layoutInfo.pdn(true);
                }
            }
        }

        // With the paragraph flag set, the item is rejected once its end passes the stored
        // position, e.g. X 400 + width 80 = 480 >= 468.
        if (layoutInfo.pdm())
        {
            System.Drawing.RectangleF area = PageGeometry.tmv();
            if (area.X + A_0 >= layoutInfo.pdo())
            {
                flag = true;
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns true when the size is judged too large; later checks can set the flag again but only
    /// the table and section cases for inline pictures clear it.
    /// </summary>
    private bool FitsContentBounds(System.Drawing.SizeF A_0)
    {
        bool flag = false;
        object item = this.adwe();

        WelriTec.DocumentObject current;
        if (item is WelriTec.Fields.DocPicture)
        {
            current = item as WelriTec.Fields.DocPicture;
        }
        else if (item is WelriTec.Fields.DocOleObject)
        {
            current = (item as WelriTec.Fields.DocOleObject).OlePicture;
        }
        else
        {
            current = item as WelriTec.DocumentObject;
        }

        // The picture checks run only when oxj() reports its flag, the item is not text, and both
        // page-geometry values are nonzero; inside this block any non-picture object is rejected
        // at once.
        if (this.oxj().__n5feceb66ffc86f38d952786c()
            && !(item is WelriTec.Fields.TextRange)
            && !(item is FieldWrapper)
            && PageGeometry.tmm() != 0d
            && PageGeometry.tml() != 0d)
        {
            WelriTec.Fields.DocPicture picture = current as WelriTec.Fields.DocPicture;
            if (picture == null)
            {
                flag = true;
            }
            else if (picture.LayoutInCell || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                // Without a direct owner paragraph, the owner chain is walked up to the nearest
                // paragraph, which may end as null.
                WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
                if (paragraph == null)
                {
                    WelriTec.DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is WelriTec.Documents.Paragraph))
                    {
                        owner = owner.Owner;
                    }
                    paragraph = owner as WelriTec.Documents.Paragraph;
                }

                bool tooTall = A_0.Height > PageGeometry.tmv().Height
                    && paragraph != null
                    && ((IHasIdentity)paragraph).Identity().__n5feceb66ffc86f38d952786c();
                // When oxj()'s second flag is set, height is compared with the bounds' width and
                // width with their height, so the two axes are swapped.
                if (tooTall && !this.oxj().__n4ec9599fc203d176a301536c())
                {
                    flag = true;
                }
                else if (this.oxj().__n4ec9599fc203d176a301536c() && A_0.Height > PageGeometry.tmv().Width)
                {
                    flag = true;
                }

                bool tooWide = A_0.Height <= PageGeometry.tmv().Height && A_0.Width > PageGeometry.tmv().Width;
                if (tooWide && !this.oxj().__n4ec9599fc203d176a301536c())
                {
                    flag = true;
                }
                else if (this.oxj().__n4ec9599fc203d176a301536c()
                    && A_0.Height <= PageGeometry.tmv().Width
                    && A_0.Width > PageGeometry.tmv().Height)
                {
                    flag = true;
                }

                // An inline picture that is only too wide is still accepted if its width fits its
                // table cell or the section's client width.
                if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    WelriTec.DocumentObject wrappingOwner = this.FindWrappingOwner(current);
                    if (wrappingOwner is WelriTec.Table)
                    {
                        float cellWidth = 0f;
                        // The cell is looked for only two owners up; elsewhere cellWidth stays 0
                        // and the table case never clears the flag.
                        if (current.Owner.Owner is WelriTec.TableCell)
                        {
                            cellWidth = (current.Owner.Owner as WelriTec.TableCell).LayoutWidth;
                        }
                        if (A_0.Height <= PageGeometry.tmv().Height
                            && A_0.Width > PageGeometry.tmv().Width
                            && A_0.Width <= cellWidth)
                        {
                            flag = false;
                        }
                    }
                    else if (wrappingOwner is WelriTec.Section)
                    {
                        float clientWidth = (wrappingOwner as WelriTec.Section).PageSetup.ClientWidth;
                        if (A_0.Height <= PageGeometry.tmv().Height
                            && A_0.Width > PageGeometry.tmv().Width
                            && A_0.Width <= clientWidth)
                        {
                            flag = false;
                        }
                    }
                }
            }
        }

        // The second part handles single-character text, taken from the item itself or from a
        // field wrapper's mlt().
        WelriTec.Fields.TextRange textRange;
        if (item is WelriTec.Fields.TextRange)
        {
            textRange = item as WelriTec.Fields.TextRange;
        }
        else if (item is FieldWrapper)
        {
            textRange = (item as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
        }
        else
        {
            textRange = null;
        }
        float availableWidth = PageGeometry.tmv().Width;

        bool singleChar = textRange != null && textRange.Text.Length == 1;
        if (!singleChar)
        {
            FieldWrapper field = item as FieldWrapper;
            singleChar = field != null && field.mls() != null && field.mls().Length == 1;
        }
        // In a cell, a single character is rejected when wider than the width oxl().elt reports;
        // in any paragraph it is also rejected when the paragraph's content is wider than its
        // container.
        if (singleChar && textRange.OwnerParagraph != null)
        {
            if (textRange.OwnerParagraph.IsInCell)
            {
                availableWidth = this.oxl().elt(textRange);
                if (A_0.Width > availableWidth)
                {
                    flag = true;
                }
            }
            if (this.CheckParagraphWidth(textRange))
            {
                flag = true;
            }
        }

        // Symbols in cells are measured in the same way against oxl().elt.
        WelriTec.Fields.Symbol symbol = item as WelriTec.Fields.Symbol;
        if (symbol != null && symbol.he().IsInCell)
        {
            float symbolWidth = this.oxl().elt(item as WelriTec.DocumentObject);
            if (A_0.Width > symbolWidth)
            {
                flag = true;
            }
        }
        return flag;
    }

    /// <summary>
    /// Finds the nearest section or table above the item and compares the owner paragraph's
    /// measured width with the space it has; a null item or missing owner paragraph compares 0 &gt;
    /// 0 and gives false.
    /// </summary>
    private bool CheckParagraphWidth(WelriTec.Fields.ParagraphBase A_0)
    {
        float contentWidth = 0f;
        float availableWidth = 0f;
        if (A_0 != null && A_0.OwnerParagraph != null)
        {
            WelriTec.DocumentObject container = A_0;
            while (!(container is WelriTec.Section) && !(container is WelriTec.Table) && container.Owner != null)
            {
                container = container.Owner;
            }

            // A section uses the width of the layout context's client area; a table uses the
            // LayoutWidth of the nearest enclosing cell, and 0 is kept if no cell is found.
            if (container is WelriTec.Section)
            {
                System.Drawing.RectangleF clientArea = (this.oxc as LayoutContext2).gno();
                availableWidth = clientArea.Width;
            }
            else if (container is WelriTec.Table)
            {
                WelriTec.DocumentObject cell = A_0;
                while (!(cell is WelriTec.TableCell) && cell.Owner != null)
                {
                    cell = cell.Owner;
                }
                if (cell is WelriTec.TableCell)
                {
                    availableWidth = (cell as WelriTec.TableCell).LayoutWidth;
                }
            }

            ParagraphLayoutInfo layoutInfo = ((IHasIdentity)A_0.OwnerParagraph).Identity() as ParagraphLayoutInfo;
            // When pbw() is set, paz() is added to the measured width, e.g. 300 + 20 = 320, which
            // exceeds a 310-wide cell.
            if (layoutInfo.pbw())
            {
                contentWidth = (float)layoutInfo.__nc6f3ac57944a531490cd3990().ipq() + layoutInfo.paz();
            }
            else
            {
                contentWidth = (float)layoutInfo.__nc6f3ac57944a531490cd3990().ipq();
            }
        }
        return contentWidth > availableWidth;
    }
}
