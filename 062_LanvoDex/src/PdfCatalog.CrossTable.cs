// The cross table a loaded catalog resolves its entries through (set by the (PdfCrossTable, dictionary)
// ctor, read by GetCrossTable); the catalog file declares no field for it.
internal partial class PdfCatalog
{
    private PdfCrossTable crossTable;
}
