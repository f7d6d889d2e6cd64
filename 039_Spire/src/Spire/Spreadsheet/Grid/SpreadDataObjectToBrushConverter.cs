/*
 * Binding converter that hands the bound value back cast to Brush; conversion back is not
 * supported.
 */
using System.Windows.Media;
using System.Windows.Data;
namespace Spire.Spreadsheet.Grid 
{
    [ValueConversion(typeof(double), typeof(int))]
    internal class SpreadDataObjectToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a Brush throws InvalidCastException, and null passes
            // through.
            return (Brush)value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
