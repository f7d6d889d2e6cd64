/// <summary>
/// Gives a LayoutHostAdapter a way back to a PdfDocumentWriter. Each Host accessor returns one
/// writer getter's result, Adapter returns the single adapter built in the constructor, and
/// NextVersion counts up.
/// </summary>
internal class HostAdapterOwner
{
    private int version;
    private readonly PdfDocumentWriter writer;
    private readonly LayoutHostAdapter adapter;

    public HostAdapterOwner(PdfDocumentWriter documentWriter)
    {
        this.writer = documentWriter;
        // The writer is assigned first, so the owner handed to the adapter already forwards to it.
        this.adapter = new LayoutHostAdapter(this);
    }

    internal int NextVersion()
    {
        // Increments before returning, so the first call gives 1.
        return this.version = this.version + 1;
    }

    internal CompressionOptions2 HostService()
    {
        return this.writer.GetSettings();
    }

    internal PdfResourceManager HostResources()
    {
        return this.writer.GetViewerPreferences();
    }

    internal ObjectWriter HostOptions()
    {
        return this.writer.GetObjectWriter();
    }

    internal ContextInfo HostContext()
    {
        return this.writer.GetTrailerBuilder();
    }

    internal ChainedResourceList HostState()
    {
        return this.writer.GetResourceSet();
    }

    internal OutputIntent HostSource()
    {
        return this.writer.GetOutputIntent();
    }

    internal LayoutHostAdapter Adapter()
    {
        return this.adapter;
    }

    internal PdfEncryptionHandler HostDocument()
    {
        return this.writer.GetPageTreeRoot();
    }
}
