/// <summary>
/// Supplies empty, overridable Write hooks for paths and clip paths.
/// </summary>
internal abstract class ContentWriterBase
{
    protected ContentWriterBase(){}
    internal virtual void Write(PdfPath2 A_0)
    {
        return;
    }
    internal virtual void Write(PdfClipPath A_0)
    {
    }
}
