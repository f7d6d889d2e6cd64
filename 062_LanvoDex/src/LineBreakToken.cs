// A line break among the content blocks of a basic-layout paragraph (015 ContentAdapter and 062 TextBodyAdapter are one): 015 LayoutTokenizer adds a break span for it instead of text tokens.
internal interface LineBreakToken : IDataSource
{
}
