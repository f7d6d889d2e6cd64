/*
 * Walks the item sequence from oxh() and returns a layout object for the first item that should be
 * laid out, or null once nothing is left. Each pass stores the item in oxa and tests it against a
 * series of skip rules: frames, empty hyperlink fields, hidden text and paragraphs that cannot
 * fit. A skipped item calls TryAdvance(). If that fails, the method sets oxc and returns null.
 * Kept paragraphs first get their formatter primed with hidden-mark state, client bounds, a
 * position next to an earlier paragraph and a Y offset. Shapes, text ranges and tables get their
 * own preparation before LayoutBase2.ows builds the result.
 */
using System;

internal partial class ColumnBalancer : LayoutBase2
{
    /// <summary>
    /// The loop re-reads oxh() after every successful TryAdvance(). A null item ends the sequence
    /// with oxc set, and so does any skip that cannot advance.
    /// </summary>
    protected virtual LayoutBase2 LayoutNextObject()
    {
        while (true)
        {
            LayoutItem2 current = oxh();
            oxa = current;
            if (current == null)
            {
                oxc = true;
                return null;
            }

            // Skips an item whose formatter reports true, unless oxi() is a table that wraps text
            // around.
            if (current.__n6b86b273ff34fce19d6b804e() != null
                && current.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e()
                && !((object)oxi() is WelriTec.Table && ((object)oxi() as WelriTec.Table).TableFormat.WrapTextAround))
            {
                if (TryAdvance())
                    continue;
                oxc = true;
                return null;
            }

            WelriTec.Break breakItem = (object)current as WelriTec.Break;
            // Only page, column and other non-line breaks are checked here, and only when they sit
            // in a frame paragraph or end a section.
            if (breakItem != null && breakItem.BreakType != WelriTec.Documents.BreakType.LineBreak)
            {
                WelriTec.Documents.Paragraph breakParagraph = breakItem.hg();
                if (breakParagraph != null
                    && ((object)((LayoutItem2)breakParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).IsFrame())
                {
                    if (TryAdvance())
                        continue;
                    oxc = true;
                    return null;
                }

                // Matches a page break that is the last child of its paragraph and is not at the
                // end of the document. That paragraph must end its section, or be followed by an
                // empty paragraph that ends it.
                if (breakParagraph != null
                    && breakItem.BreakType == WelriTec.Documents.BreakType.PageBreak
                    && (object)breakParagraph.ChildObjects.LastItem == (object)breakItem
                    && !breakParagraph.IsEndOfDocument
                    && (breakParagraph.IsEndOfSection
                        || ((object)breakParagraph.NextSibling is WelriTec.Documents.Paragraph
                            && ((object)breakParagraph.NextSibling as WelriTec.Documents.Paragraph).ChildObjects.Count == 0
                            && ((object)breakParagraph.NextSibling as WelriTec.Documents.Paragraph).IsEndOfSection)))
                {
                    WelriTec.Section section = breakParagraph.adne();
                    WelriTec.Section nextSection = (object)section.NextSibling as WelriTec.Section;
                    // When the following section also starts on a new page, layout stops here with
                    // oxc set instead of laying out the page break.
                    if (nextSection != null && nextSection.BreakCode == WelriTec.Documents.SectionBreakType.NewPage)
                    {
                        oxc = true;
                        return null;
                    }
                }
            }

            WelriTec.Fields.Field field = (object)current as WelriTec.Fields.Field;
            // A hyperlink field whose next sibling is already its field end has no result text, so
            // it is skipped.
            if (field != null
                && field.Type == WelriTec.FieldType.FieldHyperlink
                && (object)field.NextSibling is WelriTec.Fields.FieldMark
                && ((object)field.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
            {
                if (TryAdvance())
                    continue;
                oxc = true;
                return null;
            }

            // Matches a shape whose object type is TextBox but which is not a TextBox instance.
            if ((object)current is WelriTec.Fields.ShapeObject
                && !((object)current is WelriTec.Fields.TextBox)
                && ((object)current as WelriTec.Fields.ShapeObject).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextBox)
            {
                WelriTec.Fields.ShapeObject shape = (object)current as WelriTec.Fields.ShapeObject;
                // Returns on the first entry of AutoShapeTextCollection, so only that entry is
                // laid out. An empty collection falls through to the checks below.
                foreach (object textItem in shape.AutoShapeTextCollection)
                {
                    (textItem as WelriTec.Fields.ParagraphBase).aok(shape.OwnerBase);
                    return LayoutBase2.ows(textItem as LayoutItem2, currentTableCell, (float)LayoutHelper.tll());
                }
            }

            // A ShapeContainer3 with ylr() set and yls() null is swapped for its ylr() picture.
            // The picture is re-attached through aok to the container's owner paragraph, so the
            // rest of the loop handles the picture.
            if ((object)current is ShapeContainer3
                && ((object)current as ShapeContainer3).ylr() != null
                && ((object)current as ShapeContainer3).yls() == null)
            {
                WelriTec.Documents.Paragraph shapeParagraph = ((object)current as ShapeContainer3).OwnerParagraph;
                current = ((object)current as ShapeContainer3).ylr();
                ((object)current as WelriTec.Fields.DocPicture).aok(shapeParagraph);
            }

            ApplyBreakSpacing(current);

            // Pushes the paragraph mark's Hidden flag, the adns() flag and the current client
            // bounds into the paragraph's formatter before any skip decision.
            WelriTec.Documents.Paragraph paragraph = (object)current as WelriTec.Documents.Paragraph;
            if (paragraph != null)
            {
                bool isMarkHidden = paragraph.BreakCharacterFormat.Hidden;
                bool paragraphFlag = paragraph.adns();
                BaseDocumentFormatter formatter = (object)current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
                formatter.pca(isMarkHidden);
                formatter.__nf5ca38f748a1d6eaf726b8a4(paragraphFlag);
                formatter.pcc(LayoutHelper.tlv());
                LayoutItem2 previousItem = (object)paragraph.PreviousSibling as LayoutItem2;
                LayoutItem2 nextItem = oxi();

                bool advance = false;
                // A paragraph whose mark is hidden and whose adns() is set is skipped, unless
                // owl().eho() is hidden or the formatter's paq() is true.
                if (isMarkHidden
                    && paragraphFlag
                    && !owl().eho().IsHidden
                    && !((object)current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).paq())
                {
                    // When the next item is a text-wrapping table, skipping is allowed only if the
                    // previous sibling is also a wrapping table and both tables allow overlap. The
                    // cast of nextItem holds because this branch is only reached when it is such a
                    // table.
                    if (!((object)nextItem is WelriTec.Table && ((object)nextItem as WelriTec.Table).TableFormat.WrapTextAround))
                    {
                        advance = true;
                    }
                    else if ((object)previousItem is WelriTec.Table
                        && ((object)previousItem as WelriTec.Table).TableFormat.WrapTextAround
                        && ((object)previousItem as WelriTec.Table).TableFormat.AllowOverlap
                        && ((object)nextItem as WelriTec.Table).TableFormat.AllowOverlap)
                    {
                        advance = true;
                    }
                }

                // Skips a non-list paragraph whose indents leave negative width. A negative
                // first-line indent is subtracted, so it gives width back. Example: width 100,
                // left indent 90, first-line indent -20 gives 100-90+20=30, which is kept. Width
                // 50, left indent 80 and first-line indent 0 gives -30, which is skipped.
                if (!advance && !paragraph.IsList)
                {
                    System.Drawing.RectangleF availableBounds = LayoutHelper.tlv();
                    if (availableBounds.Width - paragraph.Format.LeftIndent - (paragraph.Format.FirstLineIndent < 0f ? paragraph.Format.FirstLineIndent : 0f) < 0f)
                        advance = true;
                }

                if (advance)
                {
                    if (paragraph.OwnerTextBody != null && paragraph.OwnerTextBody.hj != null)
                        paragraph.OwnerTextBody.hj.__nf5ca38f748a1d6eaf726b8a4(isMarkHidden && paragraphFlag && !owl().eho().IsHidden);
                    if (TryAdvance())
                        continue;
                    oxc = true;
                    return null;
                }

                if (paragraph.OwnerTextBody != null && paragraph.OwnerTextBody.hj != null)
                    paragraph.OwnerTextBody.hj.__nf5ca38f748a1d6eaf726b8a4(false);

                if ((!owl().eho().IsHidden || formatter.__n4e07408562bedb8b60ce05c1())
                    && (object)paragraph.PreviousSibling is WelriTec.Documents.Paragraph)
                {
                    WelriTec.Documents.Paragraph previousParagraph = (object)paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
                    BaseDocumentFormatter previousFormatter = (object)((LayoutItem2)previousParagraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
                    // Applies only when the last entry under owm() belongs to the previous
                    // paragraph. That previous formatter must also report pbz() without its second
                    // flag, or the current formatter's flag must be set.
                    if (owm() != null
                        && owm().itl().iua() != null
                        && (object)owm().itl().iua().itk() == (object)previousParagraph
                        && ((previousFormatter.pbz() && !previousFormatter.__n535fa30d7e25dd8a49f15367()) || formatter.__n4e07408562bedb8b60ce05c1()))
                    {
                        double previousLeft = previousFormatter.__ne29c9c180c6279b0b02abd6a().ipa();
                        System.Drawing.RectangleF previousBounds = previousFormatter.pcb();
                        // Places the new paragraph relative to the previous one. Example: with
                        // ipa()=10, ipf()=150 and a previous bounds Right of 200, the value is
                        // 10+(200-(10+150)) = 50.
                        formatter.pci((float)(previousLeft + (previousBounds.Right - (previousFormatter.__ne29c9c180c6279b0b02abd6a().ipa() + previousFormatter.__ne29c9c180c6279b0b02abd6a().ipf()))));

                        LayoutItem layoutItem = owm().itl().iua();
                        layoutItem.itg();
                        // Follows the last child at each level until it reaches an item with no
                        // children. Its bounds then seed the formatter.
                        while (layoutItem != null && layoutItem.itl().Count > 0)
                            layoutItem = layoutItem.itl().iua();

                        if (layoutItem != null)
                        {
                            System.Drawing.RectangleF itemBounds = layoutItem.itg();
                            formatter.pcg(itemBounds);
                            formatter.ozx(layoutItem.iti());
                            System.Drawing.RectangleF clientBounds = LayoutHelper.tlv();
                            // Rebuilds the area with the client left and width, starting at the
                            // item's top. The height is the client bottom minus that top.
                            owx(new System.Drawing.RectangleF(new System.Drawing.PointF(clientBounds.Left, itemBounds.Top), new System.Drawing.SizeF(clientBounds.Width, clientBounds.Bottom - itemBounds.Top)));
                        }
                    }
                }

                // Inside a cell, both Y and X come from ows() for this paragraph. Otherwise only Y
                // is set, from the client area's top.
                if (IsInCellContext(paragraph))
                {
                    System.Drawing.RectangleF cellBounds = this.ows((WelriTec.DocumentObject)paragraph, LayoutHelper.tlv());
                    ((object)current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pbk(cellBounds.Y);
                    ((object)current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pav(cellBounds.X);
                }
                else
                {
                    BaseDocumentFormatter paragraphFormatter = (object)current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
                    System.Drawing.RectangleF clientArea = LayoutHelper.tlv();
                    paragraphFormatter.pbk(clientArea.Y);
                }
            }

            // Standalone tables get ows() called with the client bounds before layout. The
            // returned rectangle is not used here.
            if ((object)current is WelriTec.Table && IsStandaloneTable((object)current as WelriTec.Table))
                this.ows((WelriTec.DocumentObject)((object)current as WelriTec.Table), LayoutHelper.tlv());

            WelriTec.Fields.TextRange textRange = (object)current as WelriTec.Fields.TextRange;
            if (textRange != null)
            {
                bool isHidden = false;
                if (textRange.CharacterFormat != null)
                {
                    _ = textRange.CharacterFormat.IsNoProof;
                    _ = textRange.CharacterFormat.IsWebHidden;
                    // For a text form field, the text counts as hidden if the field's own format
                    // is hidden or if its inner TextRange's format is hidden.
                    if ((object)current is WelriTec.Fields.TextFormField)
                    {
                        WelriTec.Fields.TextFormField formField = (object)current as WelriTec.Fields.TextFormField;
                        isHidden = textRange.CharacterFormat.Hidden
                            || (formField.TextRange != null && formField.TextRange.CharacterFormat.Hidden);
                    }
                    else
                    {
                        isHidden = textRange.CharacterFormat.Hidden;
                    }
                }

                // Hidden text is skipped unless owl().eho() is hidden. If nothing follows, oxc is
                // set, but the text is still laid out when its paragraph is followed by a wrapping
                // table.
                if (isHidden && !owl().eho().IsHidden)
                {
                    if (TryAdvance())
                        continue;
                    oxc = true;
                    // Uses OwnerEmptyParagraph when it is set and falls back to hg() otherwise.
                    WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerEmptyParagraph != null
                        ? textRange.OwnerEmptyParagraph
                        : textRange.hg();
                    if (ownerParagraph != null
                        && (object)ownerParagraph.NextSibling is WelriTec.Table
                        && ((object)ownerParagraph.NextSibling as WelriTec.Table).TableFormat.WrapTextAround)
                        return LayoutBase2.ows(current, currentTableCell, (float)LayoutHelper.tln());
                    return null;
                }

                // The text range's formatter takes its value from the owning paragraph's
                // formatter, or from owj() when there is no owning paragraph.
                if (textRange.OwnerParagraph != null)
                    current.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(((LayoutItem2)textRange.OwnerParagraph).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c());
                else
                    current.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(owj().__n5feceb66ffc86f38d952786c());
            }

            if ((object)current is WelriTec.Fields.ShapeObject
                || (object)current is WelriTec.Fields.ShapeGroup
                || (object)current is ShapeContainer3)
            {
                // Shapes other than pictures, text boxes and OLE objects are built with the tll()
                // height and owr(). Everything else, including those three, uses tln() at the
                // final return.
                if (!((object)current is WelriTec.Fields.DocPicture)
                    && !((object)current is WelriTec.Fields.TextBox)
                    && !((object)current is WelriTec.Fields.DocOleObject))
                    return LayoutBase2.ows(current, currentTableCell, (float)LayoutHelper.tll(), owr());
            }

            return LayoutBase2.ows(current, currentTableCell, (float)LayoutHelper.tln());
        }
    }

    /// <summary>
    /// Returns true only when every child is a bookmark start, a bookmark end or a break, so a
    /// paragraph with no children also returns true. It returns false at the first child of any
    /// other type.
    /// </summary>
    private bool ContainsBookmarkOrBreak(WelriTec.Documents.Paragraph A_0)
    {
        foreach (WelriTec.Fields.ParagraphBase item in A_0.ChildObjects)
        {
            if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.BookmarkStart)
                continue;
            if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.BookmarkEnd)
                continue;
            if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break)
                continue;
            return false;
        }
        return true;
    }
}
