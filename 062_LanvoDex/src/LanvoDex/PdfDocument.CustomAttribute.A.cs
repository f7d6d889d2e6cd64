// PdfDocument.SetCustomAttribute, called by the spreadsheet converter (MellaRio ZalviTraer, ComponentUtilities): it hands
// the caller's own platform licence on to the document it writes, as the internal InternalLicense setter does; the
// document's licence test (LicenseValidator.IsLicenseValid) decides what it is worth.
using Spire.License;

namespace LanvoDex
{
    public partial class PdfDocument
    {
        public void SetCustomAttribute(InternalLicense license)
        {
            InternalLicense = license;
        }
    }
}
