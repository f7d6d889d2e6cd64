namespace BRASATEC.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class BoxPlotInfo
    {
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public double FirstQuartile { get; private set; }
        public double Median { get; private set; }
        public double ThirdQuartile { get; private set; }

        private BoxPlotInfo() { }

        /// <summary>
        /// Create the five-number summary, including the Min/Max, the First/Third Quartiles and the Median.
        /// The Five-Number Summary describes the centers, spread, distribution and any unusual characteristics of the data.
        /// </summary>
        /// <param name="values">Values over which to compute the summary</param>
        /// <returns>Object containing the five numbers of the summary</returns>
        public static BoxPlotInfo Create(IEnumerable<double> values)
        {
            // An empty sequence gives a summary whose five values are all 0.
            if (values.Count() == 0)
            {
                return new BoxPlotInfo();
            }

            // Create an ordering containing the sorted sample
            var order = values.OrderBy(x => x);

            // Minimum and Maximum come from the data itself, so they are never interpolated.
            return new BoxPlotInfo
            {
                Minimum = order.Min(),
                // FirstQuartile mark is the 25th percentile
                FirstQuartile = GetQuartile(order, 0.25),
                // Median mark is the 50th percentile
                Median = GetQuartile(order, 0.5),
                // ThirdQuartile mark is the 75th percentile
                ThirdQuartile = GetQuartile(order, 0.75),
                Maximum = order.Max()
                
            };
        }

        /// <summary>
        /// Only 0.25, 0.5 and 0.75 are accepted for two or three values, matched by exact equality;
        /// larger samples accept any fraction.
        /// </summary>
        private static double GetQuartile(IOrderedEnumerable<double> list, double quartile)
        {
	        double p = 0.0;
            if (list.Count() <= 1)
                return list.FirstOrDefault();

            if (list.Count() == 2)
            {
                double diff = list.Last() - list.First();
                // With two values, the quartiles lie a quarter and three quarters of the way from
                // the lower to the upper value.
                if (quartile == 0.25) return list.First() + (diff * 0.25);
                if (quartile == 0.5) return list.Average();
                if (quartile == 0.75) return list.First() + (diff * 0.75);
                throw new ArgumentException("Unknown quartile value");
            }

            if (list.Count() == 3)
            {
                if (quartile == 0.25) return (list.First() + list.Median()) * 0.5;
                if (quartile == 0.5) return list.Median();
                if (quartile == 0.75) return (list.Last() + list.Median()) * 0.5;
                throw new ArgumentException("Unknown quartile value");
            }

            // More general approach: 
            // http://en.wikipedia.org/wiki/Quartile
            // Tukey's Method
            // http://en.wikipedia.org/wiki/Interquartile_range#Methods_for_estimating_the_interquartile_range
            double n = quartile * (list.Count() + 1);

            // Split the value between the portion before and after the period.
            double remainder = n % 1;
            // The position counts from 1, so subtract one for the zero-based index. With 7 values
            // and 0.25, n is 2.0 and the second value is returned. With 6 values and 0.5, n is 3.5
            // and the result lies halfway between the third and fourth values.
            n = Math.Floor(n) - 1;

            if (remainder == 0)
                p = list.ElementAt((int)n);
            else
            {
                double lower = list.ElementAt((int)n);
                double value = Interpolate(lower, list.ElementAt((int)(n + 1)), remainder);
                p = lower + value;
            }
            return p;
        }

        /// <summary>
        /// Returns only the offset from a, so the caller adds it to the lower value.
        /// </summary>
        private static double Interpolate(double a, double b, double remainder)
        {
	        return (b - a) * remainder;
        }
    }
}
