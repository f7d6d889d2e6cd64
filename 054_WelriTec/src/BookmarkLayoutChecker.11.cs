internal partial class BookmarkLayoutChecker : LayoutBase2
{
    /// <summary>
    /// Lays out one item by splitting it into a first part to place now and a remainder. It
    /// measures the first part, places it, and sets State to Fitted, Splitted or NotFitted; any
    /// remainder goes to PendingItem.
    /// </summary>
    private void LayoutParagraph(ColumnLayoutInfo item, float width)
    {
        System.Drawing.SizeF size;
        ColumnLayoutInfo[] parts = null;

        // Outside a tab layout, the item splits itself against the page layout bounds, the content
        // width and the given width.
        if (!(GetCurrentLayout() is TabLayout))
        {
            System.Drawing.RectangleF layoutBounds = PageMetrics.GetLayoutBounds();
            System.Drawing.RectangleF contentBounds = (LayoutArea as LayoutPage).ContentBounds2();
            parts = item.Split(GetFontResolver(), layoutBounds.Size, contentBounds.Width, width);
        }
        else
        {
            // Inside a tab layout no real split happens: the first part gets empty text and the
            // second part carries all of the item's text.
            string text;
            if (item is FieldResult)
            {
                text = (item as FieldResult).GetText();
            }
            else if (item is WelriTec.Fields.TextRange)
            {
                text = (item as WelriTec.Fields.TextRange).TextToSplit;
            }
            else
            {
                text = string.Empty;
            }

            if (item is FieldResult)
            {
                parts = new ColumnLayoutInfo[2];
                parts[0] = new FieldResult(((FieldResult)item).GetNode(), string.Empty);
                parts[1] = new FieldResult(((FieldResult)item).GetNode(), text);
            }
            else
            {
                parts = new ColumnLayoutInfo[2];
                parts[0] = new FieldResult(item as DocumentNode2, string.Empty);
                parts[1] = new FieldResult(item as DocumentNode2, text);
            }
        }

        // NotFitted is set before the null check, so an item that returns no parts stays unplaced.
        State = LayoutState.NotFitted;
        if (parts == null)
        {
            return;
        }

        // Adjacent text ranges are merged before the first part's text is read, so the emptiness
        // test below sees the merged result.
        MergeTextRanges(parts);

        string firstText;
        if (parts[0] is FieldResult)
        {
            firstText = (parts[0] as FieldResult).GetText();
        }
        else if (parts[0] is WelriTec.Fields.TextRange)
        {
            firstText = (parts[0] as WelriTec.Fields.TextRange).TextToSplit;
        }
        else
        {
            firstText = null;
        }

        // A first part with text is measured directly. An empty one is swapped for a blank run
        // that copies the source's character format, so the line still gets a height while its
        // width is forced to zero.
        if (!string.IsNullOrEmpty(firstText))
        {
            size = parts[0].Measure(GetFontResolver());
        }
        else
        {
            WelriTec.Fields.TextRange source;
            if (item is WelriTec.Fields.TextRange)
            {
                source = item as WelriTec.Fields.TextRange;
            }
            else if (item is FieldResult && (item as FieldResult).GetNode() is WelriTec.Fields.TextRange)
            {
                source = (item as FieldResult).GetNode() as WelriTec.Fields.TextRange;
            }
            else
            {
                source = null;
            }

            WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange(source.Document);
            range.CharacterFormat.CopyFrom(source.CharacterFormat);
            FieldResult emptyResult = new FieldResult(range, "");
            // When the source follows a paragraph, the blank run takes the smaller of the two font
            // sizes; for example, sizes 12 and 10 give 10.
            WelriTec.Fields.ParagraphBase previous = source.PreviousSibling as WelriTec.Fields.ParagraphBase;
            if (previous != null)
            {
                (emptyResult.GetNode() as WelriTec.Fields.TextRange).CharacterFormat.FontSize = System.Math.Min(source.CharacterFormat.FontSize, previous.CharacterFormat.FontSize);
            }

            (emptyResult.GetNode() as WelriTec.Fields.TextRange).LayoutInfo = source.LayoutInfo;
            parts[0] = emptyResult;
            size = GetFontResolver().MeasureRunSize(emptyResult.GetNode() as WelriTec.Fields.TextRange, WelriTec.BookmarkStart.DecodeString("", 18));
            size.Width = 0f;
        }

        // If the size does not fit and a matching bookmark exists, layout stops as NotFitted. It
        // also records whether the height alone is taller than the client area. Otherwise an empty
        // first part is widened to the full client width before it is placed.
        if (!PageMetrics.CanFit(size))
        {
            if (HasMatchingBookmark())
            {
                State = LayoutState.NotFitted;
                System.Drawing.RectangleF clientBounds = PageMetrics.GetClientBounds();
                ExceedsPageHeight = size.Height > clientBounds.Height;
                return;
            }

            if (parts[0] is FieldResult && string.IsNullOrEmpty((parts[0] as FieldResult).GetText()))
            {
                System.Drawing.RectangleF clientBounds = PageMetrics.GetClientBounds();
                size.Width = clientBounds.Width;
            }
        }

        ArrangeFloatingPicture(size, (DocumentElement2)parts[0]);
        // A non-null second part is the remainder, which is kept for the next layout pass.
        if (parts[1] != null)
        {
            PendingItem = parts[1];
            State = LayoutState.Splitted;
        }
        else
        {
            State = LayoutState.Fitted;
        }
    }
}
