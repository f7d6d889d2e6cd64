// Written from its caller: the .xlsx sheet format reader (WorksheetXmlReader.GetActivePane ReadSheetFormat)
// clears this flag when the sheetFormatPr says rows are hidden by default (zeroHeight): the rows no longer stand at the
// default row height (MS-XLS DefaultRowHeight: with fDyZero the default height is that of hidden rows). Set until cleared.
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetup
    {
        private bool m_bDefaultRowHeight = true;

        internal bool DefaultRowHeightFlag
        {
            get { return m_bDefaultRowHeight; }
            set { m_bDefaultRowHeight = value; }
        }
    }
}
