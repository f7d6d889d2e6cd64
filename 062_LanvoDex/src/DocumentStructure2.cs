/// <summary>
/// Groups the shared parts of one document: six OffsetTable2 instances and one each of
/// GlyphMapping, Direction, CMapTable and ByteRange. All of them are created in the constructor and
/// never replaced. Every accessor returns the same instance on each call, so changes made through
/// one caller are seen by all others.
/// </summary>
internal class DocumentStructure2
{
    private OffsetTable2 pagesIndex;
    private OffsetTable2 fontsIndex;
    private OffsetTable2 imagesIndex;
    private OffsetTable2 annotationsIndex;
    private OffsetTable2 formsIndex;
    private OffsetTable2 bookmarksIndex;
    private GlyphMapping metadata;
    private Direction catalog;
    private CMapTable resourceTable;
    private ByteRange writerState;
    /// <summary>
    /// Builds every part up front, so no accessor ever returns null.
    /// </summary>
    public DocumentStructure2()
    {
        writerState = new ByteRange();
        resourceTable = new CMapTable();
        pagesIndex = new OffsetTable2();
        fontsIndex = new OffsetTable2();
        imagesIndex = new OffsetTable2();
        annotationsIndex = new OffsetTable2();
        formsIndex = new OffsetTable2();
        bookmarksIndex = new OffsetTable2();
        metadata = new GlyphMapping();
        catalog = new Direction();
    }
    public ByteRange WriterState()
    {
        return writerState;
    }
    public CMapTable ResourceTable()
    {
        return resourceTable;
    }
    public OffsetTable2 PagesIndex()
    {
        return pagesIndex;
    }
    public OffsetTable2 FontsIndex()
    {
        return fontsIndex;
    }
    public OffsetTable2 ImagesIndex()
    {
        return imagesIndex;
    }
    public OffsetTable2 AnnotationsIndex()
    {
        return annotationsIndex;
    }
    public OffsetTable2 FormsIndex()
    {
        return formsIndex;
    }
    public OffsetTable2 BookmarksIndex()
    {
        return bookmarksIndex;
    }
    public GlyphMapping Metadata()
    {
        return metadata;
    }
    public Direction Catalog()
    {
        return catalog;
    }
}
