/*
 * Builds chart-ready label/value pairs and describes one categorical chart series over them.
 * CategoricalChartDataCollection pairs labels with values, optionally scaled to percentages.
 * CategoricalChartSeries holds such a collection as Source, together with axis labels, a chart
 * type and a fixed value member path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using BRASATEC.Windows.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation
{
    public class CategoricalChartDataItem
    {
        public string Label { get; set; }
        public double Value { get; set; }
    }

    public class CategoricalChartDataCollection : ObservableCollection<CategoricalChartDataItem>
    {
        public CategoricalChartDataCollection(IEnumerable<string> labels, IEnumerable<double> values, bool percentage, bool normalize)
        {
            string[] labelsarray = labels.ToArray();
            double[] valuesarray = values.ToArray();

            // With normalize on, each value becomes its share of the sum, so values 1 and 3 give
            // 25 and 75. With normalize off, values are treated as fractions and multiplied by
            // 100, so 0.25 gives 25. A zero sum yields non-finite doubles rather than an
            // exception.
            if (percentage)
            {
                double dSum = values.Sum();
                if (normalize)
                {
                    valuesarray = values.Select((double d) => { return (d / dSum) * 100d; }).ToArray();
                }
                else
                {
                    valuesarray = values.Select((double d) => { return d * 100d; }).ToArray();
                }
            }

            for (int i = 0; i < labelsarray.Length; i++)
            {
                this.Add(new CategoricalChartDataItem()
                {
                    Label = labelsarray[i],
                    Value = valuesarray[i]
                });
            }
        }
    }

    public class CategoricalChartSeries
    {
        public CategoricalChartSeries()
        {
            this.PercentageScale = true;
            // Fixed to the name of CategoricalChartDataItem.Value so the chart reads each item's
            // Value property.
            this.ValueMemberPath = "Value";
        }

        public string SeriesLabel { get; set; }
        public ChartType Type { get; set; }

        public bool PercentageScale { get; set; }

        public ObservableCollection<CategoricalChartDataItem> Source { get; set; }
        public string ValueMemberPath { get; private set; }

        public string ValueAxisLabel { get; set; }
        public string CategoryAxisLabel { get; set; }
    }
}
