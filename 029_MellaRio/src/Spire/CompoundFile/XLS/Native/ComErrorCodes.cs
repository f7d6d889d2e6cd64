using System;

namespace Spire.CompoundFile.XLS.Native {
    /// <summary>
    /// Non-CLS-compliant because of the uint base. E_FAIL and the other 0x8 codes exceed int range.
    /// </summary>
    [CLSCompliant(false)]
    internal enum ComErrorCodes:uint {
        S_OK = 0x00000000,
        S_FALSE = 0x00000001,
        E_FAIL = 0x80004005,
        E_NOTIMPL = 0x80004001,

        // This will be used if function parameters are of unsupported 
        // datatypes.
        E_INVALIDARG = 0x80070057,
        E_UNEXPECTED = 0x8000FFFF,
        DV_E_FORMATETC = 0x80040064,
        OLE_E_ADVISENOTSUPPORTED = 0x80040003,
    }
}
