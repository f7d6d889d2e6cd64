/// <summary>
/// Disposable cursor over DocumentNode2 nodes that exposes a position, a key and a root. Each Move
/// method returns a DocumentNode2, and Current can also be set directly.
/// </summary>
internal interface IRecordCursor : System.IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    DocumentNode2 Current();
    [System.Runtime.CompilerServices.SpecialName]
    int Position();
    [System.Runtime.CompilerServices.SpecialName]
    IRecordKey Key();
    [System.Runtime.CompilerServices.SpecialName]
    DocumentNode2 Root();
    [System.Runtime.CompilerServices.SpecialName]
    void Current(DocumentNode2 node);
    DocumentNode2 MoveFirst();
    DocumentNode2 MoveLast();
    DocumentNode2 MoveNext();
    DocumentNode2 MovePrevious();
    DocumentNode2 MoveToParent();
    DocumentNode2 MoveToFirstChild();
}
