/*
 * Copies cell content from the grid's style objects into workbook ranges, choosing how each value
 * is written. CommitCellValue reads a committed cell's style and hands rich text cells to
 * RichTextBoxHelper. Otherwise it sets a formula, time, number, boolean or text on the range,
 * calling QuoteSheetNames before it replaces an existing formula. ApplyStyleToRange works on its
 * own, using a cell's text or value to decide whether numeric or boolean alignment goes to both
 * the grid style and the range.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

using MellaRio;
using MellaRio.Core;
using Spire.Spreadsheet.Grid;


namespace Spire.Spreadsheet
{
    /// <summary>
    /// Provides helper methods for import and export.
    /// </summary>
    internal static class SpreadIOHelper
    {
        /// <summary>
        /// Wraps each tab sheet name in double quotes, sheet by sheet, with a plain substring
        /// replace, so with a sheet named Sheet1, "=Sheet1!A1" becomes "=\"Sheet1\"!A1".
        /// </summary>
        internal static string QuoteSheetNames(GridModel sender, IWorkbook workbook, string formatStr)
        {
            for (int index = 0; index < workbook.TabSheets.Count; index++)
            {
                string replacedStr = "\"" + workbook.TabSheets[index].Name + "\"";
                formatStr = formatStr.Replace(workbook.TabSheets[index].Name, replacedStr);
            }
            return formatStr;
        }

        internal static void ApplyStyleToRange(IXLSRange iXLSRange, GridStyleInfo newStyleInfo)
        {
            // Starts empty, so a cell with neither a formula nor a value fails both parses below
            // and gets no alignment change.
            string replacedStr = string.Empty;
            double doubleValue;
            bool boolValue;
            //The cell text holds a formula
            if (newStyleInfo.CellType == "POINTER" && !string.IsNullOrEmpty(newStyleInfo.Text) && newStyleInfo.Text[0] == '=')
            {
                // The formula tag's text is used when it is set and non-empty; otherwise the
                // formatted text shown in the cell is used.
                if (newStyleInfo.FormulaTag != null && newStyleInfo.FormulaTag.Text != string.Empty)
                {
                    replacedStr = newStyleInfo.FormulaTag.Text;
                }
                else
                {
                    replacedStr = newStyleInfo.FormattedText;
                }
            }
            else if (newStyleInfo.CellValue != null)
            {
                replacedStr = newStyleInfo.CellValue.ToString();
                // A trailing percent sign is stripped so a value such as "50%" parses as the
                // number 50 below.
                if (replacedStr.EndsWith("%"))
                {
                    replacedStr = replacedStr.TrimEnd(new char[] { '%' });
                }
            }

            if (double.TryParse(replacedStr, out doubleValue))
            {
                //Numbers are right aligned unless an alignment is set
                if (!newStyleInfo.HasHorizontalAlignment)
                {
                    // Right alignment is skipped when the second cell value reads "POINTER";
                    // otherwise it is written to both the grid style and the range so they match.
                    if (newStyleInfo.CellValue2 == null || newStyleInfo.CellValue2.ToString() != "POINTER")
                    {
                        newStyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        iXLSRange.HorizontalAlignment = HorizontalAlignType.Right;
                    }
                }
            }
            else if (bool.TryParse(replacedStr, out boolValue))
            {
                // Text that parses as a boolean, such as "true" or "False", is centered in both
                // the grid style and the range style.
                newStyleInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                iXLSRange.Style.HorizontalAlignment = HorizontalAlignType.Center;

                if (replacedStr != "TRUE" || replacedStr != "FALSE")
                {
                    // The grid value is rewritten in upper case, so "true" becomes "TRUE".
                    newStyleInfo.CellValue = boolValue ? "TRUE" : "FALSE";
                }
            }
        }

        /// <summary>
        /// Writes one committed grid cell into its workbook range. Formula and rich text cells are
        /// handled first. A range without a formula then gets a new formula or a typed value. A
        /// range that already has a formula only has it replaced when the new text differs.
        /// </summary>
        internal static void CommitCellValue(GridModel sender, IWorkbook workbook, IXLSRange iXLSRange, GridCommitCellInfoEventArgs args)
        {
            // Defaults to empty so a null cell value still reaches the parses below and is written
            // as an empty value.
            string value=string.Empty;
            try
            {
                double doubleValue;
                int intValue;
                bool boolValue;

                string format = null;
                string afterReplacedStr;
                if (args.Style.CellValue != null)
                {
                    value = args.Style.CellValue.ToString();
                }

                //A formula cell commits its displayed text
                if (args.Style.CellType == "POINTER" && args.Style.HasFormulaTag && !string.IsNullOrEmpty(args.Style.Text) && args.Style.Text[0] == '=')
                {
                    value = args.Style.FormattedText;
                }
                else if (args.Style.CellType == "TEXTCELL")//richtextbox
                {
                    RichTextBoxHelper.SetRichTextValue(iXLSRange, args.Style.CellValue as System.Windows.Documents.FlowDocument, args.Style.FormattedText);
                    // Rich text is written entirely by RichTextBoxHelper, so nothing below runs
                    // for these cells.
                    return;
                }

                //The range isn't included formula
                if (iXLSRange.HasFormula == false)
                {
                    // A value starting with '=' is stored upper-cased as the range formula, so
                    // "=sum(a1:a2)" becomes "=SUM(A1:A2)", and the method returns without writing
                    // a value.
                    if (args.Style.CellValue != null && args.Style.CellValue.ToString() != string.Empty && args.Style.CellValue.ToString()[0] == '=')
                    {
                        //Set the formula to range
                        iXLSRange.Formula = args.Style.CellValue.ToString().ToUpper();

                        // Any result that parses as a number is right aligned in both the grid
                        // style and the range style.
                        if (int.TryParse(args.Style.FormattedText, out intValue) || double.TryParse(args.Style.FormattedText, out doubleValue))
                        {
                            args.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            iXLSRange.Style.HorizontalAlignment = HorizontalAlignType.Right;
                        }
                        return;
                    }

                    // A format with hours, minutes and seconds joined by colons, such as
                    // "hh:mm:ss", marks the value as a time.
                    if (args.Style.HasFormat == true && Regex.Match(args.Style.Format, "(h|hh):(m|mm):(s|ss)", RegexOptions.IgnorePatternWhitespace).Success == true)
                    {
                        //The range value should be formated as time
                        format = iXLSRange.NumberFormat;
                        if (double.TryParse(value, out doubleValue) == true)
                        {
                            // The number is read as an OLE Automation date, so 0.5 becomes a time
                            // of 12:00.
                            DateTime time = DateTime.FromOADate(doubleValue);

                            iXLSRange.DateTimeValue = time;

                            // The number format read before the date was set is written back when
                            // non-empty, so the range keeps it.
                            if (format != string.Empty)
                            {
                                iXLSRange.NumberFormat = format;
                            }
                        }
                    }
                    else
                    {
                        // Values are tried as a number, then as a boolean; text with a line break
                        // goes to Text, anything else to Value.
                        if (double.TryParse(value, out doubleValue) == true)
                        {
                            iXLSRange.NumberValue = doubleValue;
                        }
                        else
                        {
                            if (bool.TryParse(value, out boolValue) == true)
                            {
                                iXLSRange.BooleanValue = boolValue;
                            }
                            else if (value != null && value.Contains("\n"))
                            {
                                iXLSRange.Text = value;
                            }
                            else
                            {
                                iXLSRange.Value = value;
                            }
                        }
                    }
                }
                else//this range has formula
                {
                    // Only a new value starting with '=' touches the existing formula; other
                    // values leave the range as it is.
                    if (args.Style.CellValue != null)
                    {
                        string cellText = args.Style.CellValue.ToString();
                        if (cellText != string.Empty && cellText[0] == '=')
                        {
                            //Get the replaced string
                            afterReplacedStr = QuoteSheetNames(sender, workbook, cellText);

                            // The formula is replaced only when it differs ignoring case, so
                            // "=sum(A1)" against "=SUM(A1)" leaves the range untouched.
                            if (string.Compare(iXLSRange.Formula, afterReplacedStr, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                //Set the formula to range
                                iXLSRange.Formula = afterReplacedStr;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the commit without rethrowing; the range keeps whatever was
                // set before it was thrown.
                return;
            }
        }
    }
}
