internal partial class DocumentLayoutHelper : LayoutBase {
    /// <summary>
    /// Returns false unless the owner is a TextRange inside a paragraph that has tabs and for which
    /// cag() holds. Otherwise it may mark the paragraph's items as out of area, then reports
    /// whether the current x plus width reaches the paragraph's cached last tab position.
    /// </summary>
    private bool ExceedsLastTab(float width) {
        WelriTec.Documents.Paragraph paragraph;
        WelriTec.Section section;
        int tabCount;
        WelriTec.Tab tab;
        int index;
        TabLayout tabLayout;
        float rightEdge;
        System.Drawing.RectangleF bounds;

        if (!(GetOwner() is WelriTec.Fields.TextRange)) {
            return false;
        }
        // OwnerEmptyParagraph, when set, is used in place of the paragraph from afj().
        if ((GetOwner() as WelriTec.Fields.TextRange).OwnerEmptyParagraph != null) {
            paragraph = (GetOwner() as WelriTec.Fields.TextRange).OwnerEmptyParagraph;
        } else {
            paragraph = (GetOwner() as WelriTec.Fields.TextRange).afj();
        }
        if (paragraph == null) {
            return false;
        }
        section = paragraph.cat();
        tabCount = paragraph.Format.Tabs.Count;
        if (tabCount <= 0) {
            return false;
        }
        if (!paragraph.cag()) {
            return false;
        }
        // The last tab position is computed once per paragraph; the flag is set first so later
        // calls reuse LastTabPosition. The loop walks back past left-aligned tabs at position 0.
        // Example: tabs [Center@72, Left@0] give tab = Left@0, then Tabs[0], so LastTabPosition is
        // 72. A single Left@0 tab leaves it at 0.
        if (!paragraph.HasCalculatedTabPosition) {
            paragraph.HasCalculatedTabPosition = true;
            tab = paragraph.Format.Tabs[tabCount - 1];
            index = tabCount - 2;
            while (tab.Justification == WelriTec.Documents.TabJustification.Left && tab.Position == 0f && index >= 0) {
                tab = paragraph.Format.Tabs[index];
                index--;
            }
            paragraph.LastTabPosition = tab.Position;
        }
        if (((IIndexable)GetOwner()).GetLayoutInfo() is TabLayout) {
            tabLayout = ((IIndexable)GetOwner()).GetLayoutInfo() as TabLayout;
            // Right edge in page coordinates, e.g. ClientWidth 451 plus left margin 72 gives 523.
            rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            // The flag is only considered once the tab layout's extra offset plus the current x
            // reaches the client width.
            if (tabLayout.GetExtraOffset() + LayoutMetrics.hvb().X >= section.PageSetup.ClientWidth) {
                // Both sides are rounded to two decimals so tiny float differences do not decide
                // the comparison. The second test accepts a current tab whose ejv() and ejw() are
                // both zero.
                if (System.Math.Round((double)tabLayout.CurrentTab.ejw(), 2) >= System.Math.Round((double)rightEdge, 2)
                    || (tabLayout.CurrentTab.ejv() == 0 && tabLayout.CurrentTab.ejw() == 0f)) {
                    if (paragraph.LastTabPosition >= section.PageSetup.ClientWidth) {
                        paragraph.IsItemsOutOfArea = true;
                    }
                }
            }
        }
        // This method never clears IsItemsOutOfArea, so once set it stays set for the paragraph
        // across later calls.
        if (!paragraph.IsItemsOutOfArea) {
            return false;
        }
        bounds = LayoutMetrics.hvb();
        // Example: x 400 with width 60 against LastTabPosition 450 gives 460 >= 450, so true.
        return bounds.X + width >= paragraph.LastTabPosition;
    }

