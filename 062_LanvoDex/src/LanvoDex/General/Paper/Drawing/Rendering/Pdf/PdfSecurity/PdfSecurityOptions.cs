// The security settings of the rendering PDF writer (passwords and the permissions it turns into /P). Written from its
// callers: the writer settings hold it (062 PdfWriterSettings.SecurityOptions, 024 PdfWriterOptions), the document
// writers hand it to the standard security handler (062 PdfRc4SecurityHandler, 015 PdfSecurityHandler /
// StandardSecurityHandler, 024 PdfEncryptionHandler), which reads the two passwords and the eight permission flags.
namespace LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity
{
    internal class PdfSecurityOptions
    {
        public string UserPassword { get; set; }

        public string OwnerPassword { get; set; }

        public bool PrintPermission { get; set; }

        public bool FullQualityPrintPermission { get; set; }

        public bool ModifyDocumentPermission { get; set; }

        public bool ExtractContentPermission { get; set; }

        public bool ExtractContentPermissionObsolete { get; set; }

        public bool AnnotationsPermission { get; set; }

        public bool FillFormsPermission { get; set; }

        public bool AssembleDocumentPermission { get; set; }
    }
}
