// Class held by no folder: a worksheet's page setup (IWorksheet.PageSetup), over XlsPageSetupBase: the print
// gridlines/headings flags read from and written to their BIFF records (PRINTHEADERS, PRINTGRIDLINES, before the
// header), and where outline summary rows and columns stand (below / right unless the file says otherwise).
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetup : XlsPageSetupBase, IPageSetup
    {
        private bool m_bSummaryRowBelow = true;
        private bool m_bSummaryColumnRight = true;

        internal XlsPageSetup(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // The relation id of the sheet's printer settings part (the xlsx pageSetup r:id; null: none).
        internal string RelationId { get; set; }

        public bool IsSummaryRowBelow
        {
            get { return m_bSummaryRowBelow; }
            set { m_bSummaryRowBelow = value; }
        }

        public bool IsSummaryColumnRight
        {
            get { return m_bSummaryColumnRight; }
            set { m_bSummaryColumnRight = value; }
        }

        internal override void SerializeStartRecords(RecordArrayList records)
        {
            base.SerializeStartRecords(records);
            PrintHeadersRecord headers = (PrintHeadersRecord)RecordFactory.CreateRecord(TBIFFRecord.PrintHeaders);
            headers.HeaderOptions = (ushort)(IsPrintHeadings ? 1 : 0);
            records.Add(headers);
            PrintGridlinesRecord gridlines = (PrintGridlinesRecord)RecordFactory.CreateRecord(TBIFFRecord.PrintGridlines);
            gridlines.Flags((ushort)(IsPrintGridlines ? 1 : 0));
            records.Add(gridlines);
        }

        internal override bool ParseRecord(BiffRecordRaw record)
        {
            switch (record.TypeCode)
            {
                case TBIFFRecord.PrintHeaders:
                    IsPrintHeadings = ((PrintHeadersRecord)record).HeaderOptions != 0;
                    return true;
                case TBIFFRecord.PrintGridlines:
                    IsPrintGridlines = ((PrintGridlinesRecord)record).Flags() != 0;
                    return true;
                default:
                    return base.ParseRecord(record);
            }
        }
    }
}
