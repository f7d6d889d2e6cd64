/*
 * Answers yes-or-no questions about document objects for layout code built on LayoutBase2, such as
 * whether a paragraph's line height may be adjusted, whether an inline object is inline-wrapped,
 * and whether a paragraph or table is framed or sits in a cell. Two helpers pull a text range and
 * its text out of a layout item, or find the nearest enclosing paragraph. The cell-height check
 * reads GeometryHelper, and four methods inspect the item held by CurrentSelection and its
 * children. No method changes shared state, so they can be called in any order.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class ColumnBalancer : LayoutBase2
{
    /// <summary>
    /// Returns true in every case but one: the paragraph is non-null, passes adnd(), adnf() yields
    /// a cell whose owner table is non-null and not a text box, and that table has
    /// DontAdjustLineHeightInTable set. A null paragraph or a missing cell or table also counts as
    /// adjustable.
    /// </summary>
    private bool ShouldAdjustLineHeight(WelriTec.Documents.Paragraph A_0)
    {
        WelriTec.TableCell tableCell = null;
        WelriTec.Table table = null;
        if (A_0 != null)
        {
            if (A_0.adnd())
            {
                tableCell = A_0.adnf();
                if (tableCell != null)
                {
                    table = tableCell.OwnerRow.OwnerTable;
                    if (table != null)
                    {
                        if (table.IsTextBox)
                        {
                            return true;
                        }
                        return !table.DontAdjustLineHeightInTable;
                    }
                    return true;
                }
                return true;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// A text fragment is first replaced by the item from its mku() so that the check applies to
    /// the underlying object. Only the five object kinds below can return true, and only when their
    /// wrapping style is Inline. Anything that is not an IParagraphBase returns false.
    /// </summary>
    private bool HasNoTextWrapping(LayoutItem2 A_0)
    {
        if (A_0 is TextFragment)
        {
            A_0 = ((TextFragment)A_0).mku();
        }
        if (!(A_0 is WelriTec.Interface.IParagraphBase))
        {
            return false;
        }
        if (A_0 is WelriTec.Fields.DocPicture)
        {
            if ((A_0 as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        if (A_0 is WelriTec.Fields.TextBox)
        {
            if ((A_0 as WelriTec.Fields.TextBox).Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        if (A_0 is WelriTec.Fields.ShapeObject)
        {
            if ((A_0 as WelriTec.Fields.ShapeObject).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        if (A_0 is ShapeContainer2)
        {
            if ((A_0 as ShapeContainer2).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        // An OLE object counts only through its picture, so an object with no OlePicture falls
        // through to false.
        if (A_0 is WelriTec.Fields.DocOleObject)
        {
            WelriTec.Fields.DocOleObject oleObject = A_0 as WelriTec.Fields.DocOleObject;
            if (oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A_1 is written only for a plain text range or a text fragment. For a symbol, A_1 keeps the
    /// caller's value and only the range from aoe() is returned. Any other item returns null with
    /// A_1 unchanged.
    /// </summary>
    private WelriTec.Fields.TextRange GetTextRange(LayoutItem2 A_0, ref string A_1)
    {
        WelriTec.Fields.TextRange textRange = null;
        if (A_0 is WelriTec.Fields.TextRange)
        {
            textRange = A_0 as WelriTec.Fields.TextRange;
            A_1 = textRange.Text;
        }
        else if (A_0 is TextFragment)
        {
            textRange = ((TextFragment)A_0).mku() as WelriTec.Fields.TextRange;
            // For a fragment, the text comes from the fragment's mkt(), not from the whole range's
            // Text.
            A_1 = ((TextFragment)A_0).mkt();
        }
        else if (A_0 is WelriTec.Fields.Symbol)
        {
            textRange = (A_0 as WelriTec.Fields.Symbol).aoe();
        }
        return textRange;
    }

    /// <summary>
    /// A_0 must be non-null because its Owner is read at once. The loop walks up the Owner chain
    /// and returns the first Paragraph it meets, or null when the chain ends first. A direct
    /// paragraph owner is returned without entering the loop.
    /// </summary>
    internal WelriTec.Documents.Paragraph FindOwnerParagraph(WelriTec.DocumentObject A_0)
    {
        WelriTec.Documents.Paragraph paragraph = A_0.Owner as WelriTec.Documents.Paragraph;
        if (paragraph == null)
        {
            DocumentObject documentObject = A_0.Owner;
            if (documentObject == null)
            {
                return null;
            }
            while (!(documentObject is Paragraph))
            {
                documentObject = documentObject.Owner;
                if (documentObject == null)
                {
                    return null;
                }
            }
            return documentObject as Paragraph;
        }
        return paragraph;
    }

    /// <summary>
    /// Returns true only when GeometryHelper.itk() is a top-aligned table cell whose iph() value is
    /// at most zero. In that case the row decides: any height type other than Exactly gives true.
    /// An exact row gives true only if its absolute height is at most 1, so a Height of -0.5
    /// becomes 0.5 and gives true, while a Height of 12 gives false.
    /// </summary>
    private bool IsCellHeightExact()
    {
        float height = 0f;
        if (GeometryHelper.itk() is WelriTec.TableCell)
        {
            if ((GeometryHelper.itk() as WelriTec.TableCell).CellFormat.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
            {
                if (GeometryHelper.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iph() <= 0d)
                {
                    if ((GeometryHelper.itk() as WelriTec.TableCell).OwnerRow.HeightType != WelriTec.Documents.TableRowHeightType.Exactly)
                    {
                        return true;
                    }
                    height = (GeometryHelper.itk() as WelriTec.TableCell).OwnerRow.Height;
                    if (height < 0f)
                    {
                        height = -height;
                    }
                    return height <= 1f;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A paragraph inside a cell gives false before the frame test runs. Otherwise the result is
    /// the frame flag from its ParagraphLayoutFormatter. Null gives false.
    /// </summary>
    internal bool IsInCellContext(Paragraph A_0)
    {
        if (A_0 != null)
        {
            if (A_0.IsInCell)
            {
                return false;
            }
            if ((((LayoutItem2)A_0).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).IsFrame())
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// True only for a framed table whose owning text body is not a table cell. A table that is not
    /// framed returns false whatever its owner.
    /// </summary>
    internal bool IsStandaloneTable(Table A_0)
    {
        bool result = true;
        if (A_0.OwnerTextBody is TableCell)
        {
            result = false;
        }
        if (!A_0.IsFrame)
        {
            return false;
        }
        return result;
    }

    /// <summary>
    /// Unlike IsInCellContext, being in a cell here gives true. A paragraph not in a cell falls
    /// back to its formatter's frame flag. The formatter lookup runs before the cell test, so it
    /// runs for every non-null paragraph.
    /// </summary>
    internal bool IsEmptyCellParagraph(Paragraph A_0)
    {
        if (A_0 != null)
        {
            bool inCell = A_0.IsInCell;
            bool isFrame = (((LayoutItem2)A_0).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).IsFrame();
            if (inCell)
            {
                return true;
            }
            return isFrame;
        }
        return false;
    }

    /// <summary>
    /// An absent item or an item with no children counts as true. Otherwise each child must be a
    /// bookmark start or end, a field mark, or a text range whose text is empty after Trim. For
    /// example, "  " passes, while " a " returns false.
    /// </summary>
    internal bool IsBookmarkOnlyRange()
    {
        if (CurrentSelection.itk() == null)
        {
            return true;
        }
        if (CurrentSelection.itl().Count <= 0)
        {
            return true;
        }
        for (int i = 0; i < CurrentSelection.itl().Count; i++)
        {
            if (!(CurrentSelection.itl().iue(i).itk() is WelriTec.BookmarkStart)
                && !(CurrentSelection.itl().iue(i).itk() is WelriTec.BookmarkEnd)
                && !(CurrentSelection.itl().iue(i).itk() is WelriTec.Fields.FieldMark))
            {
                if (!(CurrentSelection.itl().iue(i).itk() is WelriTec.Fields.TextRange))
                {
                    return false;
                }
                if ((CurrentSelection.itl().iue(i).itk() as WelriTec.Fields.TextRange).Text.Trim() != string.Empty)
                {
                    return false;
                }
            }
            // For a child that is a paragraph, the same acceptance rule is applied one level down
            // to that paragraph's own children.
            if (!(CurrentSelection.itl().iue(i).itk() is WelriTec.Documents.Paragraph))
            {
                continue;
            }
            LayoutItem layoutItem = CurrentSelection.itl().iue(i);
            Paragraph paragraph = CurrentSelection.itl().iue(i).itk() as WelriTec.Documents.Paragraph;
            if (paragraph == null || layoutItem.itl().Count <= 0)
            {
                continue;
            }
            for (int j = 0; j < layoutItem.itl().Count; j++)
            {
                if (layoutItem.itl().iue(j).itk() is WelriTec.BookmarkStart)
                {
                    continue;
                }
                if (layoutItem.itl().iue(j).itk() is WelriTec.BookmarkEnd)
                {
                    continue;
                }
                if (layoutItem.itl().iue(j).itk() is WelriTec.Fields.FieldMark)
                {
                    continue;
                }
                if (!(layoutItem.itl().iue(j).itk() is WelriTec.Fields.TextRange))
                {
                    return false;
                }
                if ((layoutItem.itl().iue(j).itk() as WelriTec.Fields.TextRange).Text.Trim() != string.Empty)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The selected item must be a paragraph with at least one child, otherwise false. The widget
    /// loop returns true at the first text range whose DocumentObjectType is TextRange. Failing
    /// that, it returns true only when the collection holds exactly one widget and that widget is a
    /// column break.
    /// </summary>
    internal bool ContainsColumnBreak()
    {
        if (!(CurrentSelection.itk() is WelriTec.Documents.Paragraph))
        {
            return false;
        }
        if (CurrentSelection.itl().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = CurrentSelection.itk() as WelriTec.Documents.Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        System.Collections.IEnumerator enumerator = widgetCollection.GetEnumerator();
        // The enumerator is disposed in finally, when it is IDisposable, so it is released even on
        // an early return.
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is WelriTec.Fields.TextRange)
                {
                    if ((current as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                    {
                        return true;
                    }
                }
                // The break test is skipped unless the paragraph has a single widget, so a column
                // break beside other widgets does not count.
                if (widgetCollection.Count != 1)
                {
                    continue;
                }
                if (!(current is WelriTec.Break))
                {
                    continue;
                }
                if ((current as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
                {
                    return true;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the selected paragraph holds an IF field of type Field whose End has this
    /// same paragraph as its Owner, compared by reference. Fields with a null End, or whose end
    /// lies in another paragraph, are skipped.
    /// </summary>
    internal bool ContainsIfFieldInParagraph()
    {
        if (!(CurrentSelection.itk() is WelriTec.Documents.Paragraph))
        {
            return false;
        }
        if (CurrentSelection.itl().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = CurrentSelection.itk() as WelriTec.Documents.Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        System.Collections.IEnumerator enumerator = widgetCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is WelriTec.Fields.IfField))
                {
                    continue;
                }
                if ((current as WelriTec.Fields.IfField).DocumentObjectType != WelriTec.Documents.DocumentObjectType.Field)
                {
                    continue;
                }
                if ((current as WelriTec.Fields.IfField).End == null)
                {
                    continue;
                }
                if ((current as WelriTec.Fields.IfField).End.Owner == paragraph)
                {
                    return true;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// Only text ranges are counted, and other widgets are ignored. The result is true when the
    /// hidden count equals the total. For example, 2 hidden out of 3 gives false, and a paragraph
    /// with no text ranges gives 0 equal to 0, which is true.
    /// </summary>
    internal bool AreAllTextRangesHidden()
    {
        if (!(CurrentSelection.itk() is WelriTec.Documents.Paragraph))
        {
            return false;
        }
        if (CurrentSelection.itl().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = CurrentSelection.itk() as WelriTec.Documents.Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        int hiddenCount = 0;
        int textRangeCount = 0;
        System.Collections.IEnumerator enumerator = widgetCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is WelriTec.Fields.TextRange)
                {
                    if ((current as WelriTec.Fields.TextRange).CharacterFormat.Hidden)
                    {
                        hiddenCount++;
                    }
                    textRangeCount++;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The comparison needs the full count, so it runs only after the loop has visited every
        // widget.
        if (hiddenCount != textRangeCount)
        {
            return false;
        }
        return true;
    }
}
