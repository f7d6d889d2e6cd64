// Second part of XlsPageSetupBase, held by no folder: whether gridlines and row/column headings are printed, as the
// xlsx print options reader and writer set and read them through IPageSetupBase (a worksheet's XlsPageSetup keeps
// them in the BIFF PRINTGRIDLINES/PRINTHEADERS records).
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetupBase
    {
        private bool m_bPrintGridlines;
        private bool m_bPrintHeadings;

        public virtual bool IsPrintGridlines
        {
            get { return m_bPrintGridlines; }
            set { m_bPrintGridlines = value; }
        }

        public virtual bool IsPrintHeadings
        {
            get { return m_bPrintHeadings; }
            set { m_bPrintHeadings = value; }
        }
    }
}
