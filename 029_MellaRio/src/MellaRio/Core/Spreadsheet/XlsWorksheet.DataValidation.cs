// Part of XlsWorksheet held by no folder: the sheet's data validation table, which the range, the spreadsheet XML
// reader and writer (DVTable, made when first asked for) and the workbook's shape numbering (InnerDVTable) use.
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        private XlsDataValidationTable m_dvTable;

        public XlsDataValidationTable DVTable
        {
            get
            {
                if (m_dvTable == null)
                {
                    m_dvTable = new XlsDataValidationTable(AppImplementation, this);
                }
                return m_dvTable;
            }
        }

        internal XlsDataValidationTable InnerDVTable
        {
            get { return m_dvTable; }
        }
    }
}
