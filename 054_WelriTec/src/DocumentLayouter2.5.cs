internal partial class DocumentLayouter2 : TableLayoutBase {
    protected virtual TableLayoutBase CreateNextLayouter() {
        while (true) {
            LayoutItem item = jty();
            jtr = item;
            if (item == null) {
                jtt = true;
                return null;
            }

            // Items flagged through their layout box are skipped, unless the current container is
            // a table with text wrapping around it.
            if (item.__n6b86b273ff34fce19d6b804e() != null && item.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e() && (!(jtz() is WelriTec.Table) || !(jtz() as WelriTec.Table).TableFormat.WrapTextAround)) {
                // Every skip follows the same rule: move to the next item and retry, or, when the
                // cursor cannot advance, mark the layout as finished and return null.
                if (AdvanceCursor()) {
                    continue;
                }

                jtt = true;
                return null;
            }

            if (item is WelriTec.Break && (item as WelriTec.Break).BreakType != WelriTec.Documents.BreakType.LineBreak) {
                WelriTec.Break ebreak = item as WelriTec.Break;
                WelriTec.Documents.Paragraph ownerParagraph = ebreak.fq();
                // Page and column breaks inside a framed paragraph are skipped rather than laid
                // out.
                if (ownerParagraph != null && (((LayoutItem)ownerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).GetIsFrame()) {
                    if (AdvanceCursor()) {
                        continue;
                    }

                    jtt = true;
                    return null;
                }

                // A page break that is the last child of its paragraph, outside the last paragraph
                // of the document, may be redundant with a following new-page section break.
                if (ownerParagraph != null && ebreak.BreakType == WelriTec.Documents.BreakType.PageBreak && ownerParagraph.ChildObjects.LastItem == ebreak && !ownerParagraph.IsEndOfDocument) {
                    // The break counts as section-ending when its paragraph ends the section, or
                    // when the only thing after it is an empty paragraph that ends the section.
                    if (ownerParagraph.IsEndOfSection || (ownerParagraph.NextSibling is WelriTec.Documents.Paragraph && (ownerParagraph.NextSibling as WelriTec.Documents.Paragraph).ChildObjects.Count == 0 && (ownerParagraph.NextSibling as WelriTec.Documents.Paragraph).IsEndOfSection)) {
                        WelriTec.Section section = ownerParagraph.wgj();
                        WelriTec.Section section2 = section.NextSibling as WelriTec.Section;
                        // The next section already starts on a new page, so layout stops here;
                        // laying out the break too would produce an extra blank page.
                        if (section2 != null && section2.BreakCode == WelriTec.Documents.SectionBreakType.NewPage) {
                            jtt = true;
                            return null;
                        }
                    }
                }
            }

            // A hyperlink field followed directly by its end mark has no display text, so it is
            // skipped.
            if (item is WelriTec.Fields.Field && (item as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink && (item as WelriTec.Fields.Field).NextSibling is WelriTec.Fields.FieldMark && ((item as WelriTec.Fields.Field).NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd) {
                if (AdvanceCursor()) {
                    continue;
                }

                jtt = true;
                return null;
            }

            // A shape whose object type is a text box, but which is not a TextBox instance, is
            // laid out through its first paragraph. That paragraph is re-parented to the shape's
            // owner first, and the loop returns on the first element.
            if (item is WelriTec.Fields.ShapeObject && !(item is WelriTec.Fields.TextBox) && (item as WelriTec.Fields.ShapeObject).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextBox) {
                foreach (object current in (item as WelriTec.Fields.ShapeObject).AutoShapeTextCollection) {
                    (current as WelriTec.Fields.ParagraphBase).ams((item as WelriTec.Fields.ShapeObject).OwnerBase);
                    return csu(current as LayoutItem, cse, (float)csd.xmu());
                }
            }

            // A wrapper that holds a picture and nothing in its other slot is replaced by the
            // picture itself, which is re-owned by the wrapper's paragraph.
            if (item is DocumentObjectWrapper && (item as DocumentObjectWrapper).oco() != null && (item as DocumentObjectWrapper).ocq() == null) {
                WelriTec.Documents.Paragraph ownerParagraph = (item as DocumentObjectWrapper).OwnerParagraph;
                item = (item as DocumentObjectWrapper).oco();
                (item as WelriTec.Fields.DocPicture).ams(ownerParagraph);
            }

            __n4e07408562bedb8b60ce05c1(item);
            if (item is WelriTec.Documents.Paragraph) {
                WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;
                bool isHidden = paragraph.BreakCharacterFormat.Hidden;
                bool flag = paragraph.wgz();
                LayoutBox layoutBox = item.__n6b86b273ff34fce19d6b804e() as LayoutBox;
                layoutBox.iqq(isHidden);
                layoutBox.__n4ec9599fc203d176a301536c(flag);
                layoutBox.iqs(csd.xne());
                if (!csn().nrn().IsHidden || layoutBox.__n4e07408562bedb8b60ce05c1()) {
                    if (paragraph.PreviousSibling is WelriTec.Documents.Paragraph previousParagraph) {
                        LayoutBox previousBox = ((LayoutItem)previousParagraph).__n6b86b273ff34fce19d6b804e() as LayoutBox;
                        // Applies only when the last laid-out child belongs to the previous
                        // paragraph. The new paragraph then continues from the deepest last box of
                        // that paragraph instead of starting below it.
                        if (cso() != null && cso().Children().cxf() != null && cso().Children().cxf().Container() == previousParagraph && ((previousBox.iqp() && !previousBox.__nf5ca38f748a1d6eaf726b8a4()) || layoutBox.__n4e07408562bedb8b60ce05c1())) {
                            // Sets the right offset from the previous box: its first offset plus
                            // the gap between its bounds' right edge and that offset plus the
                            // second one.
                            layoutBox.iqy((float)(previousBox.__n535fa30d7e25dd8a49f15367().qed() + (previousBox.iqr().Right - (previousBox.__n535fa30d7e25dd8a49f15367().qed() + previousBox.__n535fa30d7e25dd8a49f15367().qei()))));
                            LayoutBox3 lastBox = cso().Children().cxf();
                            lastBox.Bounds();
                            while (lastBox != null && lastBox.Children().Count > 0) {
                                lastBox = lastBox.Children().cxf();
                            }

                            if (lastBox != null) {
                                System.Drawing.RectangleF rectangleF = lastBox.Bounds();
                                layoutBox.iqw(rectangleF);
                                layoutBox.iom(lastBox.ParentBox());
                                System.Drawing.RectangleF rectangleF2 = csd.xne();
                                // Narrows the available area so it starts at the top of that
                                // deepest box, keeping the area's left edge, width and bottom.
                                csz(new System.Drawing.RectangleF(new System.Drawing.PointF(rectangleF2.Left, rectangleF.Top), new System.Drawing.SizeF(rectangleF2.Width, rectangleF2.Bottom - rectangleF.Top)));
                            }
                        }
                    }
                }

                if (IsTopLevelParagraph(paragraph)) {
                    System.Drawing.RectangleF rectangleF = csu((WelriTec.DocumentObject)paragraph, csd.xne());
                    (item.__n6b86b273ff34fce19d6b804e() as LayoutBox).ipz(rectangleF.Y);
                    (item.__n6b86b273ff34fce19d6b804e() as LayoutBox).iqb(rectangleF.X);
                } else {
                    LayoutBox paragraphBox = item.__n6b86b273ff34fce19d6b804e() as LayoutBox;
                    System.Drawing.RectangleF rectangleF = csd.xne();
                    paragraphBox.ipz(rectangleF.Y);
                }

                // Hidden paragraphs are skipped only when hidden content is not being shown, the
                // box is not flagged, and the container is not a wrapped table.
                bool skipHidden = isHidden && flag && !csn().nrn().IsHidden && !(item.__n6b86b273ff34fce19d6b804e() as LayoutBox).ipg() && !(jtz() is WelriTec.Table && (jtz() as WelriTec.Table).TableFormat.WrapTextAround);
                // Skips non-list paragraphs whose left indent, plus any hanging first-line indent,
                // leaves a negative width. For example, a width of 100 with a left indent of 90
                // and a first-line indent of -20 gives -10.
                if (skipHidden || (!paragraph.IsList && csd.xne().Width - paragraph.Format.LeftIndent - ((paragraph.Format.FirstLineIndent < 0f) ? paragraph.Format.FirstLineIndent : 0f) < 0f)) {
                    if (paragraph.OwnerTextBody != null && paragraph.OwnerTextBody.ft != null) {
                        paragraph.OwnerTextBody.ft.__n4ec9599fc203d176a301536c(isHidden && flag && !csn().nrn().IsHidden);
                    }

                    if (AdvanceCursor()) {
                        continue;
                    }

                    jtt = true;
                    return null;
                }

                // Resets the text body's flag once a paragraph is kept, so the value set for a
                // skipped paragraph does not carry over.
                if (paragraph.OwnerTextBody != null && paragraph.OwnerTextBody.ft != null) {
                    paragraph.OwnerTextBody.ft.__n4ec9599fc203d176a301536c(false);
                }
            }

            if (item is WelriTec.Table && IsNestedTable(item as WelriTec.Table)) {
                csu((WelriTec.DocumentObject)(item as WelriTec.Table), csd.xne());
            }

            if (item is WelriTec.Fields.TextRange) {
                bool isHiddenText = false;
                if ((item as WelriTec.Fields.TextRange).CharacterFormat != null) {
                    // For a text form field without a hidden format of its own, visibility comes
                    // from its inner text range.
                    isHiddenText = ((!(item is WelriTec.Fields.TextFormField) || (item as WelriTec.Fields.TextRange).CharacterFormat.Hidden) ? (item as WelriTec.Fields.TextRange).CharacterFormat.Hidden : ((item as WelriTec.Fields.TextFormField).TextRange != null && (item as WelriTec.Fields.TextFormField).TextRange.CharacterFormat.Hidden));
                }

                if (isHiddenText && !csn().nrn().IsHidden) {
                    if (AdvanceCursor()) {
                        continue;
                    }

                    jtt = true;
                    // When no item is left after hidden text, layout still proceeds if the owning
                    // paragraph is followed by a wrapped table. This keeps the wrapped table
                    // positioned.
                    WelriTec.Documents.Paragraph ownerParagraph = ((item as WelriTec.Fields.TextRange).OwnerEmptyParagraph != null) ? (item as WelriTec.Fields.TextRange).OwnerEmptyParagraph : (item as WelriTec.Fields.TextRange).fq();
                    if (ownerParagraph != null && ownerParagraph.NextSibling is WelriTec.Table && (ownerParagraph.NextSibling as WelriTec.Table).TableFormat.WrapTextAround) {
                        return csu(item, cse, (float)csd.xmw());
                    }

                    return null;
                }

                if ((item as WelriTec.Fields.TextRange).OwnerParagraph != null) {
                    item.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(((LayoutItem)(item as WelriTec.Fields.TextRange).OwnerParagraph).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c());
                } else {
                    item.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(csl().__n5feceb66ffc86f38d952786c());
                }
            }

            // Shapes other than pictures, text boxes and OLE objects get the extra argument from
            // cst() and the xmu() width.
            if (item is WelriTec.Fields.ShapeObject || item is ShapeOptions || item is GroupShape || item is DocumentObjectWrapper) {
                if (!(item is WelriTec.Fields.DocPicture) && !(item is WelriTec.Fields.TextBox) && !(item is WelriTec.Fields.DocOleObject)) {
                    return csu(item, cse, (float)csd.xmu(), cst());
                }
            }

            return csu(item, cse, (float)csd.xmw());
        }
    }

    /// <summary>
    /// Returns true only when every child is a bookmark start, bookmark end or break; an empty
    /// paragraph also returns true, because the loop never runs.
    /// </summary>
    private bool ContainsBookmarkOrBreak(WelriTec.Documents.Paragraph paragraph) {
        foreach (WelriTec.Fields.ParagraphBase item in paragraph.ChildObjects) {
            switch (item.DocumentObjectType) {
                case WelriTec.Documents.DocumentObjectType.BookmarkStart:
                case WelriTec.Documents.DocumentObjectType.Break:
                case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
                    continue;
            }

            return false;
        }

        return true;
    }
}
