// The line-breaker source 015 MetafileRecordBuilder hands the basic text layout for EMF+ strings: the plain line builder 015 LineLayoutBuilder, as 015 SessionAdapter and 062 ShapeContext give it (015 LineBreakSource's LineBreakLayout, which also splits over-long words, needs members LineLayoutBuilder lacks).
internal class DefaultResourceSource : IResourceSource2
{
    public IListTransformer CreateTransformer()
    {
        return new LineLayoutBuilder();
    }
}
