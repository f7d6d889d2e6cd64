/*
 * Works out the chart type name for this series and stores a custom series name. ParseChartType
 * calls GetChartTypeName, which picks the series' common format through GetCommonSerieFormat and
 * switches on its BIFF record type. Each record type goes to a helper that builds the name from
 * the format's flags, adding suffixes in a fixed order, or it returns a fixed ExcelChartType
 * member. GetRecordStringType follows the same dispatch but returns literal strings. Both methods
 * read the shared chart's Loading flag and PrimaryFormats before touching any format.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
    {
        /// <summary>
        /// Sets default name of the serie
        /// </summary>
        /// <param name="defaultName">Name of the serie</param>
        public void SetDefaultName(string defaultName)
        {
            // A null name and a zero-length name are both rejected with ArgumentNullException. A
            // valid name overwrites formulaText, and hasCustomName records that the name was set
            // through this method.
            if (defaultName == null)
                throw new ArgumentNullException("defaultName");

            if (defaultName.Length == 0)
                throw new ArgumentNullException("defaultName");

            formulaText = defaultName;
            hasCustomName = true;
        }
        /// <summary>
        /// Returns the nameRange field as it is, with no lookup or copy.
        /// </summary>
        public IXLSRange GetSerieNameRange()
        {
            return nameRange;
        }

        internal ExcelChartType ParseChartType()
        {
            // Enum.Parse ignores case here, so the built name must match an ExcelChartType member
            // name apart from casing. A name that matches no member makes Enum.Parse throw
            // ArgumentException.
            string strRecordName = GetChartTypeName();
            return (ExcelChartType)System.Enum.Parse(typeof(ExcelChartType), strRecordName, true);
        }
        /// <summary>
        /// Uses the same loading guard and record-type switch as GetChartTypeName. Only the bar
        /// branch calls a helper (GetBarVariantName); every other branch returns a literal. Any
        /// record type not listed throws ArgumentOutOfRangeException.
        /// </summary>
        internal string GetRecordStringType()
        {
            //Get series formats
            XlsChartFormatCollection SeriesFormats = chart.PrimaryFormats;

            //Check if the series contains a format
            if (chart.Loading && SeriesFormats.Count == 0)
                return "";

            XlsChartFormat format = GetCommonSerieFormat();

            TBIFFRecord type = format.FormatRecordType;
            switch (type)
            {
                case TBIFFRecord.ChartLine:
                    return "";

                case TBIFFRecord.ChartPie:
                    if (format.DoughnutHoleSize != 0)
                    {
                        return "";
                    }
                    else
                    {
                        return "";
                    }

                case TBIFFRecord.ChartBar:
                    return GetBarVariantName(format);

                case TBIFFRecord.ChartArea:
                    return "";

                case TBIFFRecord.ChartScatter:
                    if (format.DataFormatOrNull != null
                        && format.DataFormatOrNull.SerieFormatOrNull != null
                        && format.DataFormatOrNull.Is3DBubbles)
                        return "";
                    if (format.IsBubbles)
                        return "";
                    return "";

                case TBIFFRecord.ChartRadar:
                case TBIFFRecord.ChartRadarArea:
                    return "";

                case TBIFFRecord.ChartSurface:
                    return "";
                case TBIFFRecord.ChartBoppop:
                    return "";
                default:
                    throw new ArgumentOutOfRangeException("record type");
            }
        }
        internal string GetChartTypeName()
        {
            //Get series formats
            XlsChartFormatCollection SeriesFormats = chart.PrimaryFormats;

            //Check if the series contains a format
            if (chart.Loading && SeriesFormats.Count == 0)
                return ExcelChartType.ColumnClustered.ToString();

            // This is reached only after the loading guard. A chart that is still loading with no
            // primary formats returns ColumnClustered, so GetCommonSerieFormat is never called in
            // that state.
            XlsChartFormat format = GetCommonSerieFormat();

            TBIFFRecord type = format.FormatRecordType;
            switch (type)
            {
                case TBIFFRecord.ChartLine:
                    return GetLineChartTypeName(format);

                case TBIFFRecord.ChartPie:
                    return GetPieVariantName(format);

                case TBIFFRecord.ChartBar:
                    return GetStackedBarName(format);

                case TBIFFRecord.ChartArea:
                    return GetAreaVariantName(format);

                case TBIFFRecord.ChartScatter:
                    return GetScatterChartTypeName(format);

                case TBIFFRecord.ChartRadar:
                    // Radar records take their name from GetSeriesFormatName, while RadarArea
                    // records always map to RadarFilled.
                    return GetSeriesFormatName(format);

                case TBIFFRecord.ChartRadarArea:
                    return ExcelChartType.RadarFilled.ToString();

                case TBIFFRecord.ChartSurface:
                    return GetSurfaceVariantName(format);
                case TBIFFRecord.ChartBoppop:
                    // Bubble/pop-style records get an enum value from GetChartTypeForFormat rather
                    // than a built string.
                    return GetChartTypeForFormat(format).ToString();
                default:
                    throw new ArgumentOutOfRangeException("record type");
            }
        }

        /// <summary>
        /// Starts from the GetBarVariantName result and adds suffixes in this order: a 3D part,
        /// "_line", "_100", then either "_stacked" or a final part. For example, a record with
        /// ShowAsPercentsBar and StackValuesBar both true gets the variant name, then "_100", then
        /// "_stacked". It returns at the stacked step.
        /// </summary>
        private string GetStackedBarName(XlsChartFormat record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (record.FormatRecordType != TBIFFRecord.ChartBar)
                throw new ArgumentException("Internal error");

            string strName = string.Empty;
            strName = GetBarVariantName(record);

            bool bHasLine = strName.IndexOf("_line") != -1
                || strName.IndexOf("_marker") != -1
                || strName.IndexOf("") != -1;

            if (record.Is3D && !bHasLine)
            {
                strName += "";
            }
            // "_line" is added only when bHasLine holds and the record is neither clustered nor
            // stacked.
            if (bHasLine && !record.IsClustered && !record.StackValuesBar)
            {
                strName += "_line";
            }
            if (record.ShowAsPercentsBar)
            {
                strName += "_100";
            }
            // A stacked record returns here, so the Column3D check and the final suffix are
            // skipped.
            if (record.StackValuesBar)
            {
                strName += "_stacked";
                return strName;
            }
            // A 3D record that is not clustered and lacks right-angle axes discards the name built
            // so far and returns Column3D.
            if (strName.Contains("") && record.Is3D && !record.RightAngleAxes && !record.IsClustered)
            {
                return ExcelChartType.Column3D.ToString();
            }

            strName += "";
            return strName;
        }

        /// <summary>
        /// The record must be a ChartBar format. Without a data format, or without its 3D data
        /// format, the name depends only on IsHorizontalBar.
        /// </summary>
        private string GetBarVariantName(XlsChartFormat record)
        {
            string strName = null;
            XlsChartSerieDataFormat datFormatRecord = null;

            if (record == null)
                throw new ArgumentNullException("record");

            if (record.FormatRecordType != TBIFFRecord.ChartBar)
                throw new ArgumentException("Internal error");

            if (record.DataFormatOrNull == null || record.DataFormatOrNull.Serie3DdDataFormatOrNull == null)
            {
                if (record.IsHorizontalBar)
                {
                    strName = "";
                }
                else
                {
                    strName = "";
                }
                return strName;
            }

            datFormatRecord = record.DataFormatOrNull;

            // A Circle base gives "_flat" when BarTopType is 0 and "_top" for any other value.
            // Horizontal bars then get a further suffix.
            if (datFormatRecord.BarType == BaseFormatType.Circle)
            {
                if (datFormatRecord.BarTopType == 0)
                {
                    strName = "_flat";
                }
                else
                {
                    strName = "_top";
                }
                if (record.IsHorizontalBar)
                {
                    strName += "";
                }
            }
            else if (datFormatRecord.BarTopType != 0)
            {
                strName = "";
                if (record.IsHorizontalBar)
                {
                    strName += "";
                }
            }
            else
            {
                if (record.IsHorizontalBar)
                {
                    strName = "";
                }
                else
                {
                    strName = "";
                }
            }

            return strName;
        }

        /// <summary>
        /// The base name depends on whether DoughnutHoleSize is nonzero, and "3D" is appended for
        /// 3D formats. "_100" is added only when a pie format exists and Percent is positive. For
        /// example, a 3D record with Percent 25 ends in "3D_100".
        /// </summary>
        private string GetPieVariantName(XlsChartFormat record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (record.FormatRecordType != TBIFFRecord.ChartPie)
                throw new ArgumentException("Internal error");

            string strName;
            if (record.DoughnutHoleSize != 0)
            {
                strName = "";
            }
            else
            {
                strName = "";
            }

            if (record.Is3D)
            {
                strName += "3D";
            }

            XlsChartSerieDataFormat datFormatRecord = record.DataFormatOrNull;
            if (datFormatRecord == null || datFormatRecord.PieFormatOrNull == null)
                return strName;

            if (datFormatRecord.Percent > 0)
            {
                strName += "_100";
            }
            return strName;
        }

        /// <summary>
        /// A 3D area that has no right-angle axes and is not stacked returns Area3D directly.
        /// Otherwise parts are appended in this order: 3D, category broken down, "Stacked".
        /// </summary>
        private string GetAreaVariantName(XlsChartFormat record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (record.FormatRecordType != TBIFFRecord.ChartArea)
                throw new ArgumentException("Internal error");

            if (record.Is3D && !record.RightAngleAxes && !record.IsStacked)
            {
                return ExcelChartType.Area3D.ToString();
            }

            string strName = "";
            if (record.Is3D)
            {
                strName += "";
            }
            if (record.IsCategoryBrokenDown)
            {
                strName += "";
            }
            if (record.IsStacked)
            {
                strName += "Stacked";
            }
            return strName;
        }

        private string GetSurfaceVariantName(XlsChartFormat record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (record.FormatRecordType != TBIFFRecord.ChartSurface)
                throw new ArgumentException("Internal error");

            string strName = "";
            // The first branch needs exactly Rotation 0, Elevation 90 and Perspective 0. Elevation
            // 89 with the other two unchanged takes the else branch.
            if (record.Rotation == 0 && record.Elevation == 90 && record.Perspective == 0)
            {
                strName += "";
            }
            else
            {
                strName += "";
            }
            // A suffix is appended only when the surface is not filled.
            if (!record.IsFillSurface)
            {
                strName += "";
            }

            return strName;
        }
    }
}
