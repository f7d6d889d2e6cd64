/// <summary>
/// Contentless run model that the header and footer parser's AddBlank method appends.
/// </summary>
internal class BlankRun : ModelBase
{
    public BlankRun()
    {
    }
}
