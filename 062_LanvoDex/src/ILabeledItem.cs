// A text run of a basic-layout paragraph (015 TextElement3 implements it; LayoutTokenizer and TextTokenizer split its text into tokens, each token keeps it as its owner): its page resources (IDataSource) and its text.
internal interface ILabeledItem : IDataSource
{
    string Label();
}
