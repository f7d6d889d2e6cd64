/*
 * Converts spreadsheet formatting read through MellaRio interfaces into the grid's own types:
 * number-format strings become a DateTimePattern category or a cleaned format string, R[..]C[..]
 * text becomes a one-based RowColumnIndex, and conditional formats become GridCondition entries
 * plus a SpreadsheetGridStyleInfo with brushes and border pens. ParseCellReference depends on
 * ExtractBracketContent, and ApplyConditionalStyle depends on CreateBorderPen for each modified
 * border side. ApplyConditions also writes the shared static isExportRunning flag: it is reset to
 * false on every call and set to true only for the two-value operators.
 */
using Spire.Windows.Controls;
using Spire.Windows.Data;
using Spire.Spreadsheet.Cells;
using MellaRio;
using MellaRio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pen = System.Windows.Media.Pen;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace Spire.Spreadsheet.Grid
{
	public static partial class ExcelImportExtensions
	{
		#region private
		/// <summary>
		/// Classifies a format string by which lowercase letters it contains, with the checks
		/// tested from most specific to least. "General" is matched exactly first, and bracketed
		/// sections such as locale or colour tags are removed before the letter tests. Traces:
		/// "dd/mm/yyyy hh:mm:ss" gives FullDateTime, "[$-409]h:mm:ss" becomes "h:mm:ss" and gives
		/// LongTime, and "mmm-yy" gives YearMonth. "h:mm" has no 's' and no 'd' or 'y', so it falls
		/// through to DateTimeGeneral.
		/// </summary>
		private static Spire.Windows.Controls.DateTimePattern ParseDateTimePattern(string str)
		{
			int num1 = 0;
			int num2 = 0;
			if (str.Equals("General"))
			{
				return Spire.Windows.Controls.DateTimePattern.DateTimeGeneral;
			}
			// Each pass removes the text from the first '[' through the first ']' inclusive, and
			// the loop repeats until no '[' is left.
			while (str.Contains('['))
			{
				num1 = str.IndexOf('[');
				num2 = str.IndexOf(']');
				str = str.Remove(num1, (num2 - num1) + 1);
			}
			// The 'm' tests cannot tell months from minutes, so this branch order decides the
			// category. A string with date letters but no 'h' and 's' reaches ShortDate before the
			// time check.
			if ((str.Contains('d') && str.Contains('m')) && str.Contains('y') && str.Contains('h') && str.Contains('s'))
			{
				return Spire.Windows.Controls.DateTimePattern.FullDateTime;
			}
			if ((str.Contains('y') && str.Contains('m')) && str.Contains('d'))
			{
				return Spire.Windows.Controls.DateTimePattern.ShortDate;
			}
			if (((str.Contains('h'))&&(str.Contains("m")))&&(str.Contains('s')))
			{
				return Spire.Windows.Controls.DateTimePattern.LongTime;
			}
			if (str.Contains('d') && str.Contains('m'))
			{
				return Spire.Windows.Controls.DateTimePattern.MonthDay;
			}
			if (str.Contains('m') && str.Contains('y'))
			{
				return Spire.Windows.Controls.DateTimePattern.YearMonth;
			}
			return Spire.Windows.Controls.DateTimePattern.DateTimeGeneral;
		}
		/// <summary>
		/// Turns a spreadsheet number format into a simpler format string. One exact currency
		/// format maps to an empty string. Otherwise the code strips padding and quoting tokens and
		/// bracketed sections, and keeps at most the first three non-empty ';' sections.
		/// </summary>
		private static string NormalizeDateFormat(string str)
		{
			bool flag = str == "_(\"$\"\\ * #,##0_);";
			if (flag)
			{
				return "";
			}
			// AM/PM markers are removed before any other step, so none of the later steps ever
			// sees them.
			str = str.Replace("AM/PM", "");
			// When this accounting-style pattern matches, every 'm' is treated as a month and
			// uppercased. The run of 'M' right after the first ':' is then lowered back to
			// minutes, so "h:mm" ends up as "h:mm" while any earlier month letters stay as 'M'.
			bool flag4 = Regex.IsMatch(str, ";_(\\* \"-\" ??_\\)|_(\\* \"-\" ??_\\);", RegexOptions.IgnorePatternWhitespace);
			if (flag4)
			{
				str = str.Replace('m', 'M');
				bool flag6 = str.Contains(':');
				if (flag6)
				{
					StringBuilder stringBuilder = new StringBuilder(str);
					int num1 = str.IndexOf(':') + 1;
					// The loop stops at the first character after the colon that is not 'M', so
					// only the contiguous run following the first ':' is changed.
					while (num1 < str.Length)
					{
						bool flag7 = stringBuilder[num1] == 'M';
						if (!flag7)
						{
							break;
						}
						stringBuilder[num1] = char.ToLower(stringBuilder[num1]);
						num1++;
					}
					str = stringBuilder.ToString();
				}
			}
			// These removals drop fill characters ('*'), spacing markers ("_(", "_)"), literal
			// quotes and dots, leaving only the format codes themselves.
			str = str.Replace("*", "");
			str = str.Replace("_)", "");
			str = str.Replace("_(", "");
			str = str.Replace("\"", "");
			str = str.Replace(".", "");
			while (str.Contains('['))
			{
				int num1 = 0;
				num1 = str.IndexOf('[');
				int num2 = 0;
				num2 = str.IndexOf(']');
				str = str.Remove(num1, (num2 - num1) + 1);
			}
			int remaining = 3;
			string result = string.Empty;
			// Splitting with RemoveEmptyEntries means empty sections are not counted. For example,
			// "a;;b;c;d" has four parts, so it is rebuilt as "a;b;c;".
			string[] parts = str.Split(";".ToArray(), StringSplitOptions.RemoveEmptyEntries);
			if (parts.Count() > remaining)
			{
				foreach (string part in parts)
				{
					if (remaining == 0)
					{
						break;
					}
					remaining--;
					result = result + part + ';';
				}
				str = result;
			}
			bool flag1 = parts.Count() == 2 && str.EndsWith("AM/PM");
			if (flag1)
			{
				return str + "AM/PM";
			}
			// A lone ";" is returned as-is. Any other string loses its trailing separators, so
			// "a;b;c;" becomes "a;b;c".
			if (str != ";")
			{
				str = str.TrimEnd(';');
			}
			return str;
		}
		/// <summary>
		/// Reads a relative reference of the form R[n]C[m] and shifts both numbers by one. For
		/// example, "R[2]C[3]" gives row 3, column 4, and "R[-1]C[0]" gives row 0, column 1. If
		/// either bracket is missing or not an integer, the result is RowColumnIndex.Empty.
		/// </summary>
		private static RowColumnIndex ParseCellReference(string text)
		{
			string value1 = ExtractBracketContent(text);
			// Dropping everything up to the first ']' leaves the column part, such as "C[3]", so
			// the second extraction can find its bracket.
			text = text.Substring(text.IndexOf(']') + 1);
			string value2 = ExtractBracketContent(text);
			int row;
			int column;
			// The non-short-circuit '|' evaluates every operand, so both TryParse calls always run
			// and row and column are definitely assigned before the return.
			if (!(string.IsNullOrEmpty(value1) | string.IsNullOrEmpty(value2) | !int.TryParse(value2, out column) | !int.TryParse(value1, out row)))
			{
				return new RowColumnIndex(row + 1, column + 1);
			}
			return RowColumnIndex.Empty;
		}
		/// <summary>
		/// Returns the text between the first '[' and the first ']' only if that '[' is not the
		/// first character and directly follows 'R' or 'C'. Otherwise, or when ']' comes before
		/// '[', it returns an empty string.
		/// </summary>
		private static string ExtractBracketContent(string str)
		{
			int num1 = str.IndexOf('[');
			bool flag = (num1 > 0) && ((str[num1 - 1] == 'R') || (str[num1 - 1] == 'C'));
			if (flag)
			{
				int num2 = str.IndexOf(']');
				if (num2 > num1)
				{
					return str.Substring(num1 + 1, (num2 - num1) - 1);
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Maps the spreadsheet comparison operator onto grid conditions. Quotes are trimmed from
		/// both formulas first. Single-value operators add one condition using the first formula,
		/// and None adds nothing.
		/// </summary>
		private static void ApplyConditions(GridConditionalFormat grid, IConditionalFormat conFormat)
		{
			Spire.Windows.Data.GridCondition item = new Spire.Windows.Data.GridCondition();
			item.PredicateType = Spire.Windows.Data.PredicateType.Or;
			Spire.Windows.Data.GridCondition condition2 = new Spire.Windows.Data.GridCondition();
			condition2.PredicateType = Spire.Windows.Data.PredicateType.And;
			string str = string.Empty;
			string str2 = string.Empty;
			bool flag = conFormat.FirstFormula != null;
			if (flag)
			{
				str = conFormat.FirstFormula.Trim(new char[] { '"' });
			}
			bool flag2 = conFormat.SecondFormula != null;
			if (flag2)
			{
				str2 = conFormat.SecondFormula.Trim(new char[] { '"' });
			}
			isExportRunning = false;
			switch (conFormat.Operator)
			{
				case MellaRio.ComparisonOperatorType.None:
					break;

				// Between becomes two conditions joined by And: greater than the first value and
				// less than the second. NotBetween instead pairs less than the first value (And)
				// with greater than the second value (Or).
				case MellaRio.ComparisonOperatorType.Between:
					item.ConditionType = Spire.Windows.Data.GridConditionType.GreaterThan;
					condition2.ConditionType = Spire.Windows.Data.GridConditionType.LessThan;
					item.Value = str;
					condition2.Value = str2;
					item.PredicateType = Spire.Windows.Data.PredicateType.And;
					condition2.PredicateType = Spire.Windows.Data.PredicateType.And;
					isExportRunning = true;
					grid.Conditions.Add(item);
					grid.Conditions.Add(condition2);
					break;

				case MellaRio.ComparisonOperatorType.NotBetween:
					item.ConditionType = Spire.Windows.Data.GridConditionType.LessThan;
					condition2.ConditionType = Spire.Windows.Data.GridConditionType.GreaterThan;
					item.Value = str;
					condition2.Value = str2;
					item.PredicateType = Spire.Windows.Data.PredicateType.And;
					condition2.PredicateType = Spire.Windows.Data.PredicateType.Or;
					isExportRunning = true;
					grid.Conditions.Add(item);
					grid.Conditions.Add(condition2);
					break;

				case MellaRio.ComparisonOperatorType.Equal:
					item.ConditionType = Spire.Windows.Data.GridConditionType.Equals;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				case MellaRio.ComparisonOperatorType.NotEqual:
					item.ConditionType = Spire.Windows.Data.GridConditionType.NotEquals;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				case MellaRio.ComparisonOperatorType.Greater:
					item.ConditionType = Spire.Windows.Data.GridConditionType.GreaterThan;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				case MellaRio.ComparisonOperatorType.Less:
					item.ConditionType = Spire.Windows.Data.GridConditionType.LessThan;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				case MellaRio.ComparisonOperatorType.GreaterOrEqual:
					item.ConditionType = Spire.Windows.Data.GridConditionType.GreaterThanOrEqual;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				case MellaRio.ComparisonOperatorType.LessOrEqual:
					item.ConditionType = Spire.Windows.Data.GridConditionType.LessThanOrEqual;
					item.Value = str;
					grid.Conditions.Add(item);
					break;

				// Unrecognised operators still add the first condition, with its Or predicate and
				// no condition type or value set.
				default:
					grid.Conditions.Add(item);
					break;

			}

		}

		/// <summary>
		/// Builds a fresh style from only the attributes the conditional format marks as present
		/// and assigns it to grid.Style, replacing any style already there. Bold and italic are set
		/// only when true; otherwise the style's defaults remain.
		/// </summary>
		private static void ApplyConditionalStyle(GridConditionalFormat grid, IConditionalFormat conFormat)
		{
			Spire.Windows.Controls.SpreadsheetGridStyleInfo item = new Spire.Windows.Controls.SpreadsheetGridStyleInfo();
			bool flag = conFormat.IsBackgroundColorPresent;
			if (flag)
			{
				System.Drawing.Color backColor = conFormat.BackColor;
				byte a1 = backColor.A;
				System.Drawing.Color color3 = conFormat.BackColor;
				byte r = color3.R;
				System.Drawing.Color color2 = conFormat.BackColor;
				byte g = color2.G;
				System.Drawing.Color color1 = conFormat.BackColor;
				// Each System.Drawing channel, including alpha, is copied unchanged into a WPF
				// colour.
				Color color = System.Windows.Media.Color.FromArgb(a1, r, g, color1.B);
				item.Background = new System.Windows.Media.SolidColorBrush(color);
			}
			bool flag2 = conFormat.IsBorderFormatPresent;
			if (flag2)
			{
				bool flag3 = conFormat.IsBottomBorderModified;
				if (flag3)
				{
					item.Borders.Bottom = CreateBorderPen(conFormat.BottomBorderColor, conFormat.BottomBorderStyle);
				}
				bool flag4 = conFormat.IsLeftBorderModified;
				if (flag4)
				{
					item.Borders.Left = CreateBorderPen(conFormat.LeftBorderColor, conFormat.LeftBorderStyle);
				}
				bool flag5 = conFormat.IsRightBorderModified;
				if (flag5)
				{
					item.Borders.Right = CreateBorderPen(conFormat.RightBorderColor, conFormat.RightBorderStyle);
				}
				bool flag6 = conFormat.IsTopBorderModified;
				if (flag6)
				{
					item.Borders.Top = CreateBorderPen(conFormat.TopBorderColor, conFormat.TopBorderStyle);
				}
			}
			bool flag7 = conFormat.IsFontColorPresent;
			if (flag7)
			{
				System.Drawing.Color fontColor = conFormat.FontColor;
				byte a1 = fontColor.A;
				System.Drawing.Color color3 = conFormat.FontColor;
				byte r = color3.R;
				System.Drawing.Color color2 = conFormat.FontColor;
				byte g = color2.G;
				System.Drawing.Color color1 = conFormat.FontColor;
				Color color = System.Windows.Media.Color.FromArgb(a1, r, g, color1.B);
				item.Foreground = new System.Windows.Media.SolidColorBrush(color);
			}
			bool flag8 = conFormat.IsBold;
			if (flag8)
			{
				item.Font.FontWeight = FontWeights.Bold;
			}
			bool flag9 = conFormat.IsItalic;
			if (flag9)
			{
				item.Font.FontStyle = FontStyles.Italic;
			}
			grid.Style = item;
		}

		/// <summary>
		/// Maps a spreadsheet line style to a WPF pen with three thickness tiers: 0.5 for thin,
		/// dashed, dotted and hair styles, 1.0 for medium variants, and 2.0 for thick. None and
		/// unknown styles get zero thickness with no dash style set.
		/// </summary>
		private static System.Windows.Media.Pen CreateBorderPen(System.Drawing.Color color, LineStyleType lineType)
		{
			System.Windows.Media.Color color2 = Color.FromArgb(color.A, color.R, color.G, color.B);
			switch (lineType)
			{
				case LineStyleType.None:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.0,
					};
				case LineStyleType.Thin:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.Solid,
					};
				case LineStyleType.Medium:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 1.0,
						DashStyle = DashStyles.Solid,
					};
				case LineStyleType.Dashed:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.Dash,

					};
				case LineStyleType.Dotted:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.Dot,
					};
				case LineStyleType.Thick:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 2.0,
						DashStyle = DashStyles.Solid,
					};
				// Double is drawn as a single solid 2.0 line, and SlantedDashDot uses the same pen
				// as MediumDashDot.
				case LineStyleType.Double:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 2.0,
						DashStyle = DashStyles.Solid,
					};
				case LineStyleType.Hair:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.Dot,
					};
				case LineStyleType.MediumDashed:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 1.0,
						DashStyle = DashStyles.Dash,
					};
				case LineStyleType.DashDot:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.DashDot,
					};
				case LineStyleType.MediumDashDot:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 1.0,
						DashStyle = DashStyles.DashDot,
					};
				case LineStyleType.DashDotDot:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.5,
						DashStyle = DashStyles.DashDotDot,
					};
				case LineStyleType.MediumDashDotDot:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 1.0,
						DashStyle = DashStyles.DashDotDot,
					};
				case LineStyleType.SlantedDashDot:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 1.0,
						DashStyle = DashStyles.DashDot,
					};
				default:
					return new Pen
					{
						Brush = new SolidColorBrush(color2),
						Thickness = 0.0,
					};
			}
		}
		#endregion
	}
}
