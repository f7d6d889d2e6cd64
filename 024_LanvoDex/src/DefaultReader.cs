/// <summary>
/// Adds nothing to RecordReaderBase; all behavior comes from that base.
/// </summary>
internal class DefaultReader : RecordReaderBase
{
}
