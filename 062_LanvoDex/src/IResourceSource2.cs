// The source of the line breaker the basic text layout uses (015 SessionAdapter and LineBreakSource implement it; 015 ParagraphLayout and TextLayouter hold it).
internal interface IResourceSource2
{
    IListTransformer CreateTransformer();
}
