/*
 * Draws the border lines of one laid-out table cell and, when the section asks for it, keeps them
 * inside measured column edges. For each side it picks a border: the cell's own border first, then
 * a fallback from the row's exception borders or the table's borders. It scans the rows below to
 * find how far the cell continues a vertical merge, and combines that with the cell and row layout
 * flags to decide which sides to skip. Lines are drawn through DrawBorderLine, and when a clip was
 * set it is reset and restored at the end on the same renderer path that set it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
  #region Methods
  internal virtual void DrawCellBorders(TableCell cell, LayoutBlock node)
  {
    RectangleF rect = node.Bounds();
    // An empty rectangle returns before any clip is set, so there is nothing to undo.
    if (rect.IsEmpty)
      return;
    Borders borders = cell.CellFormat.Borders;
    RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
    Borders rowBorders;
    // The row's exception borders are used only when the row has them and they define a border or
    // a border type; otherwise the table's borders apply.
    if (cell.OwnerRow.HasTblPrEx
      && (!cell.OwnerRow.RowFormat.Borders.NoBorder
      || cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue))
      rowBorders = cell.OwnerRow.RowFormat.Borders;
    else
      rowBorders = tableFormat.Borders;
    LayoutBlock rowNode = FindRowContainer(node);
    LayoutBlock tableNode = rowNode.Parent();
    Section section = cell.aow();
    bool alignBordersAndEdges = section.PageSetup.AlignBordersAndEdges;
    GraphicsState state = null;
    if (alignBordersAndEdges)
    {
      // A column edge left at float.MinValue has no measured edge, so the clip runs just past the
      // page on that side; for a page width of 612 and no right edge, clipRight is 613.
      MeasureColumnEdges(section, node);
      float clipLeft = (leftBorderX == float.MinValue) ? -1f : leftBorderX;
      float clipRight = (rightBorderX == float.MinValue) ? pageSize.Width + 1f : rightBorderX;
      RectangleF clip = new RectangleF(clipLeft, -1f, clipRight - clipLeft, pageSize.Height);
      // The saved state must be matched by the reset and restore at the end; on this branch state
      // stays null.
      if (GetUsePsConversion())
      {
        GetPsRenderer().SaveState();
        GetPsRenderer().SetClip(clip);
      }
      else
      {
        state = eml().Save();
        eml().SetClip(clip);
      }
    }

    Border mergedBottom = null;
    bool isMergedDown = false;
    bool leftNeighbourCleared = false;
    bool rightSideOpen = false;
    bool hasCellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f;
    // Both identities are cast with as, so the cell's identity must be a CellLayout and the row's
    // a CellLayoutInfo, or the property access fails.
    int cellIndex = ((object)((IHasIdentity)cell).Identity() as CellLayout).ColumnIndex;
    int rowIndex = ((object)((IHasIdentity)cell.OwnerRow).Identity() as CellLayoutInfo).Index();
    int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
    // Trailing cells that continue a horizontal merge are not counted; with five cells where cells
    // 3 and 4 are Continue, lastCellIndex becomes 2.
    for (int i = lastCellIndex; i >= 0 && cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge == CellMerge.Continue; i--)
      lastCellIndex--;

    int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;
    int nextCellIndex = cellIndex;
    int mergeEndRow = rowIndex;
    // If no later cell starts a new span, nextCellIndex stays equal to cellIndex, which later
    // turns skipRight off.
    for (int i = cellIndex + 1; i < lastCellIndex + 1; i++)
    {
      if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
      {
        nextCellIndex = i;
        break;
      }
    }
    // Walks the rows below while the matching cell continues a vertical merge. If rows 2 and 3
    // continue and row 4 does not, mergeEndRow is 4, isMergedDown is true and mergedBottom comes
    // from row 3. If every later row continues, mergeEndRow stays at rowIndex.
    for (int r = rowIndex + 1; r < lastRowIndex + 1; r++)
    {
      int index = GetCellIndexByWidth(cell, cellIndex, r);
      TableRow row = cell.OwnerRow.OwnerTable.Rows[r];
      if (index >= row.Cells.Count
        || row.Cells[index].CellFormat.VerticalMerge != CellMerge.Continue)
      {
        mergeEndRow = r;
        break;
      }
      // A cleared right border on the left neighbour in any continued row makes the left side draw
      // per segment below.
      if (index > 0
        && row.Cells[index - 1].CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
        leftNeighbourCleared = true;
      // rightSideOpen is set when, in a continued row, both this cell's right border and the next
      // cell's left border are None or Cleared.
      if (index < row.Cells.Count - 1)
      {
        BorderStyle rightType = row.Cells[index].CellFormat.Borders.Right.BorderType;
        if (rightType == BorderStyle.None || rightType == BorderStyle.Cleared)
        {
          BorderStyle nextLeftType = row.Cells[index + 1].CellFormat.Borders.Left.BorderType;
          if (nextLeftType == BorderStyle.None || nextLeftType == BorderStyle.Cleared)
            rightSideOpen = true;
        }
      }
      // Only in the table's last row does a None bottom fall back to the row or table bottom
      // border.
      if (row.Cells[index].CellFormat.Borders.Bottom.BorderType == BorderStyle.None
        && r == lastRowIndex)
        mergedBottom = rowBorders.Bottom;
      else
        mergedBottom = row.Cells[index].CellFormat.Borders.Bottom;
      isMergedDown = true;
    }

    Border nextLeft = cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
    CellLayoutInfo layout = node.Owner().GetLayoutInfo() as CellLayoutInfo;
    CellLayout props = node.Owner().GetLayoutInfo() as CellLayout;
    CellLayout layoutProps = (object)layout as CellLayout;
    bool isSplitted = ((object)tableNode.Owner() as ITableModel).Layout().IsSplitted;
    bool isRowHead = (rowNode.Owner().GetLayoutInfo() as CellLayoutInfo).IsFirstRow();
    bool isRowTail = (rowNode.Owner().GetLayoutInfo() as CellLayoutInfo).IsLastRow();

    // Skip flags come from the cell layout; on a split table the top is still drawn for the head
    // row and the bottom for a tail row that is not also the head row.
    bool skipTop = props.IsMergedWithPrevious && (!isRowHead || !isSplitted);
    bool skipBottom = props.IsSpanStart && (!isRowTail || isRowHead || !isSplitted);
    bool skipLeft = props.IsHorizontalMergeStart;
    bool skipRight = props.IsVerticalMergeStart;
    skipRight &= nextLeft.BorderType != BorderStyle.Cleared;
    // With no following span there is no neighbour to share the right edge, so the right side is
    // always drawn.
    if (nextCellIndex == cellIndex)
      skipRight = false;

    // A bottom that would be skipped is still drawn when the merge search ended at this row, or
    // when the row ending the merge has a cleared top and the merged bottom is not None.
    if (skipBottom && isMergedDown)
    {
      if (mergeEndRow == rowIndex)
        skipBottom = false;
      else
      {
        int endIndex = GetCellIndexByWidth(cell, cellIndex, mergeEndRow);
        if (cell.OwnerRow.OwnerTable.Rows[mergeEndRow].Cells[endIndex].CellFormat.Borders.Top.BorderType == BorderStyle.Cleared
          && mergedBottom.BorderType != BorderStyle.None)
          skipBottom = false;
      }
    }
    // When the cell's own bottom is None or Cleared, the skip holds only if the merged bottom is
    // also None or Cleared.
    if (skipBottom && isMergedDown
      && (borders.Bottom.BorderType == BorderStyle.None
      || borders.Bottom.BorderType == BorderStyle.Cleared))
      skipBottom = mergedBottom.BorderType == BorderStyle.None
        || mergedBottom.BorderType == BorderStyle.Cleared;

    // The width is cut so the right edge lands at node.Ascent(); with Left 100, Width 200 and
    // Ascent 250 the width becomes 150, and the right border is not drawn.
    if (node.Label == BookmarkStart.b("", 0) && rect.Width > 0f)
    {
      rect.Width = rect.Width - (rect.Right - node.Ascent());
      skipRight = true;
    }

    if (!skipLeft)
    {
      Border left;
      // A cell border is used as is unless it is None and EqualsDefined; then the first column
      // takes the row's Left border, or its Vertical border when cells are spaced, and inner
      // columns take the cell's Vertical border, falling back to the row's.
      if (borders.Left.BorderType != BorderStyle.None || !borders.Left.EqualsDefined)
        left = borders.Left;
      else if (cellIndex == 0)
        left = hasCellSpacing ? rowBorders.Vertical : rowBorders.Left;
      else
        left = (borders.Vertical.BorderType != BorderStyle.None) ? borders.Vertical : rowBorders.Vertical;
      if (left.BorderType != BorderStyle.None)
      {
        // When a vertical merge starts and a left neighbour below is cleared, each segment gets
        // its own left line instead of one line over the full rectangle.
        if (cell.CellFormat.VerticalMerge == CellMerge.Start
          && leftNeighbourCleared
          && cellIndex > 0
          && node.Segments().Count > 0)
        {
          int count = node.Segments().Count;
          for (int k = 0; k < count; k++)
          {
            RectangleF part = node.Segments()[k];
            this.DrawBorderLine(left, new PointF(part.Left, part.Top), new PointF(part.Left, part.Bottom));
          }
        }
        else
          this.DrawBorderLine(left, new PointF(rect.Left, rect.Top), new PointF(rect.Left, rect.Bottom));
        if (layoutProps != null)
        {
          layoutProps.PaddingTop = left.LineWidth;
          layoutProps.IsBorderCollapsed = true;
        }
      }
    }

    if (!skipTop)
    {
      Border top;
      if (borders.Top.BorderType != BorderStyle.None || !borders.Top.EqualsDefined)
        top = borders.Top;
      else if (rowIndex == 0 || (isSplitted && isRowHead))
        top = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Top;
      else
        top = (borders.Horizontal.BorderType != BorderStyle.None) ? borders.Horizontal : rowBorders.Horizontal;
      if (top.BorderType != BorderStyle.None)
      {
        this.DrawBorderLine(top, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top));
        if (layoutProps != null)
        {
          layoutProps.PaddingLeft = top.LineWidth;
          layoutProps.IsVerticalMergeContinue = true;
        }
      }
    }

    if (!skipRight)
    {
      Border right;
      if (borders.Right.BorderType != BorderStyle.None || !borders.Right.EqualsDefined)
        right = borders.Right;
      else if (cellIndex == lastCellIndex)
        right = hasCellSpacing ? rowBorders.Vertical : rowBorders.Right;
      else
        right = (borders.Vertical.BorderType != BorderStyle.None) ? borders.Vertical : rowBorders.Vertical;
      if (right.BorderType != BorderStyle.None)
      {
        if (cell.CellFormat.VerticalMerge == CellMerge.Start
          && rightSideOpen
          && cellIndex != lastCellIndex
          && node.Segments().Count > 0)
        {
          // r advances with k, so segment k is matched to row rowIndex + k, and the cell at index
          // + 1 must exist in each of those rows.
          int r = rowIndex;
          int count = node.Segments().Count;
          for (int k = 0; k < count; k++, r++)
          {
            int index = GetCellIndexByWidth(cell, cellIndex, r);
            TableRow row = cell.OwnerRow.OwnerTable.Rows[r];
            BorderStyle nextType = row.Cells[index + 1].CellFormat.Borders.Left.BorderType;
            bool nextVisible = nextType != BorderStyle.Cleared && nextType != BorderStyle.None;
            // A segment's right line is drawn when the neighbour's left border is visible, or when
            // this border's position is Vertical.
            if (nextVisible || right.BorderPosition == Border.ef.Vertical)
            {
              RectangleF part = node.Segments()[k];
              this.DrawBorderLine(right, new PointF(part.Right, part.Top), new PointF(part.Right, part.Bottom));
            }
          }
        }
        else
          this.DrawBorderLine(right, new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom));
        if (layoutProps != null)
        {
          layoutProps.PaddingBottom = right.LineWidth;
          layoutProps.IsBordersResolved = true;
        }
      }
    }

    if (!skipBottom)
    {
      // A merged cell takes its bottom from the last row it continues into.
      Border bottom = isMergedDown ? mergedBottom : borders.Bottom;
      if (bottom.BorderType == BorderStyle.None && bottom.EqualsDefined)
      {
        // Outer bottom fallback applies in the last table row, in the tail row of a split table
        // that is not also the head row, or when ReachesLastRowInMerge reports true.
        if (rowIndex == lastRowIndex
          || (isSplitted && !isRowHead && isRowTail)
          || ReachesLastRowInMerge(cell, rowIndex))
          bottom = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Bottom;
        else
          bottom = (borders.Horizontal.BorderType != BorderStyle.None) ? borders.Horizontal : rowBorders.Horizontal;
      }
      if (bottom.BorderType != BorderStyle.None)
      {
        this.DrawBorderLine(bottom, new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom));
        if (layoutProps != null)
        {
          layoutProps.PaddingRight = bottom.LineWidth;
          layoutProps.IsHorizontalMergeContinue = true;
        }
      }
    }

    // Diagonals fall back to the row borders only when the cell's diagonal is None, with no
    // EqualsDefined check.
    Border diagonalDown = (borders.DiagonalDown.BorderType != BorderStyle.None) ? borders.DiagonalDown : rowBorders.DiagonalDown;
    if (diagonalDown.BorderType != BorderStyle.None)
      this.DrawBorderLine(diagonalDown, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom));
    Border diagonalUp = (borders.DiagonalUp.BorderType != BorderStyle.None) ? borders.DiagonalUp : rowBorders.DiagonalUp;
    if (diagonalUp.BorderType != BorderStyle.None)
      this.DrawBorderLine(diagonalUp, new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Top));

    // Without alignment no clip or saved state exists, so the method returns here.
    if (!alignBordersAndEdges)
      return;
    if (GetUsePsConversion())
    {
      GetPsRenderer().ResetClip();
      GetPsRenderer().RestoreState();
    }
    else if (state != null)
    {
      eml().ResetClip();
      eml().Restore(state);
    }
  }
  #endregion
}
