/*
 * Lays out table cells and then post-processes the row and cell layout nodes held in ozu. It
 * handles vertical text and cell spacing, vertical alignment and merged cells, content extents,
 * column offsets and colspans derived from cell widths, and auto-fitting of narrow tables by
 * measuring their text. PlaceRowOnPage and PlaceTableRow place one cell or row; PlaceRowOnPage
 * keeps the last wrapped cell node in rkd, and the next call reads it before replacing it.
 * ApplyVerticalMerge runs over rows that are already laid out. ComputeColspans relies on
 * GetColumnOffsets building its offsets with the same rounding it uses for each cell's left edge.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableLayouter : LayoutBase {
   /// <summary>
   /// Lays out one cell node's content inside the node's rectangle and inserts the result into the
   /// node's children with ivk(0, ...). It then drops the cell's entry from the style cache, so the
   /// next lookup rebuilds it. The cell comes from the node's owner, either directly or through
   /// CellAnchor.cqw(). It is null when the owner is neither, and then no direction or spacing
   /// adjustment applies.
   /// </summary>
   private void ArrangeCell(LayoutNode node) {
      RectangleF bounds = node.iup();
      TableCell cell = node.iut() is TableCell ? (TableCell) node.iut() : (node.iut() is CellAnchor && (((CellAnchor) node.iut()).cqw() is TableCell) ? (TableCell) ((CellAnchor) node.iut()).cqw() : null);
      float clientHeight;
      TextDirection direction = cell != null ? cell.CellFormat.TextDirection : TextDirection.Default;
      // Only reached with a non-null cell for the four listed directions, because a null cell maps
      // to TextDirection.Default. For those directions the rectangle is turned: its old height
      // becomes the width and the section's client height becomes the height.
      switch (direction) {
        default: 
           break;
        case TextDirection.RightToLeft: 
        case TextDirection.LeftToRightRotated: 
        case TextDirection.LeftToRight: 
        case TextDirection.RightToLeftRotated: 
           clientHeight = cell.apc().PageSetup.ClientHeight;
           bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, clientHeight));
           break;
      }
      // Positive spacing grows the rectangle by twice the spacing and moves its origin back by the
      // same amount. For example, spacing 1.5 on a 100×20 cell at (50,10) gives 103×23 at (47,7).
      if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > (float) 0) {
         bounds.Width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * (float) 2;
         bounds.X -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * (float) 2;
         bounds.Height += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * (float) 2;
         bounds.Y -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * (float) 2;
      }
      // Wrapped floating objects from an earlier pass are removed first, so the fresh layout below
      // does not wrap around stale ones.
      this.RemoveWrappedFloatingObjects(node);
      LayoutBase layouter = LayoutBase.pap(node.iut(), this.ozz, (float) LayoutContext.tpj());
      LayoutNode laidOut = layouter.pap(bounds);
      node.iuu().ivk(0, laidOut);
      this.GetOrCreateCellStyles().Remove(node.iut());
   }

   /// <summary>
   /// Post-processes every laid-out row. Cells that are not merge-flagged get their content shifted
   /// for Middle or Bottom vertical alignment. Flagged cells are either trimmed (vertical Continue)
   /// or handed to ivk at their index, after a right border has been carried over to the previous
   /// cell when needed.
   /// </summary>
   private void ApplyVerticalMerge() {
      for (int rowIndex = 0, rowCount = this.ozu.iuu().Count; rowIndex < rowCount; rowIndex++) {
         LayoutNode rowNode = this.ozu.iuu().ivn(rowIndex);
         // Cells are visited from last to first. A change at the current index therefore leaves
         // the indices of the cells still to be visited untouched.
         for (int cellIndex = rowNode.iuu().Count - 1; cellIndex > -1; cellIndex--) {
            LayoutNode cellNode = rowNode.iuu().ivn(cellIndex);
            CellFormatting formatting = (CellFormatting) cellNode.iut().__n6b86b273ff34fce19d6b804e();
            bool mergeFlag = formatting.phh();
            CellMerge verticalMerge = cellNode.iut() is TableCell ? ((TableCell) cellNode.iut()).CellFormat.VerticalMerge : CellMerge.None;
            if ((!formatting.php() && !mergeFlag)) {
               if (cellNode.iuu().Count > 0) {
                  RectangleF cellBounds = cellNode.iup();
                  LayoutNode content = cellNode.iuu().ivn(0);
                  float offset = (float) 0;
                  CellFormatting contentFormatting = (CellFormatting) content.iut().__n6b86b273ff34fce19d6b804e();
                  TableCell cell = cellNode.iut() is TableCell ? (TableCell) cellNode.iut() : (cellNode.iut() is CellAnchor && (((CellAnchor) cellNode.iut()).cqw() is TableCell) ? (TableCell) ((CellAnchor) cellNode.iut()).cqw() : null);
                  // A cell that starts a vertical merge measures its content with
                  // GetCellPictureBounds, so floating in-cell pictures add to the height. That
                  // helper returns an empty rectangle when the content node is not a cell node.
                  RectangleF contentBounds = (cell != null && cell.CellFormat.VerticalMerge == CellMerge.Start) ? this.GetCellPictureBounds(content) : content.iup();
                  // With shapes present, the content height becomes the leaf extent clipped to the
                  // cell. Both seeds start at the cell top, so the extent is min(leaf bottom, cell
                  // bottom) minus the cell top. A non-positive extent keeps the measured height.
                  // For example, a cell spanning 100..150 with leaves reaching 170 gives 50.
                  if (cell.HasShape) {
                     float top = cellBounds.Top;
                     float bottom = cellBounds.Top;
                     this.GetVerticalExtent(cellNode, ref top, ref bottom);
                     float clippedBottom = (bottom > cellBounds.Bottom) ? cellBounds.Bottom : bottom;
                     float extent = clippedBottom - Math.Max(cellBounds.Top, top);
                     contentBounds.Height = (extent > cellBounds.Height) ? cellBounds.Height : ((extent > 0) ? extent : contentBounds.Height);
                  }
                  VerticalAlignment alignment = contentFormatting.phy();
                  switch (alignment) {
                    // Middle is applied only when the rounded cell height exceeds the rounded
                    // content height plus iqq(). The offset is half the free space; for example,
                    // cell 40 and content 20 gives 10. For directions other than Default and
                    // TopToBottomRotated, iqj() is subtracted from the free space before halving.
                    // rkn is cleared only when an offset was computed.
                    case VerticalAlignment.Middle: 
                       contentBounds = this.AdjustForLinePitch(content, contentBounds);
                       if (Math.Round((double) cellBounds.Height) > Math.Round((double) contentBounds.Height + contentFormatting.__ne29c9c180c6279b0b02abd6a().iqq())) {
                          if (cell.CellFormat.TextDirection != TextDirection.Default && cell.CellFormat.TextDirection != TextDirection.TopToBottomRotated) {
                             offset = (float) (cellBounds.Height - contentFormatting.__ne29c9c180c6279b0b02abd6a().iqj() - contentBounds.Height) / 2;
                          } else {
                             offset = (cellBounds.Height - contentBounds.Height) / 2;
                          }
                          this.rkn = false;
                       }
                       break;
                    // Bottom always computes an offset and clears rkn, e.g. 40 - 2 - 20 = 18. A
                    // result of zero or less leaves the content where it is, because only positive
                    // offsets are applied below.
                    case VerticalAlignment.Bottom: 
                       if (cell.CellFormat.TextDirection != TextDirection.Default && cell.CellFormat.TextDirection != TextDirection.TopToBottomRotated) {
                          offset = (float) (cellBounds.Height - contentFormatting.__ne29c9c180c6279b0b02abd6a().iqj() - contentBounds.Height);
                       } else {
                          offset = (float) (cellBounds.Height - contentFormatting.__ne29c9c180c6279b0b02abd6a().iqq() - contentBounds.Height);
                       }
                       this.rkn = false;
                       break;
                  }
                  bool dontAlignWithShape = cell.DontVertAlignCellWithSp;
                  if (offset > 0) {
                     if ((!(dontAlignWithShape) || (!cell.HasShape && !(dontAlignWithShape == false)))) {
                        content.ite((float) 0, offset, true);
                     }
                  }
                  // Runs for every aligned cell that has content, whether or not an offset was
                  // applied.
                  content.ite(RectangleF.Empty);
               }
            } else if (!this.IsRowPlacementBlocked(rowIndex, cellIndex) && !mergeFlag) {
               if (verticalMerge == CellMerge.Continue && this.ozu.iuu().ivn(rowIndex).iuu().ivn(cellIndex).iuu().Count > 0) {
                  this.ozu.iuu().ivn(rowIndex).iuu().ivn(cellIndex).iuu().ivk(0);
               }
            } else {
               if ((cellIndex - 1) >= 0) {
                  if (mergeFlag) {
                     ChildObjectRef currentCell = this.ozu.iuu().ivn(rowIndex).iuu().ivn(cellIndex).iut();
                     ChildObjectRef previousCell = this.ozu.iuu().ivn(rowIndex).iuu().ivn(cellIndex - 1).iut();
                     Borders currentBorders = currentCell is CellAnchor ? ((TableCell) ((CellAnchor) currentCell).cqw()).CellFormat.Borders : ((TableCell) currentCell).CellFormat.Borders;
                     Borders previousBorders = previousCell is CellAnchor ? ((TableCell) ((CellAnchor) previousCell).cqw()).CellFormat.Borders : ((TableCell) previousCell).CellFormat.Borders;
                     // The right border is copied only when the current cell's right edge is
                     // explicitly set and visible, and the previous cell's right edge is
                     // explicitly set but None or Cleared. Type, colour, width and spacing are all
                     // copied, so the two edges match.
                     if (((!currentBorders.IsDefault || !currentBorders.NoBorder) && currentBorders.Right.IsDefault == false) && currentBorders.Right.BorderType != BorderStyle.None && currentBorders.Right.BorderType != BorderStyle.Cleared) {
                        if (previousBorders.Right.IsDefault == false) {
                           if (previousBorders.Right.BorderType == BorderStyle.None || previousBorders.Right.BorderType == BorderStyle.Cleared) {
                              previousBorders.Right.BorderType = currentBorders.Right.BorderType;
                              previousBorders.Right.Color = currentBorders.Right.Color;
                              previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
                              previousBorders.Right.Space = currentBorders.Right.Space;
                           }
                        }
                     }
                  }
               }
               // Reached by every cell in this branch, including the first one, for which no
               // border is copied.
               this.ozu.iuu().ivn(rowIndex).iuu().ivk(cellIndex);
            }
         }
      }
   }

   /// <summary>
   /// Applies only to cells in sections whose grid pitch is LinesOnly. It looks at the last line
   /// (ivj) of the node's last paragraph child; extra height is that line's rectangle height minus
   /// itg(). For example, with line height 30, itg 12 and pitch 18, the extra is 18 and the ratio
   /// 1. Because cnl is positive against 0.5 with tolerance 0.005, the bounds shrink by 18, less
   /// erz()+esp() when eso() holds and erz() is positive.
   /// </summary>
   private RectangleF AdjustForLinePitch(LayoutNode node, RectangleF bounds) {
      if (node == null) {
         return bounds;
      }
      TableCell cell = node.iut() is TableCell ? (TableCell) node.iut() : (node.iut() is CellAnchor && (((CellAnchor) node.iut()).cqw() is TableCell) ? (TableCell) ((CellAnchor) node.iut()).cqw() : null);
      if (cell != null) {
         Section section = cell.apc();
         if (section != null && section.PageSetup.PitchType == GridPitchType.LinesOnly && node.iuu().ivj() != null) {
            if (node.iuu().ivj().iut() is Paragraph || (node.iuu().ivj().iut() is CellAnchor && ((CellAnchor) node.iuu().ivj().iut()).cqw() is Paragraph)) {
               LayoutNode lastLine = node.iuu().ivj().iuu().ivj();
               if (lastLine != null && lastLine.itg() > 0) {
                  RectangleF lineBounds = lastLine.iup();
                  float extraHeight = lineBounds.Height - lastLine.itg();
                  float pitchRatio = extraHeight / section.PageSetup.LinePitch;
                  if (FloatComparer.cnl(pitchRatio, 0.5D, 0.005D) > 0) {
                     LineSpacing spacing = lastLine.ita();
                     if (spacing.eso() && spacing.erz() > 0) {
                        extraHeight -= (float) (spacing.erz() + spacing.esp());
                     }
                     bounds.Height = bounds.Height - extraHeight;
                  }
               }
            }
         }
      }
      return bounds;
   }

   /// <summary>
   /// Widens top and bottom to cover every leaf node under node, recursing through nodes that have
   /// children. A table node counts as a leaf, so its whole rectangle is used rather than its
   /// descendants. The caller's seed values stay inside the result.
   /// </summary>
   private void GetVerticalExtent(LayoutNode node, ref float top, ref float bottom) {
      foreach (LayoutNode child in node.iuu()) {
         if (child.iuu().Count == 0 || child.iut() is Table) {
            top = Math.Min(top, child.iup().Top);
            bottom = Math.Max(bottom, child.iup().Bottom);
         } else {
            this.GetVerticalExtent(child, ref top, ref bottom);
         }
      }
   }

   /// <summary>
   /// Returns the cell node's rectangle with its height grown by the height of every non-inline
   /// picture laid out in the cell. Only the items of paragraph children are checked, or of a
   /// paragraph nested as their first child. A null node or a non-cell node yields
   /// RectangleF.Empty.
   /// </summary>
   private RectangleF GetCellPictureBounds(LayoutNode node) {
      if (node != null) {
         if (node.iut() is TableCell || (node.iut() is CellAnchor && ((CellAnchor) node.iut()).cqw() is TableCell)) {
            RectangleF bounds = node.iup();
            for (int childIndex = 0, childCount = node.iuu().Count; childIndex < childCount; childIndex++) {
               LayoutNode child = node.iuu().ivn(childIndex);
               if (child.iut() is Paragraph && child.iuu().Count > 0) {
                  child = (child.iuu().ivn(0).iut() is Paragraph) ? child.iuu().ivn(0) : child;
                  for (int itemIndex = 0, itemCount = child.iuu().Count; itemIndex < itemCount; itemIndex++) {
                     if (child.iuu().ivn(itemIndex).iut() is DocPicture && ((DocPicture) child.iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.Inline && ((DocPicture) child.iuu().ivn(itemIndex).iut()).LayoutInCell) {
                        bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + child.iuu().ivn(itemIndex).iup().Height));
                     }
                  }
               }
            }
            return bounds;
         }
      }
      return RectangleF.Empty;
   }

   /// <summary>
   /// Stacks the rectangles of the cell's grandchildren: the first one's location, the widest width
   /// and the summed heights. Each rectangle is first grown by its floating in-cell pictures. For
   /// example, children 50×10 and 60×15 give 60×25. RectangleF.IsEmpty is true for zero width or
   /// height, so a zero-height first child is replaced by the next one.
   /// </summary>
   private RectangleF GetContentBounds(LayoutNode node) {
      if (node == null) {
         return new RectangleF();
      }
      RectangleF result = new RectangleF();
      int itemIndex, itemCount;
      // A cell node whose first child is again a cell node is unwrapped one level, so the
      // measurement runs on the inner cell's children.
      if (node.iut() is TableCell && node.iuu().Count > 0 && node.iuu().ivn(0).iut() is TableCell) {
         node = node.iuu().ivn(0);
      }
      if (node.iut() is TableCell || (node.iut() is CellAnchor && ((CellAnchor) node.iut()).cqw() is TableCell)) {
         for (int groupIndex = 0, groupCount = node.iuu().Count; groupIndex < groupCount; groupIndex++) {
            for (int childIndex = 0, childCount = node.iuu().ivn(groupIndex).iuu().Count; childIndex < childCount; childIndex++) {
               LayoutNode child = node.iuu().ivn(groupIndex).iuu().ivn(childIndex);
               RectangleF childBounds = child.iup();
               for (itemIndex = 0, itemCount = child.iuu().Count; itemIndex < itemCount; itemIndex++) {
                  if (child.iuu().ivn(itemIndex).iut() is DocPicture && ((DocPicture) child.iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.Inline && ((DocPicture) child.iuu().ivn(itemIndex).iut()).LayoutInCell) {
                     childBounds = new RectangleF(childBounds.Location, new SizeF(childBounds.Width, childBounds.Height + child.iuu().ivn(itemIndex).iup().Height));
                  }
               }
               if (result.IsEmpty) {
                  result = childBounds;
               } else {
                  result = new RectangleF(result.Location, new SizeF(Math.Max(result.Width, childBounds.Width), result.Height + childBounds.Height));
               }
            }
         }
      }
      // When nothing was collected, the node's own rectangle is used instead.
      if (result.IsEmpty) {
         result = node.iup();
      }
      return result;
   }

   /// <summary>
   /// Unlike GetContentBounds, this takes the union of the children rather than summing them: the
   /// height runs from the first rectangle's top to the lowest bottom. For example, children
   /// spanning 0..20 and 10..35 give 35.
   /// </summary>
   private float GetContentHeight(LayoutNode node) {
      RectangleF result = new RectangleF();
      if (node != null) {
         if ((node.iut() is TableCell) || (node.iut() is CellAnchor && ((CellAnchor) node.iut()).cqw() is TableCell)) {
            for (int groupIndex = 0, groupCount = node.iuu().Count; groupIndex < groupCount; groupIndex++) {
               foreach (LayoutNode child in node.iuu().ivn(groupIndex).iuu()) {
                  LayoutNode current = child;
                  if (current.iut() is Paragraph && current.iuu().Count > 0) {
                     current = (current.iuu().ivn(0).iut() is Paragraph) ? current.iuu().ivn(0) : current;
                     RectangleF currentBounds = current.iup();
                     RectangleF originalBounds = current.iup();
                     float bottom = originalBounds.Bottom;
                     int itemIndex, itemCount;
                     for (itemIndex = 0, itemCount = current.iuu().Count; itemIndex < itemCount; itemIndex++) {
                        // A paragraph's bottom is extended by floating in-cell pictures and by
                        // tables; pictures set Behind or InFrontOfText are skipped. Text boxes
                        // count only when they are not Behind or InFrontOfText. For example, a
                        // paragraph ending at 20 with such a picture ending at 35 counts as ending
                        // at 35.
                        if ((current.iuu().ivn(itemIndex).iut() is DocPicture && ((DocPicture) current.iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.Inline && ((DocPicture) current.iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.Behind && ((DocPicture) current.iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.InFrontOfText && ((DocPicture) current.iuu().ivn(itemIndex).iut()).LayoutInCell) || (current.iuu().ivn(itemIndex).iut() is Table && (!((Table) current.iuu().ivn(itemIndex).iut()).IsTextBox || (((Table) current.iuu().ivn(itemIndex).iut()).IsTextBox && ((Table) current.iuu().ivn(itemIndex).iut()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && ((Table) current.iuu().ivn(itemIndex).iut()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)))) {
                           bottom = Math.Max(bottom, current.iuu().ivn(itemIndex).iup().Bottom);
                        }
                     }
                     currentBounds = new RectangleF(currentBounds.Location, new SizeF(currentBounds.Width, bottom - currentBounds.Top));
                     if (result.IsEmpty) {
                        result = currentBounds;
                     } else {
                        result = new RectangleF(result.Location, new SizeF(Math.Max(result.Width, currentBounds.Width), Math.Max(result.Bottom, currentBounds.Bottom) - result.Top));
                     }
                  } else if (result.IsEmpty) {
                     result = child.iup();
                  } else {
                     result = new RectangleF(result.Location, new SizeF(Math.Max(result.Width, child.iup().Width), Math.Max(result.Bottom, child.iup().Bottom) - result.Top));
                  }
               }
            }
         }
      }
      if (result.IsEmpty) {
         result = node.iup();
      }
      return result.Height;
   }

   /// <summary>
   /// X is phr() minus two iqj() values, and the width comes from ComputeCellBounds. Y and height
   /// stay 0. A new, detached node for the document cell at (rowIndex, cellIndex) is laid out in
   /// that rectangle, and its resulting rectangle is returned.
   /// </summary>
   private RectangleF GetCellRectangle(int rowIndex, int cellIndex) {
      CellFormatting formatting = (CellFormatting) ((ChildObjectRef) this.GetDocument().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex)).__n6b86b273ff34fce19d6b804e();
      RectangleF bounds = new RectangleF();
      bounds.X = (float) (formatting.phr() - formatting.__nc6f3ac57944a531490cd3990().iqj() - formatting.__ne29c9c180c6279b0b02abd6a().iqj());
      bounds.Width = this.ComputeCellBounds(formatting != null ? formatting.phf() : false, rowIndex, cellIndex).tps().Width;
      LayoutNode cellNode = new LayoutNode((ChildObjectRef) this.GetDocument().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex));
      LayoutBase layouter = LayoutBase.pap(cellNode.iut(), this.ozz, (float) LayoutContext.tpj());
      LayoutNode laidOut = layouter.pap(bounds);
      laidOut.ite(bounds);
      return laidOut.iup();
   }

   /// <summary>
   /// Returns false at the first non-inline LayoutInCell picture found in a paragraph grandchild
   /// (direct or anchored), and true otherwise, including for a node without children.
   /// </summary>
   private bool HasNoFloatingPictures(LayoutNode node) {
      for (int groupIndex = 0; groupIndex < node.iuu().Count; groupIndex++) {
         for (int childIndex = 0; childIndex < node.iuu().ivn(groupIndex).iuu().Count; childIndex++) {
            if (!((node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iut() is Paragraph) || (node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iut() is CellAnchor && ((CellAnchor) node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iut()).cqw() is Paragraph))) {
               continue;
            }
            for (int itemIndex = 0; itemIndex < node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iuu().Count; itemIndex++) {
               if (node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iuu().ivn(itemIndex).iut() is DocPicture && ((DocPicture) node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iuu().ivn(itemIndex).iut()).LayoutInCell && ((DocPicture) node.iuu().ivn(groupIndex).iuu().ivn(childIndex).iuu().ivn(itemIndex).iut()).TextWrappingStyle != TextWrappingStyle.Inline) {
                  return false;
               }
            }
         }
      }
      return true;
   }

   /// <summary>
   /// Reuses table.Offsets when it is non-empty. Otherwise it collects each row's cumulative right
   /// edges, rounding each width and each sum. For example, a row with widths 100.4 and 50.2 yields
   /// 100 and 150.
   /// </summary>
   private ArrayList GetColumnOffsets(Table table) {
      if (table.Offsets.Count > 0) {
         return table.Offsets;
      }
      ArrayList offsets = new ArrayList();
      for (int rowIndex = 0, rowCount = table.Rows.Count; rowIndex < rowCount; rowIndex++) {
         TableRow row = table.Rows[rowIndex];
         float offset = (float) 0;
         for (int cellIndex = 0, cellCount = row.Cells.Count; cellIndex < cellCount; cellIndex++) {
            TableCell cell = row.Cells[cellIndex];
            float cellWidth = (float) Math.Round((double) cell.LayoutWidth);
            offset = (float) Math.Round((double) (offset + cellWidth));
            // A value is added when it is new, or when the list holds fewer than cellIndex + 1
            // entries, so a row with more cells than the current list length can add duplicates.
            if (!offsets.Contains(offset) || offsets.Count < cellIndex + 1) {
               offsets.Add(offset);
            }
         }
      }
      // Sorted ascending, so CountSpannedColumns can walk right from a cell's left edge to find
      // its right edge.
      offsets.Sort();
      table.Offsets = offsets;
      return offsets;
   }

   /// <summary>
   /// The left edge is rounded to match the rounded offsets. A cell spanning more than one column
   /// is marked as the start of a horizontal merge; a span of 1 leaves the merge state unchanged.
   /// </summary>
   private void ApplyColspan(ArrayList offsets, float left, TableCell cell) {
      int colspan = 1;
      left = (float) Math.Round((double) left);
      float width = cell.LayoutWidth;
      colspan = this.CountSpannedColumns(offsets, left, (float) Math.Round((double) width));
      cell.Colspan = colspan;
      if (colspan > 1) {
         cell.CellFormat.HorizontalMerge = CellMerge.Start;
      }
   }

   /// <summary>
   /// Each cell's left edge is the sum of the rounded widths before it, which equals the offset
   /// recorded for the previous cell. The first cell's left edge of 0 is usually not in the list;
   /// CountSpannedColumns accepts that.
   /// </summary>
   private void ComputeColspans(Table table) {
      ArrayList offsets = this.GetColumnOffsets(table);
      for (int rowIndex = 0, rowCount = table.Rows.Count; rowIndex < rowCount; rowIndex++) {
         TableRow row = table.Rows[rowIndex];
         float left = (float) 0;
         for (int cellIndex = 0, cellCount = row.Cells.Count; cellIndex < cellCount; cellIndex++) {
            TableCell cell = row.Cells[cellIndex];
            this.ApplyColspan(offsets, left, cell);
            left += (float) Math.Round((double) cell.LayoutWidth);
         }
      }
      // Clears the list that GetColumnOffsets returned.
      offsets.Clear();
   }

   /// <summary>
   /// Finds the index of the offset equal to the cell's left edge, then counts forward until an
   /// offset reaches the right edge within 0.005. For example, with offsets [100,150,200], a cell
   /// at left 0 with width 150 gets start index -1 and matches 150 on step 2, so the span is 2. A
   /// cell at 100 with width 100 also gets span 2.
   /// </summary>
   private int CountSpannedColumns(ArrayList offsets, float left, float width) {
      int startIndex = -1;
      for (int i = 4; i > 0; i--) {
         startIndex = offsets.IndexOf((float) Math.Round((double) left));
         if (startIndex != -1) {
            break;
         }
      }
      // A missing left edge is accepted only at 0; any positive left edge not found in the offsets
      // throws.
      if (startIndex < 0 && left > (float) 0) {
         throw new InvalidOperationException();
      }
      int span = 1;
      float right = left + width;
      // When no offset follows the start index, the span stays 1.
      if (offsets.Count > startIndex + 1) {
         for (; offsets.Count > startIndex + span; span++) {
            if ((right - (float) offsets[startIndex + span]) <= 0.005f) {
               break;
            }
         }
      }
      return span;
   }

   /// <summary>
   /// Starts adding at the first element equal to startWidth and adds count elements. For example,
   /// [10,20,30,40] with count 2 and start 20 gives 50. With no match the result is 0. A count that
   /// is not reached, including zero or less, adds every element through the end.
   /// </summary>
   private float SumSpannedWidths(ArrayList widths, int count, float startWidth) {
      bool summing = false;
      float total = (float) 0;
      int index = 1;
      foreach (object width in widths) {
         if ((float) width == startWidth) {
            summing = true;
         }
         if (summing) {
            total += (float) width;
            if (count == index) {
               summing = false;
               break;
            } else {
               index++;
            }
         }
      }
      return total;
   }

   /// <summary>
   /// Like GetColumnOffsets but unrounded, strictly distinct and not stored on the table: the
   /// sorted cumulative right edges of every row.
   /// </summary>
   private ArrayList GetCellBoundaries(Table table) {
      ArrayList boundaries = new ArrayList();
      for (int rowIndex = 0, rowCount = table.Rows.Count; rowIndex < rowCount; rowIndex++) {
         TableRow row = table.Rows[rowIndex];
         float boundary = (float) 0;
         for (int cellIndex = 0, cellCount = row.Cells.Count; cellIndex < cellCount; cellIndex++) {
            TableCell cell = row.Cells[cellIndex];
            float cellWidth = cell.LayoutWidth;
            boundary = (float) (boundary + cellWidth);
            if (!boundaries.Contains(boundary)) {
               boundaries.Add(boundary);
            }
         }
      }
      boundaries.Sort();
      return boundaries;
   }

   /// <summary>
   /// Returns 0 when the table's layout width is above 11. It returns width unchanged when the
   /// first cell's preferred width is a percentage. Otherwise it builds a width grid row by row,
   /// writes the fitted widths back to the cells and returns grid.rnn().
   /// </summary>
   private float AutoFitColumnWidths(Table table, float width) {
      float leftPadding = table.TableFormat.Paddings.Left;
      float rightPadding = table.TableFormat.Paddings.Right;
      if (table.LayoutWidth <= 11) {
         if (table.Rows[0].Cells[0].WidthType != PreferredWidthType.Percent) {
            using (ColumnWidthGrid grid = new ColumnWidthGrid()) {
               for (int rowIndex = 0, rowCount = table.Rows.Count; rowIndex < rowCount; rowIndex++) {
                  RowCellCollection rowCells = new RowCellCollection(grid);
                  SizeF pageSize;
                  float clientWidth;
                  SizeF textSize;
                  TableRow row = table.Rows[rowIndex];
                  int columnIndex = 0;
                  for (int cellIndex = 0, cellCount = row.Cells.Count; cellIndex < cellCount; cellIndex++) {
                     TableCell cell = row.Cells[cellIndex];
                     // The minimum is the sum of the table paddings, but at least 10. Because the
                     // paddings can be raised to 5.5 each below, later cells may see a minimum of
                     // 11.
                     float minWidth = ((rightPadding + leftPadding) < 10) ? 10 : (rightPadding + leftPadding);
                     CellWidthInfo widthInfo = new CellWidthInfo(rowCells);
                     // Percentage cells start from their share of the table width, using caa()
                     // when the table's own preferred width is a percentage. For example, a 400
                     // table width at 25 gives 100.
                     if (cell.WidthType == PreferredWidthType.Percent) {
                        float tableWidth = table.LayoutWidth;
                        if (table.PreferredTableWidth.vse() == PreferredWidthType.Percent) {
                           tableWidth = table.caa();
                        }
                        widthInfo.rqs(tableWidth * cell.Scaling / 100);
                     } else {
                        widthInfo.rqs(cell.LayoutWidth);
                     }
                     widthInfo.rqw(cell.CellFormat.HorizontalMerge);
                     widthInfo.rqy(cell.GridSpanEx);
                     // Narrow cells with paragraphs are measured from their content. Text,
                     // picture, text box and nested-table widths are added into runningWidth, and
                     // after each paragraph the largest value so far is kept in maxWidth.
                     if (cell.LayoutWidth <= minWidth && cell.Paragraphs.Count > 0) {
                        float runningWidth = (float) 0;
                        float cellWidth = (float) 0;
                        float maxWidth = (float) 0;
                        if (cell.Paragraphs[0].Items.Count > 0) {
                           for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++) {
                              foreach (object item in cell.Paragraphs[paragraphIndex].Items) {
                                 if (item is TextRange) {
                                    textSize = new SizeF();
                                    string text = (item as TextRange).Text;
                                    if (this.pai().ehs()) {
                                       TextCacheKey cacheKey = this.pai().emg((item as TextRange).CharacterFormat);
                                       textSize = this.pai().emd(text, cacheKey, null);
                                    } else {
                                       Font font = this.pai().elz((item as TextRange).CharacterFormat);
                                       textSize = this.pai().emm(text, font, null);
                                    }
                                    pageSize = (item as TextRange).Document.Sections[0].PageSetup.PageSize;
                                    clientWidth = pageSize.Width - (item as TextRange).Document.Sections[0].PageSetup.Margins.Left - (item as TextRange).Document.Sections[0].PageSetup.Margins.Right;
                                    runningWidth += textSize.Width;
                                    // A text run that pushes the running width past the first
                                    // section's client width resets it to an equal share of that
                                    // width. For example, a client width of 468 over 3 cells gives
                                    // 156.
                                    if (runningWidth > clientWidth) {
                                       runningWidth = clientWidth / row.Cells.Count;
                                    }
                                 } else if (item is DocPicture) {
                                    runningWidth += (item as DocPicture).Width;
                                 } else if (item is Table) {
                                    runningWidth += this.AutoFitColumnWidths(item as Table, width);
                                 } else if (item is TextBox) {
                                    runningWidth += (item as TextBox).Format.Width;
                                 }
                              }
                              maxWidth = Math.Max(maxWidth, runningWidth);
                           }
                        }
                        // With nothing measured, the width is 2. Otherwise each padding of 1 or
                        // less is raised to 5.5 and both are added; for example, content 40 with
                        // zero padding gives 51.
                        cellWidth = maxWidth == 0 ? 2 : maxWidth;
                        if (maxWidth != 0) {
                           leftPadding = (leftPadding <= 1) ? 5.5f : leftPadding;
                           rightPadding = (rightPadding <= 1) ? 5.5f : rightPadding;
                           cellWidth = maxWidth + leftPadding + rightPadding;
                        }
                        widthInfo.rqs(cellWidth);
                        widthInfo.rqw(row.Cells[cellIndex].CellFormat.HorizontalMerge);
                        widthInfo.rqy(row.Cells[cellIndex].GridSpanEx);
                        // The column index advances by the previous cell's grid span when that
                        // span exceeds 1, and by one otherwise; the first cell stays at 0.
                        if ((cellIndex - 1) >= 0 && row.Cells[cellIndex - 1].GridSpanEx > 1) {
                           columnIndex += row.Cells[cellIndex - 1].GridSpanEx;
                        } else if (cellIndex != 0) {
                           columnIndex++;
                        }
                        widthInfo.rqv(columnIndex);
                        rowCells.rph(cellIndex, widthInfo);
                     } else {
                        rowCells.rph(cellIndex, widthInfo);
                     }
                  }
                  if (rowCells.rpc() > 0) {
                     grid.rnl(rowIndex, rowCells);
                  }
               }
               // Widths are written back only when the grid holds one row per table row. Each cell
               // then gets its fitted width in points, and CellsWidth of the current table bounds
               // is updated at the same cell index.
               if ((grid.rmz() > 0) && (grid.rmz() == table.Rows.Count)) {
                  for (int gridRowIndex = 0; gridRowIndex < grid.rmz(); gridRowIndex++) {
                     RowCellCollection gridRow = grid.rnu(gridRowIndex);
                     for (int gridCellIndex = 0; gridCellIndex < gridRow.rpc(); gridCellIndex++) {
                        CellWidthInfo gridCell = gridRow.rph(gridCellIndex);
                        float fittedWidth = grid.rnx(gridCell.rra());
                        table.Rows[gridRowIndex].Cells[gridCellIndex].LayoutWidth = fittedWidth;
                        table.Rows[gridRowIndex].Cells[gridCellIndex].WidthType = PreferredWidthType.Points;
                        this.GetCurrentTable().CellsWidth[gridCellIndex] = fittedWidth;
                     }
                  }
               }
               return grid.rnn();
            }
         }
         return width;
      }
      return 0;
   }

   /// <summary>
   /// Computes the table's cell widths once, when they are not yet calculated. It optionally aligns
   /// the row, clamps the height to the current table row's height when that is positive and
   /// smaller, and applies cell spacing before laying out with fresh default paddings.
   /// </summary>
   private void PlaceTableRow(ref RectangleF bounds, bool alignToTable) {
      RowBounds rowBounds = this.GetCurrentTable();
      if (!this.rkk.IsHasCaculatedCellWidth) {
         this.GetTableLayoutWidth(this.rkk, bounds.Width);
      }
      Paddings paddings = new Paddings();
      if (alignToTable) {
         this.AlignRowToTable(ref bounds);
      }
      if (this.GetCurrentTable().Height > 0 && rowBounds.Height < bounds.Height) {
         bounds.Height = rowBounds.Height;
      }
      this.ApplyCellSpacing(ref bounds);
      this.pap(bounds, paddings);
   }

   /// <summary>
   /// Places one cell of the current row. A horizontal-merge continuation whose previous cell is
   /// merged gets an empty node with the given bounds and no layout. Any other cell gets its
   /// position set on the layouter's formatting (X plus two iqj(), Y plus two iqm()) and is laid
   /// out.
   /// </summary>
   private void PlaceRowOnPage(LayoutBase layouter, RectangleF bounds) {
      LayoutNode cellNode = null;
      TableCell cell = layouter.pam() is TableCell ? (TableCell) layouter.pam() : (TableCell) ((CellAnchor) layouter.pam()).cqw();
      // The previous cell is taken from the table row at GetCurrentIndex(), at index rjz - 1; it
      // is null for the first cell.
      TableCell previousCell = this.rjz > 0 ? this.rkk.Rows[this.GetCurrentIndex()].Cells[this.rjz - 1] : null;
      if (cell != null && cell.CellFormat.HorizontalMerge == CellMerge.Continue && previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None) {
         cellNode = new LayoutNode((ChildObjectRef) cell);
         cellNode.ite(bounds);
      } else {
         ((CellFormatting) layouter.pag()).phk(((CellFormatting) this.rkc.iut().__n6b86b273ff34fce19d6b804e()).phj());
         ((CellFormatting) layouter.pag()).phs((float) (bounds.X + layouter.pag().__ne29c9c180c6279b0b02abd6a().iqj() + layouter.pag().__nc6f3ac57944a531490cd3990().iqj()));
         ((CellFormatting) layouter.pag()).phu((float) (bounds.Y + layouter.pag().__ne29c9c180c6279b0b02abd6a().iqm() + layouter.pag().__nc6f3ac57944a531490cd3990().iqm()));
         LayoutNode laidOut = cellNode = layouter.pap(bounds);
         bool overlapsFloating = false;
         for (int childIndex = 0; childIndex < laidOut.iuu().Count; childIndex++) {
            // The assignment inside the condition keeps the first positive lkg result, and the
            // loop stops there.
            if (overlapsFloating = this.pai().eip().lkg(laidOut.iuu().ivn(childIndex).iup(), laidOut.iut(), true)) {
               break;
            }
         }
         // On an overlap the cell is laid out again with GetCurrentCell(). Before that, wrapped
         // floating objects, the footnotes of the previous wrapper still held in rkd, and the
         // cell's floating shapes are removed, so the second pass does not repeat them.
         if (overlapsFloating) {
            this.RemoveWrappedFloatingObjects(cellNode);
            this.RemoveFootnotes(this.rkd);
            LayoutBase cellLayouter = this.GetCurrentCell();
            cellLayouter.pap(true);
            this.RemoveFloatingShapesInCell(cell);
            cellNode = cellLayouter.pap(bounds);
         }
      }
      this.AdjustCellBounds(cellNode);
      ChildObjectRef owner = layouter.pam();
      RectangleF cellBounds = cellNode.iup();
      // The cell node is wrapped in a node owned by the layouter's owner. The wrapper takes the
      // cell's itv() value and rectangle and becomes rkd for the next call.
      LayoutNode wrapper = new LayoutNode(owner, cellBounds.Location);
      wrapper.iuu().ivl(cellNode);
      wrapper.itw(cellNode.itv());
      wrapper.ite(cellNode.iup());
      this.rkd = wrapper;
      RectangleF finalBounds = cellNode.iup();
      // When the rounded right edge overshoots the given bounds plus iqo(), the wrapper is tagged
      // SkipRight.
      if (Math.Round((double) finalBounds.Right) > Math.Round(bounds.Right + layouter.pag().__ne29c9c180c6279b0b02abd6a().iqo())) {
         this.rkd.itc("SkipRight");
      }
   }
}
