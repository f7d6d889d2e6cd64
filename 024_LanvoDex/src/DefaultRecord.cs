/// <summary>
/// Adds nothing to FixedSizeRecord, so it keeps that class's 8-byte size and ObjectRecord
/// descriptor.
/// </summary>
internal class DefaultRecord : FixedSizeRecord
{
}
