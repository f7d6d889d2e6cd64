/*
 * Wraps an IDataBar and passes its colour, percentage and show-value settings straight through to
 * it. MinPoint and MaxPoint return ConditionValue wrappers around the underlying points, and edits
 * made through those wrappers write through to the points.
 */
using MellaRio.Core;
using System.Drawing;

namespace MellaRio
{
    public class DataBar
    {
        private IDataBar dataBar;
        /// <summary>
        /// Hands the underlying IDataBar back to code inside this assembly.
        /// </summary>
        internal IDataBar Wrapped
        {
            get { return dataBar; }
        }
        internal DataBar(IDataBar dataBar)
        {
            this.dataBar = dataBar;
        }

        /// <summary>
        /// Each read builds a new wrapper object, so two reads never compare equal by reference.
        /// </summary>
        public ConditionValue MinPoint
        {
            get
            {
                return new ConditionValue(this.dataBar.MinPoint);
            }
        }
        public ConditionValue MaxPoint
        {
            get
            {
                return new ConditionValue(this.dataBar.MaxPoint);
            }
        }

        public Color BarColor
        {
            get
            {
                return this.dataBar.BarColor;
            }
            set
            {
                this.dataBar.BarColor = value;
            }
        }

        /// <summary>
        /// No range check is done here; any int is passed on unchanged.
        /// </summary>
        public int PercentMax
        {
            get { return this.dataBar.PercentMax; }
            set { this.dataBar.PercentMax = value; }
        }

        public int PercentMin
        {
            get { return this.dataBar.PercentMin; }
            set { this.dataBar.PercentMin = value; }
        }

        public bool ShowValue
        {
            get { return this.dataBar.ShowValue; }
            set { this.dataBar.ShowValue = value; }
        }
    }
}
