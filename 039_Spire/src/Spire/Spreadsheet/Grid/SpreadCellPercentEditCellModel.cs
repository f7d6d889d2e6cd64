/*
 * Keeps only digits, '.' and negative-sign characters from the display text, parses them, and
 * prints the number with the "P" format. Text that fails to parse shows as empty.
 */
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellPercentEditCellModel : SpreadCellNumericEditCellModel<SpreadCellPercentEditCellRenderer>
	{
		protected override string ApplyFormat(string value, NumberFormatInfo format)
		{
			double result = 0.0;
			string result2 = "";
			value = ExtractNumericText(value, format);
			if (double.TryParse(value, NumberStyles.Any, format, out result))
			{
				// "P" multiplies by 100, so dividing first makes 25 display as 25 percent, for
				// example "25.00 %".
				result /= 100.0;
				result2 = result.ToString("P", format);
			}
			return result2;
		}

		protected string ExtractNumericText(string value, NumberFormatInfo format)
		{
			char c = default(char);
			string text = string.Empty;
			int length = value.Length;
			for (int i = 0; i < length; i++)
			{
				c = value[i];
				if (char.IsDigit(c))
				{
					text = text + c;
				}
				else if (c == '.')
				{
					text = text + c;
				}
				else if (format.NegativeSign.Contains(c.ToString()))
				{
					text = text + c;
				}
			}
			return text;
		}
	}
}
