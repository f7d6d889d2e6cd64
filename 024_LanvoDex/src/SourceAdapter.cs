/// <summary>
/// Builds one Gateway from the document content and resources, returned by every GetSource call.
/// </summary>
class SourceAdapter : ProviderBase, ISourceProvider
{
    private readonly Gateway gateway;

    public SourceAdapter(Document document, Resources resources)
    {
        this.gateway = new Gateway(document.Content(), resources);
    }

    Source ISourceProvider.GetSource()
    {
        return gateway;
    }
}
