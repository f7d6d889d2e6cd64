using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellUpDownCellModel : SpreadCellModel<SpreadCellUpDownCellRenderer>
	{
		// when you type in a number, store it in the CellValue as a number
		public override bool OnEditKeyPress(GridStyleInfo style, string value, int nChar)
		{
			double d = 0;
			if (double.TryParse(value, NumberStyles.Number, style.NumberFormat, out d))
			{
				style.CellValue = d;
				return true;
			}
			return false;
		}
		// get the text from a CellValue and return it as an editable string
		public override string GetEditText(GridStyleInfo style, object val)
		{
			if (val != null && !(val is DBNull))
				return val.ToString();

			return string.Empty;
		}

		// get the text from a CellValue and return it as formatted string that can be displayed
		public override string GetFormattedText(GridStyleInfo style, object val, int row)
		{
			string text = GetEditText(style, val);
			return FormatText(text,style.NumberFormat); //return the val formatted for display 
		}
		/// <summary>
		/// Collects the digits and negative signs from the string that was passed in.
		/// </summary>
		protected string AdjustStringValue(string text, NumberFormatInfo info)
		{
			int offSet;
			string ret = String.Empty;
			int len = text.Length;
			if (text.Contains(""))
				len = text.IndexOf("");
			for (offSet = 0; offSet < len; offSet++)
			{
				char peek = text[offSet];
				if (Char.IsDigit(peek))
				{
					ret += peek;
					continue;
				}
				if (info.NegativeSign.Contains(peek.ToString()))
				{
					ret += peek;
					continue;
				}
			}

			return ret;
		}
		/// <summary>
		/// Use base classes string.Format method to format the double into the information supplied by the user.
		/// If it fails to parse, returns String.Empty.
		/// </summary>
		protected virtual string FormatText(string text, NumberFormatInfo info)
		{
			double d = 0;
			string ret = string.Empty;
			if (double.TryParse(text, NumberStyles.Number, info, out d))
				ret = string.Format(info, "{0:D}", d);
			return ret;
		}

	}
}
