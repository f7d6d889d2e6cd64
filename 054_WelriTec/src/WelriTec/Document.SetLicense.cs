// Written from its caller, the WPF Word viewer 057 (DocDocumentViewer.SetupLicense): the viewer hands the document the licence
// it works under. As the library's other licence entry point of this kind (LanvoDex PdfDocument.InternalLicense, whose setter
// only passes the licence on to the document it holds), the licence is only kept: no check reads it, and the document's licence
// type comes from the licence provider (Document.LicenseType, the stand-in: no licence, evaluation).
namespace WelriTec
{
	public partial class Document
	{
		private Spire.License.InternalLicense m_internalLicense;

		/// <summary>
		/// Keeps the licence a viewer hands the document; it grants nothing.
		/// </summary>
		public void SetLicense(Spire.License.InternalLicense license)
		{
			m_internalLicense = license;
		}
	}
}
