// A paragraph of the basic text layout as 015 ParagraphLayout and LayoutTokenizer read it (015 TextElement3 implements it): its content blocks (text runs, line breaks) and its paragraph format.
internal interface ElementCollectionBase
{
    IDataSource[] ContentBlocks();

    ITextLayout Style();
}
