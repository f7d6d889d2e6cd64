/// <summary>
/// Returns a PdfObjectDictionary, created with the provider, as its Content.
/// </summary>
internal sealed class StoreProvider : IProvider2
{
    private PdfObjectDictionary dictionary = new PdfObjectDictionary();

    public StoreProvider()
    {
    }

    IEnabledState IProvider2.Content()
    {
        return dictionary;
    }
}
