/*
 * Holds a chart's plot-area record, with frame formatting inherited from XlsChartFrameFormat. New
 * plot areas get a fresh record and no border line. The type-aware constructor also picks a
 * default fill. The record-reading constructor parses the record plus an optional frame block that
 * follows it. WriteRecords emits the record and then the frame format.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    /// <summary>
    /// including the axes, the category labels, the series name, and the data labels.
    /// </summary>
    public class XlsChartPlotArea : XlsChartFrameFormat, IChartFrameFormat
    {
        private bool m_isComboxChart = false;

        #region Fields

        private ChartPlotAreaRecord m_record;

        #endregion

        #region Constructors Internal
        internal XlsChartPlotArea(IApplicationContext e, Object parent) : base(e, parent)
        {
            this.m_record = (ChartPlotAreaRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPlotArea);

            this.Border.Pattern = ChartLinePatternType.None;
        }
        internal XlsChartPlotArea(IApplicationContext e, Object parent, ExcelChartType type)
            : this(e, parent)
        {
            // Types in neither SupportWallsFloorTypes nor DropLineChartTypes get a Gray25Percent
            // fill in 97–2003 workbooks and no fill otherwise. Types in either list always get no
            // fill.
            if (Array.IndexOf(XlsChart.SupportWallsFloorTypes, type) == -1 &&
                Array.IndexOf(XlsChart.DropLineChartTypes, type) == -1)
            {
                if (Workbook.Version == ExcelVersion.Version97to2003)
                    this.Interior.ForegroundKnownColor = ExcelColors.Gray25Percent;
                else
                    this.Interior.ForegroundKnownColor = ExcelColors.None;
            }
            else
                this.Interior.ForegroundKnownColor = ExcelColors.None;
        }
        internal XlsChartPlotArea(IApplicationContext e, Object parent, IList<Core.Parser.Biff_Records.BiffRecordRaw> arrRecords, ref int iCurrent)
            : base(e, parent, false)
        {
            ReadRecords(arrRecords, ref iCurrent);
        }

        #endregion

        #region Methods Internal

        internal void ReadRecords(IList<Core.Parser.Biff_Records.BiffRecordRaw> arrRecords, ref int iCurrent)
        {
            int i = 10;
            if (arrRecords == null)
                throw new ArgumentNullException(i.ToString());

            BiffRecordRaw record = arrRecords[iCurrent];

            // Throws if the current record is not a plot-area record.
            record.CheckTypeCode(TBIFFRecord.ChartPlotArea);

            m_record = (ChartPlotAreaRecord)record;

            iCurrent++;

            record = arrRecords[iCurrent];

            if (record.TypeCode == TBIFFRecord.ChartFrame)
            {
                ParsePlotFormat(arrRecords, ref iCurrent);
            }
            // Steps back one. With no frame block this returns iCurrent to the plot-area record
            // itself, so a caller that increments afterwards continues with the next record.
            iCurrent--;
        }

        internal void WriteRecords(IList<IRecordStorage> list)
        {
            int Exception_Message = 10;
            if (list == null)
                throw new ArgumentNullException(Exception_Message.ToString());

            if (m_record != null)
                list.Add((IRecordStorage)m_record.Clone());
            // The frame format is written even when no plot-area record is held.
            ParsePlotFormat(list);
        }
        #endregion
    }
}
