// Written for this build: no folder holds PdfPermissionsFlags; its callers name only Default.
using System;

namespace LanvoDex.Security
{
    [Flags]
    public enum PdfPermissionsFlags
    {
        Default = 0
    }
}
