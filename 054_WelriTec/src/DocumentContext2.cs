/// <summary>
/// Bundles the source document, options and target given to the constructor as three internal
/// fields.
/// </summary>
internal class DocumentContext2
{
    internal DocumentContext2(WelriTec.Document A_0, DocumentOptions2 A_1, DocumentTarget A_2)
    {
        this.SourceDocument = A_0;
        this.Options = A_1;
        this.Target = A_2;
    }

    internal WelriTec.Document SourceDocument;
    internal DocumentOptions2 Options;
    internal DocumentTarget Target;
}
