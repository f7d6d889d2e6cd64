internal partial class ColumnBalancer : LayoutBase {
   /// <summary>
   /// Acts on the element that owns the current block. Floating pictures, empty hyperlinks,
   /// floating text boxes and absolutely positioned tables return early. Frame paragraphs,
   /// standalone tables and shapes move the section clip via ClipFrameToBottom. Other elements grow
   /// their bounds by their margins and push out the right edge (horizontal direction) or the
   /// bottom edge (vertical direction) of LayoutGeometry.
   /// </summary>
   protected virtual void LayoutFieldsAndFrames() {
      LayoutElement2 item = CurrentBlock.Owner();

      // Only inline pictures go on to affect the edges; pictures with any other wrapping style
      // return here.
      if (item is WelriTec.Fields.DocPicture
         && (item as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
         return;
      }

      if (item is WelriTec.Fields.Field) {
         WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
         // A hyperlink field with empty text marks its container as having no line breaks and adds
         // no bounds.
         if (field.Type == WelriTec.FieldType.FieldHyperlink && field.Text.Length == 0) {
            (item.GetLayoutInfo() as LayoutContainer2).noLineBreaks = true;
            return;
         }
      }

      // Unlike the table and shape cases, no return follows ClipFrameToBottom here, so a floating
      // frame paragraph still goes on to update the edges below.
      if (item is WelriTec.Documents.Paragraph && IsFloatingFrameParagraph(item as WelriTec.Documents.Paragraph)) {
         ClipFrameToBottom();
      }

      if (item is WelriTec.Table) {
         WelriTec.Table table = item as WelriTec.Table;
         if (table.IsTextBox) {
            WelriTec.Formatting.TextBoxFormat textBoxFormat = table.TextBoxFormat;
            if (textBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
               return;
            }
         } else if (IsStandaloneTable(table)) {
            ClipFrameToBottom();
            return;
         } else if (table.UseAbsolutePosition) {
            return;
         }
      }

      if (item is ShapeObject2) {
         ClipFrameToBottom();
         return;
      }

      // The item's margins always widen the bounds; pageMargins is used only when the page-bounds
      // owner has a border.
      BorderSpacing margins = (item.GetLayoutInfo() as LayoutContainer2).GetMargins();
      System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
      BorderSpacing pageMargins = (PageBounds.Owner().GetLayoutInfo() as LayoutContainer2).GetPadding();
      // The bounds become the outer margin box: for example, (10,20,100,30) with margins left 2,
      // top 3, right 4 and bottom 5 becomes (8,17,106,38).
      bounds.X -= (float) margins.GetLeft();

      // A border counts when the page-bounds owner is a bordered paragraph, or is a ChildWindow
      // whose parent is a bordered paragraph.
      bool previousHasBorder;
      if (PageBounds.Owner() is WelriTec.Documents.Paragraph
         && !(PageBounds.Owner() as WelriTec.Documents.Paragraph).Format.Borders.NoBorder) {
         previousHasBorder = true;
      } else {
         previousHasBorder = PageBounds.Owner() is ChildWindow
            && (PageBounds.Owner() as ChildWindow).Parent is WelriTec.Documents.Paragraph
            && !((PageBounds.Owner() as ChildWindow).Parent as WelriTec.Documents.Paragraph).Format.Borders.NoBorder;
      }

      if (previousHasBorder) {
         // The height grows only by the item's own margins, not by the padding, so with a border
         // the resulting bottom sits higher by the owner's top padding.
         bounds.Y -= (float) (margins.GetTop() + pageMargins.GetTop());
      } else {
         bounds.Y -= (float) margins.GetTop();
      }

      bounds.Width += (float) (margins.GetLeft() + margins.GetRight());
      bounds.Height += (float) (margins.GetTop() + margins.GetBottom());
      Spire.Layouting.ChildrenLayoutDirection direction = eio().Direction;

      // In horizontal direction only a right edge is updated, and the widened bounds are stored
      // back before returning.
      if (direction == Spire.Layouting.ChildrenLayoutDirection.Horizontal) {
         System.Drawing.RectangleF freeArea = LayoutGeometry.GetFreeArea();
         // When no free width remains, a page-number field moves a separate page-field right edge.
         // This applies to a FieldPage or FieldNumPages item, or to a text range directly followed
         // by one; a text segment is judged by its owner item.
         if (freeArea.Width <= 0f) {
            object text;
            if (item is WelriTec.Fields.TextRange) {
               text = item;
            } else if (item is TextSegment) {
               text = (item as TextSegment).GetOwnerItem();
            } else {
               text = null;
            }

            bool isPageField = false;
            if (text is WelriTec.Fields.TextRange && (text as WelriTec.Fields.TextRange).NextSibling is WelriTec.Fields.Field) {
               WelriTec.Fields.Field nextField = (text as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.Field;
               isPageField = nextField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                  && (nextField.Type == WelriTec.FieldType.FieldPage || nextField.Type == WelriTec.FieldType.FieldNumPages);
            }

            if (!isPageField && text is WelriTec.Fields.Field) {
               WelriTec.Fields.Field textField = text as WelriTec.Fields.Field;
               isPageField = textField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                  && (textField.Type == WelriTec.FieldType.FieldPage || textField.Type == WelriTec.FieldType.FieldNumPages);
            }

            if (isPageField) {
               LayoutGeometry.UpdatePageFieldRightEdge((double) bounds.Right);
            } else {
               LayoutGeometry.UpdateRightEdge((double) bounds.Right);
            }
         } else {
            LayoutGeometry.UpdateRightEdge((double) bounds.Right);
         }

         // After this write, later reads of CurrentBlock.Bounds() include the margins.
         CurrentBlock.Bounds(bounds);
         return;
      }

      // Any direction other than horizontal and vertical leaves every edge unchanged.
      if (direction != Spire.Layouting.ChildrenLayoutDirection.Vertical) {
         return;
      }

      if (item is WelriTec.Documents.Paragraph) {
         WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;
         // Three kinds of paragraph skip the bottom-edge update: frame paragraphs with text
         // outside a cell whose FrameVerticalPos is not 2, the last paragraph in a cell, and any
         // frame paragraph outside a cell.
         if (paragraph.Format != null && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2
            && paragraph.Text.Length > 0 && !paragraph.IsInCell) {
            return;
         }

         if (paragraph.IsInCell && paragraph.IsLastInCell()) {
            return;
         }

         if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame) {
            return;
         }

         System.Drawing.RectangleF currentBounds = CurrentBlock.Bounds();
         // A zero-height paragraph gets a height if it has no column break, is all hidden, or ends
         // an IF field. The candidate height comes from measuring a string in the paragraph's
         // break-character font.
         if (currentBounds.Height == 0f && (!ParagraphHasColumnBreak() || IsParagraphAllHidden() || ParagraphHasIfFieldEnd())) {
            System.Drawing.SizeF size = GetDrawingContext().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 11), GetDrawingContext().GetFont(paragraph.BreakCharacterFormat), (System.Drawing.StringFormat) null);
            float height = size.Height;
            bool isHeightFixed = false;
            float contentHeight = MeasureContentHeight(CurrentBlock, ref isHeightFixed);
            // The content height wins when it is fixed or not below the string height. For
            // example, a string height of 14 and an unfixed content height of 10 gives 14; a
            // content height of 16 gives 16; a fixed content height of 10 gives 10.
            if (isHeightFixed || !(height > contentHeight)) {
               height = contentHeight;
            }

            // The extra height goes onto the margin-inflated bounds, which are stored and then
            // also feed the bottom edge below.
            bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, bounds.Height + height));
            CurrentBlock.Bounds(bounds);
         }
      }

      // Every vertical item that was not skipped reaches this line, including non-paragraphs.
      LayoutGeometry.UpdateBottomEdge((double) bounds.Bottom);
   }

   /// <summary>
   /// Moves the top of the section layouter's ClipBounds down to the bottom of the current block's
   /// margin box, keeping the clip's bottom fixed, so later content is confined below the block.
   /// </summary>
   private void ClipFrameToBottom() {
      BorderSpacing margins = (CurrentBlock.Owner().GetLayoutInfo() as LayoutContainer2).GetMargins();
      System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
      bounds.X -= (float) margins.GetLeft();
      bounds.Y -= (float) margins.GetTop();
      bounds.Width += (float) (margins.GetLeft() + margins.GetRight());
      bounds.Height += (float) (margins.GetTop() + margins.GetBottom());
      float top = bounds.Bottom;

      SectionLayouter layouter = LayoutContext as SectionLayouter;
      // Clamping keeps the new top inside the existing clip. With a clip of 100..700, a block
      // bottom of 750 gives top 700 and a zero-height clip, while a bottom of 50 gives top 100 and
      // leaves the clip unchanged.
      if (top < layouter.ClipBounds.Top) {
         top = layouter.ClipBounds.Top;
      } else if (top > layouter.ClipBounds.Bottom) {
         top = layouter.ClipBounds.Bottom;
      }

      System.Drawing.RectangleF clip = layouter.ClipBounds;
      // Height is computed from the old Bottom before Y changes, because Bottom is Y plus Height.
      clip.Height = clip.Bottom - top;
      clip.Y = top;
      layouter.ClipBounds = clip;
   }

   /// <summary>
   /// Lays out one paragraph of a frame group, returning Layouted when it is the group's last
   /// element and Layouting otherwise.
   /// </summary>
   private Spire.Layouting.FrameLayoutState LayoutFrameParagraph(WelriTec.Documents.Paragraph paragraph) {
      Spire.Layouting.FrameLayoutState state = Spire.Layouting.FrameLayoutState.Layouting;
      System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
      SectionLayouter layouter = LayoutContext as SectionLayouter;
      // The first element laid out while the clip is empty seeds the clip with its own bounds.
      if (layouter.ClipBounds.IsEmpty) {
         layouter.ClipBounds = bounds;
      }

      // A group ends when there is no next sibling, or when the next paragraph or table is not a
      // frame or has a different FrameX or FrameY. Any other kind of sibling keeps the group open.
      bool endsGroup;
      if (paragraph.NextSibling == null) {
         endsGroup = true;
      } else if (paragraph.NextSibling is WelriTec.Documents.Paragraph) {
         WelriTec.Documents.Paragraph next = paragraph.NextSibling as WelriTec.Documents.Paragraph;
         endsGroup = !next.Format.IsFrame
            || paragraph.Format.FrameX != next.Format.FrameX
            || paragraph.Format.FrameY != next.Format.FrameY;
      } else if (paragraph.NextSibling is WelriTec.Table) {
         WelriTec.Table next = paragraph.NextSibling as WelriTec.Table;
         endsGroup = !next.IsFrame
            || paragraph.Format.FrameX != next.FrameX
            || paragraph.Format.FrameY != next.FrameY;
      } else {
         endsGroup = false;
      }

      if (endsGroup) {
         if (paragraph.Format.FrameHeight != 0) {
            // The top bit of the 16-bit height value selects an at-least height; without it the
            // height is exact.
            bool isAtLeast = ((ushort) paragraph.Format.FrameHeight & 32768) != 0;
            float usedHeight = bounds.Bottom - layouter.Origin.Y;
            // An exact height resizes the block so the height used from the layouter origin equals
            // FrameHeightEx: with origin Y 100, bottom 150 and FrameHeightEx 80, the block grows
            // by 30. An at-least height only ever grows the block.
            if (!isAtLeast || usedHeight < paragraph.Format.FrameHeightEx) {
               bounds.Height += paragraph.Format.FrameHeightEx - usedHeight;
            }

            CurrentBlock.Bounds(bounds);
         }

         state = Spire.Layouting.FrameLayoutState.Layouted;
      }

      // This runs for every paragraph, not only the group's last one.
      ResetFrameOffset(paragraph.Format.FrameX);
      return state;
   }

   /// <summary>
   /// Uses the same grouping rules as the paragraph path, but reads the table's frame values from
   /// FrameFormat.
   /// </summary>
   private Spire.Layouting.FrameLayoutState LayoutFrameTable(WelriTec.Table table) {
      Spire.Layouting.FrameLayoutState state = Spire.Layouting.FrameLayoutState.Layouting;
      System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
      SectionLayouter layouter = LayoutContext as SectionLayouter;
      if (layouter.ClipBounds.IsEmpty) {
         layouter.ClipBounds = bounds;
      }

      bool endsGroup;
      if (table.NextSibling == null) {
         endsGroup = true;
      } else if (table.NextSibling is WelriTec.Documents.Paragraph) {
         WelriTec.Documents.Paragraph next = table.NextSibling as WelriTec.Documents.Paragraph;
         endsGroup = !next.Format.IsFrame
            || table.FrameFormat.FrameX != next.Format.FrameX
            || table.FrameFormat.FrameY != next.Format.FrameY;
      } else if (table.NextSibling is WelriTec.Table) {
         WelriTec.Table next = table.NextSibling as WelriTec.Table;
         endsGroup = !next.IsFrame
            || table.FrameFormat.FrameX != next.FrameX
            || table.FrameFormat.FrameY != next.FrameY;
      } else {
         endsGroup = false;
      }

      if (endsGroup) {
         if (table.FrameFormat.FrameHeight != 0) {
            bool isAtLeast = ((ushort) table.FrameFormat.FrameHeight & 32768) != 0;
            // Unlike the paragraph path, an exact height stretches the block down to the clip's
            // bottom instead of to FrameHeightEx.
            if (!isAtLeast) {
               bounds.Height = bounds.Height + layouter.ClipBounds.Bottom - bounds.Bottom;
            } else {
               float usedHeight = bounds.Bottom - layouter.Origin.Y;
               if (usedHeight < table.FrameFormat.FrameHeightEx) {
                  bounds.Height += table.FrameFormat.FrameHeightEx - usedHeight;
               }
            }

            CurrentBlock.Bounds(bounds);
         }

         state = Spire.Layouting.FrameLayoutState.Layouted;
      }

      // Offsets and wrapping come from the first paragraph of the table's first cell.
      // ApplyFrameOffset and WrapFrameParagraph run only in the table path.
      WelriTec.Documents.Paragraph firstParagraph = table.Rows[0].Cells[0].Paragraphs[0];
      ResetFrameOffset(firstParagraph.Format.FrameX);
      ApplyFrameOffset(firstParagraph.Format.FrameY);
      WrapFrameParagraph(firstParagraph, CurrentBlock.Bounds());
      return state;
   }
}
