/// <summary>
/// Holds shared string constants: page addresses for the vendor's product pages, a logo-removal
/// prompt, a vendor name and a product code. It also has one helper, IsBlank, which treats null,
/// empty and whitespace-only text as the same blank value.
/// </summary>
internal static class AppConstants
{
    internal const string BaseUrl = "http://www.vendor.example";
    internal const string BarcodeUrl = "http://www.vendor.example/Introduce/barcode-for-net-introduce.html";
    internal const string PdfUrl = "http://www.vendor.example/Introduce/pdf-for-net-introduce.html";
    internal const string ExcelUrl = "http://www.vendor.example/Introduce/excel-for-net-introduce.html";
    internal const string WordUrl = "http://www.vendor.example/Introduce/word-for-net-introduce.html";
    internal const string DataExportUrl = "http://www.vendor.example/Introduce/free-dataexport-component.html";
    internal const string FreePdfUrl = "http://www.vendor.example/Introduce/free-pdf-component.html";
    internal const string FreeXlsUrl = "http://www.vendor.example/Introduce/free-xls-component.html";
    internal const string FreeDocUrl = "http://www.vendor.example/Introduce/free-doc-component.html";
    internal const string FreePresentationUrl = "http://www.vendor.example/Introduce/free-presentation-component.html";
    internal const string ShareUrl = "http://www.vendor.example/Misc/share.html";
    internal const string LogoRemovalMessage = "Click here to acquire a free key for removing logo";
    internal const string VendorName = "examplevendor";
    internal const string ProductCode = "sbpaire";

    /// <summary>
    /// Returns true for null; otherwise trims whitespace and tests for zero length, so "" and "
    /// \t" both give true while " a " gives false.
    /// </summary>
    public static bool IsBlank(string text)
    {
        if (text != null)
        {
            return text.Trim().Length == 0;
        }
        return true;
    }
}
