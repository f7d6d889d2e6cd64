/*
 * Provides yes/no checks and lookups that the floating-object layouter uses to decide how
 * paragraphs, tables and inline elements are laid out. Several checks read the paragraph under
 * RangeNavigator and scan its WidgetCollection or its layout children. These return early when
 * that owner is not a paragraph or has no layout children. Other checks look at a given element's
 * wrapping style, owning cell, row height or frame status. No method here changes document or
 * layouter state; ExtractTextRange only assigns its ref argument.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    /// <summary>
    /// Adjusting line height is the default, so a null paragraph also gives true. The result is
    /// false only when adpa() holds, adpc() finds a cell, that cell's table exists and is not a
    /// text box, and the table has DontAdjustLineHeightInTable set.
    /// </summary>
    private bool ShouldAdjustLineHeight(Paragraph paragraph)
    {
        if (paragraph == null)
        {
            return true;
        }

        if (!paragraph.adpa())
        {
            return true;
        }

        TableCell tableCell = paragraph.adpc();
        if (tableCell == null)
        {
            return true;
        }

        Table table = tableCell.OwnerRow.OwnerTable;
        if (table == null)
        {
            return true;
        }

        if (table.IsTextBox)
        {
            return true;
        }

        return !table.DontAdjustLineHeightInTable;
    }

    private bool IsInlineObject(DocumentElement2 element)
    {
        // A field result is checked through the element that mmo() returns, so its wrapping style
        // is what counts.
        if (element is FieldResult)
        {
            element = (element as FieldResult).mmo();
        }

        if (!(element is IParagraphBase))
        {
            return false;
        }

        if (element is DocPicture && (element as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }

        if (element is TextBox && (element as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }

        if (element is ShapeObject && (element as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }

        if (element is TextBoxLayout && (element as TextBoxLayout).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }

        // An OLE object is inline only through its OlePicture; one without a picture counts as not
        // inline.
        if (!(element is DocOleObject))
        {
            return false;
        }

        if ((element as DocOleObject).OlePicture == null)
        {
            return false;
        }

        return (element as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline;
    }

    /// <summary>
    /// text is assigned only for TextRange and FieldResult elements. For a Symbol, and for any
    /// other element type, the caller's value stays as it was. Any element type other than these
    /// three returns null.
    /// </summary>
    private TextRange ExtractTextRange(DocumentElement2 element, ref string text)
    {
        TextRange textRange = null;
        if (element is TextRange)
        {
            textRange = element as TextRange;
            text = textRange.Text;
        }
        else if (element is FieldResult)
        {
            textRange = (element as FieldResult).mmo() as TextRange;
            text = (element as FieldResult).mmn();
        }
        else if (element is Symbol)
        {
            textRange = (element as Symbol).aor();
        }

        return textRange;
    }

    /// <summary>
    /// A direct Paragraph owner is returned at once; otherwise the Owner chain is walked upward to
    /// the nearest Paragraph. The result is null when the chain ends without one, including when
    /// Owner itself is null.
    /// </summary>
    internal Paragraph FindOwnerParagraph(DocumentObject documentObject)
    {
        Paragraph paragraph = documentObject.Owner as Paragraph;
        if (paragraph != null)
        {
            return paragraph;
        }

        DocumentObject documentObject2 = documentObject.Owner;
        while (documentObject2 != null)
        {
            if (documentObject2 is Paragraph)
            {
                return documentObject2 as Paragraph;
            }

            documentObject2 = documentObject2.Owner;
        }

        return null;
    }

    /// <summary>
    /// Applies only when the current layout owner is a top-aligned cell and the value read through
    /// the owner's layout chain is zero or negative. Rows that are not of the Exactly type then
    /// give true. An Exactly row gives true only if its absolute height is at most 1. For example,
    /// a height of -0.5 becomes 0.5 and gives true, while 12 gives false.
    /// </summary>
    private bool HasExactHeightRowCell()
    {
        TableCell tableCell = CurrentLayoutContext.Owner() as TableCell;
        if (tableCell == null)
        {
            return false;
        }

        if (tableCell.CellFormat.VerticalAlignment != VerticalAlignment.Top)
        {
            return false;
        }

        if (!(CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqn() <= 0d))
        {
            return false;
        }

        if (tableCell.OwnerRow.HeightType != TableRowHeightType.Exactly)
        {
            return true;
        }

        float height = tableCell.OwnerRow.Height;
        // A negative height is flipped so that only its size is compared.
        if (height < 0f)
        {
            height = -height;
        }

        return height <= 1f;
    }

    /// <summary>
    /// Gives true only when the paragraph's ParagraphLayout reports a frame and the paragraph is
    /// not in a cell. Otherwise it gives false.
    /// </summary>
    internal bool IsOutsideIfField(Paragraph paragraph)
    {
        bool result = true;
        if (paragraph.IsInCell)
        {
            result = false;
        }

        bool isFrame = false;
        if (paragraph != null && (((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).IsFrame())
        {
            isFrame = true;
        }

        if (!isFrame)
        {
            return false;
        }

        return result;
    }

    /// <summary>
    /// Gives true only for a frame table whose OwnerTextBody is not a TableCell, so nested frame
    /// tables give false.
    /// </summary>
    internal bool IsTopLevelTable(Table table)
    {
        bool result = true;
        if (table.OwnerTextBody is TableCell)
        {
            result = false;
        }

        if (!table.IsFrame)
        {
            return false;
        }

        return result;
    }

    /// <summary>
    /// A paragraph qualifies if it sits in a cell or if its layout is a frame; null gives false.
    /// </summary>
    internal bool IsTrailingCellParagraph(Paragraph paragraph)
    {
        if (paragraph == null)
        {
            return false;
        }

        if (paragraph.IsInCell)
        {
            return true;
        }

        return (((DocumentElement2)paragraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).IsFrame();
    }

    /// <summary>
    /// The paragraph counts as bookmark-only when it has no owner or no layout children. It also
    /// counts when every child's owner is a bookmark start, bookmark end, field mark, or a
    /// TextRange whose text is empty after trimming. Any other child makes the result false.
    /// </summary>
    internal bool IsBookmarkOnlyParagraph()
    {
        if (RangeNavigator.Owner() == null)
        {
            return true;
        }

        if (RangeNavigator.Children().Count <= 0)
        {
            return true;
        }

        for (int i = 0; i < RangeNavigator.Children().Count; i++)
        {
            object owner = RangeNavigator.Children().ivk(i).Owner();
            if (!(owner is BookmarkStart) && !(owner is BookmarkEnd) && !(owner is FieldMark))
            {
                if (!(owner is TextRange) || (owner as TextRange).Text.Trim() != string.Empty)
                {
                    return false;
                }
            }

            if (!(owner is Paragraph))
            {
                continue;
            }

            LayoutItem layoutItem = RangeNavigator.Children().ivk(i);
            Paragraph paragraph = owner as Paragraph;
            if (paragraph == null || layoutItem.Children().Count <= 0)
            {
                continue;
            }

            for (int j = 0; j < layoutItem.Children().Count; j++)
            {
                object childOwner = layoutItem.Children().ivk(j).Owner();
                if (childOwner is BookmarkStart || childOwner is BookmarkEnd || childOwner is FieldMark)
                {
                    continue;
                }

                if (!(childOwner is TextRange) || (childOwner as TextRange).Text.Trim() != string.Empty)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Scans the paragraph's widgets. It gives true as soon as it finds a widget whose
    /// DocumentObjectType is exactly TextRange. It also gives true when the paragraph's only widget
    /// is a column break. A paragraph holding just a picture gives false.
    /// </summary>
    internal bool HasColumnBreak()
    {
        if (!(RangeNavigator.Owner() is Paragraph))
        {
            return false;
        }

        if (RangeNavigator.Children().Count <= 0)
        {
            return false;
        }

        Paragraph paragraph = RangeNavigator.Owner() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        foreach (object item in widgetCollection)
        {
            // Requiring the DocumentObjectType to be TextRange leaves out TextRange subclasses
            // that report a different type.
            if (item is TextRange && (item as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
            {
                return true;
            }

            if (widgetCollection.Count == 1 && item is Break && (item as Break).BreakType == BreakType.ColumnBreak)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gives true only when an IfField widget of type Field has an End owned by this same
    /// paragraph, so the field closes inside it. Fields whose End is null are skipped.
    /// </summary>
    internal bool ContainsIfField()
    {
        if (!(RangeNavigator.Owner() is Paragraph))
        {
            return false;
        }

        if (RangeNavigator.Children().Count <= 0)
        {
            return false;
        }

        Paragraph paragraph = RangeNavigator.Owner() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        foreach (object item in widgetCollection)
        {
            if (!(item is IfField))
            {
                continue;
            }

            if ((item as IfField).DocumentObjectType != DocumentObjectType.Field)
            {
                continue;
            }

            if ((item as IfField).End == null)
            {
                continue;
            }

            if ((item as IfField).End.Owner == paragraph)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts all TextRange widgets and the hidden ones among them; the result is true when the two
    /// counts match. A paragraph with no TextRange at all, for example one holding only a picture,
    /// gives 0 == 0 and so returns true.
    /// </summary>
    internal bool AreAllCharactersHidden()
    {
        if (!(RangeNavigator.Owner() is Paragraph))
        {
            return false;
        }

        if (RangeNavigator.Children().Count <= 0)
        {
            return false;
        }

        Paragraph paragraph = RangeNavigator.Owner() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        int hiddenCount = 0;
        int textCount = 0;
        foreach (object item in widgetCollection)
        {
            if (!(item is TextRange))
            {
                continue;
            }

            if ((item as TextRange).CharacterFormat.Hidden)
            {
                hiddenCount++;
            }

            textCount++;
        }

        if (hiddenCount != textCount)
        {
            return false;
        }

        return true;
    }
}
