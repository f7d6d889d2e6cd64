/*
 * Provides display text, currency formatting and text parsing for currency edit cells.
 * FormatCurrency honours the null option, rejects NaN, converts the value through double to
 * decimal and writes it in the style's number format. It then reads that text back as currency and
 * formats the result with two decimals. TryParseCellText accepts currency text and falls back to
 * the base parser for anything else.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellCurrencyEditCellModel : SpreadCellModel<SpreadCellCurrencyEditCellRenderer>
	{
		public override string GetCellText(GridStyleInfo style, object cellValue)
		{
			// Both DBNull and null give an empty string.
			if (cellValue is DBNull)
			{
				return string.Empty;
			}
			if (cellValue != null)
			{
				return cellValue.ToString();
			}
			return string.Empty;
		}

		public override string FormatCurrency(GridStyleInfo style, object cellValue, int mode)
		{
			decimal value = new decimal(0);
			string text = string.Empty;
			GridCurrencyEditStyleInfo currencyEdit = style.CurrencyEdit;
			// With UseNullOption and no cell value, the result is NullValue's text, or empty when
			// NullValue has none.
			if (style.CellValue == null && currencyEdit.UseNullOption)
			{
				decimal? nullValue = currencyEdit.NullValue;
				if (nullValue.HasValue)
				{
					nullValue = currencyEdit.NullValue;
					return nullValue.ToString();
				}
				return string.Empty;
			}
			if (style.CellValue != null)
			{
				double result = 0.0;
				// A failed parse leaves result at 0, so only text that parses as NaN returns empty
				// here.
				double.TryParse(style.CellValue.ToString(), out result);
				if (double.IsNaN(result))
				{
					return string.Empty;
				}
			}
			if (cellValue != null && cellValue.ToString().Length > 0)
			{
				double num = 0.0;
				// Text that does not parse becomes 0, so a value such as "abc" is shown as a zero
				// amount.
				double.TryParse(cellValue.ToString(), out num);
				value = Convert.ToDecimal(num);
			}
			// When the style has no number format of its own, the format comes from q(false).
			NumberFormatInfo numberFormatInfo = ((!style.HasNumberFormat) ? style.q(false).NumberFormat : style.NumberFormat);
			string valueText = value.ToString(numberFormatInfo);
			// The value is written and read back with the chosen format; if the parse fails an
			// empty string is shown.
			if (!decimal.TryParse(valueText, NumberStyles.Currency, numberFormatInfo, out value))
			{
				return string.Empty;
			}
			// "c2" rounds to two decimal places with the format's currency symbol, so 12.346 shows
			// as 12.35.
			text = value.ToString("c2", numberFormatInfo);
			return text;
		}

		public override bool TryParseCellText(GridStyleInfo style, string text, int mode)
		{
			decimal value = new decimal(0);
			// Unlike FormatCurrency, parsing uses style.NumberFormat directly. On success the
			// decimal is stored in CellValue.
			if (!decimal.TryParse(text, NumberStyles.Currency, style.NumberFormat, out value))
			{
				return base.TryParseCellText(style, text, mode);
			}
			style.CellValue = value;
			return true;
		}
	}
}
