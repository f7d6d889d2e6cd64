using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

namespace Spire.Spreadsheet.Grid;

/// <summary>
/// Provides extension methods for importing Excel data into a SpreadSheetGrid.
/// </summary>
public static partial class ExcelImportExtensions
{
    /// <summary>
    /// Imports Excel images into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the images to import.</param>
    /// <param name="targetGrid">The target grid where the images will be imported.</param>
    internal static void ImportPictures(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        IPictures Pictures = targetWorkbook.Pictures;
        for (int i = 0; i < Pictures.Count; i++)
        {
            var bitmapShape = Pictures[i] as XlsBitmapShape;
            System.Drawing.Image originalImage = bitmapShape.Picture;
            XlsShape shape = bitmapShape;
            int topRow = shape.TopRow;
            int leftColumn = shape.LeftColumn;
            int bottomRow = shape.BottomRow;
            int rightColumn = shape.RightColumn;

            // Convert System.Drawing.Image to WPF ImageSource
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();

            var memoryStream = new MemoryStream();
            originalImage.Save(memoryStream, ImageFormat.Png);
            memoryStream.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();

            if (targetGrid.RowCount < bottomRow)
                targetGrid.RowCount = bottomRow + 1;
            if (targetGrid.ColumnCount < rightColumn)
                targetGrid.ColumnCount = rightColumn + 1;

            // Set the ImageSource to the cell at (row, column)
            targetGrid.OverlappingCells.Add(new OverlappingCellInfo(topRow, leftColumn, bottomRow, rightColumn));
            targetGrid[topRow, leftColumn].CellType = nameof(GridCellImageType);
            targetGrid[topRow, leftColumn].CellValue = bitmapImage;
        }
    }

    /// <summary>
    /// Imports Excel text boxes into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the text boxes to import.</param>
    /// <param name="targetGrid">The target grid where the text boxes will be imported.</param>
    private static void ImportTextBoxes(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        ITextBoxes textBoxes = targetWorkbook.TextBoxes;
        for (int i = 0; i < textBoxes.Count; i++)
        {
            var textBox = textBoxes[i] as XlsTextBoxShape;
            XlsShape shape = textBox;
            int topRow = shape.TopRow;
            int leftColumn = shape.LeftColumn;
            int bottomRow = shape.BottomRow;
            int rightColumn = shape.RightColumn;
            targetGrid[topRow, leftColumn].CellType = nameof(GridCellTextBlockType);
            targetGrid[topRow, leftColumn].CellValue = textBox.RichText.ConvertCellValueToParagraph();
            targetGrid[topRow, leftColumn].ReadOnly = targetWorkbook.IsPasswordProtected;
            var fillColor = textBox.FillColor;
            var cellColor = Color.FromArgb(fillColor.A, fillColor.R, fillColor.G , fillColor.B);
            targetGrid[topRow, leftColumn].Background = new SolidColorBrush(cellColor);
            targetGrid.OverlappingCells.Add(new  OverlappingCellInfo(topRow, leftColumn, bottomRow , rightColumn));
            if (targetGrid.RowCount < bottomRow)
                targetGrid.RowCount = bottomRow;
            if (targetGrid.ColumnCount < rightColumn)
                targetGrid.ColumnCount = rightColumn;
        }
    }


    /// <summary>
    /// Imports the named ranges of the worksheet's workbook into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet whose workbook holds the named ranges to import.</param>
    /// <param name="targetGrid">The target grid where the names will be imported.</param>
    private static void ImportNamedRanges(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        foreach (INamedRange item in targetWorkbook.Workbook.Names)
        {
            if (item.Value == null)
                continue;

            targetGrid.FormulaEngine.AddName(item.Name, item.Value);
        }
    }

    /// <summary>
    /// Imports Excel window freeze information into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the freeze information to import.</param>
    /// <param name="targetGrid">The target grid where the freeze information will be imported.</param>
    private static void ImportFrozenPanes(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        int horizontalSplit = targetWorkbook.HorizontalSplit + 1;
        int verticalSplit = targetWorkbook.VerticalSplit + 1;

        if (horizontalSplit > 0)
        {
            targetGrid.FrozenRows = horizontalSplit;
        }
        
        if (verticalSplit > 0)
        {
            targetGrid.FrozenColumns = verticalSplit;
        }
    }

