// Written from its callers: the module names the capture handlers use (AutoModule) and PublicConstDefines.
using comet.Enums;

namespace comet.Tools
{
    /// <summary>
    /// Modules as the capture handlers name them (see ModuleType). Business cards are shot in the
    /// Book module, whose left/right page split (ZpMode) they use.
    /// </summary>
    public enum AutoModule
    {
        FileMode = ModuleType.Document,
        BookMode = ModuleType.Book,
        BusinessCardMode = ModuleType.Book,
        IDCardMode = ModuleType.Cert,
        VedioMode = ModuleType.Record,
        BarcodeMode = ModuleType.Barcode
    }

    public static class PublicConstDefines
    {
        /// <summary>DPI used when the settings window's DPI box is empty (CfgHandle.DpiValue's default).</summary>
        public const int DEFAULT_DPIVALUE = 300;
    }
}
