/*
 * Base model for numeric edit cells. Typed text is stored as the cell value, and an empty entry
 * stores the integer 0. Display text is the value's ToString, shown empty for null or DBNull.
 * GetFormattedText chooses a NumberFormatInfo and passes the display text to ApplyFormat, which
 * subclasses override and which here returns the text unchanged.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellNumericEditCellModel<RendererType> : SpreadCellModel<RendererType> where RendererType : ISpreadCellRenderer, new()
	{
		public override bool TryApplyValue(GridStyleInfo style, string s, int index)
		{
			object obj = GetEditValue(style, s);
			// A null result, which null input produces here, leaves the cell unchanged and reports
			// failure.
			if (obj != null)
			{
				style.CellValue = obj;
				return true;
			}
			return false;
		}

		protected virtual object GetEditValue(GridStyleInfo style, string text)
		{
			if (text == string.Empty)
			{
				return 0;
			}
			return text;
		}

		public override string GetDisplayText(GridStyleInfo style, object value)
		{
			if (value != null && !(value is DBNull))
			{
				return value.ToString();
			}
			return string.Empty;
		}

		public override string GetFormattedText(GridStyleInfo style, object value, int index)
		{
			NumberFormatInfo numberFormat;
			string text = GetDisplayText(style, value);
			// The style's own NumberFormat is used only when it is set and differs from the one
			// q(false) returns.
			if (style.NumberFormat != null && style.q(false).NumberFormat != style.NumberFormat)
			{
				numberFormat = style.NumberFormat;
			}
			else
			{
				numberFormat = style.q(false).NumberFormat;
			}
			return ApplyFormat(text, numberFormat);
		}

		protected virtual string ApplyFormat(string text, NumberFormatInfo format)
		{
			return text;
		}
	}
}
