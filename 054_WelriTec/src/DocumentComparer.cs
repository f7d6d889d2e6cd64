/// <summary>
/// Compares an original and a revised document by building one DocumentComparison from both
/// documents, a transfer state and an optional change tracker, then wrapping it in a
/// ComparisonEngine held for the object's lifetime. The tracker-only constructor uses
/// TransferState.Value1, and the state-only one passes a null tracker. The interface method passes
/// only the revised object, flag and callback to the engine, not the original object.
/// </summary>
internal class DocumentComparer : IDocumentComparer
{
    private readonly ComparisonEngine engine;

    internal DocumentComparer(WelriTec.Document original, WelriTec.Document revised, ChangeTracker tracker)
        : this(original, revised, TransferState.Value1, tracker)
    {
    }

    internal DocumentComparer(WelriTec.Document original, WelriTec.Document revised, TransferState state)
        : this(original, revised, state, null)
    {
    }

    private DocumentComparer(WelriTec.Document original, WelriTec.Document revised, TransferState state, ChangeTracker tracker)
    {
        DocumentComparison comparison = new DocumentComparison(original, revised, state, tracker);
        engine = new ComparisonEngine(original, revised, comparison);
    }

    WelriTec.DocumentObject IDocumentComparer.imethod_0(WelriTec.DocumentObject originalObject, WelriTec.DocumentObject revisedObject, bool flag, IComparisonCallback callback)
    {
        return engine.method_1(revisedObject, flag, callback);
    }
}
