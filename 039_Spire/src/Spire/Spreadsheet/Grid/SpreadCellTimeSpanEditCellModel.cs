/*
 * Adapts a grid cell to edit time spans. Typed text becomes a TimeSpan cell value only when it
 * parses. Display text re-parses the stored value's string form, so "1:30" shows as "01:30:00".
 */
using Spire.Spreadsheet;
using System;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellTimeSpanEditCellModel : SpreadCellModel<SpreadCellTimeSpanEditCellRenderer>
	{
		public override bool ParseText(GridStyleInfo style, string text, int textInfo)
		{
			TimeSpan result = TimeSpan.MinValue;
			if (TimeSpan.TryParse(text, out result))
			{
				style.CellValue = result;
				return true;
			}
			return false;
		}

		public override string GetDisplayText(GridStyleInfo style, object value)
		{
			TimeSpan result = TimeSpan.MinValue;
			if (value != null && TimeSpan.TryParse(value.ToString(), out result))
			{
				return result.ToString();
			}
			// A value that is null or does not parse shows as the editor's own null string when
			// one is set, else as the default editor style's null string.
			if (style.HasTimeSpanEdit && style.SprTimeEditor.HasNullString)
			{
				return style.SprTimeEditor.NullString;
			}
			return GridTimeSpanEditStyleInfo.Default.NullString;
		}

		public override string GetCellDisplayText(GridStyleInfo style, object value, int textInfo)
		{
			return GetDisplayText(style, value);
		}
	}
}
