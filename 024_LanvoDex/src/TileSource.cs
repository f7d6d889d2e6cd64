/// <summary>
/// Stores a merging flag, an array of new entries and a command count on an ImageBase.
/// </summary>
class TileSource : ImageBase
{
    /// <summary>Ctor</summary>
    public TileSource(ExecutionContext pdfDocument, bool bMerging, int[] aNew, int cmdC)
        : base(pdfDocument)
    {
        merging = bMerging;
        newEntries = aNew;
        commandCount = cmdC;
    }

}
