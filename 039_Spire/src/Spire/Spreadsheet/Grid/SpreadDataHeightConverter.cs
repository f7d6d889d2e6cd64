/*
 * Turns a SpreadDataControl, bound as the whole value, into the height of its group drop area. The
 * height is zero when the area is hidden.
 */
using Spire.Spreadsheet;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataHeightConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			SpreadDataControl spreadDataControl = (SpreadDataControl)value;
			if (spreadDataControl.ShowGroupDropArea)
			{
				return spreadDataControl.GroupDropAreaHeight;
			}
			return 0;
		}

		/// <summary>
		/// Returns null, so no value is passed back to the source.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
