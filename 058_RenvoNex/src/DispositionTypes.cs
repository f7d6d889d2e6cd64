/// <summary>
/// Holds the two disposition strings; the private constructor blocks instances.
/// </summary>
internal sealed class DispositionTypes
{
    public const string AttachmentDisposition = "attachment";
    public const string InlineDisposition = "inline";
    private DispositionTypes() { }
}
