internal partial class DocumentLayouter2 : TableLayoutBase {
    [System.Runtime.CompilerServices.SpecialName()]
    protected DocumentContext2 GetSourceList() {
        // Uses an 'as' cast, so this returns null when cry is not a DocumentContext2, and callers
        // dereference the result without checking.
        return this.cry as DocumentContext2;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    protected LayoutItem FindFieldRange() {
        // The item at currentIndex is read only when 0 <= currentIndex < the source list's count
        // (its parameterless call). For example, currentIndex -1, or currentIndex 3 with a count
        // of 3, both leave item null.
        bool inRange = false;
        if (this.currentIndex > -1) {
            inRange = this.currentIndex < this.GetSourceList().__n5feceb66ffc86f38d952786c();
        }
        LayoutItem item = inRange ? this.GetSourceList().__n5feceb66ffc86f38d952786c(this.currentIndex) : null;

        // A hyperlink field start stores a clone of itself in csn().nuf. The block below clears it
        // only when the FieldEnd reached is that clone's End, so an unrelated field end leaves the
        // stored hyperlink in place.
        if (item is WelriTec.Fields.Field) {
            if ((item as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink) {
                this.csn().nuf = (item as WelriTec.Fields.Field).Clone() as WelriTec.Fields.Field;
            }
        } else if (item is WelriTec.Fields.FieldMark && (item as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd) {
            if ((this.csn().nuf != null) && (this.csn().nuf.End == item)) {
                this.csn().nuf = null;
            }
        }

        // A field of unknown type with non-empty code and no FieldMark right after it is not laid
        // out as a field. It is swapped for a new TextRange that shows the code text, carries the
        // field's character format and owner, and is flagged IsFieldToTextRange.
        if (item is WelriTec.Fields.Field
                && (item as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldUnknown
                && !string.IsNullOrEmpty((item as WelriTec.Fields.Field).Code)
                && !((item as WelriTec.Fields.Field).NextSibling is WelriTec.Fields.FieldMark)) {
            WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
            WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange(field.Document);
            range.Text = field.Code;
            range.ApplyCharacterFormat(field.CharacterFormat);
            range.IsFieldToTextRange = true;
            range.FieldOwner = field.Owner;
            // ft is copied only when the field has one, so a null ft never overwrites the range's
            // own value.
            if (field.ft != null) {
                range.ft = field.ft;
            }
            return range;
        }

        WelriTec.Fields.FieldMark mark = item as WelriTec.Fields.FieldMark;
        // This path applies only to a mark whose Type equals 0 and which does not directly follow
        // a Field.
        if (mark != null && mark.Type == 0 && !(mark.PreviousSibling is WelriTec.Fields.Field)) {
            WelriTec.Fields.TextRange next = mark.NextSibling as WelriTec.Fields.TextRange;
            if (next != null
                    && next.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange
                    && next.ft != null
                    && next.ft.__n6b86b273ff34fce19d6b804e()) {
                // The scan stops at the first FieldMark of any type after currentIndex. Only a
                // FieldEnd triggers the skip; any other mark falls through and the original mark
                // is returned. For example, with currentIndex 4, a FieldEnd at 7 and a count of
                // 10, currentIndex becomes 8 and item 8 is returned. With a count of 8 it becomes
                // 8 and null is returned.
                int index = this.currentIndex + 1;
                int count = this.GetSourceList().__n5feceb66ffc86f38d952786c();
                WelriTec.Fields.FieldMark nextMark = null;
                for (; index < count; ++index) {
                    if (this.GetSourceList().__n5feceb66ffc86f38d952786c(index) is WelriTec.Fields.FieldMark) {
                        nextMark = this.GetSourceList().__n5feceb66ffc86f38d952786c(index) as WelriTec.Fields.FieldMark;
                        break;
                    }
                }
                if (nextMark != null && nextMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd) {
                    // This moves the shared cursor as a side effect, so the caller resumes after
                    // the skipped field end rather than at the mark.
                    this.currentIndex = index + 1;
                    if (this.currentIndex >= count) {
                        return null;
                    }
                    return this.GetSourceList().__n5feceb66ffc86f38d952786c(this.currentIndex);
                }
            }
        }

        // An OLE object whose picture does not wrap inline is replaced by that picture, so the
        // picture, not the object, is what gets laid out.
        if (item is WelriTec.Fields.DocOleObject
                && (item as WelriTec.Fields.DocOleObject).OlePicture != null
                && (item as WelriTec.Fields.DocOleObject).OlePicture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            return (item as WelriTec.Fields.DocOleObject).OlePicture;
        }
        return item;
    }

    private LayoutItem GetNextItem() {
        LayoutItem none = null;
        LayoutItem e = none;
        // This peeks at the item after currentIndex without moving the cursor. When currentIndex
        // is -1 it yields item 0, and past the end it yields null.
        if (this.currentIndex + 1 > -1) {
            bool p = this.currentIndex + 1 < this.GetSourceList().__n5feceb66ffc86f38d952786c();
            if (p) {
                e = this.GetSourceList().__n5feceb66ffc86f38d952786c(this.currentIndex + 1);
            }
        }
        return e;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal int GetCurrentIndex() {
        return this.currentIndex;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetCurrentIndex(int index) {
        // No bounds check is made here. FindFieldRange and GetNextItem treat an out-of-range index
        // as "no item".
        this.currentIndex = index;
    }

    public DocumentLayouter2(DocumentContext2 context, DataSource2 dataSource) : base(context, dataSource) {
    }

    public override LayoutBox3 ArrangeRect(System.Drawing.RectangleF layoutArea) {
        // Defaults to true and is passed to both csu calls below. It becomes false only through
        // the column-top and section-start checks that follow.
        bool resetPosition = true;
        // The position checks run only when nrt() exists and its scm() list holds at least two
        // entries. The comparisons are exact float equalities against layoutArea.Top.
        if (this.csn().nrt() != null && this.csn().nrt().scm().Count >= 2) {
            System.Drawing.RectangleF firstBounds = this.csn().nrt().scm()[0].Bounds();
            if (firstBounds.Bottom == layoutArea.Top || this.csn().nrt().sdd().Margins.Top == layoutArea.Top) {
                this.csn().nrt().scl(true);
            }

            // The cell is taken either from cry itself or from the element returned by oyz() when
            // cry is a LayoutContainer. The paragraph lookup below follows the same pattern.
            WelriTec.TableCell cell = null;
            if (this.cry is WelriTec.TableCell) {
                cell = this.cry as WelriTec.TableCell;
            } else if (this.cry is LayoutContainer && (this.cry as LayoutContainer).oyz() is WelriTec.TableCell) {
                cell = (this.cry as LayoutContainer).oyz() as WelriTec.TableCell;
            }

            bool atColumnTop = false;
            // This only applies outside a table cell with more than one nqx() entry. The area
            // counts as the top of a column when its top equals the bottom of the first scm()
            // entry, or equals a top margin that lies below that bottom.
            if (cell == null && this.csn().nqx().Count > 1) {
                System.Drawing.RectangleF columnBounds = this.csn().nrt().scm()[0].Bounds();
                if (columnBounds.Bottom == layoutArea.Top) {
                    atColumnTop = true;
                } else if (this.csn().nrt().sdd().Margins.Top == layoutArea.Top
                        && this.csn().nrt().sdd().Margins.Top > this.csn().nrt().scm()[0].Bounds().Bottom) {
                    atColumnTop = true;
                }
            }

            if (atColumnTop) {
                resetPosition = false;
                WelriTec.Documents.Paragraph paragraph = null;
                if (this.cry is WelriTec.Documents.Paragraph) {
                    paragraph = this.cry as WelriTec.Documents.Paragraph;
                } else if (this.cry is LayoutContainer && (this.cry as LayoutContainer).oyz() is WelriTec.Documents.Paragraph) {
                    paragraph = (this.cry as LayoutContainer).oyz() as WelriTec.Documents.Paragraph;
                }
                if (this.cry != null && paragraph != null) {
                    // Even at a column top, the position is reset for a section-start paragraph
                    // whose layout box reports iqk() (unless cry is a container), for a paragraph
                    // in a cell, for one with page break before, or for one with a leading break.
                    if ((paragraph.IsStartOfSection
                                && (this.cry.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).iqk()
                                && !(this.cry is LayoutContainer))
                            || paragraph.IsInCell
                            || paragraph.Format.PageBreakBefore
                            || (paragraph.ft as ParagraphLayoutBox).HasLeadingBreak()) {
                        resetPosition = true;
                    }
                }
            } else if (cell == null && this.csn().nqx().Count == 1) {
                WelriTec.Documents.Paragraph paragraph = this.cry as WelriTec.Documents.Paragraph;
                if (paragraph != null && paragraph.IsStartOfSection && paragraph.Format.IsSpacingBeforeAuto) {
                    resetPosition = false;
                }
            }
        }

        this.csu(layoutArea, resetPosition);
        this.csu(layoutArea.Location, resetPosition);

        while (true) {
            // Children are pulled one at a time until none remains or csk() reports a nonzero
            // value after a child is laid out.
            TableLayoutBase child = __n4e07408562bedb8b60ce05c1();
            if (child != null) {
                child.csu(cst());
            }
            if (child == null) {
                // Once children run out, crw is set only if jtt is set: Breaked when the relevant
                // paragraph layout box reports ipg() (and ipc() for a paragraph container),
                // otherwise Fitted.
                if (this.jtt) {
                    if ((this.crz.Container() is WelriTec.Section)
                            && this.jtr != null
                            && this.jtr is WelriTec.Documents.Paragraph
                            && this.jtr.__n6b86b273ff34fce19d6b804e() is ParagraphLayoutBox
                            && (this.jtr.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).ipg()) {
                        crw = global::LayoutState.Breaked;
                    } else if ((this.crz.Container() is WelriTec.Documents.Paragraph)
                            && (this.crz.Container().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutBox)
                            && (this.crz.Container().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).ipg()
                            && (this.crz.Container().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).ipc()) {
                        crw = global::LayoutState.Breaked;
                    } else {
                        crw = global::LayoutState.Fitted;
                    }
                }
                break;
            }

            // Only these content kinds go through line-break and wrap handling. Pictures and
            // shapes qualify only when they wrap inline.
            bool inlineItem = (child.csr() is WelriTec.Fields.TextRange)
                || (child.csr() is TextPiece)
                || (child.csr() is WelriTec.BookmarkStart)
                || (child.csr() is WelriTec.BookmarkEnd)
                || (child.csr() is WelriTec.Break)
                || ((child.csr() is WelriTec.Fields.DocPicture) && (child.csr() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                || ((child.csr() is WelriTec.Fields.ShapeObject) && (child.csr() as WelriTec.Fields.ShapeObject).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline);

            if (inlineItem) {
                System.Drawing.SizeF size = MeasureContent(child);
                bool isGraphic = (child.csr() is WelriTec.Fields.DocPicture) || (child.csr() is WelriTec.Fields.ShapeObject);
                // Graphics reserve their measured width, while text reserves the whole current
                // line width from csm().xne(), so the wrap test covers the full line.
                float width = isGraphic ? size.Width : this.csm().xne().Width;
                WelriTec.Documents.Paragraph owner = (child.csr() is WelriTec.Fields.ParagraphBase)
                    ? (child.csr() as WelriTec.Fields.ParagraphBase).OwnerParagraph
                    : null;
                System.Drawing.RectangleF itemRect = new System.Drawing.RectangleF(this.csm().xne().Location, new System.Drawing.SizeF(width, size.Height));
                WrapInfo wrap = this.csn().nrt().scl(itemRect, child.csr());
                float previousBottom = this.csm().xne().Location.Y;

                // LayoutLineBreak may move the position through wrap. Each time it returns true,
                // the rectangle is rebuilt at the new location with the same size and the wrap is
                // queried again.
                while (LayoutLineBreak(child, layoutArea, ref wrap)) {
                    itemRect = new System.Drawing.RectangleF(this.csm().xne().Location, itemRect.Size);
                    wrap = this.csn().nrt().scl(itemRect, child.csr());
                }

                // As long as the wrap rectangle is non-empty, the item is fitted into the area
                // computed around it. An empty area replaces wrap with a fresh WrapInfo, and the
                // loop condition is tested again.
                while (!wrap.sgz().IsEmpty) {
                    System.Drawing.RectangleF area = ComputeFloatingBoundsCore(wrap, this.csm().xne(), layoutArea, owner, isGraphic, itemRect.Height, previousBottom);
                    if (area.IsEmpty) {
                        wrap = new WrapInfo();
                        continue;
                    }
                    cta(area);
                    // The narrowed area replaces layoutArea for every later child and later
                    // LayoutLineBreak call, not only for this one.
                    layoutArea = area;
                    // When the free area starts left of the wrap rectangle, graphics keep their
                    // own width while text takes the area's width. Otherwise the rectangle just
                    // moves and keeps its size.
                    if (area.Left < wrap.sgz().Left) {
                        if ((child.csr() is WelriTec.Fields.DocPicture) || (child.csr() is WelriTec.Fields.ShapeObject)) {
                            itemRect = new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(width, itemRect.Height));
                        } else {
                            itemRect = new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(area.Width, itemRect.Height));
                        }
                    } else {
                        itemRect = new System.Drawing.RectangleF(area.Location, itemRect.Size);
                    }
                    // The wrap's bottom is remembered and passed to the next
                    // ComputeFloatingBoundsCore call as previousBottom.
                    previousBottom = wrap.sgz().Bottom;
                    wrap = this.csn().nrt().scl(itemRect, child.csr());
                }
            }

            // Each child receives data from this layouter's csl() and csm() before DispatchLayout
            // runs, so it starts from the current position.
            child.csl().__n4fc82b26aecb47d2868c4efb(this.csl().__n3fdba35f04dc8c462986c992());
            child.csn().nvg(this.csm());
            DispatchLayout(child);
            OnLayoutStateChanged(child);
            // A nonzero csk() ends the loop early, leaving any remaining children for a later
            // pass.
            if (this.csk() != 0) {
                break;
            }
        }

        // Columns are re-laid out once after all children have been processed, and crz is returned
        // as the arranged box.
        RelayoutColumns();
        return this.crz;
    }
}
