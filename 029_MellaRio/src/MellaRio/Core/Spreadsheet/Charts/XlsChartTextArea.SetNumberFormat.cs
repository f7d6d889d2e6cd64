// Written from its caller (ChartParser.ResolveErrorBarInclude ReadTrendLineName: the c:numFmt@formatCode of a trend line's label,
// c:trendlineLbl, ECMA-376 21.2.2.211): the number format the label shows its numbers (the equation's coefficients, the
// R-squared value) in, kept as read, as XlsChartDataLabels keeps the one of the data labels; null where none was read.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartTextArea
    {
        private string m_numberFormat;

        internal string NumberFormat
        {
            get { return m_numberFormat; }
        }

        internal void SetNumberFormat(string value)
        {
            m_numberFormat = value;
        }
    }
}
