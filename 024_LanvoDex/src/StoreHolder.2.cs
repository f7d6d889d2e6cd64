internal sealed class StoreHolder : IPdfWrapper
{
    /// <summary>
    /// Created once per holder, so every read of the wrapper property returns this same dictionary.
    /// </summary>
    PdfDictionary dictionary = new PdfDictionary();

    PdfObject IPdfWrapper.__n6b86b273ff34fce19d6b804e
    {
        get { return dictionary; }
    }
}
