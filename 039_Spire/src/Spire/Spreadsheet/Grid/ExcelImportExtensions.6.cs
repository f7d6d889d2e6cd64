/*
 * Turns a spreadsheet cell's formatting into the grid's render style (fill, borders, alignment,
 * font, rotation and wrapping), with a separate helper that finds where a merged region anchored
 * at a cell ends. ApplyCellFormatting is the entry point: it tries table styling first and only
 * falls back to the cell's own colors and borders when that does not cover the cell. ApplyBorders
 * settles each of the four edges by comparing the cell's border with the touching border of a
 * visible neighbor, then converts the chosen border into a WPF pen through CreateBorderPen.
 */
using Spire.Spreadsheet.Cells;
using MellaRio;
using MellaRio.Core;
using System;
using S = System.Drawing;
using W =  System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Represents extension methods for excel import.
    /// </summary>
    public static partial class ExcelImportExtensions
    {
        /// <summary>
        /// Calculates the cell render style.
        /// </summary>
        /// <param name="range">The cell instance.</param>
        /// <param name="style">The render style of the cell.</param>
        /// <param name="sheet">The worksheet holding the cell.</param>
        static void ApplyCellFormatting(this IXLSRange range, GridStyleInfo style, IWorksheet sheet)
        {
            // Each argument is checked in turn, and a null one throws without a parameter name.
            if (range == null)
                throw new ArgumentNullException();
            if (style == null)
                throw new ArgumentNullException();
            if (sheet == null)
                throw new ArgumentNullException();

            // An uninitialized range leaves the style untouched. Even alignment and font are
            // skipped.
            if (!range.IsInitialized)
                return;

            // Own colors and borders are skipped only when table styling applied and the range
            // also has its own style. Alignment and font below are applied in every case.
            bool isTableStyled = cachedHolder.ApplyTableStyles(range, style, sheet);

            //Apply fill colors and borders
            if (!isTableStyled || !range.HasStyle)
            {
                ApplyColors(range.Style, style);
                ApplyBorders(range, style, sheet);
            }

            //Apply alignment and font style
            ApplyAlignment(range.Style, style, sheet);
            ApplyFont(range.Style, style);

            //Rotate text if any
            if (range.Style.Rotation != 0)
                ApplyRotation(range.Style, style);

            //Wrap text if any
            if (range.Style.ShrinkToFit)
                style.TextWrapping = W.TextWrapping.Wrap;
        }

        /// <summary>
        /// Calculate borders render style of a cell.
        /// </summary>
        /// <param name="range">The cell instance.</param>
        /// <param name="style">Grid render style of the cell.</param>
        /// <param name="sheet">The worksheet holding the cell.</param>
        static void ApplyBorders(this IXLSRange range, GridStyleInfo style, IWorksheet sheet)
        {
            if (range == null)
                throw new ArgumentNullException();
            if (style == null)
                throw new ArgumentNullException();
            if (sheet == null)
                throw new ArgumentNullException();

            int row = range.Row;
            int column = range.Column;
            // The same cell variable is reused by all four edge sections and never reset. When a
            // neighbor index falls outside the sheet, that section tests whatever cell the
            // previous section left behind.
            IXLSRange cell = null;
            IBorder border = null;
            CellBordersInfo cellBorder = style.Borders;
            IBorders bs = range.Style.Borders;
            IBorder leftStyle = range.Style.Borders[BordersLineType.EdgeLeft];
            IBorder topStyle = range.Style.Borders[BordersLineType.EdgeTop];
            IBorder rightStyle = range.Style.Borders[BordersLineType.EdgeRight];
            IBorder bottomStyle = range.Style.Borders[BordersLineType.EdgeBottom];
            int multX, multY;

            //*******************************Bottom Border Implementation Start*************************

            if (row + 1 <= sheet.Range.LastRow)
                cell = sheet[row + 1, column];
            // A cell counts as visible only when both its column width and row height are nonzero,
            // so a hidden row below falls through to the other branches.
            if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
            {
                // The cell keeps its own bottom border when its line style differs from the lower
                // cell's bottom style, or when the lower cell's top color matches. For example,
                // Thin black over a cell whose bottom is Thin and top is red takes the else
                // branch.
                if (bottomStyle.LineStyle != cell.Borders[BordersLineType.EdgeBottom].LineStyle
                    || cell.Borders[BordersLineType.EdgeTop].Color == bottomStyle.Color)
                {
                    cellBorder.Bottom = CreateBorderPen(bottomStyle);
                }
                else
                {
                    // A nonzero KnownColor on the cell's own border wins. Otherwise the lower
                    // cell's top border is drawn as this cell's bottom.
                    if (bottomStyle.KnownColor != 0)
                        border = bottomStyle;
                    else
                        border = cell.Borders[BordersLineType.EdgeTop];
                    cellBorder.Bottom = CreateBorderPen(border);
                }
            }
            else if (range.RowHeight != 0 && range.ColumnWidth != 0 && bottomStyle.LineStyle != 0)
            {
                cellBorder.Bottom = CreateBorderPen(bottomStyle);
            }
            else
            {
                // Rows below are scanned from two rows down to the sheet's last row. The first
                // visible one gives a bottom drawn with this cell's top style, and if there is
                // none the bottom stays unset.
                for (multX = 2; row + multX <= sheet.Range.LastRow; multX++)
                {
                    cell = sheet[row + multX, column];
                    if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
                    {
                        cellBorder.Bottom = CreateBorderPen(topStyle);
                        break;
                    }
                }
            }

            //*******************************Bottom Border Implementation End*************************

            //***********************Right Border Implementation Start*************************

            if (column + 1 <= sheet.Range.LastColumn)
                cell = sheet[row, column + 1];
            if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
            {
                // Same rule as the bottom edge, but both sides of the test read the neighbor's
                // left border rather than pairing its right and left borders.
                if (rightStyle.LineStyle != cell.Borders[BordersLineType.EdgeLeft].LineStyle
                    || cell.Borders[BordersLineType.EdgeLeft].Color == rightStyle.Color)
                {
                    cellBorder.Right = CreateBorderPen(rightStyle);
                }
                else
                {
                    if (rightStyle.KnownColor != 0)
                        border = rightStyle;
                    else
                        border = cell.Borders[BordersLineType.EdgeLeft];
                    cellBorder.Right = CreateBorderPen(border);
                }
            }
            else if (range.RowHeight != 0 && range.ColumnWidth != 0 && bottomStyle.LineStyle != 0 && rightStyle.LineStyle != 0)
            {
                // Without a visible neighbor, the own right border is used only if the bottom
                // border is also set.
                cellBorder.Right = CreateBorderPen(rightStyle);
            }
            else if (range.ColumnWidth == 0 || (bottomStyle.LineStyle == 0 && topStyle.LineStyle == 0))
            {
                // A hidden column, or a cell with neither top nor bottom lines, gets a
                // zero-thickness pen in its fill color on the top edge, keeping that color's
                // alpha. The top-edge section below may overwrite it.
                var color = range.Style.Color;
                Color backColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                cellBorder.Top = new Pen
                {
                    Brush = new SolidColorBrush(backColor),
                    Thickness = 0
                };
            }
            else
            {
                // Columns are scanned from two to the right. The first visible cell lends its left
                // border as this cell's right, and if none is found the right edge is left as it
                // was.
                for (multY = 2; column + multY <= sheet.Range.LastColumn; multY++)
                {
                    cell = sheet[row, column + multY];
                    if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
                    {
                        border = cell.Borders[BordersLineType.EdgeLeft];
                        cellBorder.Right = CreateBorderPen(border);
                        break;
                    }
                }
            }

            //*********************************Right Border Implementation End***********************

            //*******************************Top Border Implementation Start*************************

            if (row - 1 > 0)
                cell = sheet[row - 1, column];
            // Guarded by row - 1 > 0, so on the first row the cell is whatever the right-edge
            // section left.
            if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
            {
                if (topStyle.LineStyle != cell.Borders[BordersLineType.EdgeBottom].LineStyle
                    || cell.Borders[BordersLineType.EdgeBottom].Color == topStyle.Color)
                {
                    cellBorder.Top = CreateBorderPen(topStyle);
                }
                else
                {
                    if (topStyle.KnownColor != 0)
                        border = topStyle;
                    else
                        border = cell.Borders[BordersLineType.EdgeBottom];
                    cellBorder.Top = CreateBorderPen(border);
                }
            }
            else if (range.ColumnWidth != 0 && range.RowHeight != 0 && rightStyle.LineStyle != 0)
            {
                // With no visible upper neighbor, the own top border is drawn only when the right
                // border has a line style.
                cellBorder.Top = CreateBorderPen(topStyle);
            }

            //*******************************Top Border Implementation End*************************

            //*******************************Left Border Implementation Start*************************

            if (column - 1 > 0)
                cell = sheet[row, column - 1];
            // Guarded by column - 1 > 0, so on the first column the cell is whatever the top-edge
            // section left.
            if (cell != null && cell.ColumnWidth != 0 && cell.RowHeight != 0)
            {
                if (leftStyle.LineStyle != cell.Borders[BordersLineType.EdgeRight].LineStyle
                    || cell.Borders[BordersLineType.EdgeRight].Color == leftStyle.Color)
                {
                    cellBorder.Left = CreateBorderPen(leftStyle);
                }
                else
                {
                    // bs[EdgeLeft] reads the same border collection as leftStyle, so this is the
                    // same own-color preference as the other edges.
                    if (bs[BordersLineType.EdgeLeft].KnownColor != 0)
                        border = leftStyle;
                    else
                        border = cell.Borders[BordersLineType.EdgeRight];
                    cellBorder.Left = CreateBorderPen(border);
                }
            }
            else if (range.ColumnWidth != 0 && range.RowHeight != 0 && bottomStyle.LineStyle != 0)
            {
                // With no visible left neighbor, the own left border is drawn only when the bottom
                // border has a line style.
                cellBorder.Left = CreateBorderPen(leftStyle);
            }

            //*******************************Left Border Implementation End*************************

            if (row == sheet.Range.LastRow)
                cellBorder.Bottom = CreateBorderPen(bottomStyle);
            // This runs last so it overrides the neighbor logic: cells on the sheet's last row get
            // their own bottom pen, and cells in the last column get their own right pen.
            if (column == sheet.Range.LastColumn)
                cellBorder.Right = CreateBorderPen(rightStyle);
        }

        /// <summary>
        /// Finds a merged range whose top-left corner is exactly this range's row and column, and
        /// reports that merge's last row and column. A cell inside a merge but not at its corner
        /// does not match.
        /// </summary>
        private static bool TryGetMergedRegion(this IXLSRange range, out int lastRow, out int lastColumn)
        {
            // Both outputs are -1 whenever false is returned, including in legacy mode and when
            // the sheet has no merged cells.
            lastRow = lastColumn = -1;
            IWorksheet sheet = range.Worksheet;
            if (isLegacyMode)
                return false;
            if (sheet.MergedCells == null)
                return false;

            IXLSRange[] mergedranges = sheet.MergedCells;
            for (int index = 0; index < mergedranges.Length; index++)
            {
                IXLSRange mergedrange = mergedranges[index];
                // The scan is linear and stops at the first anchor match, so with duplicate
                // anchors the earliest entry wins.
                if (mergedrange.Row == range.Row && mergedrange.Column == range.Column)
                {
                    lastRow = mergedrange.LastRow;
                    lastColumn = mergedrange.LastColumn;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps an Excel line style to a pen's thickness and dash pattern in the border's color.
        /// </summary>
        static Pen CreateBorderPen(IBorder border)
        {
            if (border == null)
                throw new ArgumentNullException();
            var color = border.Color;
            // Alpha is forced to 255 so border pens are always opaque, unlike the fill-colored pen
            // in ApplyBorders, which keeps the color's alpha.
            Color backColor = Color.FromArgb(255, color.R, color.G, color.B);
            // Thickness is 0.5 for thin-weight styles, 1 for medium and 2 for Thick. Hair shares
            // Dotted's pen and SlantedDashDot shares MediumDashDot's.
            switch (border.LineStyle)
            {
                case MellaRio.LineStyleType.None:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0 };
                case MellaRio.LineStyleType.Thin:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0.5, DashStyle = DashStyles.Solid };
                case MellaRio.LineStyleType.Medium:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 1, DashStyle = DashStyles.Solid };
                case MellaRio.LineStyleType.Dashed:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0.5, DashStyle = DashStyles.Dash };
                case MellaRio.LineStyleType.Dotted:
                case MellaRio.LineStyleType.Hair:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0.5, DashStyle = DashStyles.Dot };
                case MellaRio.LineStyleType.Thick:
                // Double is drawn as a single 2-thick solid line, the same as Thick.
                case MellaRio.LineStyleType.Double:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 2, DashStyle = DashStyles.Solid };
                case MellaRio.LineStyleType.MediumDashed:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 1, DashStyle = DashStyles.Dash };
                case MellaRio.LineStyleType.DashDot:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0.5, DashStyle = DashStyles.DashDot };
                case MellaRio.LineStyleType.MediumDashDot:
                case MellaRio.LineStyleType.SlantedDashDot:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 1, DashStyle = DashStyles.DashDot };
                case MellaRio.LineStyleType.DashDotDot:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0.5, DashStyle = DashStyles.DashDotDot };
                case MellaRio.LineStyleType.MediumDashDotDot:
                    return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 1, DashStyle = DashStyles.DashDotDot };
            }
            // Any line style not listed gets a zero-thickness pen with no dash style set, just as
            // None does.
            return new Pen { Brush = new SolidColorBrush(backColor), Thickness = 0 };
        }
    }
}
