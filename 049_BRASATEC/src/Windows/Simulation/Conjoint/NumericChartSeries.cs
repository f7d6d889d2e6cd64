/*
 * Describes one numeric series: its label, chart type, data points and axis titles. The member
 * paths are fixed to "X" and "Y", matching NumericChartDataItem's properties, and PercentageScale
 * starts as true.
 */
using Infragistics;
using Infragistics.Controls.Charts;
using System;
using System.Collections.ObjectModel;

namespace BRASATEC.Windows.Simulation.Conjoint
{    
    class NumericChartSeries
    {
        public string SeriesLabel { get; set; }
        public ChartType Type { get; set; }
        public bool PercentageScale { get; set; }
        public ObservableCollection<NumericChartDataItem> Source { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }
        public String XMemberPath { get; private set; }
        public String YMemberPath { get; private set; }

        public NumericChartSeries()
        {
            this.PercentageScale = true;
            this.XMemberPath = "X";
            this.YMemberPath = "Y";
        }
    }    
}
