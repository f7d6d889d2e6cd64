/// <summary>
/// Fixes the format reported to its base class as Word.
/// </summary>
internal class DefaultResultProvider : OleObjectEmbedder
{
    public override DocumentFormat Format
    {
        get
        {
            return DocumentFormat.Word;
        }
    }
}
