/// <summary>
/// Overrides ProcessEntry with an empty body, so no entry is processed.
/// </summary>
internal class RecordProcessor : sprᾈ
{
    protected override void ProcessEntry(DocumentContext context, int index)
    {
    }
}
