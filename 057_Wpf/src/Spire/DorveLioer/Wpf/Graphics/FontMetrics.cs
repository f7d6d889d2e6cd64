/*
 * Stores a name and ten integer values for a font, fixed at construction and exposed only through
 * read-only properties, so an instance never changes after it is built. Nothing here computes or
 * checks the values; callers supply them in the constructor's positional order and read them back
 * by number.
 */
#region NameSpace


#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    internal sealed class FontMetrics
    {
        private string name;
        private int metric1;
        private int metric2;
        private int metric3;
        /// <summary>
        /// Fields are declared out of numeric order, but the constructor assigns each one by name,
        /// so each MetricN property returns the Nth constructor argument regardless of this order.
        /// </summary>
        private int metric9;
        private int metric5;
        private int metric4;
        private int metric10;
        private int metric8;
        private int metric7;
        private int metric6;

        /// <summary>
        /// All ten integers are positional and share one type, so swapping two arguments still
        /// compiles; the parameter order is metric1 through metric10 even though the fields and
        /// properties are listed in a different order.
        /// </summary>
        internal FontMetrics(string name, int metric1, int metric2, int metric3, int metric4, int metric5,
            int metric6, int metric7, int metric8, int metric9, int metric10)
        {
            this.name = name;
            this.metric1 = metric1;
            this.metric2 = metric2;
            this.metric3 = metric3;
            this.metric4 = metric4;
            this.metric5 = metric5;
            this.metric6 = metric6;
            this.metric7 = metric7;
            this.metric8 = metric8;
            this.metric9 = metric9;
            this.metric10 = metric10;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int Metric1
        {
            get
            {
                return metric1;
            }
        }

        public int Metric2
        {
            get
            {
                return metric2;
            }
        }

        public int Metric3
        {
            get
            {
                return metric3;
            }
        }

        public int Metric9
        {
            get
            {
                return metric9;
            }
        }

        public int Metric5
        {
            get
            {
                return metric5;
            }
        }

        public int Metric4
        {
            get
            {
                return metric4;
            }
        }

        public int Metric10
        {
            get
            {
                return metric10;
            }
        }

        public int Metric8
        {
            get
            {
                return metric8;
            }
        }

        public int Metric7
        {
            get
            {
                return metric7;
            }
        }

        public int Metric6
        {
            get
            {
                return metric6;
            }
        }
    }
}
