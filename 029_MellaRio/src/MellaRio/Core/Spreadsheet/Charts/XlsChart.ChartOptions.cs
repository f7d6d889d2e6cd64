/*
 * Exposes a chart's option properties. Most of them either forward to the chart sheet properties
 * record held in chartOptions, which stores the blank-plotting mode and three option flags, or
 * classify the current ChartType (sometimes PivotChartType) by looking it up in static type arrays
 * or by matching substrings of the enum member's name. Several records and helper objects are
 * created on first read and cached in fields, so later reads return the same instance. Embedded
 * charts behave differently: they always report sizing with the window, ignore attempts to change
 * that, and reject tab color changes.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Charts;
using System.IO;
using ICloneable = System.ICloneable;
using InvalidOperationException = System.InvalidOperationException;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart : XlsWorksheetBase, IChart, IChartHost, IChartCloneable, ICloneParent
    {
        #region Properties

        /// <summary>
        /// Setting true builds a new legend bound to this chart, and setting false drops it to
        /// null. Assigning the current value returns early, so an existing legend and its
        /// formatting survive a repeated true.
        /// </summary>
        public bool HasLegend
        {
            get { return hasLegend; }
            set
            {
                if (hasLegend == value)
                    return;
                hasLegend = value;
                legend = value ? new ChartLegend((ExcelObjectFactory)this.ReservedHandle, this) : null;
            }
        }
        public ChartPlotEmptyType DisplayBlanksAs
        {
            get { return chartOptions.GetEmptyPlotMode(); }
            set { chartOptions.SetEmptyPlotMode(value); }
        }
        public bool PlotVisibleOnly
        {
            get { return chartOptions.GetIsOptionOne(); }
            set { chartOptions.SetIsOptionOne(value); }
        }

        /// <summary>
        /// The stored flag is inverted: option two set means the chart does not size with the
        /// window. For embedded charts the getter always yields true and the setter does nothing.
        /// </summary>
        public bool SizeWithWindow
        {
            get
            {
                if (isEmbedded)
                    return true;

                return !chartOptions.GetIsOptionTwo();
            }
            set
            {
                if (isEmbedded) return;
                chartOptions.SetIsOptionTwo(!value);
            }
        }

        public bool SupportWallsAndFloor
        {
            // Array.IndexOf returns -1 when ChartType is absent from SupportWallsFloorTypes, so
            // any non-negative index means supported.
            get { return Array.IndexOf(XlsChart.SupportWallsFloorTypes, this.ChartType) >= 0; }
        }

        public override bool ProtectDrawingObjects
        {
            get { return (InnerProtection & SheetProtectionType.Objects) != 0; }
        }

        public override bool ProtectScenarios
        {
            get { return (InnerProtection & SheetProtectionType.Scenarios) != 0; }
        }

        public override SheetProtectionType Protection
        {
            get
            {
                // Starts from the base protection flags and clears the bit with value 2, so a
                // chart never reports that option whatever the base holds.
                SheetProtectionType protection = base.Protection;
                protection &= ~((SheetProtectionType)2);
                return protection;
            }
        }

        public override ExcelColors TabKnownColor
        {
            get { return base.TabKnownColor; }
            set
            {
                // Embedded charts throw on assignment; the getter still reads the base value.
                if (isEmbedded)
                    throw new NotSupportedException();

                base.TabKnownColor = value;
            }
        }

        public bool IsCategoryAxisAvail
        {
            // Gives the same answer as IsValueAxisAvail: true unless ChartType is listed in
            // NoAxisChartTypes.
            get { return !(Array.IndexOf(XlsChart.NoAxisChartTypes, this.ChartType) != -1); }
        }

        public bool IsValueAxisAvail
        {
            get { return Array.IndexOf(XlsChart.NoAxisChartTypes, this.ChartType) == -1; }
        }

        public bool IsSeriesAxisAvail
        {
            get
            {
                ExcelChartType ect;
                // A chart with a pivot table is classified by PivotChartType instead of ChartType
                // before it is looked up in DEF_SUPPORT_SERIES_AXIS.
                if (HasPivotTable)
                    ect = PivotChartType;
                else
                    ect = ChartType;
                return !(Array.IndexOf(DEF_SUPPORT_SERIES_AXIS, ect) == -1);
            }
        }


        public bool IsStacked
        {
            // Returns the IsScatterChartType test result for the current ChartType.
            get { return IsScatterChartType(this.ChartType); }
        }
        public bool IsChart_100
        {
            // Returns the IsCategoryChartType test result for the current ChartType.
            get { return IsCategoryChartType(this.ChartType); }
        }

        public bool IsChart3D
        {
            get { return Array.IndexOf(XlsChart.Chart3DTypes, this.ChartType) != -1; }
        }

        public bool IsPivot3DChart
        {
            // Tests PivotChartType, not ChartType, against HighLowLineChartTypes.
            get { return Array.IndexOf(HighLowLineChartTypes, this.PivotChartType) != -1; }
        }

        public bool IsChartLine
        {
            get { return Array.IndexOf(XlsChart.LineChartTypes, this.ChartType) != -1; }
        }

        public bool NeedDataFormat
        {
            get
            {
                // True when any listed group or type matches, except that SurfaceContourNoColor
                // yields false even if it falls into one of those groups.
                if (IsChart3D || IsChartLine || IsChartExploded || IsChartScatter || IsChartStock
                    || ChartType == ExcelChartType.Bubble3D || ChartType == ExcelChartType.Radar)
                    return (ChartType != ExcelChartType.SurfaceContourNoColor);
                else
                    return false;
            }
        }

        public bool NeedMarkerFormat
        {
            get
            {
                // True when the enum name contains "pyramid", "cone" or "cylinder", checked in
                // that order; false otherwise.
                if (IsChartPyramid)
                    return true;
                else
                    if (IsChartCone)
                        return true;
                    else
                        if (IsChartCylinder)
                            return true;
                        else
                            return false;
            }
        }

        public bool IsChartBar
        {
            // String.IndexOf(string) is case-sensitive, so only enum names containing lowercase
            // "bar" count; the same holds for the pyramid, cone, cylinder and doughnut checks
            // below.
            get { return this.ChartType.ToString().IndexOf("bar") != -1; }
        }

        public bool IsChartPyramid
        {
            get { return this.ChartType.ToString().IndexOf("pyramid") != -1; }
        }

        public bool IsChartCone
        {
            get { return this.ChartType.ToString().IndexOf("cone") != -1; }
        }

        public bool IsChartCylinder
        {
            get { return this.ChartType.ToString().IndexOf("cylinder") != -1; }
        }

        public bool IsChartBubble
        {
            get { return Array.IndexOf(XlsChart.BubbleChartTypes2, this.ChartType) != -1; }
        }

        public bool IsChartDoughnut
        {
            get { return this.ChartType.ToString().IndexOf("doughnut") != -1; }
        }

        public bool IsChartVeryColor
        {
            // Membership here is tested against StockChartTypes.
            get { return Array.IndexOf(XlsChart.StockChartTypes, this.ChartType) != -1; }
        }

        public bool IsChartExploded
        {
            get { return Array.IndexOf(XlsChart.ExplodedChartTypes, ChartType) != -1; }
        }

        public bool IsSeriesLines
        {
            // Delegates to CanChartHaveSeriesLines, so both always agree.
            get { return (this.CanChartHaveSeriesLines); }
        }

        public bool CanChartHaveSeriesLines
        {
            get
            {
                // True only when ChartType appears in DoughnutChartTypes.
                return !(Array.IndexOf(XlsChart.DoughnutChartTypes, this.ChartType) == -1);
            }
        }

        public bool IsChartScatter
        {
            get { return Array.IndexOf(XlsChart.ScatterChartTypes, this.ChartType) != -1; }
        }

        public ChartLinePatternType DefaultLinePattern
        {
            get
            {
                // ScatterMarkers and every type that IsChartStock reports get no line; all other
                // types default to a solid line.
                if (this.ChartType != ExcelChartType.ScatterMarkers)
                    if ((IsChartStock))
                        return ChartLinePatternType.None;
                    else
                        return ChartLinePatternType.Solid;
                else
                    return ChartLinePatternType.None;
            }
        }

        public bool IsChartSmoothedLine
        {
            // Membership here is tested against ErrorBarChartTypes.
            get { return Array.IndexOf(XlsChart.ErrorBarChartTypes, this.ChartType) != -1; }
        }

        public bool IsChartStock
        {
            // Membership here is tested against CustomFormatChartTypes; DefaultLinePattern and
            // NeedDataFormat depend on this result.
            get { return Array.IndexOf(XlsChart.CustomFormatChartTypes, this.ChartType) != -1; }
        }

        public bool NeedDropBar
        {
            get
            {
                // Only the two open-high-low-close stock types need drop bars; the high-low-close
                // variants return false.
                return ((this.ChartType == ExcelChartType.StockOpenHighLowClose) || (this.ChartType == ExcelChartType.StockVolumeOpenHighLowClose));
            }
        }

        public bool IsChartVolume
        {
            get
            {
                // True for the two stock types that include a volume series.
                return ((this.ChartType == ExcelChartType.StockVolumeHighLowClose) || (this.ChartType == ExcelChartType.StockVolumeOpenHighLowClose));
            }
        }

        public bool IsPerspective
        {
            get { return Array.IndexOf(XlsChart.PerspectiveChartTypes, this.ChartType) != -1; }
        }

        public bool IsClustered
        {
            get { return IsCircularChartType(this.ChartType); }
        }

        public bool NoPlotArea
        {
            get
            {
                // Doughnut, pie and radar charts and SurfaceContourNoColor report no plot area.
                return (this.IsChartDoughnut || IsChartPie || IsChartRadar || this.ChartType == ExcelChartType.SurfaceContourNoColor);
            }
        }

        public bool IsChartRadar
        {
            // Unlike the IndexOf checks above, this requires the enum name to begin with lowercase
            // "radar".
            get { return this.ChartType.ToString().StartsWith("radar"); }
        }

        public bool IsChartPie
        {
            get { return GetIsChartPie(this.ChartType); }
        }
        public bool IsChartWalls
        {
            // Always false, whatever the chart type.
            get { return false; }
        }
        public bool IsChartFloor
        {
            get
            {
                // Only the two surface contour types count; this is independent of whether a floor
                // object exists (see HasFloor).
                return (ExcelChartType.SurfaceContourNoColor == ChartType || ExcelChartType.SurfaceContour == ChartType);
            }
        }
        internal List<int> SerializedAxisIds
        {
            get
            {
                // Created empty on first read, so callers can add ids without a null check.
                if (serializedAxisIds == null)
                    serializedAxisIds = new List<int>();
                return serializedAxisIds;
            }
        }


        public bool IsSecondaryCategoryAxisAvail
        {
            get { return secondaryAxes.GetCategoryAxis() != null; }
        }

        public bool IsSecondaryValueAxisAvail
        {
            get { return secondaryAxes.GetValueAxis() != null; }
        }


        public bool IsSecondaryAxes
        {
            get
            {
                // The stored flag matters only when neither a secondary category axis nor a
                // secondary value axis exists; if either exists the result is true and the setter
                // has no visible effect.
                if (!IsSecondaryCategoryAxisAvail &&
                    !IsSecondaryValueAxisAvail)
                    return isSecondaryAxis;
                return true;
            }
            set { isSecondaryAxis = value; }
        }

        public bool IsSpecialDataLabels
        {
            get { return !((Array.IndexOf(XlsChart.DefaultAxisChartTypes, this.ChartType)) == -1); }
        }

        public bool CanChartPercentageLabel
        {
            get { return Array.IndexOf(XlsChart.GroupedChartTypes, this.ChartType) != -1; }
        }

        public bool CanChartBubbleLabel
        {
            get { return this.IsChartBubble; }
        }

        public bool IsManuallyFormatted
        {
            // Backed by option zero of the chart sheet properties record.
            get { return chartOptions.GetIsOptionZero(); }
            set { chartOptions.SetIsOptionZero(value); }
        }

        private PlotGrowthRecord PlotGrowth
        {
            get
            {
                // Created through RecordFactory on first read and cached in chartFormat, so every
                // later read returns the same record.
                if (chartFormat == null)
                    chartFormat = (PlotGrowthRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPlotGrowth);

                return chartFormat;
            }
        }


        private ChartPosRecord PlotAreaBoundingBox
        {
            get
            {
                if (chartAreaProps == null)
                {
                    // Options and PosType are set to 2 only when the record is created here, not
                    // when the field already holds a record.
                    chartAreaProps = (ChartPosRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPos);
                    chartAreaProps.Options = 2;
                    chartAreaProps.PosType = 2;
                }

                return chartAreaProps;
            }
        }


        protected internal XlsWorkbook InnerWorkbook
        {
            get { return m_book; }
        }

        protected internal XlsChartFrameFormat InnerXlsChartArea
        {
            // The as cast yields null when ChartArea is not an XlsChartFrameFormat.
            get { return this.ChartArea as XlsChartFrameFormat; }
        }

        protected internal XlsChartFrameFormat InnerPlotArea
        {
            get
            {
                // Created on first read and cached in floorFormat.
                if (floorFormat == null)
                    floorFormat = new XlsChartFrameFormat(this.ReservedHandle, this);
                return floorFormat;
            }
        }
        public string ChartStartType
        {
            get { return XlsChartFormat.GetChartStartType(ChartType); }
        }

        internal override XlsPageSetupBase PageSetupBase
        {
            get
            {
                return pageSetup;
            }
        }
        internal ChartSheetPropsRecord ChartProperties
        {
            get { return chartOptions; }
        }
        public bool Loading
        {
            get { return m_book.Loading; }
        }


        internal XlsChartFormat XlsChartFormat
        {
            get
            {
                // The format comes from the first series, so a chart with no series throws
                // ApplicationException instead of returning null.
                if (chartSeries.Count == 0)
                    throw new ApplicationException("There is no valid format");
                XlsChartSerie serie = chartSeries[0];
                return serie.GetCommonSerieFormat();
            }
        }

        public bool TypeChanging
        {
            // The value is stored in isChartLoaded; the getter and setter only read and write that
            // field.
            get { return isChartLoaded; }
            set { isChartLoaded = value; }
        }

        public ExcelChartType DestinationType
        {
            // The value is stored in currentChartType; nothing here reads it back apart from the
            // getter.
            get { return currentChartType; }
            set { currentChartType = value; }
        }

        internal RelationsCollection Relations
        {
            get
            {
                if (relations == null)
                    relations = new RelationsCollection();
                return relations;
            }
        }
        public int Style
        {
            // The value is stored in serialIndex and is not validated.
            get { return serialIndex; }
            set { serialIndex = value; }
        }

        public bool HasFloor
        {
            get
            {
                // True once a floor object exists; compare IsChartFloor, which depends only on the
                // chart type.
                return (floor != null);
            }
        }
        public bool HasWalls
        {
            get { return walls != null; }
        }

        public Stream PivotFormatsStream
        {
            get { return chartStream; }
            set { chartStream = value; }
        }

        public bool ZoomToFit
        {
            // An alias of SizeWithWindow, so embedded charts again always read true and ignore
            // writes.
            get { return SizeWithWindow; }
            set { SizeWithWindow = value; }
        }

        protected override SheetProtectionType DefaultProtectionOptions
        {
            get
            {
                // Objects, scenarios and content protection are on by default.
                return SheetProtectionType.Objects | SheetProtectionType.Scenarios | SheetProtectionType.Content;
            }
        }
        public bool IsEmbeded
        {
            get { return isEmbedded; }
        }

        public int DefaultTextIndex
        {
            get
            {
                // Reads only the first record group. It returns the FontIndex of the first
                // ChartFontx record found there, or 0 when there are no groups, the first group is
                // null, or no such record exists.
                List<BiffRecordRaw> fontRecords = null;
                if (biffRecordGroups != null && biffRecordGroups.Count > 0)
                    fontRecords = biffRecordGroups.GetByIndex(0);
                int ret = 0;
                if (fontRecords != null)
                {
                    foreach (BiffRecordRaw record in fontRecords)
                    {
                        if (record.TypeCode == TBIFFRecord.ChartFontx)
                        {
                            ret = ((ChartFontxRecord)record).FontIndex;
                            break;
                        }
                    }
                }
                return ret;
            }
        }

        internal Stream PreservedBandFormats
        {
            // The stream is stored and returned as-is; this class neither copies nor disposes it.
            get { return parseStream; }
            set { parseStream = value; }
        }
        #endregion
    }
}