    /// <summary>
    /// Builds the result step by step: picture-like owners are tested first, then one-character
    /// text in cells or wider than its container, then symbols in cells. Later steps only set true,
    /// except the inline-anchor check, which can reset an earlier true to false.
    /// </summary>
    private bool IsObjectOutOfArea(System.Drawing.SizeF size) {
        WelriTec.DocumentObject target;
        WelriTec.Documents.Paragraph paragraph;
        WelriTec.DocumentObject current, anchor;
        float cellWidth, clientWidth;
        WelriTec.Fields.TextRange textRange;
        float objectWidth;
        bool result = false;

        // An OLE object is measured through its OlePicture, so the picture branch below can apply
        // to it.
        if (GetOwner() is WelriTec.Fields.DocPicture) {
            target = GetOwner() as WelriTec.Fields.DocPicture;
        } else if (GetOwner() is WelriTec.Fields.DocOleObject) {
            target = (GetOwner() as WelriTec.Fields.DocOleObject).OlePicture;
        } else {
            target = GetOwner() as WelriTec.DocumentObject;
        }

        // The picture checks run only for non-text owners when eio() reports the state above and
        // both hut() and hus() are non-zero.
        if (eio().__n5feceb66ffc86f38d952786c()
            && !(GetOwner() is WelriTec.Fields.TextRange)
            && !(GetOwner() is TextSegment)
            && LayoutMetrics.hut() != 0d
            && LayoutMetrics.hus() != 0d) {
            if (target is WelriTec.Fields.DocPicture) {
                if ((target as WelriTec.Fields.DocPicture).LayoutInCell
                    || (target as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                    // Without a direct OwnerParagraph, the owner chain is walked up to the nearest
                    // Paragraph, or null if none is found.
                    paragraph = (target as WelriTec.Fields.DocPicture).OwnerParagraph;
                    if (paragraph == null) {
                        current = (target as WelriTec.Fields.DocPicture).Owner;
                        while (current != null && !(current is WelriTec.Documents.Paragraph)) {
                            current = current.Owner;
                        }
                        paragraph = current as WelriTec.Documents.Paragraph;
                    }

                    // The object is too tall for the remaining bounds. In vertical text the axes
                    // swap, so height is compared with the bounds' width.
                    if (size.Height > LayoutMetrics.hvb().Height
                        && paragraph != null
                        && ((IIndexable)paragraph).GetLayoutInfo().__n5feceb66ffc86f38d952786c()
                        && !eio().verticalParagraphText) {
                        result = true;
                    } else if (eio().verticalParagraphText && size.Height > LayoutMetrics.hvb().Width) {
                        result = true;
                    }

                    // The object fits in height but is too wide; the vertical case swaps the axes
                    // the same way.
                    if (size.Height <= LayoutMetrics.hvb().Height
                        && size.Width > LayoutMetrics.hvb().Width
                        && !eio().verticalParagraphText) {
                        result = true;
                    } else if (eio().verticalParagraphText
                        && size.Height <= LayoutMetrics.hvb().Width
                        && size.Width > LayoutMetrics.hvb().Height) {
                        result = true;
                    }

                    // Inline pictures that fit in height but exceed the bounds' width are accepted
                    // again when they fit the anchor's full width. Example: bounds width 200,
                    // picture 300 wide, section client width 451 gives false.
                    if ((target as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                        anchor = FindLayoutAnchor(target);
                        if (anchor is WelriTec.Table) {
                            if (target.Owner.Owner is WelriTec.TableCell) {
                                cellWidth = (target.Owner.Owner as WelriTec.TableCell).LayoutWidth;
                            } else {
                                // When the picture's grandparent is not a cell, cellWidth stays 0,
                                // so the reset below cannot happen.
                                cellWidth = 0f;
                            }
                            if (size.Height <= LayoutMetrics.hvb().Height
                                && size.Width > LayoutMetrics.hvb().Width
                                && size.Width <= cellWidth) {
                                result = false;
                            }
                        } else if (anchor is WelriTec.Section) {
                            clientWidth = (anchor as WelriTec.Section).PageSetup.ClientWidth;
                            if (size.Height <= LayoutMetrics.hvb().Height
                                && size.Width > LayoutMetrics.hvb().Width
                                && size.Width <= clientWidth) {
                                result = false;
                            }
                        }
                    }
                }
            } else {
                // Any other target that passes the guard, such as one that is not a DocPicture,
                // counts as out of area.
                result = true;
            }
        }

        // A TextSegment is resolved to its source TextRange when that source is one.
        if (GetOwner() is WelriTec.Fields.TextRange) {
            textRange = GetOwner() as WelriTec.Fields.TextRange;
        } else if (GetOwner() is TextSegment) {
            textRange = (GetOwner() as TextSegment).Source as WelriTec.Fields.TextRange;
        } else {
            textRange = null;
        }

        if ((textRange != null && textRange.Text.Length == 1)
            || (GetOwner() is TextSegment
                && (GetOwner() as TextSegment).Text != null
                && (GetOwner() as TextSegment).Text.Length == 1)) {
            // A one-character segment whose source is not a TextRange has no textRange and is
            // skipped at this point.
            if (textRange != null && textRange.OwnerParagraph != null) {
                if (textRange.OwnerParagraph.IsInCell) {
                    // The value returned by GetAvailableHeight is used as the limit for the
                    // object's width.
                    objectWidth = eiq().GetAvailableHeight((WelriTec.DocumentObject)textRange);
                    if (size.Width > objectWidth) {
                        result = true;
                    }
                }
                // The paragraph test can only add true; it never clears an earlier result.
                if (CheckParagraphWidth(textRange)) {
                    result = true;
                }
            }
        }

        // Symbols in a cell get the same width test as one-character text.
        if (GetOwner() is WelriTec.Fields.Symbol && (GetOwner() as WelriTec.Fields.Symbol).OwnerParagraph.IsInCell) {
            objectWidth = eiq().GetAvailableHeight(GetOwner() as WelriTec.DocumentObject);
            if (size.Width > objectWidth) {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true when the paragraph's content width exceeds its container width. The container
    /// is found by walking owners up to a Section (the section layouter's LastBounds width) or a
    /// Table (the owning cell's LayoutWidth). With a null item both widths stay 0, so the result is
    /// false.
    /// </summary>
    private bool CheckParagraphWidth(WelriTec.Fields.ParagraphBase item) {
        WelriTec.DocumentObject current;
        CellContentMetrics metrics;
        float contentWidth = 0f;
        float availableWidth = 0f;

        if (item != null && item.OwnerParagraph != null) {
            current = item;
            // The walk also stops at the root. If no Section or Table is reached, availableWidth
            // stays 0, so any positive content width returns true.
            while (!(current is WelriTec.Section) && !(current is WelriTec.Table) && current.Owner != null) {
                current = current.Owner;
            }
            if (current is WelriTec.Section) {
                availableWidth = (LayoutContext as SectionLayouter).LastBounds.Width;
            } else if (current is WelriTec.Table) {
                availableWidth = (item.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).LayoutWidth;
            }
            metrics = ((IIndexable)item.OwnerParagraph).GetLayoutInfo() as CellContentMetrics;
            // When cdw() holds, ccq() is added to the width from ucp().
            if (metrics.cdw()) {
                contentWidth = (float)metrics.__n4fc82b26aecb47d2868c4efb().ucp() + metrics.ccq();
            } else {
                contentWidth = (float)metrics.__n4fc82b26aecb47d2868c4efb().ucp();
            }
        }
        return contentWidth > availableWidth;
    }
}
