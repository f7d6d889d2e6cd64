/// <summary>
/// Maps a page number to one of several byte-array pages, either directly or through an index table
/// read at a fixed offset; after the parameterless constructor, Initialize must run before GetPage.
/// </summary>
internal class PageTable
{
    #region Private member

    private byte[][] pages;

    private int[] pageIndices;

    private int offset;

    #endregion

    #region Constructors
    public PageTable()
    {

    }

    public PageTable(byte[][] pages, int[] pageIndices, int offset)
    {
        this.Initialize(pages, pageIndices, offset);
    }
    #endregion

    public void Initialize(byte[][] pages, int[] pageIndices, int offset)
    {
        this.pages = pages;
        this.pageIndices = pageIndices;
        this.offset = offset;
    }

    public byte[] GetPage(int index)
    {
        // A null index table means pages are addressed directly and the offset is ignored.
        if (this.pageIndices == null)
        {
            return this.pages[index];
        }

        // For example, with offset 3, index 2 reads pageIndices[5] and returns the page that entry
        // names.
        return this.pages[this.pageIndices[index + this.offset]];
    }
}
