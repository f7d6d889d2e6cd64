/*
 * Lets a CategoricalChartSeriesInfo be attached to a XamDataChart from markup or code. Each time
 * the attached value changes, the chart is detached from the old info and attached to the new one.
 */
using System.Windows;
using Infragistics.Controls.Charts;

using BRASATEC.Windows.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation
{
    class CategoricalChartSeriesBehavior : DependencyObject
    {
        public static readonly DependencyProperty CategoricalChartSeriesProperty =
            DependencyProperty.RegisterAttached(
                "CategoricalChartSeries",
                typeof(CategoricalChartSeriesInfo),
                typeof(CategoricalChartSeriesBehavior),
                new PropertyMetadata(null, (o, e) => OnCategoricalChartSeriesChanged(
                    o as XamDataChart, 
                    e.OldValue as CategoricalChartSeriesInfo, 
                    e.NewValue as CategoricalChartSeriesInfo)));

        public static CategoricalChartSeriesInfo GetCategoricalChartSeries(DependencyObject target)
        {
            return target.GetValue(CategoricalChartSeriesProperty) as CategoricalChartSeriesInfo;
        }

        public static void SetCategoricalChartSeries(DependencyObject target, object value)
        {
            target.SetValue(CategoricalChartSeriesProperty, value);
        }

        private static void OnCategoricalChartSeriesChanged(XamDataChart chart, CategoricalChartSeriesInfo oldVal, CategoricalChartSeriesInfo newVal)
        {
            // Targets that are not a XamDataChart are ignored, so setting the property elsewhere
            // stores the value but attaches nothing.
            if (chart == null) return;

            if (oldVal != null)
                oldVal.DetachOwner(chart);

            if (newVal != null)
                newVal.AttachOwner(chart);
        }
    }
}
