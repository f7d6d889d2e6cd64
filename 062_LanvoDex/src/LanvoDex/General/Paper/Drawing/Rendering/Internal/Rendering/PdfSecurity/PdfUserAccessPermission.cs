// The user access permissions of the standard security handler (the /P entry), as its callers build them
// (015 PdfSecurityHandler/StandardSecurityHandler, 062 PdfRc4SecurityHandler: (int)permissions is written as /P after
// the reserved bits are set). Held by no folder; the values are the permission bits of ISO 32000-1 Table 22
// (bit 3 print, 4 modify, 5 copy/extract content, 6 annotations, 9 fill forms, 11 assemble, 12 full-quality print).
// Namespace as 024 PdfEncryptionHandler names it and 015 imports it; global alias in RenamedTypes.PdfCore.cs.
using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity
{
    [Flags]
    internal enum PdfUserAccessPermission
    {
        None = 0,
        PermitPrint = 1 << 2,
        PermitModifyDocument = 1 << 3,
        PermitExtractContent = 1 << 4,
        PermitAnnotations = 1 << 5,
        PermitFormsFill = 1 << 8,
        PermitAssembleDocument = 1 << 10,
        PermitFullQualityPrint = 1 << 11
    }
}
