/// <summary>
/// Exposes a document, scaling, column selection and an element snapshot.
/// </summary>
internal interface IDocumentState
{
    StyleItem Document();

    void Scale(double A_0);

    void Select(ColumnBase A_0, bool A_1);

    IElement Snapshot();
}
