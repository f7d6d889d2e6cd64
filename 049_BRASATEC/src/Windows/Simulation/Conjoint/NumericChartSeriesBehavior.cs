/*
 * Defines the attached property that links a NumericChartSeriesInfo to a XamDataChart. Setting it
 * on a chart calls DetachOwner on the previous value and AttachOwner on the new one, in that
 * order.
 */
using Infragistics.Controls.Charts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class NumericChartSeriesBehavior : DependencyObject
    {
        #region DependencyProperties

        public static readonly DependencyProperty NumericChartSeriesProperty =
            DependencyProperty.RegisterAttached("NumericChartSeries", typeof(NumericChartSeriesInfo), typeof(NumericChartSeriesBehavior),
            new PropertyMetadata(null, (o, e) => OnNumericChartSeriesChanged(o as XamDataChart, e.OldValue as NumericChartSeriesInfo, e.NewValue as NumericChartSeriesInfo)));

        #endregion // DependencyProperties

        #region Methods

        public static NumericChartSeriesInfo GetNumericChartSeries(DependencyObject target)
        {
            return target.GetValue(NumericChartSeriesBehavior.NumericChartSeriesProperty) as NumericChartSeriesInfo;
        }
        /// <summary>
        /// The value is taken as object, but the dependency property system rejects a value that is
        /// neither null nor a NumericChartSeriesInfo.
        /// </summary>
        public static void SetNumericChartSeries(DependencyObject target, object value)
        {
            target.SetValue(NumericChartSeriesBehavior.NumericChartSeriesProperty, value);
        }
        private static void OnNumericChartSeriesChanged(XamDataChart chart, NumericChartSeriesInfo oldVal, NumericChartSeriesInfo newVal)
        {
            if (chart == null)
            {
                return;
            }
            // Detaching comes before attaching, so one chart is never given two infos at the same
            // time through this property.
            if (oldVal != null)
            {
                oldVal.DetachOwner(chart);
            }
            if (newVal != null)
            {
                newVal.AttachOwner(chart);
            }
        }
        #endregion // Methods
    }
}
