/*
 * Packs the two values of a multi-binding, a utility run summary and a ribbon window, into one
 * delete request object. Conversion works in one direction only.
 */
using System;
using System.Windows.Data;
using Infragistics.Windows.Ribbon;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class DeleteUtilityRunConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value[0] must be the run summary and value[1] the window; any other types make these
            // casts throw InvalidCastException.
            return new ProjectViewModel.DeleteUtilityRunInfo()
            {
                RunInfo = (ProjectViewModel.UtilityRunSummaryInfo)value[0],
                Window = (XamRibbonWindow)value[1]
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
