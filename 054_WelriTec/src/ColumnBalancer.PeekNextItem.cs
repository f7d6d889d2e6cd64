internal partial class ColumnBalancer : LayoutBase
{
  protected IIndexedCollection Document
  {
    get
    {
      return eir as IIndexedCollection;
    }
  }

  /// <summary>
  /// The getter may move hty. An unknown-type field that has a code and is not followed by a field
  /// mark comes back as a new text range holding that code, with the field's character format,
  /// owner and layout info. A type-0 field mark whose next sibling is a skipped text range makes
  /// the getter jump past the next field end and return the element after it.
  /// </summary>
  protected LayoutElement2 BuildFieldTextRange
  {
    get
    {
      // When hty is out of range, item is null, fails every cast below and is returned as null.
      LayoutElement2 item = hty > -1 && hty < Document.Count
        ? Document[hty]
        : null;

      WelriTec.Fields.Field @field = item as WelriTec.Fields.Field;
      if (@field != null
          && @field.Type == WelriTec.FieldType.FieldUnknown
          && !string.IsNullOrEmpty(@field.Code)
          && !(@field.NextSibling is WelriTec.Fields.FieldMark))
      {
        WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(@field.Document);
        textRange.Text = @field.Code;
        textRange.ApplyCharacterFormat(@field.CharacterFormat);
        textRange.IsFieldToTextRange = true;
        textRange.FieldOwner = @field.Owner;
        if (@field.LayoutInfo != null)
        {
          textRange.LayoutInfo = @field.LayoutInfo;
        }

        return textRange;
      }

      WelriTec.Fields.FieldMark mark = item as WelriTec.Fields.FieldMark;
      // Only a field mark of type 0 that has no field just before it goes on to the skip check.
      // Any other item is returned unchanged.
      if (mark == null || mark.Type != 0 || mark.PreviousSibling is WelriTec.Fields.Field)
      {
        return item;
      }

      WelriTec.Fields.TextRange nextRange = mark.NextSibling as WelriTec.Fields.TextRange;
      if (nextRange == null
          || nextRange.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange
          || nextRange.LayoutInfo == null
          || !nextRange.aec.IsSkipped())
      {
        return item;
      }

      int count = Document.Count;
      WelriTec.Fields.FieldMark endMark = null;
      int index;
      // This finds the first field mark of any type after hty. If that mark is not a field end,
      // hty is left as it was. Example: with hty 3 and the first later mark at 5 being a field
      // end, hty becomes 6 and element 6 is returned, or null if the count is 6.
      for (index = hty + 1; index < count; index++)
      {
        endMark = Document[index] as WelriTec.Fields.FieldMark;
        if (endMark != null)
        {
          break;
        }
      }

      if (endMark == null || endMark.Type != WelriTec.Documents.FieldMarkType.FieldEnd)
      {
        return item;
      }

      hty = index + 1;
      if (hty >= count)
      {
        return null;
      }

      return Document[hty];
    }
  }

  /// <summary>
  /// Reads the element after hty without moving hty, and returns null past the end.
  /// </summary>
  private LayoutElement2 PeekNextItem()
  {
    if (hty + 1 > -1 && hty + 1 < Document.Count)
    {
      return Document[hty + 1];
    }

    return null;
  }

  internal int CurrentIndex
  {
    get
    {
      return hty;
    }
  }

  /// <summary>
  /// No range check is made here, but both readers above bounds-check hty before indexing.
  /// </summary>
  internal void SetCurrentIndex(int index)
  {
    hty = index;
  }

  public ColumnBalancer(IIndexedCollection source, ILayoutListener2 listener) : base(source, listener)
  {
  }

  public override LayoutBlock Layout(System.Drawing.RectangleF bounds)
  {
    bool isFirstBlock = true;
    // isFirstBlock is cleared when the active item already holds at least two entries and the
    // bottom of the first entry equals the top of these bounds.
    if (eje().GetLayoutItems().Count > 1 && eje().GetActiveItem() != null && eje().GetActiveItem().vkc().Count >= 2)
    {
      System.Drawing.RectangleF firstBounds = eje().GetActiveItem().vkc()[0].Bounds();
      if (firstBounds.Bottom == bounds.Top)
      {
        isFirstBlock = false;
      }
    }

    this.ejl(bounds, isFirstBlock);
    this.ejl(bounds.Location, isFirstBlock);

    while (true)
    {
      LayoutBase layouter = LayoutObject();
      if (layouter == null)
      {
        // Once the children run out with hub set, the state becomes Breaked if a page break
        // follows the pending paragraph under a section owner or follows the owning paragraph, and
        // Fitted otherwise.
        if (hub)
        {
          bool breaked = false;
          if (PageBounds.Owner() is WelriTec.Section && htz is WelriTec.Documents.Paragraph)
          {
            ParagraphLayoutInfo pendingInfo = htz.GetLayoutInfo() as ParagraphLayoutInfo;
            breaked = pendingInfo != null && pendingInfo.HasPageBreakAfter();
          }

          if (!breaked && PageBounds.Owner() is WelriTec.Documents.Paragraph)
          {
            ParagraphLayoutInfo ownerInfo = PageBounds.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
            // A break after the paragraph ends it, as the paragraph layouter's step for its fitted items does
            // (ListParagraphLayout.2 SplitElement); the pending flag this test also read is set by nothing.
            breaked = ownerInfo != null && ownerInfo.HasPageBreakAfter();
          }

          eip = breaked ? LayoutState.Breaked : LayoutState.Fitted;
        }

        break;
      }

      layouter.ejl(ejk());

      // Text ranges, text segments, bookmarks and breaks are moved clear of wrapping shapes before
      // they are laid out.
      if (layouter.GetOwner() is WelriTec.Fields.TextRange
          || layouter.GetOwner() is TextSegment
          || layouter.GetOwner() is WelriTec.BookmarkStart
          || layouter.GetOwner() is WelriTec.BookmarkEnd
          || layouter.GetOwner() is WelriTec.Break)
      {
        float lineOffset = 0f;
        WelriTec.Fields.ParagraphBase paragraphItem = layouter.GetOwner() as WelriTec.Fields.ParagraphBase;
        if (paragraphItem != null && paragraphItem.OwnerParagraph != null)
        {
          lineOffset = (((LayoutElement2) paragraphItem.OwnerParagraph).GetLayoutInfo() as ParagraphLayoutInfo).IndentOffset;
        }

        System.Drawing.RectangleF clientArea = ejd().hvp();
        System.Drawing.SizeF itemSize = MeasureElementSize(layouter);
        // The probe rectangle starts at the client area's location, takes the full width of the
        // bounds and the measured height of the item.
        System.Drawing.RectangleF itemRect = new System.Drawing.RectangleF(clientArea.Location, new System.Drawing.SizeF(bounds.Width, itemSize.Height));
        WrapShape region = eje().GetActiveItem().FindTopLayoutItem(itemRect, (LayoutElement2)layouter.GetOwner());

        // Each shape that is found moves the layout area to the wrapped rectangle, and the search
        // runs again from there. An empty result swaps in an empty WrapShape, which ends the loop.
        // The width narrows to the wrapped width only when the wrapped rectangle starts left of
        // the shape.
        while (!region.GetBounds().IsEmpty)
        {
          System.Drawing.RectangleF wrapped = ComputeWrappedRectangle(region, ejd().hvp(), bounds, lineOffset);
          if (wrapped.IsEmpty)
          {
            region = new WrapShape();
            continue;
          }

          ejr(wrapped);
          if (wrapped.Left < region.GetBounds().Left)
          {
            itemRect = new System.Drawing.RectangleF(wrapped.Location, new System.Drawing.SizeF(wrapped.Width, itemRect.Height));
          }
          else
          {
            itemRect = new System.Drawing.RectangleF(wrapped.Location, itemRect.Size);
          }

          region = eje().GetActiveItem().FindTopLayoutItem(itemRect, (LayoutElement2)layouter.GetOwner());
        }
      }

      // The child takes this layouter's line index and layout area before it is processed and its
      // state dispatched.
      layouter.ejc().SetLineIndex(ejc().GetLineIndex());
      layouter.eje().SetLayoutArea(ejd());
      ProcessLayouter(layouter);
      DispatchLayoutState(layouter);

      // Any nonzero value from ejb() stops the loop early.
      if (ejb() != 0)
      {
        break;
      }
    }

    // Columns are balanced whether the loop ended because the children ran out or because ejb()
    // was nonzero.
    BalanceColumns();
    return PageBounds;
  }
}
