/// <summary>
/// Inherits all ArrayRecord behavior unchanged, including RecordEntry entries and size 8.
/// </summary>
internal class LegacyArrayRecord : ArrayRecord
{
}
