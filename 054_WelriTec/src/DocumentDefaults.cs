/// <summary>
/// Holds a single static ApplyDefaults entry point, and the private constructor prevents
/// instantiation.
/// </summary>
internal class DocumentDefaults
{
    private DocumentDefaults()
    {
    }

    internal static void ApplyDefaults(DocumentContext4 documentContext, PlaceholderElement element)
    {
    }
}
