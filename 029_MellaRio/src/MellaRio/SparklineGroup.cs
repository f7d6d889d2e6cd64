using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    /// <summary>
    /// Represents a set of <see cref="SparklineCollection"/> objects which shares the same settings.
    /// </summary>
    public class SparklineGroup : List<ISparklines>, ISparklineGroup
    {
        Color horizontalAxisColor = PresetColors.Black;
        Color firstPointColor = PresetColors.Black;
        Color highPointColor = PresetColors.Black;
        Color lastPointColor = PresetColors.Black;
        double lineWeight = 0.75;
        bool showHorizontalAxis, displayHidden, plotRightToLeft, showFirstPoint, showLastPoint, showLowPoint, showHighPoint, showNegativePoint, showMarkers, horizontalDateAxis;
        Color lowPointColor = PresetColors.Black;
        Color markersColor = PresetColors.Black;
        Color negativePointColor = PresetColors.Black;
        Color sparklineColor = PresetColors.Black;
        IAxisSettings verticalAxisMaximum;
        IAxisSettings verticalAxisMinimum;

        SparklineType sparklineType = SparklineType.Line;
        SparklineEmptyCells emptyCellsType = SparklineEmptyCells.Zero;
        CellRange horizontalDateAxisRange = null;
        XlsWorkbook workbook;

        /// <summary>
        /// Initializes a new instance of the T:MellaRio.SparklineGroup class.
        /// </summary>
        internal SparklineGroup(XlsWorkbook workbook)
        {
            if (workbook == null)
                throw new ArgumentNullException("workbook");

            this.workbook = workbook;
        }

        #region ISparklineGroup 成员

        /// <summary>
        /// Gets or sets a value indicating whether to show the horizontal axis.
        /// </summary>
        public bool ShowHorizontalAxis
        {
            get
            {
                return showHorizontalAxis;
            }
            set
            {
                showHorizontalAxis = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show data marked as "hidden" in the chart.
        /// </summary>
        public bool IsDisplayHidden
        {
            get
            {
                return displayHidden;
            }
            set
            {
                displayHidden = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to plot data from right to left.
        /// </summary>
        public bool PlotRightToLeft
        {
            get
            {
                return plotRightToLeft;
            }
            set
            {
                plotRightToLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show first point.
        /// </summary>
        public bool ShowFirstPoint
        {
            get
            {
                return showFirstPoint;
            }
            set
            {
                showFirstPoint = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show last point.
        /// </summary>
        public bool ShowLastPoint
        {
            get
            {
                return showLastPoint;
            }
            set
            {
                showLastPoint = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show low point.
        /// </summary>
        public bool ShowLowPoint
        {
            get
            {
                return showLowPoint;
            }
            set
            {
                showLowPoint = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show high point.
        /// </summary>
        public bool ShowHighPoint
        {
            get
            {
                return showHighPoint;
            }
            set
            {
                showHighPoint = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show negative point.
        /// </summary>
        public bool ShowNegativePoint
        {
            get
            {
                return showNegativePoint;
            }
            set
            {
                showNegativePoint = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show markers.
        /// </summary>
        public bool ShowMarkers
        {
            get
            {
                return showMarkers;
            }
            set
            {
                if (sparklineType != SparklineType.Line && !workbook.Loading)
                    throw new NotSupportedException();

                showMarkers = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="P:MellaRio.VerticalAxisMaxValue">vertical axis maximum value</see>'s setting, permissible values: automatically, sparkline group (the same), individual sparkline (custom).
        /// </summary>
        /// <remarks> 
        /// Use :<see cref="P:MellaRio.VerticalAxisMaxValue">VerticalAxisMaxValue</see> to set vertical axis maximum value.
        /// </remarks>
        internal IAxisSettings VerticalAxisMaximum
        {
            get
            {
                if (verticalAxisMaximum == null)
                {

                    verticalAxisMaximum = new VerticalAxisSettings();
                }

                return verticalAxisMaximum;
            }
            set
            {
                if (value == null)
                    return;

                verticalAxisMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical axis maximum value, valid only when the :<see cref="P:MellaRio.VerticalAxisMaxType">vertical axis maximum type</see> is individual sparkline (custom).
        /// </summary>
        /// <remarks> 
        /// Use :<see cref="P:MellaRio.VerticalAxisMaxType">VerticalAxisMaxType</see> to set vertical axis maximum type.
        /// </remarks>
        public double VerticalAxisMaxValue
        {
            get
            {
                return VerticalAxisMaximum.GetValue();
            }
            set
            {
                VerticalAxisMaximum.SetValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical axis maximum type, permissible values: automatically, sparkline group (the same), individual sparkline (custom).
        /// </summary>
        /// <remarks>
        /// Use :<see cref="P:MellaRio.VerticalAxisMaxValue">VerticalAxisMaxValue</see> to set vertical axis maximum value.
        /// </remarks>
        public SpartlineVerticalAxisType VerticalAxisMaxType
        {
            get
            {
                return VerticalAxisMaximum.AxisType();
            }
            set
            {
                VerticalAxisMaximum.SetAxisType(value);
            }
        }

        /// <summary>
        /// Gets or sets the :<see cref="P:MellaRio.VerticalAxisMinValue">vertical axis minimum value</see>'s setting, permissible values: automatically, sparkline group (the same), individual sparkline (custom).
        /// </summary>
        /// <remarks> 
        /// Use :<see cref="P:MellaRio.VerticalAxisMinValue">VerticalAxisMinValue</see> to set vertical axis minimum value.
        /// </remarks>
        internal IAxisSettings VerticalAxisMinimum
        {
            get
            {
                if (verticalAxisMinimum == null)
                {

                    verticalAxisMinimum = new VerticalAxisSettings();
                }

                return verticalAxisMinimum;
            }
            set
            {
                if (value == null)
                    return;

                verticalAxisMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical axis minimum value, valid only when the :<see cref="P:MellaRio.VerticalAxisMinValueType">vertical axis minimum type</see> is individual sparkline (custom).
        /// </summary>
        /// <remarks> 
        /// Use :<see cref="P:MellaRio.VerticalAxisMinValueType">VerticalAxisMinValueType</see> to set vertical axis minimum type.
        /// </remarks>
        public double VerticalAxisMinValue
        {
            get
            {
                return VerticalAxisMinimum.GetValue();
            }
            set
            {
                VerticalAxisMinimum.SetValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the :<see cref="P:MellaRio.VerticalAxisMinValueType">vertical axis minimum type</see>, permissible values: automatically, sparkline group (the same), individual sparkline (custom).
        /// </summary>
        /// <remarks>  
        /// Use :<see cref="P:MellaRio.VerticalAxisMinValue">VerticalAxisMinValue</see> to set vertical axis minimum value.
        /// </remarks>
        public SpartlineVerticalAxisType VerticalAxisMinValueType
        {
            get
            {
                return VerticalAxisMinimum.AxisType();
            }
            set
            {
                VerticalAxisMinimum.SetAxisType(value);
            }
        }

        /// <summary>
        /// Gets or sets the sparkline type, permissible values: <see cref="F:MellaRio.SparklineType.Line">Line</see>, <see cref="F:MellaRio.SparklineType.Column">Column</see>,<see cref="F:MellaRio.SparklineType.WinLoss">WinLoss</see>. This setting also depends on setting :<see cref="P:MellaRio.SparklineCollection.SparklineType">SparklineType</see> of <see cref="SparklineCollection"/> object. 
        /// </summary>
        public SparklineType SparklineType
        {
            get
            {
                return sparklineType;
            }
            set
            {
                sparklineType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether display data horizontally.
        /// </summary>
        public bool IsHorizontalDateAxis
        {
            get
            {
                return horizontalDateAxis;
            }
            set
            {
                horizontalDateAxis = value;
            }
        }

        /// <summary>
        /// Gets or sets the empty cell handling setting, permissible values: leave empty, zero value, interpolated.
        /// </summary>
        public SparklineEmptyCells EmptyCellsType
        {
            get
            {
                return emptyCellsType;
            }
            set
            {
                emptyCellsType = value;
            }
        }

        /// <summary>
        /// Gets or sets the date range in sequence.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The horizontal date axis is not shown, or the range has more than one row and more than one column.</exception>
        /// <remarks>
        /// If the range is specified on a row, then range only contains one row and multi columns;
        /// if the range is specified on a column, then range only contains one column and multi rows.
        /// </remarks>
        public CellRange HorizontalDateAxisRange
        {
            get
            {
                return horizontalDateAxisRange;
            }
            set
            {
                if (!IsHorizontalDateAxis || (value.Rows.Length != 1 && value.Columns.Length != 1))
                    throw new ArgumentOutOfRangeException("from", "to");

                horizontalDateAxisRange = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of horizontal axis.
        /// </summary>
        public Color HorizontalAxisColor
        {
            get { return horizontalAxisColor; }
            set
            {
                if (!workbook.Loading)
                    ShowHorizontalAxis = true;

                horizontalAxisColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the markers color of point which contains the first value.
        /// </summary>
        public Color FirstPointColor
        {
            get { return firstPointColor; }
            set
            {
                if (!workbook.Loading)
                    ShowFirstPoint = true;

                firstPointColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the markers color of point which contains the highest value.
        /// </summary>
        public Color HighPointColor
        {
            get { return highPointColor; }
            set
            {
                if (!workbook.Loading)
                    ShowHighPoint = true;

                highPointColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the markers color of point which contains the last value.
        /// </summary>
        public Color LastPointColor
        {
            get { return lastPointColor; }
            set
            {
                if (!workbook.Loading)
                    ShowLastPoint = true;

                lastPointColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of a line that is used to draw sparklines in pt.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The value is less than 0 or greater than 1584.</exception>
        public double LineWeight
        {
            get { return lineWeight; }
            set
            {
                if ((value < 0 || value > 1584) && SparklineType != SparklineType.Line)
                    throw new ArgumentOutOfRangeException("value");

                lineWeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the markers color of point which contains the lowest value.
        /// </summary>
        public Color LowPointColor
        {
            get { return lowPointColor; }
            set
            {
                if (!workbook.Loading)
                    ShowLowPoint = true;

                lowPointColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of markers.
        /// </summary>
        public Color MarkersColor
        {
            get { return markersColor; }
            set
            {
                if (SparklineType != SparklineType.Line && !workbook.Loading)
                    throw new NotSupportedException();

                if (!workbook.Loading)
                    ShowMarkers = true;

                markersColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the markers color of point which contains negative value.
        /// </summary>
        public Color NegativePointColor
        {
            get { return negativePointColor; }
            set
            {
                if (!workbook.Loading)
                    ShowNegativePoint = true;

                negativePointColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the sparkline's color, only valid for line sparkline.
        /// </summary>
        public Color SparklineColor
        {
            get { return sparklineColor; }
            set { sparklineColor = value; }
        }

        #endregion

        #region IList 成员

        /// <summary>
        /// Adds an item to the <see cref="SparklineGroup"/>.
        /// </summary>
        /// <returns>The <see cref="MellaRio.SparklineCollection"/> object is added to the current SparklineGroup object.
        /// </returns>
        public SparklineCollection Add()
        {
            SparklineCollection result = new SparklineCollection();

            result.group = this;
            base.Add(result);

            return result;
        }

        #endregion
    }
}
