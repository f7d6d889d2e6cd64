// Written from their callers (ErrorBars, ChartPlotArea, ChartFormatSnapshot, the chart xlsx readers/writers): the chart
// line format over the MS-XLS LineFormat record (2.4.156), the chart area format over AreaFormat (2.4.3), and IChartFillBorder.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartBorder : XlsObject, IChartBorder
    {
        // icv 0x004D: the default chart foreground color (MS-XLS 2.5.161 Icv).
        private const ushort DefaultForegroundIndex = 0x004D;

        private ChartBorderRecord m_record;

        internal XlsChartBorder(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_record = (ChartBorderRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartLineFormat);
            m_record.IsAuto = true;
            m_record.IsAutoColor = true;
            m_record.ColorIndex = DefaultForegroundIndex;
        }

        internal XlsChartBorder(IApplicationContext application, object parent, ChartBorderRecord record)
            : base(application, parent)
        {
            m_record = record;
        }

        public ChartLinePatternType Pattern
        {
            get { return (ChartLinePatternType)m_record.LinePattern; }
            set
            {
                m_record.LinePattern = (ushort)value;
                m_record.IsAuto = false;
            }
        }

        public ChartLineWeightType Weight
        {
            get { return (ChartLineWeightType)(ushort)m_record.LineWeight; }
            set
            {
                m_record.LineWeight = (short)(ushort)value;
                m_record.IsAuto = false;
            }
        }

        public bool UseDefaultFormat
        {
            get { return m_record.IsAuto; }
            set { m_record.IsAuto = value; }
        }

        public bool UseDefaultLineColor
        {
            get { return m_record.IsAutoColor; }
            set { m_record.IsAutoColor = value; }
        }

        public bool DrawTickLabels
        {
            get { return m_record.IsAxisOn; }
            set { m_record.IsAxisOn = value; }
        }

        // rgb is stored 0x00BBGGRR.
        public Color Color
        {
            get
            {
                int rgb = m_record.ColorRgb;
                return Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF);
            }
            set
            {
                m_record.ColorRgb = value.R | (value.G << 8) | (value.B << 16);
                m_record.IsAutoColor = false;
                m_record.IsAuto = false;
            }
        }

        public ExcelColors KnownColor
        {
            get { return (ExcelColors)m_record.ColorIndex; }
            set
            {
                m_record.ColorIndex = (ushort)value;
                m_record.IsAutoColor = false;
                m_record.IsAuto = false;
            }
        }

        // The DrawingML line settings that the LineFormat record does not hold.
        public double Transparency { get; set; } = 1.0;

        public float CustomLineWeight { get; set; }

        public string CompoundLineType { get; set; }

        public string HeadEnd { get; set; }

        public string TailEnd { get; set; }

        public bool IsUserTaiend { get; set; }

        internal void Serialize(IList<IRecordStorage> records)
        {
            records.Add((IRecordStorage)m_record.Clone());
        }

        internal XlsChartBorder Clone(object parent)
        {
            XlsChartBorder result = (XlsChartBorder)MemberwiseClone();
            result.SetParent(parent);
            result.m_record = (ChartBorderRecord)m_record.Clone();
            if (m_lineFill != null)
                result.m_lineFill = m_lineFill.Clone(result);
            return result;
        }
    }

    public class XlsChartInterior : XlsObject
    {
        private AreaFormatRecord m_record;
        private OColor m_foreColor;
        private OColor m_backColor;

        internal XlsChartInterior(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_record = (AreaFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAreaFormat);
            m_foreColor = new OColor(ExcelColors.White);
            m_backColor = new OColor(ExcelColors.Black);
        }

        internal XlsChartInterior(IApplicationContext application, object parent, AreaFormatRecord record)
            : base(application, parent)
        {
            m_record = record;
            m_foreColor = new OColor(record.ForegroundColorIndex);
            m_backColor = new OColor(record.BackgroundColorIndex);
        }

        public ExcelPatternType Pattern
        {
            get { return m_record.PatternType; }
            set
            {
                m_record.PatternType = value;
                m_record.IsAutomatic = false;
            }
        }

        public bool UseDefaultFormat
        {
            get { return m_record.IsAutomatic; }
            set { m_record.IsAutomatic = value; }
        }

        public bool SwapColorsOnNegative
        {
            get { return m_record.IsInverted; }
            set { m_record.IsInverted = value; }
        }

        internal OColor ForegroundColorObject
        {
            get { return m_foreColor; }
        }

        internal OColor BackgroundColorObject
        {
            get { return m_backColor; }
        }

        public Color ForegroundColor
        {
            get { return m_foreColor.ToDrawingColor(Book); }
            set
            {
                m_foreColor.ApplyDrawingColorToBook(value, Book);
                m_record.IsAutomatic = false;
            }
        }

        public Color BackgroundColor
        {
            get { return m_backColor.ToDrawingColor(Book); }
            set
            {
                m_backColor.ApplyDrawingColorToBook(value, Book);
                m_record.IsAutomatic = false;
            }
        }

        public ExcelColors ForegroundKnownColor
        {
            get { return m_foreColor.ResolveKnownColor(Book); }
            set
            {
                m_foreColor.SetKnownColor(value);
                m_record.IsAutomatic = false;
            }
        }

        public ExcelColors BackgroundKnownColor
        {
            get { return m_backColor.ResolveKnownColor(Book); }
            set
            {
                m_backColor.SetKnownColor(value);
                m_record.IsAutomatic = false;
            }
        }

        private IWorkbook Book
        {
            get { return FindParent(typeof(XlsWorkbook), true) as IWorkbook; }
        }

        internal void Serialize(IList<IRecordStorage> records)
        {
            IWorkbook book = Book;
            m_record.ForegroundColorIndex = m_foreColor.ResolveKnownColor(book);
            m_record.ForegroundArgb = m_foreColor.ToDrawingColor(book).ToArgb() & 0xFFFFFF;
            m_record.BackgroundColorIndex = m_backColor.ResolveKnownColor(book);
            m_record.BackgroundColor = m_backColor.ToDrawingColor(book);
            records.Add((IRecordStorage)m_record.Clone());
        }

        internal XlsChartInterior Clone(object parent)
        {
            XlsChartInterior result = (XlsChartInterior)MemberwiseClone();
            result.SetParent(parent);
            result.m_record = (AreaFormatRecord)m_record.Clone();
            result.m_foreColor = m_foreColor.Clone();
            result.m_backColor = m_backColor.Clone();
            return result;
        }
    }
}

namespace MellaRio.Charts
{
    public class ChartBorder : MellaRio.Core.Spreadsheet.Charts.XlsChartBorder
    {
        internal ChartBorder(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal ChartBorder(IApplicationContext application, object parent, ChartBorderRecord record)
            : base(application, parent, record)
        {
        }
    }

    public class ChartInterior : MellaRio.Core.Spreadsheet.Charts.XlsChartInterior
    {
        internal ChartInterior(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal ChartInterior(IApplicationContext application, object parent, AreaFormatRecord record)
            : base(application, parent, record)
        {
        }
    }
}

namespace MellaRio.Core
{
    // The fill and line of a chart element as the spPr writers read them (ChartTextAreaWriter.WriteFillBorderDetails).
    public interface IChartFillBorder
    {
        bool HasInterior { get; }

        MellaRio.Core.Spreadsheet.Charts.XlsChartInterior Interior { get; }

        IShapeFill Fill { get; }

        bool HasLineProperties { get; }

        MellaRio.Core.Spreadsheet.Charts.XlsChartBorder LineProperties { get; }

        bool HasFormat3D { get; }

        MellaRio.ChartShadow Shadow { get; }

        MellaRio.Format3D Format3D { get; }
    }
}
