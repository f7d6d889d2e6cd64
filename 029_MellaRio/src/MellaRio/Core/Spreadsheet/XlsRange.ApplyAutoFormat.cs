/*
 * Applies an auto-format style to a range by treating its first row as a header, its first column
 * as row labels and its last row as a total row, each styled separately from the body. Each method
 * reads the range bounds from FirstRow, LastRow, FirstColumn and LastColumn into locals, then
 * calls a painting helper over sub-rectangles given as row and column bounds. ApplyAutoFormat sets
 * fills, ApplyAlignments sets horizontal alignment, ApplyNumberFormats sets number format indexes,
 * AutoFitRowsAndColumns resizes rows and columns, and ApplyFormatByType picks a font routine per
 * format type. Sub-rectangles often overlap, so the order of calls within a method matters.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Private Section
        /// <summary>
        /// Chooses fills per format type from calls that take a color, row bounds and column
        /// bounds; the pattern variant also takes a second color and a pattern type. The pair None
        /// and BlackCustom with pattern None is the neutral fill, used by the default case and
        /// passed on to ApplyBorders. Any type without its own case falls to the default, which
        /// gives the whole range that neutral fill.
        /// </summary>
        private void ApplyAutoFormat(AutoFormatType autoFormatType)
        {
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            ExcelColors excelColors = ExcelColors.None;
            ExcelColors excelColors2 = ExcelColors.BlackCustom;
            switch (autoFormatType)
            {
                case AutoFormatType.Classic_2:
                    // The body, excluding header row and label column, gets the neutral fill. The
                    // label column below the header and the header row get their own colors.
                    FillRangeWithPattern(excelColors, firstRow + 1, lastRow, firstColumn + 1, lastColumn, excelColors2, ExcelPatternType.None);
                    FillRange(ExcelColors.Gray25Percent, firstRow + 1, lastRow, firstColumn, firstColumn);
                    FillRange(ExcelColors.Violet, firstRow, firstRow, firstColumn, lastColumn);
                    break;
                case AutoFormatType.Classic_3:
                    // For Classic_3 the last row gets the neutral fill, the rows between header
                    // and last row get gray, and the header row gets dark blue.
                    FillRangeWithPattern(excelColors, lastRow, lastRow, firstColumn, lastColumn, excelColors2, ExcelPatternType.None);
                    FillRange(ExcelColors.Gray25Percent, firstRow + 1, lastRow - 1, firstColumn, lastColumn);
                    FillRange(ExcelColors.DarkBlue, firstRow, firstRow, firstColumn, lastColumn);
                    break;
                case AutoFormatType.Colorful1:
                    // The two body calls cover the same rows and differ only in the first column.
                    // Because the Teal call runs second over every column but the first,
                    // reordering them would change which color the overlapping cells end up with.
                    FillRange(ExcelColors.DarkBlue, firstRow + 1, lastRow, firstColumn, lastColumn);
                    FillRange(ExcelColors.Teal, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
                    FillRange(ExcelColors.Black, firstRow, firstRow, firstColumn, lastColumn);
                    break;
                case AutoFormatType.Colorful2:
                    {
                        // Stops the patterned body one column before the last, so that column
                        // keeps its gray call. For columns 2..5 the pattern covers 2..4 and gray
                        // covers 5. For a single column 3..3 both calls cover column 3.
                        int num3 = (firstColumn == lastColumn) ? lastColumn : (lastColumn - 1);
                        FillRange(ExcelColors.Gray25Percent, firstRow + 1, lastRow, lastColumn, lastColumn);
                        FillRangeWithPattern(ExcelColors.YellowCustom, firstRow + 1, lastRow, firstColumn, num3, ExcelColors.WhiteCustom, ExcelPatternType.Percent70);
                        FillRange(ExcelColors.DarkRed, firstRow, firstRow, firstColumn, lastColumn);
                        break;
                    }
                case AutoFormatType.Colorful3:
                    FillRange(ExcelColors.Black, firstRow, lastRow, firstColumn, lastColumn);
                    break;
                case AutoFormatType.List1:
                    ApplyBorders(true, excelColors, excelColors2);
                    break;
                case AutoFormatType.List2:
                    ApplyBorders(false, excelColors, excelColors2);
                    break;
                case AutoFormatType.Effect3D1:
                // Both 3D types fall through to the same single gray fill over the whole range.
                case AutoFormatType.Effect3D2:
                    FillRange(ExcelColors.Gray25Percent, firstRow, lastRow, firstColumn, lastColumn);
                    break;
                default:
                    FillRangeWithPattern(excelColors, firstRow, lastRow, firstColumn, lastColumn, excelColors2, ExcelPatternType.None);
                    break;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws horizontal stripes for the List formats. The last row gets the neutral fill first,
        /// and the header row is painted last. Rows strictly between first and last alternate
        /// between stripeColor and the neutral fill in bands of stripeHeight / 2 rows, and each
        /// band starts striped.
        /// </summary>
        private void ApplyBorders(bool isList1, ExcelColors fillColor, ExcelColors patternColor)
        {
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            FillRangeWithPattern(fillColor, lastRow, lastRow, firstColumn, lastColumn, patternColor, ExcelPatternType.None);
            ExcelColors stripeColor = isList1 ? ExcelColors.Gray25Percent : ExcelColors.BrightGreenCustom;
            int stripeHeight = isList1 ? 2 : 4;
            // Counts only the rows between header and last row. For rows 1..6 this is 4, rows
            // 2..5. For a two-row range it is 0, and for a single row it is -1, so the loop never
            // runs.
            int count = lastRow - firstRow - 1;
            for (int i = 0; i < count; i++)
            {
                int row = i + firstRow + 1;
                // Stripe when i % stripeHeight is in the lower half. With height 2, i = 0, 1, 2
                // gives stripe, plain, stripe. With height 4, i = 0..3 gives stripe, stripe,
                // plain, plain.
                if (i % stripeHeight >= stripeHeight / 2)
                {
                    FillRangeWithPattern(fillColor, row, row, firstColumn, lastColumn, patternColor, ExcelPatternType.None);
                }
                else
                {
                    FillRange(stripeColor, row, row, firstColumn, lastColumn);
                }
            }
            // List2 gives the header row a Green fill with a Teal Percent70 pattern. List1 reuses
            // its gray stripe color for the header row.
            if (!isList1)
            {
                FillRangeWithPattern(ExcelColors.Green, firstRow, firstRow, firstColumn, lastColumn, ExcelColors.Teal, ExcelPatternType.Percent70);
            }
            else
            {
                FillRange(stripeColor, firstRow, firstRow, firstColumn, lastColumn);
            }
        }

        /// <summary>
        /// Sets horizontal alignment by region. None resets the whole range to General and returns.
        /// Otherwise the body and the top-left cell become General, and the bottom-left cell
        /// becomes Left when there is more than one row. Label cells between them become Left, or
        /// General for List3. Header cells after the first become Right for types listed in
        /// AutoFormatTypes and Center for every other type.
        /// </summary>
        private void ApplyAlignments(AutoFormatType autoFormatType)
        {
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            if (autoFormatType == AutoFormatType.None)
            {
                SetAlignment(HorizontalAlignType.General, firstRow, lastRow, firstColumn, lastColumn);
                return;
            }
            HorizontalAlignType horizontalAlignType = HorizontalAlignType.Left;
            SetAlignment(HorizontalAlignType.General, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            SetAlignment(HorizontalAlignType.General, firstRow, firstRow, firstColumn, firstColumn);
            if (firstRow != lastRow)
            {
                SetAlignment(HorizontalAlignType.Left, lastRow, lastRow, firstColumn, firstColumn);
            }
            if (autoFormatType == AutoFormatType.List3)
            {
                horizontalAlignType = HorizontalAlignType.General;
            }
            // For a one- or two-row range, lastRow - 1 is below firstRow + 1, so SetAlignment's
            // row loop runs zero times.
            SetAlignment(horizontalAlignType, firstRow + 1, lastRow - 1, firstColumn, firstColumn);
            horizontalAlignType = HorizontalAlignType.Center;
            if (Array.IndexOf<AutoFormatType>(AutoFormatTypes, autoFormatType) != -1)
            {
                horizontalAlignType = HorizontalAlignType.Right;
            }
            SetAlignment(horizontalAlignType, firstRow, firstRow, firstColumn + 1, lastColumn);
        }

        /// <summary>
        /// Reuses one CellAccessor, repositioned with ResetRowColumn for each cell, to write every
        /// cell's style in the inclusive rectangle. Besides the given horizontal alignment, it
        /// forces bottom vertical alignment, zero rotation and zero indent. If either lower bound
        /// exceeds its upper bound, nothing is written.
        /// </summary>
        private void SetAlignment(HorizontalAlignType horizontalAlignType, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            CellAccessor range = new CellAccessor(Application, Worksheet);
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    range.ResetRowColumn(row, column);
                    IStyle style = range.Style;
                    style.HorizontalAlignment = horizontalAlignType;
                    style.VerticalAlignment = VerticalAlignType.Bottom;
                    style.Rotation = 0;
                    style.IndentLevel = 0;
                }
            }
        }

        /// <summary>
        /// Skips None. Otherwise it auto-fits every row of the range, then every column, through
        /// the concrete worksheet type. The cast throws InvalidCastException if Worksheet is any
        /// other implementation.
        /// </summary>
        private void AutoFitRowsAndColumns(AutoFormatType autoFormatType)
        {
            if (autoFormatType != AutoFormatType.None)
            {
                int firstRow = FirstRow;
                int lastRow = LastRow;
                int firstColumn = FirstColumn;
                int lastColumn = LastColumn;
                for (int num = firstRow; num <= lastRow; num++)
                {
                    ((XlsWorksheet)Worksheet).AutoFitRow(num);
                }
                for (int num2 = firstColumn; num2 <= lastColumn; num2++)
                {
                    ((XlsWorksheet)Worksheet).AutoFitColumn(num2);
                }
            }
        }

        /// <summary>
        /// Runs only for None or for types found in AccountingFormats. It skips the header row by
        /// starting at Row + 1, then walks every column from Column to LastColumn.
        /// </summary>
        private void ApplyNumberFormats(AutoFormatType autoFormatType)
        {
            bool isNone = autoFormatType == AutoFormatType.None;
            if (!isNone && Array.IndexOf<AutoFormatType>(AccountingFormats, autoFormatType) == -1)
            {
                return;
            }
            CellAccessor range = new CellAccessor(Application, worksheet);
            // Stays 0 for None, so every cell below the header is reset to index 0.
            int numberFormatIndex = 0;
            int lastRow = LastRow;
            for (int i = Row + 1; i <= lastRow; i++)
            {
                int lastColumn = LastColumn;
                for (int j = Column; j <= lastColumn; j++)
                {
                    range.ResetRowColumn(i, j);
                    IStyle style = range.Style;
                    if (!isNone)
                    {
                        // For accounting types, the first row below the header gets index 44 and
                        // every later row gets 43. With Row = 1, row 2 gets 44 and rows 3 and up
                        // get 43.
                        numberFormatIndex = (i == Row + 1) ? 44 : 43;
                    }
                    style.NumberFormatIndex = numberFormatIndex;
                }
            }
        }

        /// <summary>
        /// Returns before dispatching when both flags are false, so unsupported types only throw
        /// when at least one flag is set. The default case throws NotSupportedException, so callers
        /// must limit font or border requests to the eight types handled here.
        /// </summary>
        private void ApplyFormatByType(AutoFormatType autoFormatType, bool applyFont, bool applyBorder)
        {
            if (!applyFont && !applyBorder)
            {
                return;
            }
            switch (autoFormatType)
            {
                case AutoFormatType.Simple:
                    ApplyBoldFonts(applyFont, applyBorder);
                    break;
                case AutoFormatType.Classic1:
                    ApplyItalicFonts(applyFont, applyBorder);
                    break;
                case AutoFormatType.Classic_2:
                    ApplyFontStyles2(applyFont, applyBorder);
                    break;
                case AutoFormatType.Classic_3:
                    ApplyHeaderFonts(applyFont, applyBorder);
                    break;
                case AutoFormatType.Accounting1:
                    ApplyTableFonts(applyFont, applyBorder);
                    break;
                case AutoFormatType.Accounting2:
                    ApplyFontsToRange(applyFont, applyBorder);
                    break;
                case AutoFormatType.Accounting3:
                    ApplyFontStyles(applyFont, applyBorder);
                    break;
                case AutoFormatType.Accounting4:
                    ApplyUnderlineStyles(applyFont, applyBorder);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each font is a clone of the workbook's font at index 0, and the body and label column
        /// get the plain clone. The header cells after the first and, for multi-row ranges, the
        /// bottom-left cell get a bold clone. Cloning again before setting IsBold keeps the change
        /// off the object already passed for the plain cells.
        /// </summary>
        private void ApplyBoldFonts(bool applyFont, bool applyBorder)
        {
            if (!applyFont)
            {
                return;
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            bool flag = firstRow == lastRow;
            XlsFont xlsFont = (XlsFont)m_book.InnerFonts[0];
            xlsFont = xlsFont.Clone(m_book.InnerFonts);
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            // For a single row the label column covers that row. Otherwise the last row is left
            // out here, because it receives the bold font below.
            int lastRow2 = flag ? lastRow : (lastRow - 1);
            ApplyFontToRange(xlsFont, firstRow, lastRow2, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(m_book.InnerFonts);
            xlsFont.IsBold = true;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn);
            if (!flag)
            {
                ApplyFontToRange(xlsFont, lastRow, lastRow, firstColumn, firstColumn);
            }
        }

        /// <summary>
        /// Starts the same way as ApplyBoldFonts. It then gives header cells strictly between the
        /// first and last columns a non-bold italic clone, so the last header cell stays bold. For
        /// columns 1..4, columns 2 and 3 become italic and column 4 stays bold.
        /// </summary>
        private void ApplyItalicFonts(bool applyFont, bool applyBorder)
        {
            if (!applyFont)
            {
                return;
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            bool flag = firstRow == lastRow;
            XlsFont xlsFont = (XlsFont)m_book.InnerFonts[0];
            xlsFont = xlsFont.Clone(m_book.InnerFonts);
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            int lastRow2 = flag ? lastRow : (lastRow - 1);
            ApplyFontToRange(xlsFont, firstRow, lastRow2, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(m_book.InnerFonts);
            xlsFont.IsBold = true;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn);
            if (!flag)
            {
                ApplyFontToRange(xlsFont, lastRow, lastRow, firstColumn, firstColumn);
            }
            if (firstColumn != lastColumn)
            {
                ApplyFontToRange(xlsFont, firstRow, firstRow, lastColumn, lastColumn);
            }
            xlsFont = xlsFont.Clone(m_book.InnerFonts);
            xlsFont.IsBold = false;
            xlsFont.IsItalic = true;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn - 1);
        }

        /// <summary>
        /// Each new clone starts from the previous one, so properties carry forward. The DarkBlue
        /// clone for the bottom-left cell is still bold. The header's middle cells get a non-bold,
        /// 9-point, white clone, and the last header cell gets that same clone made bold again.
        /// </summary>
        private void ApplyFontStyles2(bool applyFont, bool applyBorder)
        {
            if (!applyFont)
            {
                return;
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            XlsFontsCollection innerFonts = m_book.InnerFonts;
            XlsFont xlsFont = (XlsFont)innerFonts[0];
            xlsFont = xlsFont.Clone(innerFonts);
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsBold = true;
            // Label cells between header and last row are bold, and the last label cell is handled
            // separately below.
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow - 1, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.KnownColor = ExcelColors.DarkBlue;
            if (firstRow != lastRow)
            {
                ApplyFontToRange(xlsFont, lastRow, lastRow, firstColumn, firstColumn);
            }
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsBold = false;
            xlsFont.Size = 9.0;
            xlsFont.KnownColor = ExcelColors.White;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn - 1);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsBold = true;
            if (firstColumn != lastColumn)
            {
                ApplyFontToRange(xlsFont, firstRow, firstRow, lastColumn, lastColumn);
            }
        }

        /// <summary>
        /// Body cells and the top-left cell are dark blue. The label column below the header is
        /// bold black. Header cells after the first inherit bold and become white, italic and 9
        /// points, because each clone copies the one before it.
        /// </summary>
        private void ApplyHeaderFonts(bool applyFont, bool applyBorder)
        {
            if (!applyFont)
            {
                return;
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            XlsFontsCollection innerFonts = m_book.InnerFonts;
            XlsFont xlsFont = (XlsFont)innerFonts[0];
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.KnownColor = ExcelColors.DarkBlue;
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsBold = true;
            xlsFont.KnownColor = ExcelColors.Black;
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.KnownColor = ExcelColors.White;
            xlsFont.IsItalic = true;
            xlsFont.Size = 9.0;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn);
        }

        /// <summary>
        /// Body, top-left and middle label cells are plain. For multi-row ranges the bottom-left
        /// cell is italic. The last header cell, when distinct from the first, is italic, bold and
        /// 9 points. The header's middle cells take that clone with a Gray50Percent color.
        /// </summary>
        private void ApplyTableFonts(bool applyFont, bool applyBorder)
        {
            if (!applyFont)
            {
                return;
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            int firstColumn = FirstColumn;
            int lastColumn = LastColumn;
            XlsFontsCollection innerFonts = m_book.InnerFonts;
            XlsFont xlsFont = (XlsFont)innerFonts[0];
            xlsFont = xlsFont.Clone(innerFonts);
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow, firstColumn + 1, lastColumn);
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn, firstColumn);
            ApplyFontToRange(xlsFont, firstRow + 1, lastRow - 1, firstColumn, firstColumn);
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsItalic = true;
            if (firstRow != lastRow)
            {
                ApplyFontToRange(xlsFont, lastRow, lastRow, firstColumn, firstColumn);
            }
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.IsBold = true;
            xlsFont.Size = 9.0;
            if (firstColumn != lastColumn)
            {
                ApplyFontToRange(xlsFont, firstRow, firstRow, lastColumn, lastColumn);
            }
            xlsFont = xlsFont.Clone(innerFonts);
            xlsFont.KnownColor = ExcelColors.Gray50Percent;
            ApplyFontToRange(xlsFont, firstRow, firstRow, firstColumn + 1, lastColumn - 1);
        }

        /// <summary>
        /// Applies a plain clone of font 0 to one rectangle from Row and Column to LastRow and
        /// LastColumn, and only when applyFont is set.
        /// </summary>
        private void ApplyFontsToRange(bool applyFont, bool applyBorder)
        {
            XlsFontsCollection innerFonts = m_book.InnerFonts;
            if (applyFont)
            {
                XlsFont xlsFont = (XlsFont)innerFonts[0];
                xlsFont = xlsFont.Clone(innerFonts);
                ApplyFontToRange(xlsFont, Row, LastRow, Column, LastColumn);
            }
        }
        #endregion
    }
}
