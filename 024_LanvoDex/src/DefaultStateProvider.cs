/// <summary>
/// Implements DestinationObject by returning the same per-instance PdfDictionary as State, which is
/// reachable only through a DestinationObject reference.
/// </summary>
internal sealed class DefaultStateProvider : DestinationObject {
    PdfObject2 DestinationObject.State {
        get {
            return dictionary;
        }
    }
    private PdfDictionary dictionary = new PdfDictionary();
    public DefaultStateProvider() {
    }
}
