/*
 * Converts one spreadsheet cell from the workbook model into a grid style, covering its value,
 * editor type, number format, conditional formats, data validation, comment and lock state. A
 * caller-supplied handler runs first and can take over the whole import by setting Handled. After
 * that, the value branch picks the editor and value, and the data validation branch may then
 * replace both. The isImportRunning field is shared by the whole partial class and is overwritten
 * on each call with the sheet's password-protection flag. ApplyCellFormatting runs after
 * everything else, and the lock check at the end makes any locked cell read-only.
 */
using Spire.Spreadsheet.Cells;
using Spire.Windows.Controls;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Spire.Spreadsheet.Grid
{
	public static partial class ExcelImportExtensions
	{
		internal static void ApplyExcelCellToGridStyle(SpreadsheetGridStyleInfo stlyeInfo, IWorksheet sprSheet, IXLSRange sprRange, bool importStyle, ImportSpreadCellFromExcelHandler importCellHandler)
		{
			if (sprRange == null)
			{
				throw new ArgumentNullException("range");
			}
			if (stlyeInfo == null)
			{
				throw new ArgumentNullException("stlyeInfo");
			}
			// The event args start with Handled unset and carry the cell's row and column, so a
			// handler can tell which cell it is filling.
			ImportCellFromExcelEventArgs importCellFromExcelEventArgs = new ImportCellFromExcelEventArgs(sprRange, stlyeInfo, result: false);
			importCellFromExcelEventArgs.RowIndex = sprRange.Row;
			importCellFromExcelEventArgs.ColumnIndex = sprRange.Column;
			if (importCellHandler != null)
			{
				importCellHandler(stlyeInfo, importCellFromExcelEventArgs);
			}
			if (importCellFromExcelEventArgs.Handled)
			{
				return;
			}
			// Later lock checks read this flag, so a locked cell becomes ReadOnly only when its
			// sheet is password protected.
			isImportRunning = sprSheet.IsPasswordProtected;
			if (sprRange.HasDateTime)
			{
				stlyeInfo.CellType = "SprDateEditor";
				stlyeInfo.CellValue = sprRange.DateTimeValue;
				stlyeInfo.SprDateEditor.DateTimePattern = DateTimePattern.Custom;
				// Date cells get a custom pattern taken from the cell's number format through
				// NormalizeDateFormat.
				stlyeInfo.SprDateEditor.CustomPattern = NormalizeDateFormat(sprRange.NumberFormat);
			}
			else if (sprRange.HasNumber)
			{
				// A format of exactly "General", or one that never mentions "General", keeps the
				// raw number. A format that only contains "General" as part of a longer string
				// stores the formatted NumberText string instead.
				if (sprRange.NumberFormat.Equals("General"))
				{
					stlyeInfo.CellValue = sprRange.NumberValue;
				}
				else if (sprRange.NumberFormat.IndexOf("General") == -1)
				{
					stlyeInfo.CellValue = sprRange.NumberValue;
				}
				else
				{
					stlyeInfo.CellValue = sprRange.NumberText;
				}
				// The source alignment is saved in CellValue2. A General alignment on the source
				// style is then set to Right, so this call changes the workbook cell's style as
				// well.
				stlyeInfo.CellValue2 = sprRange.HorizontalAlignment;
				if (sprRange.Style.HorizontalAlignment == HorizontalAlignType.General)
				{
					sprRange.Style.HorizontalAlignment = HorizontalAlignType.Right;
				}
			}
			else if (sprRange.HasBoolean)
			{
				stlyeInfo.CellValue = sprRange.BooleanValue;
			}
			else
			{
				// Formula cells become Static and show the formula's Value. Only '{' characters
				// are stripped from the text, and any '}' stays.
				if (sprRange.HasFormula || sprRange.HasFormulaArray)
				{
					stlyeInfo.CellType = "Static";
					string value = sprRange.Value;
					stlyeInfo.CellValue2 = value;
					stlyeInfo.Text = value.Replace("{", "");
				}
				else if (sprRange.HasRichText)
				{
					if (isImportRunning && sprRange.HasStyle)
					{
						IStyle style = sprRange.Style;
						if (style.Locked)
						{
							stlyeInfo.ReadOnly = true;
						}
					}
					stlyeInfo.CellValue = ConvertCellValueToParagraph(sprRange.RichText);
					stlyeInfo.CellType = "Static";
				}
				else
				{
					stlyeInfo.Text = sprRange.NumberText.Trim();
				}
				// When the number format is empty and the column has a nonzero width, the text set
				// above is cleared.
				if (sprRange.NumberFormat.Equals("") && sprRange.ColumnWidth != 0d)
				{
					stlyeInfo.Text = "";
				}
				if (sprRange.Style.HorizontalAlignment == HorizontalAlignType.General)
				{
					double formulaNumberValue = sprRange.FormulaNumberValue;
					// NaN never equals itself, so the string forms are compared to tell a real
					// numeric formula result from NaN. Only a real number switches a General
					// alignment to Right.
					if (formulaNumberValue.ToString() != double.NaN.ToString())
					{
						sprRange.Style.HorizontalAlignment = HorizontalAlignType.Right;
					}
				}
			}
			// A text that begins with an apostrophe clears the format again, so a cell entered as
			// literal text is not reformatted.
			if (!sprRange.NumberFormat.Equals("General"))
			{
				stlyeInfo.Format = NormalizeDateFormat(sprRange.NumberFormat);
				if (sprRange.Text != null && sprRange.Text != string.Empty && sprRange.Text[0] == '\'')
				{
					stlyeInfo.Format = string.Empty;
				}
			}
			if (importStyle && sprRange.ConditionalFormats != null && sprRange.ConditionalFormats.Count > 0)
			{
				// One GridConditionalFormat collects every Formula and CellValue rule in turn. It
				// is attached only if at least one such rule was found, and other rule types are
				// skipped.
				bool hasConditionalFormat = false;
				GridConditionalFormat gridConditionalFormat = new GridConditionalFormat();
				int i = 0;
				while (i < sprRange.ConditionalFormats.Count)
				{
					IConditionalFormat iconditionalFormat = sprRange.ConditionalFormats[i];
					if (iconditionalFormat.FormatType == ConditionalFormatType.Formula)
					{
						hasConditionalFormat = true;
						stlyeInfo.ApplyConditionalFormatBasdOn = ApplyConditionalBasdOn.FormulaValue;
						// The rule's formula is stored with a leading "=".
						gridConditionalFormat.FormulaText = "=" + iconditionalFormat.FirstFormula;
						ApplyConditionalStyle(gridConditionalFormat, iconditionalFormat);
						// A formula without ':' holds no range. Its R1C1 form is parsed as a
						// single cell reference, and that cell is kept only if parsing gives a
						// non-empty result.
						if (!gridConditionalFormat.FormulaText.Contains(':'))
						{
							RowColumnIndex cell = ParseCellReference(iconditionalFormat.FirstFormulaR1C1);
							if (!cell.IsEmpty)
							{
								gridConditionalFormat.Cell = cell;
							}
						}
					}
					else if (iconditionalFormat.FormatType == ConditionalFormatType.CellValue)
					{
						hasConditionalFormat = true;
						ApplyConditions(gridConditionalFormat, iconditionalFormat);
						ApplyConditionalStyle(gridConditionalFormat, iconditionalFormat);
					}
					i++;
				}
				if (hasConditionalFormat)
				{
					stlyeInfo.ConditionalFormat = gridConditionalFormat;
				}
			}
			if (sprRange.HasDataValidation)
			{
				XlsValidationWrapper dataValidation = sprRange.DataValidation;
				stlyeInfo.ShowDataValidationTooltip = dataValidation.ShowInput;
				if (!string.IsNullOrEmpty(dataValidation.InputTitle) && !string.IsNullOrEmpty(dataValidation.InputMessage))
				{
					// The tooltip is set only when both the input title and the input message are
					// non-empty.
					stlyeInfo.DataValidationTooltip = $"{dataValidation.InputTitle}\n\r{dataValidation.InputMessage}";
				}
				if (!string.IsNullOrEmpty(dataValidation.ErrorTitle))
				{
					stlyeInfo.ErrorAlartTitle = dataValidation.ErrorTitle;
				}
				if (!string.IsNullOrEmpty(dataValidation.ErrorMessage))
				{
					stlyeInfo.ErrorAlertText = dataValidation.ErrorMessage;
				}
				if (dataValidation.AllowType == CellDataType.Integer)
				{
					stlyeInfo.IntegerEdit.IsScrollingOnCircle = false;
					// The bounds start at the full long range, so an empty formula leaves that
					// side open.
					long min = long.MinValue;
					long max = long.MaxValue;
					if (dataValidation.Formula1 != string.Empty)
					{
						// A formula in exponent form such as "1E3" is parsed as a double and
						// truncated to a long, giving 1000.
						if (dataValidation.Formula1.Contains('E'))
						{
							min = (long)double.Parse(dataValidation.Formula1);
						}
						else
						{
							min = long.Parse(dataValidation.Formula1);
						}
					}
					if (dataValidation.Formula2 != string.Empty)
					{
						if (dataValidation.Formula2.Contains('E'))
						{
							max = (long)double.Parse(dataValidation.Formula2);
						}
						else
						{
							max = long.Parse(dataValidation.Formula2);
						}
					}
					stlyeInfo.IntegerEdit.MinValidation = MinValidation.OnLostFocus;
					stlyeInfo.IntegerEdit.MaxValidation = MaxValidation.OnLostFocus;
					if (dataValidation.CompareOperator == ValidationComparisonOperator.Between)
					{
						stlyeInfo.IntegerEdit.MinValue = min;
						stlyeInfo.IntegerEdit.MaxValue = max;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.GreaterOrEqual)
					{
						stlyeInfo.IntegerEdit.MinValue = min;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Greater)
					{
						// The strict operators move the bound by one. With Formula1 "5", Greater
						// gives MinValue 6 and Less gives MaxValue 4.
						stlyeInfo.IntegerEdit.MinValue = min + 1L;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.LessOrEqual)
					{
						// Single-bound operators always read Formula1, held in min, even when it
						// sets the maximum.
						stlyeInfo.IntegerEdit.MaxValue = min;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Less)
					{
						stlyeInfo.IntegerEdit.MaxValue = min - 1L;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Equal)
					{
						stlyeInfo.IntegerEdit.MinValue = min;
						stlyeInfo.IntegerEdit.MaxValue = min;
					}
				}
				else if (dataValidation.AllowType == CellDataType.Decimal)
				{
					stlyeInfo.DoubleEdit.IsScrollingOnCircle = false;
					stlyeInfo.DoubleEdit.MinValidation = MinValidation.OnLostFocus;
					stlyeInfo.DoubleEdit.MaxValidation = MaxValidation.OnLostFocus;
					if (dataValidation.CompareOperator == ValidationComparisonOperator.Between)
					{
						stlyeInfo.DoubleEdit.MinValue = double.Parse(dataValidation.Formula1);
						stlyeInfo.DoubleEdit.MaxValue = double.Parse(dataValidation.Formula2);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.GreaterOrEqual)
					{
						stlyeInfo.DoubleEdit.MinValue = double.Parse(dataValidation.Formula1);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Greater)
					{
						// Greater and Less shift the bound by a whole 1.0 here as well, so
						// Formula1 "2.5" under Greater gives MinValue 3.5.
						stlyeInfo.DoubleEdit.MinValue = double.Parse(dataValidation.Formula1) + 1.0;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.LessOrEqual)
					{
						stlyeInfo.DoubleEdit.MaxValue = double.Parse(dataValidation.Formula1);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Less)
					{
						stlyeInfo.DoubleEdit.MaxValue = double.Parse(dataValidation.Formula1) - 1.0;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Equal)
					{
						stlyeInfo.DoubleEdit.MinValue = double.Parse(dataValidation.Formula1);
						stlyeInfo.DoubleEdit.MaxValue = double.Parse(dataValidation.Formula1);
					}
				}
				else if (dataValidation.AllowType == CellDataType.List)
				{
					// The raw list formula is kept in CellValue2. Quotes then become spaces and
					// are trimmed, so "\"a,b\"" becomes "a,b".
					string text = dataValidation.Formula1;
					if (text != null)
					{
						stlyeInfo.CellValue2 = text;
						text = text.Replace('"', ' ');
						text = text.Trim();
						List<string> list = new List<string>();
						// A workbook name is resolved to its range, and every cell with non-empty
						// DisplayedText becomes an item.
						if (sprSheet.Workbook.Names.Contains(text))
						{
							try
							{
								INamedRange namedRange = sprSheet.Workbook.Names[text];
								List<CellRange> source = sprSheet[namedRange.Value].Cells.ToList();
								using (List<CellRange>.Enumerator enumerator = source.GetEnumerator())
								{
									while (enumerator.MoveNext())
									{
										CellRange current = enumerator.Current;
										if (!(current.DisplayedText == ""))
										{
											list.Add(current.DisplayedText);
										}
									}
								}
							}
							catch (Exception)
							{
								// If reading the named range throws, the text is split as a
								// literal list instead.
								if (sprSheet.Workbook.Version == ExcelVersion.Version97to2003)
								{
									// new char[1] holds one '\0', so 97-2003 workbooks split on
									// null characters. Later versions split on commas.
									list = text.Split(new char[1], StringSplitOptions.RemoveEmptyEntries).ToList();
								}
								else
								{
									list = text.Split(new char[1]
									{
											','
									}, StringSplitOptions.RemoveEmptyEntries).ToList();
								}
							}
						}
						else if (text.Contains(',') || text.Contains('\0'))
						{
							if (sprSheet.Workbook.Version == ExcelVersion.Version97to2003)
							{
								list = text.Split(new char[1], StringSplitOptions.RemoveEmptyEntries).ToList();
							}
							else
							{
								list = text.Split(new char[1]
								{
										','
								}, StringSplitOptions.RemoveEmptyEntries).ToList();
							}
							// Leading spaces are trimmed from each item, so "a, b" yields "a" and
							// "b".
							for (int index = 0; index < list.Count; index++)
							{
								list[index] = list[index].TrimStart();
							}
						}
						else
						{
							try
							{
								// Any other text is read as a range address. If it fails to
								// resolve, the exception is swallowed and the list stays empty.
								List<CellRange> source2 = sprSheet[text].Cells.ToList();
								using (List<CellRange>.Enumerator enumerator2 = source2.GetEnumerator())
								{
									while (enumerator2.MoveNext())
									{
										CellRange current2 = enumerator2.Current;
										if (!(current2.DisplayedText == ""))
										{
											list.Add(current2.DisplayedText);
										}
									}
								}
							}
							catch (Exception)
							{
							}
						}
						// Every list validation turns the cell into a ComboBox whose value is the
						// cell's trimmed NumberText.
						stlyeInfo.CellType = "ComboBox";
						stlyeInfo.ItemsSource = list;
						string numberText = sprRange.NumberText.TrimStart();
						stlyeInfo.CellValue = numberText.TrimEnd();
					}
				}
				else if (dataValidation.AllowType == CellDataType.TextLength)
				{
					stlyeInfo.MaskEdit.StringValidation = StringValidation.OnLostFocus;
					if (dataValidation.CompareOperator == ValidationComparisonOperator.Between)
					{
						stlyeInfo.MaskEdit.MaxLength = int.Parse(dataValidation.Formula2);
						stlyeInfo.MaskEdit.MinLength = int.Parse(dataValidation.Formula1);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.GreaterOrEqual)
					{
						// Lower-bound-only operators cap MaxLength at 200, and Greater adds one to
						// the minimum, so "3" gives MinLength 4.
						stlyeInfo.MaskEdit.MaxLength = 200;
						stlyeInfo.MaskEdit.MinLength = int.Parse(dataValidation.Formula1);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Greater)
					{
						stlyeInfo.MaskEdit.MaxLength = 200;
						stlyeInfo.MaskEdit.MinLength = int.Parse(dataValidation.Formula1) + 1;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.LessOrEqual)
					{
						stlyeInfo.MaskEdit.MaxLength = int.Parse(dataValidation.Formula1);
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Less)
					{
						stlyeInfo.MaskEdit.MaxLength = int.Parse(dataValidation.Formula1) - 1;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Equal)
					{
						stlyeInfo.MaskEdit.MaxLength = int.Parse(dataValidation.Formula1);
						stlyeInfo.MaskEdit.MinLength = int.Parse(dataValidation.Formula1);
					}
				}
				else if (dataValidation.AllowType == CellDataType.Date || dataValidation.AllowType == CellDataType.Time)
				{
					stlyeInfo.CellType = "SprDateEditor";
					// If a formula fails to parse, TryParse leaves DateTime.MinValue in its
					// result.
					DateTime.TryParse(dataValidation.Formula1.ToString(), out var result);
					DateTime.TryParse(dataValidation.Formula2.ToString(), out var result2);
					if (dataValidation.CompareOperator == ValidationComparisonOperator.Between)
					{
						stlyeInfo.SprDateEditor.MinDateTime = result;
						stlyeInfo.SprDateEditor.MaxDateTime = result2;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.GreaterOrEqual)
					{
						stlyeInfo.SprDateEditor.MinDateTime = result;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Greater)
					{
						stlyeInfo.SprDateEditor.MinDateTime = result;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.LessOrEqual)
					{
						stlyeInfo.SprDateEditor.MaxDateTime = result;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Less)
					{
						stlyeInfo.SprDateEditor.MaxDateTime = result;
					}
					else if (dataValidation.CompareOperator == ValidationComparisonOperator.Equal)
					{
						// Equal takes its maximum from Formula2, not Formula1.
						stlyeInfo.SprDateEditor.MinDateTime = result;
						stlyeInfo.SprDateEditor.MaxDateTime = result2;
					}
				}
			}
			XlsRange xlsRange = sprRange as XlsRange;
			// Only an XlsRange with non-empty comment text supplies a comment. Every other cell
			// has its comment cleared through the GridStyleInfo base type.
			if (xlsRange != null && xlsRange.HasComment && sprRange.Comment.Text.Length > 0)
			{
				stlyeInfo.Comment = sprRange.Comment.Text;
			}
			else
			{
				((GridStyleInfo)stlyeInfo).Comment = null;
			}
			// Cell formatting is applied after the value, validation and comment have been set.
			ApplyCellFormatting(sprRange, stlyeInfo, sprSheet);
			// This check covers every value branch, not only rich text, so any locked cell on a
			// protected sheet ends up read-only.
			if (isImportRunning && sprRange.HasStyle)
			{
				IStyle lockStyle = sprRange.Style;
				if (lockStyle.Locked)
				{
					stlyeInfo.ReadOnly = true;
				}
			}
		}
	}
}
