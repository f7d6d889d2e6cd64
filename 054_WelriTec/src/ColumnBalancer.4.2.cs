/*
 * Picks the next document element a column layouter should place and creates the child layouter
 * for it, then records how that child's layout ended. ArrangeElement loops over the current
 * element and skips anything that must not be laid out here: already laid-out items, empty
 * hyperlink fields, hidden break-only paragraphs, hidden text and over-indented paragraphs. Each
 * skip advances with MoveNextElement. When no element is left, it sets the shared hasSplit flag
 * and returns null. CompleteChildLayout reads that flag to choose Splitted or NotFitted.
 * CollectWrappedItems walks finished layout trees to register behind-text and in-front-of-text
 * tables and pictures as floating items of a column.
 */
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase {

    protected virtual LayoutBase ArrangeElement() {
        // Each skip below either continues with the next element or ends the pass. When
        // MoveNextElement reports no more elements, hasSplit is set to true and null is returned.
        while (true) {
            IIndexable a = GetCurrentElement();
            currentElement = a;
            if (a == null)
                return null;
            // An element that already has laid-out metrics is skipped. The exception is when the
            // previous element is a table with text wrapping around it, in which case the element
            // is laid out again.
            if (a.Indexer() != null && a.Indexer().IsLaidOut() && !(GetPreviousElement() is WelriTec.Table && (GetPreviousElement() as WelriTec.Table).TableFormat.WrapTextAround)) {
                if (MoveNextElement())
                    continue;
                hasSplit = true;
                return null;
            }
            WelriTec.Fields.Field field = a as WelriTec.Fields.Field;
            // A hyperlink field whose very next sibling is the field-end mark has no result text,
            // so nothing is laid out for it.
            if (field != null && field.Type == WelriTec.FieldType.FieldHyperlink && field.NextSibling is WelriTec.Fields.FieldMark && (field.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd) {
                if (MoveNextElement())
                    continue;
                hasSplit = true;
                return null;
            }
            // For an unlocked page-count field shaped as field, separator-type mark, text, end
            // mark, the result text is forced to exactly three characters. For example, "1234"
            // becomes "123" and "12" becomes "120". Text that is already three characters long is
            // unchanged.
            if (field != null && field.Type == WelriTec.FieldType.FieldNumPages && field.NextSibling is WelriTec.Fields.FieldMark && (int)(field.NextSibling as WelriTec.Fields.FieldMark).Type == 0
                && field.NextSibling.NextSibling is WelriTec.Fields.TextRange && field.NextSibling.NextSibling.NextSibling is WelriTec.Fields.FieldMark
                && (field.NextSibling.NextSibling.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd && !field.IsLocked) {
                string b = (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text;
                if (b.Length >= 4)
                    (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text = b.Substring(0, 3);
                else
                    (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text = b.PadRight(3, '0');
            }
            if (a is ShapeGroup2 && (a as ShapeGroup2).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextBox) {
                // Only the first child shape of a text-box group is used. Its owner is set before
                // the child layouter is created.
                foreach (object child in (a as ShapeGroup2).GetChildShapes()) {
                    (child as WelriTec.Fields.ParagraphBase).SetOwner((a as ShapeGroup2).OwnerBase);
                    return LayoutBase.CreateChild(child as IIndexable, LayoutContext, (float)LayoutMetrics.GetWidth());
                }
            }
            // A wrapper with main content and no alternate content is replaced by that content.
            // The content takes over the wrapper's paragraph as its owner.
            if (a is ContentWrapper && (a as ContentWrapper).GetContent() != null && (a as ContentWrapper).GetAlternateContent() == null) {
                WelriTec.Documents.Paragraph owner = (a as ContentWrapper).OwnerParagraph;
                a = (a as ContentWrapper).GetContent();
                (a as WelriTec.Fields.DocPicture).SetOwner(owner);
            }
            ArrangeParagraphContent(a);
            if (a is WelriTec.Documents.Paragraph) {
                WelriTec.Documents.Paragraph paragraph = a as WelriTec.Documents.Paragraph;
                bool e = false, p = false;
                if (paragraph.BreakCharacterFormat != null) {
                    e = paragraph.BreakCharacterFormat.Hidden;
                    p = paragraph.HasOnlyBreak();
                }
                // The top is set from the floating-frame position when there is one, otherwise
                // from the top of the current bounds.
                if (HasFloatingFrame(paragraph)) {
                    RectangleF s = PlaceFloatingObject(paragraph, LayoutMetrics.GetBounds());
                    (a.Indexer() as CellContentMetrics).SetTop(s.Y);
                    (a.Indexer() as CellContentMetrics).SetLeft(s.X);
                } else {
                    CellContentMetrics metrics = a.Indexer() as CellContentMetrics;
                    RectangleF bounds = LayoutMetrics.GetBounds();
                    metrics.SetTop(bounds.Y);
                }
                bool doesNotFit;
                // A paragraph whose break mark is hidden and holds only a break is treated as not
                // fitting. This does not apply when the owner body is itself hidden, or when a
                // wrap-around table comes just before it.
                if (e && p && !GetPageLayout().GetOwnerBody().IsHidden && !(GetPreviousElement() is WelriTec.Table && (GetPreviousElement() as WelriTec.Table).TableFormat.WrapTextAround)) {
                    doesNotFit = true;
                } else {
                    RectangleF bounds = LayoutMetrics.GetBounds();
                    // Otherwise it fails only when its left indent exceeds the available width.
                    // For example, a width of 100 with an indent of 120 gives -20, so the
                    // paragraph is skipped.
                    doesNotFit = bounds.Width - paragraph.Format.LeftIndent < 0f;
                }
                if (doesNotFit) {
                    if (MoveNextElement())
                        continue;
                    hasSplit = true;
                    return null;
                }
            }
            if (a is WelriTec.Table && IsTopLevelTable(a as WelriTec.Table))
                PlaceFloatingObject(a as WelriTec.Table, LayoutMetrics.GetBounds());
            if (a is WelriTec.Fields.TextRange) {
                WelriTec.Fields.TextRange range = a as WelriTec.Fields.TextRange;
                bool hidden = false;
                if (range.CharacterFormat != null) {
                    if (a is WelriTec.Fields.TextFormField)
                        hidden = range.CharacterFormat.Hidden || ((a as WelriTec.Fields.TextFormField).TextRange != null && (a as WelriTec.Fields.TextFormField).TextRange.CharacterFormat.Hidden);
                    else
                        hidden = range.CharacterFormat.Hidden;
                }
                // Hidden text is skipped unless the whole body is hidden. If nothing follows it, a
                // child is still created when the text's paragraph is followed directly by a
                // wrap-around table.
                if (hidden && !GetPageLayout().GetOwnerBody().IsHidden) {
                    if (MoveNextElement())
                        continue;
                    hasSplit = true;
                    WelriTec.Documents.Paragraph ownerParagraph = range.OwnerEmptyParagraph != null ? range.OwnerEmptyParagraph : range.GetFallbackParagraph();
                    if (ownerParagraph == null || !(ownerParagraph.NextSibling is WelriTec.Table) || !(ownerParagraph.NextSibling as WelriTec.Table).TableFormat.WrapTextAround)
                        return null;
                    return LayoutBase.CreateChild(a, LayoutContext, (float)LayoutMetrics.GetRemainingWidth());
                }
                // A text range inherits its layout owner from its paragraph's layout info, or from
                // this layouter's owner metrics when it has no paragraph.
                if (range.OwnerParagraph == null)
                    a.Indexer().SetLayoutOwner(GetOwnerMetrics().GetLayoutOwner());
                else
                    a.Indexer().SetLayoutOwner(((IIndexable)range.OwnerParagraph).Indexer().GetLayoutOwner());
            }
            // Shapes, images, grouped shapes and wrappers get the full column width plus layout
            // options. Ordinary content falls through to the remaining width.
            if (a is ShapeGroup2 || a is ImageLocator || a is WelriTec.Fields.GroupedShapeObject || a is ContentWrapper)
                return LayoutBase.CreateChild(a, LayoutContext, (float)LayoutMetrics.GetWidth(), GetLayoutOptions());
            // A text box whose shape type id is other than 202 and that has shape info is laid out
            // through that shape info instead. The shape info is first linked to the text box as
            // both owner and parent shape.
            if (a is WelriTec.Fields.TextBox && (a as WelriTec.Fields.TextBox).Format.ShapeTypeId != 202 && (a as WelriTec.Fields.TextBox).ShapeInfo != null) {
                (a as WelriTec.Fields.TextBox).ShapeInfo.SetOwner((a as WelriTec.Fields.TextBox).Owner);
                (a as WelriTec.Fields.TextBox).ShapeInfo.SetParentShape(a as WelriTec.Fields.TextBox);
                return LayoutBase.CreateChild((IIndexable)(a as WelriTec.Fields.TextBox).ShapeInfo, LayoutContext, (float)LayoutMetrics.GetWidth(), GetLayoutOptions());
            }
            return LayoutBase.CreateChild(a, LayoutContext, (float)LayoutMetrics.GetRemainingWidth());
        }
    }

    /// <summary>
    /// Marks a paragraph as arranged and sets its top, using its floating-frame position when
    /// present. It then adjusts the parent paragraph's top for slices of a paragraph.
    /// </summary>
    private void ArrangeParagraphContent(IIndexable element) {
        if (element is WelriTec.Documents.Paragraph) {
            (element.Indexer() as CellContentMetrics).SetArranged(true);
            if (HasFloatingFrame(element as WelriTec.Documents.Paragraph)) {
                RectangleF a = PlaceFloatingObject(element as WelriTec.Documents.Paragraph, LayoutMetrics.GetBounds());
                (element.Indexer() as CellContentMetrics).SetTop(a.Y);
            } else {
                CellContentMetrics metrics = element.Indexer() as CellContentMetrics;
                RectangleF p = LayoutMetrics.GetBounds();
                metrics.SetTop(p.Y);
            }
        }
        if (!(element is LayoutSlice) || !((element as LayoutSlice).Parent is WelriTec.Documents.Paragraph))
            return;
        WelriTec.Documents.Paragraph b = (element as LayoutSlice).Parent as WelriTec.Documents.Paragraph;
        int c = b.ChildObjects.Count;
        // The child is indexed from the end of the paragraph, so with 5 children and Count2 of 1
        // it checks index 3. The condition c > Count2 keeps that index at zero or above.
        if (c > (element as LayoutSlice).Count2 && b.ChildObjects[c - 1 - (element as LayoutSlice).Count2].DocumentObjectType.ToString() == "io.qt.graphics.TransposedImageData.drawTransposedImage(io.qt.gui.QPainter,int,io.qt.gui.QPixmap)") {
            WelriTec.DocumentObject d = b.ChildObjects[c - 1 - (element as LayoutSlice).Count2];
            WelriTec.Break e = d as WelriTec.Break;
            // For a break of type 0 or a column break, the parent paragraph's top is moved to the
            // top of the current bounds.
            if ((int)e.BreakType == 0 || e.BreakType == WelriTec.Documents.BreakType.ColumnBreak) {
                CellContentMetrics metrics = b.LayoutInfo as CellContentMetrics;
                RectangleF s = LayoutMetrics.GetBounds();
                metrics.SetTop(s.Y);
            }
            return;
        }
        // Outside that case, the top is adjusted only when the current column holds exactly two
        // items. Even then, it is adjusted only when the paragraph's top lies beyond the bounds'
        // top.
        if (GetPageLayout().GetCurrentColumn().GetItems().Count != 2)
            return;
        float top = (b.LayoutInfo as CellContentMetrics).GetTop();
        RectangleF bounds = LayoutMetrics.GetBounds();
        if (top > bounds.Y) {
            CellContentMetrics metrics = b.LayoutInfo as CellContentMetrics;
            RectangleF current = LayoutMetrics.GetBounds();
            metrics.SetTop(current.Y);
        }
    }

    /// <summary>
    /// Stores the child's unplaced remainder first. A successful last-line split ends the method
    /// there. Without a split flagged by ArrangeElement, the result is NotFitted. Otherwise the
    /// current element is finished and the state becomes Splitted.
    /// </summary>
    protected virtual void CompleteChildLayout(LayoutBase child) {
        RemainingElement = child.GetRemainder();
        if (TrySplitLastLine())
            return;
        if (!hasSplit) {
            State = global::LayoutState.NotFitted;
            return;
        }
        FinishElement(GetCurrentElement());
        CellContentMetrics a = GetOwnerMetrics() as CellContentMetrics;
        // Layout flags are copied from the child only when the owner metrics are cell-content
        // metrics.
        if (a != null)
            ApplyLayoutFlags(child, a);
        State = global::LayoutState.Splitted;
    }

    /// <summary>
    /// True only for a break whose owner paragraph reports that it lies in a table cell.
    /// </summary>
    private bool IsBreakInCell(IIndexable element) {
        if (element is WelriTec.Break == false)
            return false;
        WelriTec.Break a = element as WelriTec.Break;
        if (a.OwnerParagraph == null)
            return false;
        WelriTec.Interface.IParagraph b = a.OwnerParagraph;
        if (b.IsInCell) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recurses through the children of non-floating elements. Floating ones are not descended
    /// into.
    /// </summary>
    private void CollectWrappedItems(LayoutElement element, bool inCurrentColumn) {
        foreach (LayoutElement a in element.GetChildren()) {
            bool floating = a.GetSource() is WelriTec.Table && (a.GetSource() as WelriTec.Table).IsTextBox && ((a.GetSource() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind || (a.GetSource() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                || a.GetSource() is WelriTec.Fields.DocPicture && ((a.GetSource() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (a.GetSource() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind);
            if (!floating) {
                CollectWrappedItems(a, inCurrentColumn);
                continue;
            }
            // Each floating item is removed and then added again. This goes to the current column,
            // or to the second-to-last column, which requires at least two columns.
            if (inCurrentColumn) {
                GetPageLayout().GetCurrentColumn().RemoveFloatingItem(a);
                GetPageLayout().GetCurrentColumn().AddFloatingItem(a);
            } else {
                GetPageLayout().GetColumns()[GetPageLayout().GetColumns().Count - 2].RemoveFloatingItem(a);
                GetPageLayout().GetColumns()[GetPageLayout().GetColumns().Count - 2].AddFloatingItem(a);
            }
        }
    }
}
