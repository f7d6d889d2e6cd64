/*
 * Holds X/Y points and builds an observable list of them from two parallel number sequences,
 * turning Y into percentages when asked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class NumericChartDataItem
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    class NumericChartDataCollection : ObservableCollection<NumericChartDataItem>
    {
        public NumericChartDataCollection(IEnumerable<double> x, IEnumerable<double> y, bool percentage, bool normalize)
        {
            var dX = x.ToArray();
            var dY = y.ToArray();
            // With normalize, each Y becomes its share of the total: Y {1, 3} sums to 4 and gives
            // 25 and 75. Without normalize it is simply multiplied by 100, so 0.25 becomes 25.
            if (percentage)
            {
                var dSum = y.Sum();
                if (normalize)
                {
                    dY = y.Select(d => (d / dSum) * 100).ToArray();
                }
                else
                {
                    dY = y.Select(d => d * 100).ToArray();
                }                
            }
            // The count of X values sets the loop length, so a shorter Y sequence throws and extra
            // Y values are ignored.
            for (int i = 0; i < dX.Length; i++)
            {
                this.Add(new NumericChartDataItem { X = dX[i], Y = dY[i] });
            }
        }
    }
}
