/*
 * Walks every laid-out table row from GeometryHelper, removes cells that only continue a merge,
 * and shifts the content of the remaining cells to honour Middle or Bottom vertical alignment.
 * Cells in each row are scanned right to left. A horizontal continuation first hands a visible
 * right border to the cell on its left and is then removed. Vertical continuations are removed
 * when IsRepeatedHeaderRow reports true; otherwise a Continue cell loses its first child. Other
 * cells are measured with GetFloatingBounds, ExpandVerticalBounds and GetContentBounds, then moved
 * down with Arrange.
 */
#nullable disable
#pragma warning disable
using System;
using System.Drawing;
using System.Linq;

// Methods for handling table modifications like cell merging and text alignment
internal partial class TableLayoutEngine : LayoutBase2
{
    private void ApplyRowBorderMerge()
    {
        int rowCount = GeometryHelper.GetChildren().Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            LayoutItem row = GeometryHelper.GetChildren().GetItem(rowIndex);
            // Walking backwards means RemoveItem(cellIndex) shifts only cells that were already
            // handled, so the remaining lower indexes stay valid.
            for (int cellIndex = row.GetChildren().Count - 1; cellIndex > -1; cellIndex--)
            {
                LayoutItem cellItem = row.GetChildren().GetItem(cellIndex);
                CellContext cellContext = cellItem.GetSource().GetContext() as CellContext;
                bool isHorizontalContinuation = cellContext.IsHorizontalContinuation();

                WelriTec.Documents.CellMerge mergeFlag = cellItem.GetSource() is WelriTec.TableCell
                    ? (cellItem.GetSource() as WelriTec.TableCell).CellFormat.VerticalMerge
                    : default(WelriTec.Documents.CellMerge);

                // Merge continuation cells are handled entirely here and skip the alignment code
                // below through the continue.
                if (cellContext.IsVerticalContinuation() || isHorizontalContinuation)
                {
                    if (IsRepeatedHeaderRow(rowIndex, cellIndex) || isHorizontalContinuation)
                    {
                        // The first cell of a row has no left neighbour, so it is removed without
                        // any border copy.
                        if (cellIndex - 1 >= 0 && isHorizontalContinuation)
                        {
                            LayoutItem2 cell = row.GetChildren().GetItem(cellIndex).GetSource();
                            LayoutItem2 previousCell = row.GetChildren().GetItem(cellIndex - 1).GetSource();

                            // The layout source is either a LayoutNode that owns the table cell or
                            // the table cell itself, and both paths reach the same
                            // CellFormat.Borders.
                            WelriTec.Documents.Borders borderCurrent = cell is LayoutNode
                                ? ((cell as LayoutNode).GetOwnerObject() as WelriTec.TableCell).CellFormat.Borders
                                : (cell as WelriTec.TableCell).CellFormat.Borders;
                            WelriTec.Documents.Borders borderPrevious = previousCell is LayoutNode
                                ? ((previousCell as LayoutNode).GetOwnerObject() as WelriTec.TableCell).CellFormat.Borders
                                : (previousCell as WelriTec.TableCell).CellFormat.Borders;

                            // The copy happens only when this cell has an explicit, visible right
                            // border and the left cell's explicit right border is None or Cleared.
                            // The merged span then still draws the right edge that the removed
                            // cell carried.
                            if (!(borderCurrent.IsDefault && borderCurrent.NoBorder)
                                && !borderCurrent.Right.IsDefault
                                && borderCurrent.Right.BorderType != WelriTec.Documents.BorderStyle.None
                                && borderCurrent.Right.BorderType != WelriTec.Documents.BorderStyle.Cleared
                                && !borderPrevious.Right.IsDefault
                                && (borderPrevious.Right.BorderType == WelriTec.Documents.BorderStyle.None
                                    || borderPrevious.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared))
                            {
                                borderPrevious.Right.BorderType = borderCurrent.Right.BorderType;
                                borderPrevious.Right.Color = borderCurrent.Right.Color;
                                borderPrevious.Right.LineWidth = borderCurrent.Right.LineWidth;
                                borderPrevious.Right.Space = borderCurrent.Right.Space;
                            }
                        }
                        // The cell is removed whether or not its border was copied.
                        row.GetChildren().RemoveItem(cellIndex);
                    }
                    else if (mergeFlag == WelriTec.Documents.CellMerge.Continue
                             && row.GetChildren().GetItem(cellIndex).GetChildren().Count > 0)
                    {
                        // The cell keeps its slot in the row, but its first child is dropped.
                        row.GetChildren().GetItem(cellIndex).GetChildren().RemoveItem(0);
                    }
                    continue;
                }

                // A cell with no children has nothing to align.
                if (cellItem.GetChildren().Count <= 0)
                {
                    continue;
                }

                RectangleF targetBounds = cellItem.GetBounds();
                LayoutItem firstCell = cellItem.GetChildren().GetItem(0);
                float verticalOffset = 0f;
                CellContext currentCellProperty = firstCell.GetSource().GetContext() as CellContext;

                WelriTec.TableCell tableCell;
                if (cellItem.GetSource() is WelriTec.TableCell)
                {
                    tableCell = cellItem.GetSource() as WelriTec.TableCell;
                }
                else if (cellItem.GetSource() is LayoutNode
                         && (cellItem.GetSource() as LayoutNode).GetOwnerObject() is WelriTec.TableCell)
                {
                    tableCell = (cellItem.GetSource() as LayoutNode).GetOwnerObject() as WelriTec.TableCell;
                }
                else
                {
                    tableCell = null;
                }

                // For the start of a vertical merge, the first child's bounds are grown by the
                // heights of floating in-cell pictures.
                RectangleF cellAdBounds = tableCell != null
                                          && tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start
                    ? GetFloatingBounds(firstCell)
                    : firstCell.GetBounds();

                // The shape extent starts as a zero-height span at the cell top, so only leaf
                // items below or above widen it. Example: cell 100..160 with leaves reaching 130
                // gives 130 - 100 = 30 as the content height.
                if (tableCell.HasShape)
                {
                    float shapeTop = targetBounds.Top;
                    float shapeBottom = targetBounds.Top;
                    ExpandVerticalBounds(cellItem, ref shapeTop, ref shapeBottom);
                    float shapeHeight = (shapeBottom > targetBounds.Bottom ? targetBounds.Bottom : shapeBottom)
                                        - Math.Max(targetBounds.Top, shapeTop);
                    // A clipped height larger than the cell is capped at the cell height, and a
                    // non-positive one keeps the measured height.
                    cellAdBounds.Height = shapeHeight > targetBounds.Height
                        ? targetBounds.Height
                        : shapeHeight > 0f ? shapeHeight : cellAdBounds.Height;
                }

                WelriTec.Documents.VerticalAlignment verticalAlignment = currentCellProperty.GetVerticalAlignment();
                bool isHorizontalText = false;
                switch (verticalAlignment)
                {
                    case WelriTec.Documents.VerticalAlignment.Middle:
                        // Under a lines-only document grid this may trim the extra first-line
                        // spacing so that centring uses the real text height.
                        cellAdBounds = GetContentBounds(firstCell, cellAdBounds);
                        // Centring applies only if the cell, after rounding, is taller than
                        // content plus vertical padding. Example: height 60, content 20, padding
                        // 10 gives 60 > 30, and the offset is (60 - 20) / 2 = 20.
                        if (Math.Round((double)targetBounds.Height)
                            > Math.Round(cellAdBounds.Height + currentCellProperty.GetPadding().GetVertical()))
                        {
                            // The default direction and TopToBottomRotated count as horizontal
                            // text. Other directions subtract horizontal padding instead, since
                            // the text runs sideways.
                            isHorizontalText = tableCell.CellFormat.TextDirection == default(WelriTec.Documents.TextDirection)
                                               || tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated;
                            if (isHorizontalText)
                            {
                                verticalOffset = (targetBounds.Height - cellAdBounds.Height) / 2f;
                            }
                            else
                            {
                                verticalOffset = (float)(targetBounds.Height - currentCellProperty.GetPadding().GetHorizontal() - cellAdBounds.Height) / 2f;
                            }
                            isTopAligned = false;
                        }
                        break;
                    case WelriTec.Documents.VerticalAlignment.Bottom:
                        isHorizontalText = tableCell.CellFormat.TextDirection == default(WelriTec.Documents.TextDirection)
                                           || tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated;
                        if (isHorizontalText)
                        {
                            // Bottom needs no size check. Example: 60 - 10 - 20 = 30; a negative
                            // result is ignored by the positive-offset test below.
                            verticalOffset = (float)(targetBounds.Height - currentCellProperty.GetPadding().GetVertical() - cellAdBounds.Height);
                        }
                        else
                        {
                            verticalOffset = (float)(targetBounds.Height - currentCellProperty.GetPadding().GetHorizontal() - cellAdBounds.Height);
                        }
                        isTopAligned = false;
                        break;
                }

                bool dontVertAlignCellWithSp = tableCell.DontVertAlignCellWithSp;
                // Only a downward shift is applied, and cells with a shape keep top placement when
                // DontVertAlignCellWithSp is set.
                if (verticalOffset > 0f && (!dontVertAlignCellWithSp || !tableCell.HasShape))
                {
                    firstCell.Arrange(0d, (double)verticalOffset, true);
                }
                // Runs for every cell that reaches this point, shifted or not.
                firstCell.Arrange(RectangleF.Empty);
            }
        }
    }
}