    /// <summary>
    /// Imports Excel row settings into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the row settings to import.</param>
    /// <param name="targetGrid">The target grid where the row settings will be imported.</param>
    private static void ImportRowHeights(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        if (targetGrid == null)
        {
            throw new ArgumentNullException(nameof(targetGrid));
        }

        if (targetWorkbook == null)
        {
            throw new ArgumentNullException(nameof(targetWorkbook));
        }

        var range = targetWorkbook.Range;
        var lastRow = range.LastRow;

        for (int row = 1; row <= lastRow; row++)
        {
            var rowHeight = ((XlsWorksheet)targetWorkbook).GetRowHeightPixels(row);

            if (rowHeight == 0)
            {
                targetGrid.RowHeights.SetHiddenLine(row, row, true);
                continue;
            }

            ((IEditableLineSizeHost)targetGrid.RowHeights)[row] = ((XlsWorksheet)targetWorkbook).GetRowHeightPixels(row);
        }
    }

    /// <summary>
    /// Imports Excel column settings into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the column settings to import.</param>
    /// <param name="targetGrid">The target grid where the column settings will be imported.</param>
    private static void ImportColumnWidths(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        if (targetGrid == null)
        {
            throw new ArgumentNullException(nameof(targetGrid));
        }

        if (targetWorkbook == null)
        {
            throw new ArgumentNullException(nameof(targetWorkbook));
        }

        var range = targetWorkbook.Range;

        for (int column = 1; column <= range.LastColumn; column++)
        {
            var columnWidth = ((XlsWorksheet)targetWorkbook).GetColumnWidthPixels(column);

            if (columnWidth == 0)
            {
                targetGrid.ColumnWidths.SetHiddenLine(column, column, true);
                continue;
            }

            ((IEditableLineSizeHost)targetGrid.ColumnWidths)[column] = ((XlsWorksheet)targetWorkbook).GetColumnWidthPixels(column) - 9;
        }
    }

    private static void ImportComboBoxes(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        var comboBoxes = targetWorkbook.ComboBoxes;
        for (int i = 0; i < comboBoxes.Count; i++)
        {
            var comboBox = comboBoxes[i];
            var shape = comboBox as XlsShape;
            int topRow = shape.TopRow;
            int leftColumn = shape.LeftColumn;
            
            if (comboBox.ListFillRange == null)
                continue;
            
            var valueList = targetWorkbook[comboBox.ListFillRange.RangeAddress].Cells.ToList();
            var itemsSource = new List<object>();
            
            foreach (var item in valueList)
            {
                itemsSource.Add(item.DisplayedText);
            }

            targetGrid[topRow, leftColumn].CellType = nameof(GridCellComboBoxType);
            targetGrid[topRow, leftColumn].ItemsSource = itemsSource;
            targetGrid[topRow, leftColumn].CellValue = comboBox.SelectedValue;
        }
    }
    
    /// <summary>
    /// Imports Excel merged cells as covered cells into the specified grid.
    /// </summary>
    /// <param name="targetWorkbook">The source Excel worksheet containing the merged cells to import.</param>
    /// <param name="targetGrid">The target grid where the covered cells will be added.</param>
    internal static void ImportMergedCells(IWorksheet targetWorkbook, SpreadsheetGridModel targetGrid)
    {
        if (targetGrid == null)
        {
            throw new ArgumentNullException(nameof(targetGrid));
        }

        if (targetWorkbook == null)
        {
            throw new ArgumentNullException(nameof(targetWorkbook));
        }

        var coveredCells = targetGrid.CoveredCells;
        var mergeCells = targetWorkbook.MergedCells;

        if (mergeCells == null)
            return;

        for (int i = 0; i < mergeCells.Length; i++)
        {
            var item = mergeCells[i];
            var info = GridRangeInfo.Cells(item.Row, item.Column, item.LastRow, item.LastColumn);
            coveredCells.Add(new CoveredCellInfo(info.Top, info.Left, info.Bottom, info.Right));
        }
    }
}
