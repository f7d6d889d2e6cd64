/*
 * Counts or sums values into bins for one or more series, keeping a row of bin totals per series.
 * Bin edges come from one of the static Compute methods and are passed to Create along with labels
 * and the series count. The Values matrix gets one row per series and one column per label, while
 * AddValuesToSeries picks the column by bin position. Each value goes to the first bin whose Max
 * is at least the value, so values below the first bin land there and values above the last Max
 * are not counted.
 */
namespace BRASATEC.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class Histogram
    {
        public enum BinCreationMethod
        {
            [Description("Automatic")]
            Automatic,

            [Description("Fixed Width")]
            FixedWidth,

            [Description("Fixed Count")]
            FixedCount
        };

        public class Bin
        {
            public double Min { get; set; }
            public double Max { get; set; }
        }

        public double[][] Values { get; private set; }

        /// <summary>
        /// Bins in ascending order; the placement loops rely on this order because they stop at the
        /// first bin whose Max reaches the value.
        /// </summary>
        Bin[] bins;

        public string[] Labels { get; private set; }

        public int SeriesCount { get { return Values.RowCount(); } }

        /// <summary>
        /// Series count given to Create, used to range-check the series index before Values is
        /// touched.
        /// </summary>
        int seriescount;

        Histogram()
        {}

        public static Histogram Create(IEnumerable<Bin> bins, IEnumerable<string> labels, int seriescount)
        {
            var hist = new Histogram
            {
                bins = bins.ToArray(),
                seriescount = seriescount,
                Labels = labels.ToArray(),
                Values = CollectionExtensions.AllocateMatrix<double>(seriescount, labels.Count())
            };
            return hist;
        }

        public void AddValuesToSeries(int series, IEnumerable<double> values)
        {
            if (series < 0 || series >= seriescount)
            {
                throw new Exception("Invalid series");
            }

            int bincount = bins.Length;
            foreach (var v in values)
            {
                for (int i = 0; i < bincount; i++)
                {
                    // A value equal to a shared edge belongs to the lower bin, because that bin's
                    // Max is checked first and the loop breaks.
                    if (v <= bins[i].Max) // max is inclusive
                    {
                        Values[series][i]++;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same placement as the unweighted overload, but adds w[j] instead of one; weights pair
        /// with values by position, so weights needs at least as many entries as values.
        /// </summary>
        public void AddValuesToSeries(int series, IEnumerable<double> values, IEnumerable<double> weights)
        {
            if (series < 0 || series >= seriescount)
            {
                throw new Exception("Invalid series");
            }

            int bincount = bins.Length;

            var v = values.ToArray();
            var w = weights.ToArray();
            for (int j = 0; j < v.Length; j++)
            {
                for (int i = 0; i < bincount; i++)
                {
                    if (v[j] <= bins[i].Max) // max is inclusive
                    {
                        Values[series][i] += w[j];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compute the number of equal bins given the values in the range specified
        /// </summary>
        public static Bin[] ComputeBins(int count, double min, double max)
        {
            // Maximize the number of graphical elements
            int bincount = count;
            // Counts up to five keep one bin per value; larger counts use the square root rounded
            // up and capped at 100, e.g. 50 values give ceil(7.07) = 8 bins and 20000 values give
            // 100.
            if (bincount > 5)
            {
                // Ceiling used to make sure that we get 100
                bincount = Convert.ToInt32(Math.Ceiling(Math.Min(100, Math.Sqrt(bincount))));
            }

            // Special case. If the bincount ended up as zero, create a one.
            if (bincount == 0)
            {
                bincount = 1;
            }

            var width = (max - min) / bincount;
            Bin[] bins = new Bin[bincount];
            bins[0] = new Bin { Min = min, Max = min + width };
            for (int i = 1; i < bincount; i++)
            {
                bins[i] = new Bin { Min = bins[i - 1].Max, Max = bins[i - 1].Max + width };
            }
            // Pins the last edge to max so that rounding in the repeated additions cannot leave
            // the largest value outside every bin.
            bins[bincount - 1].Max = max;
            return bins;
        }

        public static Bin[] ComputeFixedWidthBins(double min, double max, double width)
        {
            // For example, min 0, max 25 and width 10 give 3 bins. Equal min and max can give 0, hence
            // the guard below.
            int binCount = Convert.ToInt32(Math.Round((max.Ceiling(width) - min.Floor(width)) / width));

            // Special case. If the bincount ended up as zero, create a one.
            if (binCount == 0)
            {
                binCount = 1;
            }
            Bin[] bins = new Bin[binCount];
            // The first bin starts at min.Floor(width) and the last ends at max.Ceiling(width),
            // the same span used to derive binCount.
            bins[0] = new Bin { Min = min.Floor(width), Max = min.Floor(width) + width };
            for (int i = 1; i < binCount; i++)
            {
                bins[i] = new Bin { Min = bins[i - 1].Max, Max = bins[i - 1].Max + width };
            }
            bins[binCount - 1].Max = max.Ceiling(width);
            return bins;
        }

        public static Bin[] ComputeFixedCountBins(double min, double max, int bincount)
        {
            // bincount must be at least 1, since the first bin is always written to bins[0].
            var width = (max - min) / bincount;
            Bin[] bins = new Bin[bincount];
            bins[0] = new Bin { Min = min, Max = min + width };
            for (int i = 1; i < bincount; i++)
            {
                bins[i] = new Bin { Min = bins[i - 1].Max, Max = bins[i - 1].Max + width };
            }
            // As in ComputeBins, the last edge is set to max to absorb rounding.
            bins[bincount - 1].Max = max;
            return bins;
        }
    }
}
