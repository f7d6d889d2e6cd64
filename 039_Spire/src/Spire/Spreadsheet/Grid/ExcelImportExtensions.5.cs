/*
 * Converts one Excel worksheet cell into grid style info and stores it in the grid's data at the
 * same row and column. ImportCellFromExcel first passes the cell to an optional handler, which
 * takes over the import by setting Handled. Otherwise it fills the style from the cell's value
 * kind, number format, conditional formats, data validation, comment, size and lock state, and
 * calls ParseDateTimePattern, NormalizeDateFormat, ApplyConditions, ApplyHyperlinkStyle and
 * ApplyCellFormatting along the way. When the Excel cell's horizontal alignment is General, it
 * rewrites that alignment on the Excel cell's own style. The shared isImportRunning member is
 * overwritten on each unhandled call.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Spire.License;
    using MellaRio;
    using MellaRio.Core;

    public static partial class ExcelImportExtensions
    {
        /// <summary>
        /// Both exits store info.Store into Grid.Data. Because info is handed to the event args
        /// constructor, the handled exit writes whatever the handler left in that same info object.
        /// </summary>
        internal static void ImportCellFromExcel(this SpreadsheetGridModel Grid, IWorkbook workbook, IWorksheet xlsSheet, IXLSRange ExcelRange, ImportSpreadCellFromExcelHandler ImportSpreadCellFromExcelHandler)
        {

            // ExcelRange is checked before Grid. Neither workbook nor xlsSheet is checked, so a
            // null xlsSheet fails when its protection flag is read further down.
            if (ExcelRange == null)
                throw new ArgumentNullException("ExcelRange");
            if (Grid == null)
                throw new ArgumentNullException("");
            ////Create New Cell Style Info
            SpreadsheetGridStyleInfo info = new SpreadsheetGridStyleInfo();
            ImportCellFromExcelEventArgs args = new ImportCellFromExcelEventArgs(ExcelRange, info, false);
            // The row and column are copied into the args so the handler can see which grid cell
            // it is filling.
            args.RowIndex = ExcelRange.Row;
            args.ColumnIndex = ExcelRange.Column;

            if (ImportSpreadCellFromExcelHandler != null)
                ImportSpreadCellFromExcelHandler(Grid, args);
            // A handled cell skips every later step, including the isImportRunning update, which
            // keeps the value from the previous unhandled call.
            if (args.Handled == true)
            {
                Grid.Data[ExcelRange.Row, ExcelRange.Column] = info.Store;
                return;
            }
            // This flag is read again at the end to decide whether locked cells become read-only.
            // It must be set before that check for every unhandled cell.
            isImportRunning = xlsSheet.IsPasswordProtected;

            // Dates are tested before numbers, so a cell that reports both is imported as a date
            // through the date editor.
            if (ExcelRange.HasDateTime)
            {
                info.CellType = "";
                info.CellValue = ExcelRange.DateTimeValue;
                info.SprDateEditor.DateTimePattern = ParseDateTimePattern(ExcelRange.NumberFormat);
            }
            else if (ExcelRange.HasNumber)
            {
                if (ExcelRange.NumberFormat.Equals(""))
                {
                    info.CellValue = ExcelRange.NumberValue;
                }
                else if (ExcelRange.NumberFormat.IndexOf("") != -1)
                {
                    info.CellValue = ExcelRange.NumberText;
                }
                else
                {
                    info.CellValue = ExcelRange.NumberValue;
                }

                // The alignment is written to the Excel cell's style object, not to info. An
                // explicit alignment set in the source is left as it is.
                if (ExcelRange.Style.HorizontalAlignment == HorizontalAlignType.General)
                {
                    ExcelRange.Style.HorizontalAlignment = HorizontalAlignType.Right;
                }
            }
            else if (ExcelRange.HasBoolean)
            {
                info.CellValue = ExcelRange.BooleanValue;
            }
            else
            {
                // For formula cells, the raw formula text goes into both CellValue2 and Text
                // rather than a computed value.
                if (ExcelRange.HasFormula || ExcelRange.HasFormulaArray)
                {
                    string formulaStatement = ExcelRange.Value;
                    info.CellType = "";
                    info.CellValue2 = formulaStatement;
                    info.Text = formulaStatement.Replace("", "");
                }
                else
                {
                    info.Text = ExcelRange.Value;
                }

                // This runs after both branches above, so when it matches it replaces the Text set
                // from either the formula or the plain value.
                if (ExcelRange.NumberFormat.Equals(""))
                {
                    info.Text = "";
                }

                if (ExcelRange.Style.HorizontalAlignment == HorizontalAlignType.General)
                {
                    if (ExcelRange.HasFormula || ExcelRange.HasFormulaArray)
                    {
                        double d = ExcelRange.FormulaNumberValue;
                        // NaN never equals itself, so the value is compared through its string
                        // form. For example, a result of 5 gives "5", which differs from the NaN
                        // string, so the cell turns right-aligned. A NaN result leaves it General.
                        if (d.ToString() != Double.NaN.ToString())
                        {
                            ExcelRange.Style.HorizontalAlignment = HorizontalAlignType.Right;
                        }
                    }
                    else
                    {
                        // Non-formula text with General alignment is left-aligned.
                        ExcelRange.Style.HorizontalAlignment = HorizontalAlignType.Left;
                    }
                }
            }

            if (!ExcelRange.NumberFormat.Equals(""))
            {
                // The format is applied to every value kind that reaches here, including the date
                // branch above.
                info.Format = NormalizeDateFormat(ExcelRange.NumberFormat);
            }

            if (ExcelRange.ConditionalFormats != null && ExcelRange.ConditionalFormats.Count > 0)
            {
                bool hasformat = false;
                // All qualifying rules are merged into this one object. It is assigned to info
                // only if at least one rule qualified, so otherwise info.ConditionalFormat is left
                // untouched.
                GridConditionalFormat itemListGridConditionalFormat = new GridConditionalFormat();
                ////read conditionalformat  
                for (int i = 0; i < ExcelRange.ConditionalFormats.Count; i++)
                {
                    IConditionalFormat conditionalFormat = ExcelRange.ConditionalFormats[i];
                    // Only cell-value rules that have a comparison operator are imported. Other
                    // rule types are skipped silently.
                    if (conditionalFormat.Operator != ComparisonOperatorType.None && conditionalFormat.FormatType == ConditionalFormatType.CellValue)
                    {
                        hasformat = true;
                        ApplyConditions(itemListGridConditionalFormat, conditionalFormat);
                    }
                }
                if (hasformat)
                    info.ConditionalFormat = itemListGridConditionalFormat;
            }

            if (ExcelRange.HasDataValidation)
            {
                Validation excelDataValidation = ExcelRange.DataValidation;
                // Allow types other than the five handled cases leave info without any validation
                // limits.
                switch (excelDataValidation.AllowType)
                {
                    case CellDataType.Integer:
                         {
                            info.CellType = "";
                            info.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            switch (excelDataValidation.CompareOperator)
                            {
                                ////BetWeen
                                case ValidationComparisonOperator.Between:

                                    // int.Parse throws if the validation formula is not an integer
                                    // literal, and nothing in this method catches it.
                                    info.IntegerEdit.MinValue = int.Parse(excelDataValidation.Formula1);
                                    info.IntegerEdit.MaxValue = int.Parse(excelDataValidation.Formula2);
                                    break;

                                ////Equal
                                case ValidationComparisonOperator.Equal:

                                    info.IntegerEdit.MinValue = (long)int.Parse(excelDataValidation.Formula1);
                                    info.IntegerEdit.MaxValue = (long)int.Parse(excelDataValidation.Formula1);
                                    break;

                                ////Greater
                                case ValidationComparisonOperator.Greater:
                                    // Excel's strict bound becomes an inclusive editor limit. For
                                    // example, Greater with Formula1 "10" gives MinValue 11.
                                    info.IntegerEdit.MinValue = (long)(int.Parse(excelDataValidation.Formula1) + 1);

                                    break;

                                ////Lower
                                case ValidationComparisonOperator.Less:
                                    // Less with Formula1 "10" gives MaxValue 9, the largest
                                    // integer allowed.
                                    info.IntegerEdit.MaxValue = (long)(int.Parse(excelDataValidation.Formula1) - 1);
                                    break;

                                ////GreaterOrEqual
                                case ValidationComparisonOperator.GreaterOrEqual:
                                    info.IntegerEdit.MinValue = (long)int.Parse(excelDataValidation.Formula1);
                                    break;

                                ////LessOrEqual
                                case ValidationComparisonOperator.LessOrEqual:
                                    info.IntegerEdit.MaxValue = (long)int.Parse(excelDataValidation.Formula1);
                                    break;
                            }
                        }

                        break;
                    case CellDataType.Decimal:
                        {
                            info.CellType = "";
                            info.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            switch (excelDataValidation.CompareOperator)
                            {
                                ////BetWeen
                                case ValidationComparisonOperator.Between:

                                    info.DoubleEdit.MinValue = int.Parse(excelDataValidation.Formula1);
                                    info.DoubleEdit.MaxValue = int.Parse(excelDataValidation.Formula2);
                                    break;

                                ////Equal
                                case ValidationComparisonOperator.Equal:

                                    info.DoubleEdit.MinValue = int.Parse(excelDataValidation.Formula1);
                                    info.DoubleEdit.MaxValue = int.Parse(excelDataValidation.Formula1);
                                    break;

                                ////Greater
                                case ValidationComparisonOperator.Greater:
                                    // As with integers, Greater with "10" gives MinValue 11.
                                    info.DoubleEdit.MinValue = int.Parse(excelDataValidation.Formula1) + 1;

                                    break;

                                ////Lower
                                case ValidationComparisonOperator.Less:
                                    // Less with "10" gives MaxValue 9.
                                    info.DoubleEdit.MaxValue = int.Parse(excelDataValidation.Formula1) - 1;

                                    break;

                                ////GreaterOrEqual
                                case ValidationComparisonOperator.GreaterOrEqual:
                                    info.DoubleEdit.MinValue = int.Parse(excelDataValidation.Formula1);
                                    break;

                                ////LessOrEqua
                                case ValidationComparisonOperator.LessOrEqual:
                                    info.DoubleEdit.MaxValue = int.Parse(excelDataValidation.Formula1);
                                    break;
                            }
                        }

                        break;
                    case CellDataType.List:
                        {
                            List<string> text = new List<string>();
                            string listSource = excelDataValidation.Formula1;
                            // Quote characters become spaces, which Trim then removes at the ends.
                            // For example, a formula of "\"Sizes\"" becomes "Sizes", ready for the
                            // name lookup below.
                            listSource = listSource.Replace('"', ' ');
                            listSource = listSource.Trim();
                            // The source is tried as a workbook name first, then as a separated
                            // literal list, and last as a range address on this sheet.
                            if (xlsSheet.Workbook.Names.Contains(listSource))
                            {
                                try
                                {
                                    INamedRange namedRange = xlsSheet.Workbook.Names[listSource];
                                    // The named range's value is used as an address on this sheet,
                                    // and each cell's displayed text becomes one list item.
                                    List<MellaRio.CellRange> cellRanges = xlsSheet[namedRange.Value].Cells.ToList();
                                    foreach (var item in cellRanges)
                                    {
                                        text.Add(item.DisplayedText);
                                    }
                                }
                                catch (Exception)
                                {
                                    // If the name cannot be resolved to cells, the source text
                                    // itself is split into items instead.
                                    text = listSource.Split(new char[] { '\0' }).ToList();
                                }
                            }
                            else if (listSource.Contains('\0'))
                            {
                                text = listSource.Split(new char[] { '\0' }).ToList();
                            }
                            else
                            {
                                try
                                {
                                    // Any failure resolving the address is swallowed, which leaves
                                    // the item list empty rather than stopping the import.
                                    List<MellaRio.CellRange> cellRanges = xlsSheet[listSource].Cells.ToList();
                                    foreach (var item in cellRanges)
                                    {
                                        text.Add(item.DisplayedText);
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }

                            info.CellType = "";
                            info.ItemsSource = text;
                            // The current value is taken as the cell's displayed number text,
                            // which may replace a CellValue set earlier.
                            info.CellValue = ExcelRange.NumberText;
                        }
                        break;
                    // Date and Time validation share one branch and the same date editor limits.
                    case CellDataType.Date:
                    case CellDataType.Time:
                        {
                            info.CellType = "";
                            switch (excelDataValidation.CompareOperator)
                            {
                                ////BetWeen
                                case ValidationComparisonOperator.Between:

                                    // DateTime.Parse uses the current culture and throws on text
                                    // it cannot read. Nothing here catches that exception.
                                    info.SprDateEditor.MinDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    info.SprDateEditor.MaxDateTime = DateTime.Parse(excelDataValidation.Formula2);

                                    break;

                                ////Equal
                                case ValidationComparisonOperator.Equal:

                                    info.SprDateEditor.MinDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    info.SprDateEditor.MaxDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    break;

                                ////Greater
                                case ValidationComparisonOperator.Greater:
                                    // Unlike the integer case, the parsed date is used as the
                                    // limit without any shift.
                                    info.SprDateEditor.MinDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    break;

                                ////Lower
                                case ValidationComparisonOperator.Less:
                                    info.SprDateEditor.MaxDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    break;

                                ////GreaterOrEqual
                                case ValidationComparisonOperator.GreaterOrEqual:
                                    info.SprDateEditor.MinDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    break;

                                ////LessOrEqua
                                case ValidationComparisonOperator.LessOrEqual:
                                    info.SprDateEditor.MaxDateTime = DateTime.Parse(excelDataValidation.Formula1);
                                    break;
                            }
                        }

                        break;
                }
            }

            if (ExcelRange.CellStyleName == "")
                ApplyHyperlinkStyle(workbook, xlsSheet, ExcelRange, (GridStyleInfo)info);

            // A null Comment is skipped before its Text is read.
            if (ExcelRange.Comment != null && ExcelRange.Comment.Text != "")
                info.Comment = ExcelRange.Comment.Text;

            // Formatting is applied only when the cell reports a non-zero width or height.
            if (ExcelRange.ColumnWidth != 0 || ExcelRange.RowHeight != 0)
                ApplyCellFormatting(ExcelRange, (GridStyleInfo)info, xlsSheet);

            // Locked cells become read-only only when the sheet is password protected and the cell
            // has a style. Otherwise ReadOnly is left as is.
            if (isImportRunning && ExcelRange.HasStyle)
            {
                var value = ExcelRange.Style.Locked;
                if (value)
                {
                    info.ReadOnly = true;
                }
            }

            // This is the only write for an unhandled cell, so every change above must be made on
            // info before this line.
            Grid.Data[ExcelRange.Row, ExcelRange.Column] = info.Store;
        }
    }
}
