/*
 * Turns a date/time cell value into display text, and parses typed text back into a DateTime cell
 * value. GetCellDisplay first formats the value with the style's culture and then tries to read it
 * as a date. With a pattern set, it formats through FormatDateTime. With no pattern, it also
 * accepts OLE Automation numbers. Otherwise it falls back to the editor's none-date text.
 * FormatDateTime maps each DateTimePattern to the matching culture format string.
 */
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellDateTimeEditCellModel : SpreadCellModel<SpreadCellDateTimeEditCellRenderer>
	{
		public override string FormatCellText(GridStyleInfo style, object value)
		{
			bool isBla = value is System.DBNull || value == null;
			if (!isBla)
			{
				// Null and DBNull both give an empty string, which then fails the date parse in
				// GetCellDisplay.
				return System.Convert.ToString(value, style.CultureInfo);
			}
			return string.Empty;
		}

		public override string GetCellDisplay(GridStyleInfo style, object value, int index)
		{
			string text = FormatCellText(style, value);
			System.DateTime date = System.DateTime.MinValue;
			string text3 = string.Empty;
			System.Globalization.CultureInfo culture = style.q(true);
			bool flag = System.DateTime.TryParse(text, culture, System.Globalization.DateTimeStyles.None, out date);
			// Only a successful parse with a non-None pattern takes this branch; a failed parse
			// with a pattern set skips the next check and reaches the none-date text.
			bool flag2 = flag && style.SprDateEditor.DateTimePattern != Spire.Windows.Controls.DateTimePattern.None;
			if (flag2)
			{
				bool hasDateTimePattern = style.SprDateEditor.HasDateTimePattern;
				if (hasDateTimePattern)
				{
					text3 = FormatDateTime(date, style.SprDateEditor, style.SprDateEditor.DateTimePattern, culture);
					return System.Convert.ToString(text3, style.CultureInfo);
				}
				// Without HasDateTimePattern, the short date format is used whatever pattern value
				// is set.
				return date.ToString(culture.DateTimeFormat.ShortDatePattern);
			}
			// With no pattern, any non-null value is tried, first as date text and then as a
			// number.
			bool flag3 = style.SprDateEditor.DateTimePattern == Spire.Windows.Controls.DateTimePattern.None && value != null && !(value is System.DBNull);
			if (flag3)
			{
				string cellText = System.Convert.ToString(value, style.CultureInfo);
				bool flag4 = cellText.Length >= 1;
				if (flag4)
				{
					System.Globalization.CultureInfo numberCulture = style.q(true);
					System.DateTime parsed = default(System.DateTime);
					double num = default(double);
					bool flag5 = System.DateTime.TryParse(cellText, numberCulture, System.Globalization.DateTimeStyles.None, out parsed);
					if (flag5)
					{
						text3 = FormatDateTime(parsed, style.SprDateEditor, style.SprDateEditor.DateTimePattern, culture);
					}
					else if (double.TryParse(value.ToString(), out num))
					{
						// The number is read as an OLE Automation date, counting days from 30
						// December 1899: 1.5 gives 31 December 1899 at 12:00.
						System.DateTime oaDate = System.DateTime.FromOADate(num);
						text3 = FormatDateTime(oaDate, style.SprDateEditor, style.SprDateEditor.DateTimePattern, culture);
					}
					// Since the pattern is None here, FormatDateTime gives text only when the
					// editor has a custom pattern; otherwise, or when both parses fail, this
					// returns an empty string.
					return System.Convert.ToString(text3, style.CultureInfo);
				}
			}
			// A none-date text that differs from the default, or one marked as set, is used ahead
			// of the default's text.
			bool flag6 = style.SprDateEditor.NoneDateText != GridDateTimeEditStyleInfo.Default.NoneDateText;
			if (flag6)
			{
				return style.SprDateEditor.NoneDateText;
			}
			bool flag7 = style.SprDateEditor.HasNoneDateText;
			if (flag7)
			{
				return style.SprDateEditor.NoneDateText;
			}
			return GridDateTimeEditStyleInfo.Default.NoneDateText;
		}

		internal static string FormatDateTime(System.DateTime value, GridDateTimeEditStyleInfo editor, Spire.Windows.Controls.DateTimePattern pattern, System.Globalization.CultureInfo culture)
		{
			string result = string.Empty;
			switch (pattern)
			{
			// None formats only through the custom pattern; with no custom pattern, and for any
			// pattern not listed, the result stays empty.
			case Spire.Windows.Controls.DateTimePattern.None:
				if (editor.HasCustomPattern)
				{
					result = value.ToString(editor.CustomPattern);
				}
				break;
			case Spire.Windows.Controls.DateTimePattern.ShortDate:
				result = value.ToString(culture.DateTimeFormat.ShortDatePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.LongDate:
				result = value.ToString(culture.DateTimeFormat.LongDatePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.ShortTime:
				result = value.ToString(culture.DateTimeFormat.ShortTimePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.LongTime:
				result = value.ToString(culture.DateTimeFormat.LongTimePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.FullDateTime:
				result = value.ToString(culture.DateTimeFormat.FullDateTimePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.MonthDay:
				result = value.ToString(culture.DateTimeFormat.MonthDayPattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.RFC1123:
				result = value.ToString(culture.DateTimeFormat.RFC1123Pattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.SortableDateTime:
				result = value.ToString(culture.DateTimeFormat.SortableDateTimePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.UniversalSortableDateTime:
				result = value.ToString(culture.DateTimeFormat.UniversalSortableDateTimePattern);
				break;
			case Spire.Windows.Controls.DateTimePattern.YearMonth:
				result = value.ToString(culture.DateTimeFormat.YearMonthPattern);
				break;
			}
			return result;
		}

		public override bool TryParseDate(GridStyleInfo style, string text, int index)
		{
			System.DateTime d = System.DateTime.MinValue;
			// Parsing uses style.CultureInfo; on failure CellValue is left unchanged and false is
			// returned.
			bool flag = System.DateTime.TryParse(text, style.CultureInfo, System.Globalization.DateTimeStyles.None, out d);
			bool flag2 = flag;
			bool result;
			if (flag2)
			{
				style.CellValue = d;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
