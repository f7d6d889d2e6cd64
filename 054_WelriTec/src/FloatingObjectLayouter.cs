/*
 * Lays out a page's child items inside the given bounds. It first sets a flag, passed to both oyn
 * overloads, from how the first entry of lii lines up with the bounds top and from the cell or
 * paragraph that owns this layout. It then takes children one at a time from ProcessLayoutItem.
 * Text, field results, bookmarks, breaks and inline pictures or shapes are measured and checked
 * against floating items returned by lie, and the bounds shrink to the wrapped area beside each
 * overlap. TryPlaceLineBreak moves the area below a float after a line break that clears all
 * sides. The loop stops when no child remains or the state leaves Unknown.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class FloatingObjectLayouter : LayoutBase2 {
    public override LayoutItem LayoutPage(RectangleF bounds) {
        // The flag stays true unless the checks below find content that begins exactly at the
        // bounds top, with no section start, cell, page break or column break to explain it.
        bool layoutFlag = true;
        // With fewer than two entries in lii, lih is not called and the flag keeps its default.
        if (oyg().eiz() != null && oyg().eiz().lii().Count >= 2) {
            RectangleF firstBox = oyg().eiz().lii().ivk(0).Box();
            // Both tests use exact float equality, so values that differ only by rounding do not
            // match.
            if (firstBox.Bottom == bounds.Top || oyg().eiz().lja().Margins.Top == bounds.Top) {
                oyg().eiz().lih(true);
            }

            TableCell ownerCell = null;
            if (oxr is TableCell) {
                ownerCell = oxr as TableCell;
            } else if (oxr is ElementWrapper) {
                ownerCell = (oxr as ElementWrapper).crh() as TableCell;
            }

            // A cell owner, whether direct or reached through ElementWrapper.crh, skips the whole
            // start-at-top check.
            if (ownerCell == null) {
                bool startsAtTop = false;
                if (oyg().eib().Count > 1 || oyg().eiz().lii().Count > 2) {
                    RectangleF topBox = oyg().eiz().lii().ivk(0).Box();
                    if (topBox.Bottom == bounds.Top) {
                        startsAtTop = true;
                    } else if (Math.Abs(oyg().eiz().lja().Margins.Top) == bounds.Top) {
                        float marginTop = Math.Abs(oyg().eiz().lja().Margins.Top);
                        RectangleF firstItemBox = oyg().eiz().lii().ivk(0).Box();
                        startsAtTop = marginTop > firstItemBox.Bottom;
                    }
                }

                if (startsAtTop) {
                    layoutFlag = false;
                    Paragraph ownerParagraph = null;
                    if (oxr is Paragraph) {
                        ownerParagraph = oxr as Paragraph;
                    } else if (oxr is ElementWrapper) {
                        ownerParagraph = (oxr as ElementWrapper).crh() as Paragraph;
                    }

                    if (oxr != null && ownerParagraph != null) {
                        // A section start whose layout reports pdp restores the flag, except when
                        // the owner is reached through an ElementWrapper.
                        if (ownerParagraph.IsStartOfSection
                            && (oxr.__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pdp()
                            && !(oxr is ElementWrapper)) {
                            layoutFlag = true;
                        } else if (ownerParagraph.IsInCell
                            || ownerParagraph.Format.PageBreakBefore
                            || (ownerParagraph.hi as ParagraphLayout).StartsWithColumnBreak()) {
                            layoutFlag = true;
                        }
                    }
                } else if (oyg().eib().Count == 1) {
                    Paragraph paragraph = oxr as Paragraph;
                    if (paragraph != null && paragraph.IsStartOfSection && paragraph.Format.BeforeAutoSpacing) {
                        layoutFlag = false;
                    }
                }
            }
        }

        // Both overloads get the same flag, the full rectangle first and then its location.
        this.oyn(bounds, layoutFlag);
        this.oyn(bounds.Location, layoutFlag);

        while (true) {
            LayoutBase2 child = ProcessLayoutItem();
            if (child == null) {
                // Only when oyx is set does running out of children choose between Breaked and
                // Fitted; otherwise oxp is left unchanged.
                if (oyx) {
                    bool sectionEnds = CurrentLayoutContext.Owner() is Section
                        && oyv is Paragraph
                        && oyv.__n6b86b273ff34fce19d6b804e() is ParagraphLayout
                        && (oyv.__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcl();
                    bool paragraphEnds = CurrentLayoutContext.Owner() is Paragraph
                        && CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e() is ParagraphLayout
                        && (CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcl()
                        && (CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pch();
                    if (sectionEnds || paragraphEnds) {
                        oxp = LayoutState.Breaked;
                    } else {
                        oxp = LayoutState.Fitted;
                    }
                }
                break;
            }

            child.oyn(oym());

            bool isInlineContent = child.oyk() is TextRange
                || child.oyk() is FieldResult
                || child.oyk() is BookmarkStart
                || child.oyk() is BookmarkEnd
                || child.oyk() is Break
                || (child.oyk() is DocPicture && (child.oyk() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                || (child.oyk() is ShapeObject && (child.oyk() as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline);

            if (isInlineContent) {
                SizeF contentSize = MeasureContent(child);
                bool isPictureOrShape = child.oyk() is DocPicture || child.oyk() is ShapeObject;
                // Pictures and shapes keep their measured width, while text uses the full width of
                // the current client area.
                float width = isPictureOrShape ? contentSize.Width : oyf().tnq().Width;
                Paragraph anchorParagraph = child.oyk() is ParagraphBase
                    ? (child.oyk() as ParagraphBase).OwnerParagraph
                    : null;

                RectangleF clientArea = oyf().tnq();
                RectangleF floatBounds = new RectangleF(clientArea.Location, new SizeF(width, contentSize.Height));
                FloatingItem floatingItem = oyg().eiz().lie(floatBounds, child.oyk());
                float top = oyf().tnq().Location.Y;
                // The wrap flag and stored bottom are reset before searching, so leftovers from an
                // earlier pass are not reused.
                child.oyk().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90(false);
                child.oyk().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(float.MinValue);

                // Each successful placement has moved the client area below the float, so the
                // float rectangle is rebuilt at the new location and searched again.
                while (TryPlaceLineBreak(child, bounds, ref floatingItem)) {
                    floatBounds = new RectangleF(oyf().tnq().Location, floatBounds.Size);
                    floatingItem = oyg().eiz().lie(floatBounds, child.oyk());
                }

                // The loop repeats until lie returns an item with an empty hjl rectangle, which
                // means the content no longer overlaps a float.
                while (!floatingItem.hjl().IsEmpty) {
                    RectangleF wrappedBounds = GetWrappedBounds(floatingItem, oyf().tnq(), bounds, anchorParagraph, isPictureOrShape, floatBounds.Height, top);
                    if (wrappedBounds.IsEmpty) {
                        floatingItem = new FloatingItem();
                        continue;
                    }

                    child.oyk().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90(true);
                    CellFormat2 format = child.oyk().__n6b86b273ff34fce19d6b804e();
                    // The float's bottom is saved on the child's format, together with the wrap
                    // flag set just above.
                    format.__n5feceb66ffc86f38d952786c(floatingItem.hjl().Bottom);
                    oyt(wrappedBounds);
                    bounds = wrappedBounds;

                    // When the wrapped area starts left of the float, pictures and shapes keep
                    // their measured width. The exception is a float that wraps Left while the
                    // client width compares at or above 18 (tolerance 0.005); then they take the
                    // client width. Text takes the wrapped area's width.
                    if (wrappedBounds.Left < floatingItem.hjl().Left) {
                        if (child.oyk() is DocPicture || child.oyk() is ShapeObject) {
                            if (floatingItem.hjn().hiy() == TextWrappingType.Left
                                && FloatComparer.cnw(oyf().tnq().Width, 18f, 0.005f) >= 0) {
                                width = oyf().tnq().Width;
                            }
                            floatBounds = new RectangleF(wrappedBounds.Location, new SizeF(width, floatBounds.Height));
                        } else {
                            floatBounds = new RectangleF(wrappedBounds.Location, new SizeF(wrappedBounds.Width, floatBounds.Height));
                        }
                    } else {
                        floatBounds = new RectangleF(wrappedBounds.Location, floatBounds.Size);
                    }

                    // Moving top to the float's bottom gives the next GetWrappedBounds call the
                    // position just below the current float.
                    top = floatingItem.hjl().Bottom;
                    floatingItem = oyg().eiz().lie(floatBounds, child.oyk());
                }
            }

            child.oye().__n3fdba35f04dc8c462986c992(oye().__nb17ef6d19c7a5b1ee83b907c());
            child.oyg().emn(oyf());
            __nef2d127de37b942baad06145(child);
            ozl(child);

            // Any child that sets a state other than Unknown ends the loop.
            if (oyd() != LayoutState.Unknown) {
                break;
            }
        }

        // Columns are balanced once, after all children have been placed or the loop has broken.
        BalanceColumns();
        return CurrentLayoutContext;
    }

    /// <summary>
    /// Returns true only for a text range that overlaps a float and follows a Break, or is marked
    /// IsAddForBreak, where the resolved break is a line break that clears All. On true, the area
    /// below the float becomes the new client area and floatingItem is reset.
    /// </summary>
    private bool TryPlaceLineBreak(LayoutBase2 child, RectangleF bounds, ref FloatingItem floatingItem) {
        if (floatingItem.hjl().IsEmpty || !(child.oyk() is TextRange)) {
            return false;
        }

        TextRange textRange = child.oyk() as TextRange;
        if (!(textRange.PreviousSibling is Break) && !textRange.IsAddForBreak) {
            return false;
        }

        // When the previous sibling is not a Break, the last item of the owner paragraph is tried,
        // and after it the last item of the owner empty paragraph.
        Break lineBreak = textRange.PreviousSibling as Break;
        if (lineBreak == null && textRange.OwnerParagraph != null) {
            lineBreak = textRange.OwnerParagraph.LastItem as Break;
        }
        if (lineBreak == null && textRange.OwnerEmptyParagraph != null) {
            lineBreak = textRange.OwnerEmptyParagraph.LastItem as Break;
        }

        if (lineBreak == null
            || lineBreak.BreakType != BreakType.LineBreak
            || lineBreak.ClearType != AnchorKind.All) {
            return false;
        }

        float floatBottom = floatingItem.hjl().Bottom;
        // Keeps the bottom edge fixed. For example, a top of 100, a height of 500 and a float
        // bottom of 160 give a remaining area at Y 160 with height 440.
        RectangleF remaining = new RectangleF(bounds.X, floatBottom, bounds.Width, bounds.Height - (floatBottom - bounds.Top));
        oyt(remaining);
        floatingItem = new FloatingItem();
        return true;
    }
}
