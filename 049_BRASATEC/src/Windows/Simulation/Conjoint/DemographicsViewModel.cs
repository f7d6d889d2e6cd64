/*
 * Packs the values of a WPF multi-binding into one DemographicVMAggregator, so a single command
 * parameter can carry the variable view model, the demographics view model and the window
 * together. Each value is sorted by its runtime type, and the conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using BRASATEC.Application;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Combines DemographicVariableViewModel and DemographicsViewModel into a single object for
    /// easier binding
    /// </summary>
    class DemographicVMAggregator
    {
        public DemographicVariableViewModel VariableVM { get; set; }
        public DemographicsViewModel InfoVM { get; set; }
        public Window Window { get; set; }
    }

    /// <summary>
    /// Combines DemographicVariableViewModel and DemographicsViewModel into a single object for easier binding
    /// </summary>
    class DemographicVMAggregatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DemographicVMAggregator oResult = new DemographicVMAggregator();

            // Values of any other type, including null or unset values, are skipped, so the
            // matching aggregator property stays null. If two values share a type, the later one
            // wins.
            foreach (object oVal in values)
            {
                if (oVal is DemographicVariableViewModel) { oResult.VariableVM = (DemographicVariableViewModel)oVal; }
                else if (oVal is DemographicsViewModel)   { oResult.InfoVM = (DemographicsViewModel)oVal; }
                else if (oVal is Window)                    { oResult.Window = (Window)oVal; }
            }
            return oResult;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
