internal partial class FontResolver: PageLayouter, System.IDisposable {
  internal virtual void DrawCellBorders(WelriTec.TableCell cell, LayoutItem layoutItem) {
    // An empty rectangle returns before any clip is set, so there is no graphics state to restore
    // and nothing is drawn.
    System.Drawing.RectangleF bounds=layoutItem.itg();
    if (bounds.IsEmpty) {
      return;
    }
    WelriTec.Documents.Borders cellBorders=cell.CellFormat.Borders;
    WelriTec.Formatting.RowFormat tableFormat=cell.OwnerRow.OwnerTable.TableFormat;
    WelriTec.Documents.Borders borders;
    // Row-level borders replace the table's only when the row carries table property exceptions
    // that either define a border or set a border type; otherwise the table format's borders serve
    // as the fallback for every edge.
    if (cell.OwnerRow.HasTblPrEx&&(!cell.OwnerRow.RowFormat.Borders.NoBorder||cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue)) {
      borders=cell.OwnerRow.RowFormat.Borders;
    }
    else {
      borders=tableFormat.Borders;
    }
    LayoutItem rowItem=FindEnclosingRow(layoutItem);
    LayoutItem parentItem=rowItem.iti();
    WelriTec.Section section=cell.aom();
    bool alignBorders=section.PageSetup.AlignBordersAndEdges;
    System.Drawing.Drawing2D.GraphicsState state=null;
    // When borders align to section edges, drawing is clipped horizontally to the measured left
    // and right border positions; the clip is undone at the end of the method on both rendering
    // paths.
    if (alignBorders) {
      MeasureSectionEdges(section,layoutItem);
      // float.MinValue means no edge was measured, so the clip extends one unit past the page on
      // that side.
      float clipLeft=(leftBorderX==float.MinValue)?-1f:leftBorderX;
      float clipRight=(rightBorderX==float.MinValue)?ell().Width+1f:rightBorderX;
      System.Drawing.RectangleF clip=new System.Drawing.RectangleF(clipLeft,-1f,clipRight-clipLeft,ell().Height);
      if (UsePsCoversion()) {
        elf().hfc();
        elf().hfb(clip);
      }
      else {
        state=elw().Save();
        elw().SetClip(clip);
      }
    }
    WelriTec.Formatting.Border mergedBottom=null;
    bool mergedBelow=false;
    bool leftOpenBelow=false;
    bool rightOpenBelow=false;
    // With positive cell spacing, cells standing on the table's outer edge use the inside
    // Horizontal/Vertical borders instead of the outer Top/Bottom/Left/Right ones.
    bool hasSpacing=cell.OwnerRow.OwnerTable.TableFormat.CellSpacing>0f;
    int cellIndex=((object)((LayoutItem2)cell).__n6b86b273ff34fce19d6b804e() as CellLayout).agxb();
    int rowIndex=((object)((LayoutItem2)cell.OwnerRow).__n6b86b273ff34fce19d6b804e() as CellContext).pdg();
    int lastCellIndex=cell.OwnerRow.Cells.Count-1;
    // Trailing horizontally continued cells are not counted as columns. For five cells whose last
    // two continue a merge, lastCellIndex goes from 4 to 3 to 2 and stops at cell 2.
    if (cell.OwnerRow.Cells[lastCellIndex].CellFormat.HorizontalMerge==WelriTec.Documents.CellMerge.Continue) {
      for (int i=lastCellIndex;i>=0;i--) {
        if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge!=WelriTec.Documents.CellMerge.Continue) {
          break;
        }
        lastCellIndex--;
      }
    }
    int lastRowIndex=cell.OwnerRow.OwnerTable.Rows.Count-1;
    int nextCellIndex=cellIndex;
    int mergeEndRow=rowIndex;
    // nextCellIndex becomes the first following cell that starts a new cell rather than continuing
    // this one's horizontal merge; it stays equal to cellIndex when no such cell exists before
    // lastCellIndex.
    for (int i=cellIndex+1;i<lastCellIndex+1;i++) {
      if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge!=WelriTec.Documents.CellMerge.Continue) {
        nextCellIndex=i;
        break;
      }
    }
    // Walks down the rows while the cell at the same position (from GetCellIndexAtWidth) continues
    // this cell's vertical merge. The first row that breaks the merge, or has too few cells,
    // becomes mergeEndRow; if every row below continues, mergeEndRow keeps rowIndex.
    for (int i=rowIndex+1;i<lastRowIndex+1;i++) {
      WelriTec.TableRow belowRow=cell.OwnerRow.OwnerTable.Rows[i];
      int index=GetCellIndexAtWidth(cell,cellIndex,i);
      if (index>=belowRow.Cells.Count||belowRow.Cells[index].CellFormat.VerticalMerge!=WelriTec.Documents.CellMerge.Continue) {
        mergeEndRow=i;
        break;
      }
      // The left side counts as open below when any continuation row's left neighbour has a
      // Cleared right border.
      if (index>0&&belowRow.Cells[index-1].CellFormat.Borders.Right.BorderType==WelriTec.Documents.BorderStyle.Cleared) {
        leftOpenBelow=true;
      }
      // The right side counts as open when both this continuation cell's right border and its
      // right neighbour's left border are None or Cleared.
      if (index<belowRow.Cells.Count-1) {
        WelriTec.Documents.BorderStyle rightStyle=belowRow.Cells[index].CellFormat.Borders.Right.BorderType;
        if (rightStyle==WelriTec.Documents.BorderStyle.None||rightStyle==WelriTec.Documents.BorderStyle.Cleared) {
          WelriTec.Documents.BorderStyle nextLeftStyle=belowRow.Cells[index+1].CellFormat.Borders.Left.BorderType;
          if (nextLeftStyle==WelriTec.Documents.BorderStyle.None||nextLeftStyle==WelriTec.Documents.BorderStyle.Cleared) {
            rightOpenBelow=true;
          }
        }
      }
      // The bottom border of a merged cell comes from its last continuation row; on the table's
      // last row an unset (None) bottom falls back to the table or row bottom border.
      if (belowRow.Cells[index].CellFormat.Borders.Bottom.BorderType==WelriTec.Documents.BorderStyle.None&&i==lastRowIndex) {
        mergedBottom=borders.Bottom;
      }
      else {
        mergedBottom=belowRow.Cells[index].CellFormat.Borders.Bottom;
      }
      mergedBelow=true;
    }
    WelriTec.Formatting.Border nextLeft=cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
    _=tableFormat.CellSpacingEx;
    CellContext context=(object)layoutItem.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
    CellLayout cellLayout=(object)layoutItem.itk().__n6b86b273ff34fce19d6b804e() as CellLayout;
    bool isSplitted=((object)parentItem.itk() as FloatingObject).__n4e07408562bedb8b60ce05c1().IsSplitted;
    bool rowStarts=((object)rowItem.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pec();
    bool rowEnds=((object)rowItem.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pee();
    // The layout's skip request for the top edge is ignored when the row is split and this part
    // starts it, so the first part still gets its top border.
    bool skipTop=cellLayout.agxd()&&(!rowStarts||!isSplitted);
    // Likewise the bottom skip is ignored only for the part that ends a split row without also
    // starting it.
    bool skipBottom=cellLayout.agxe()&&(!rowEnds||rowStarts||!isSplitted);
    bool skipLeft=cellLayout.agxf();
    bool skipRight=cellLayout.agxh();
    // A right edge is skipped only when the next cell's left border is not Cleared, since a
    // Cleared neighbour would otherwise leave the edge undrawn.
    skipRight&=nextLeft.BorderType!=WelriTec.Documents.BorderStyle.Cleared;
    if (nextCellIndex==cellIndex) {
      skipRight=false;
    }
    // For a vertically merged cell, mergeEndRow equal to rowIndex means the merge runs to the
    // table's last row, so its bottom must be drawn here.
    if (skipBottom&&mergedBelow) {
      if (mergeEndRow==rowIndex) {
        skipBottom=false;
      }
      else {
        int index=GetCellIndexAtWidth(cell,cellIndex,mergeEndRow);
        // If the row ending the merge has a Cleared top, that row will not draw the shared edge,
        // so this cell draws its merged bottom instead.
        if (cell.OwnerRow.OwnerTable.Rows[mergeEndRow].Cells[index].CellFormat.Borders.Top.BorderType==WelriTec.Documents.BorderStyle.Cleared&&mergedBottom.BorderType!=WelriTec.Documents.BorderStyle.None) {
          skipBottom=false;
        }
      }
    }
    // When the cell's own bottom is None or Cleared, the skip survives only if the merged bottom
    // is also None or Cleared.
    if (skipBottom&&mergedBelow&&(cellBorders.Bottom.BorderType==WelriTec.Documents.BorderStyle.None||cellBorders.Bottom.BorderType==WelriTec.Documents.BorderStyle.Cleared)) {
      skipBottom&=mergedBottom.BorderType==WelriTec.Documents.BorderStyle.None||mergedBottom.BorderType==WelriTec.Documents.BorderStyle.Cleared;
    }
    // For this item kind with positive width, the rectangle is trimmed so its right edge lands at
    // isj(), and the right border is suppressed.
    if (layoutItem.ite()==WelriTec.BookmarkStart.b("",16)&&bounds.Width>0f) {
      bounds.Width=bounds.Width-(bounds.Right-layoutItem.isj());
      skipRight=true;
    }
    if (!skipLeft) {
      WelriTec.Formatting.Border leftBorder;
      // Border choice order: the cell's own side when it is set or not EqualsDefined; then the
      // outer table border for the first column; otherwise the cell's Vertical border, falling
      // back to the table's.
      if (cellBorders.Left.BorderType!=WelriTec.Documents.BorderStyle.None||!cellBorders.Left.EqualsDefined) {
        leftBorder=cellBorders.Left;
      }
      else if (cellIndex==0) {
        leftBorder=hasSpacing?borders.Vertical:borders.Left;
      }
      else {
        leftBorder=(cellBorders.Vertical.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.Vertical:borders.Vertical;
      }
      if (leftBorder.BorderType!=WelriTec.Documents.BorderStyle.None) {
        // A merge start with an open left side below draws the left edge piecewise, one segment
        // per rectangle from isf(), each paired with successive table rows starting at rowIndex.
        if (cell.CellFormat.VerticalMerge==WelriTec.Documents.CellMerge.Start&&leftOpenBelow&&cellIndex>0&&layoutItem.isf().Count>0) {
          int partRow=rowIndex;
          WelriTec.Table table=cell.OwnerRow.OwnerTable;
          int partCount=layoutItem.isf().Count;
          for (int i=0;i<partCount;i++) {
            int index=GetCellIndexAtWidth(cell,cellIndex,partRow);
            WelriTec.TableRow partTableRow=table.Rows[partRow];
            _=partTableRow.Cells[index-1];
            System.Drawing.RectangleF part=layoutItem.isf()[i];
            DrawBorderLine(leftBorder,new System.Drawing.PointF(part.Left,part.Top),new System.Drawing.PointF(part.Left,part.Bottom));
            partRow++;
          }
        }
        else {
          DrawBorderLine(leftBorder,new System.Drawing.PointF(bounds.Left,bounds.Top),new System.Drawing.PointF(bounds.Left,bounds.Bottom));
        }
        // The drawn width and a flag are recorded on the cell layout, when the context is one, for
        // later layout steps to read.
        if ((object)context is CellLayout) {
          ((object)context as CellLayout).agxc(leftBorder.LineWidth);
          ((object)context as CellLayout).agxc(true);
        }
      }
    }
    if (!skipTop) {
      WelriTec.Formatting.Border topBorder;
      if (cellBorders.Top.BorderType!=WelriTec.Documents.BorderStyle.None||!cellBorders.Top.EqualsDefined) {
        topBorder=cellBorders.Top;
      }
      else if (rowIndex==0||(isSplitted&&rowStarts)) {
        topBorder=hasSpacing?borders.Horizontal:borders.Top;
      }
      else {
        topBorder=(cellBorders.Horizontal.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.Horizontal:borders.Horizontal;
      }
      if (topBorder.BorderType!=WelriTec.Documents.BorderStyle.None) {
        DrawBorderLine(topBorder,new System.Drawing.PointF(bounds.Left,bounds.Top),new System.Drawing.PointF(bounds.Right,bounds.Top));
        if ((object)context is CellLayout) {
          ((object)context as CellLayout).agwy(topBorder.LineWidth);
          ((object)context as CellLayout).agxj(true);
        }
      }
    }
    if (!skipRight) {
      WelriTec.Formatting.Border rightBorder;
      if (cellBorders.Right.BorderType!=WelriTec.Documents.BorderStyle.None||!cellBorders.Right.EqualsDefined) {
        rightBorder=cellBorders.Right;
      }
      else if (cellIndex==lastCellIndex) {
        rightBorder=hasSpacing?borders.Vertical:borders.Right;
      }
      else {
        rightBorder=(cellBorders.Vertical.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.Vertical:borders.Vertical;
      }
      if (rightBorder.BorderType!=WelriTec.Documents.BorderStyle.None) {
        // The right edge is drawn piecewise under the same conditions as the left, except it is
        // not done for the last column.
        if (cell.CellFormat.VerticalMerge==WelriTec.Documents.CellMerge.Start&&rightOpenBelow&&cellIndex!=lastCellIndex&&layoutItem.isf().Count>0) {
          int partRow=rowIndex;
          _=cell.OwnerRow.OwnerTable;
          int partCount=layoutItem.isf().Count;
          for (int i=0;i<partCount;i++) {
            int index=GetCellIndexAtWidth(cell,cellIndex,partRow);
            WelriTec.TableRow partTableRow=cell.OwnerRow.OwnerTable.Rows[partRow];
            WelriTec.Documents.BorderStyle neighbourStyle=partTableRow.Cells[index+1].CellFormat.Borders.Left.BorderType;
            bool neighbourHasBorder=neighbourStyle!=WelriTec.Documents.BorderStyle.Cleared&&neighbourStyle!=WelriTec.Documents.BorderStyle.None;
            // A segment is drawn only where the neighbour has a real left border or the chosen
            // border is an inside Vertical border, leaving gaps beside open neighbours.
            if (neighbourHasBorder||rightBorder.BorderPosition==WelriTec.Formatting.Border.ee.Vertical) {
              System.Drawing.RectangleF part=layoutItem.isf()[i];
              DrawBorderLine(rightBorder,new System.Drawing.PointF(part.Right,part.Top),new System.Drawing.PointF(part.Right,part.Bottom));
            }
            partRow++;
          }
        }
        else {
          DrawBorderLine(rightBorder,new System.Drawing.PointF(bounds.Right,bounds.Top),new System.Drawing.PointF(bounds.Right,bounds.Bottom));
        }
        if ((object)context is CellLayout) {
          ((object)context as CellLayout).agxi(rightBorder.LineWidth);
          ((object)context as CellLayout).agxs(true);
        }
      }
    }
    if (!skipBottom) {
      // A vertically merged cell uses the bottom taken from its last continuation row instead of
      // its own.
      WelriTec.Formatting.Border bottomBorder=mergedBelow?mergedBottom:cellBorders.Bottom;
      if (bottomBorder.BorderType==WelriTec.Documents.BorderStyle.None&&bottomBorder.EqualsDefined) {
        // Outer Bottom (or Horizontal under spacing) applies on the table's last row, on the
        // closing part of a split row, or when HasVerticallyMergedCell reports a merge at this
        // row.
        if (rowIndex==lastRowIndex||(isSplitted&&!rowStarts&&rowEnds)||HasVerticallyMergedCell(cell,rowIndex)) {
          bottomBorder=hasSpacing?borders.Horizontal:borders.Bottom;
        }
        else {
          bottomBorder=(cellBorders.Horizontal.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.Horizontal:borders.Horizontal;
        }
      }
      if (bottomBorder.BorderType!=WelriTec.Documents.BorderStyle.None) {
        DrawBorderLine(bottomBorder,new System.Drawing.PointF(bounds.Left,bounds.Bottom),new System.Drawing.PointF(bounds.Right,bounds.Bottom));
        if ((object)context is CellLayout) {
          ((object)context as CellLayout).agxg(bottomBorder.LineWidth);
          ((object)context as CellLayout).agxp(true);
        }
      }
    }
    // Diagonals ignore the skip flags; the cell's own diagonal wins, else the table's. This one
    // runs from top-left to bottom-right.
    WelriTec.Formatting.Border diagonalDown=(cellBorders.DiagonalDown.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.DiagonalDown:borders.DiagonalDown;
    if (diagonalDown.BorderType!=WelriTec.Documents.BorderStyle.None) {
      DrawBorderLine(diagonalDown,new System.Drawing.PointF(bounds.Left,bounds.Top),new System.Drawing.PointF(bounds.Right,bounds.Bottom));
    }
    WelriTec.Formatting.Border diagonalUp=(cellBorders.DiagonalUp.BorderType!=WelriTec.Documents.BorderStyle.None)?cellBorders.DiagonalUp:borders.DiagonalUp;
    if (diagonalUp.BorderType!=WelriTec.Documents.BorderStyle.None) {
      // The up diagonal runs from bottom-left to top-right.
      DrawBorderLine(diagonalUp,new System.Drawing.PointF(bounds.Left,bounds.Bottom),new System.Drawing.PointF(bounds.Right,bounds.Top));
    }
    if (alignBorders) {
      // The elf() path closes its clip and returns; the other path resets the clip and restores
      // the saved state, which is null only when alignment was off.
      if (UsePsCoversion()) {
        elf().hfe();
        elf().hfd();
        return;
      }
      if (state!=null) {
        elw().ResetClip();
        elw().Restore(state);
      }
    }
  }
}
