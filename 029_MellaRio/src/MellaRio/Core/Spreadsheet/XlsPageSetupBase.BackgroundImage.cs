// Written from its callers: the sheet's background picture, the BITMAP record (MS-XLS 2.4.19) that
// XlsPageSetupBase reads (ParseRecord), writes (Serialize, FillStream), sizes and hands out as BackgoundImage.
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsPageSetupBase
    {
        [System.CLSCompliant(false)]
        internal BitmapRecord m_backgroundImage;
    }
}
