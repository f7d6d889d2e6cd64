/// <summary>
/// Holds the GSUB tag, and its empty Read parses no table data.
/// </summary>
internal class GsubTable : FontTable
{
    public const string GsubTag = "GSUB";

    public void Read()
    {
    }
}
