/// <summary>
/// Inherits everything from RecordSpecFactory and adds no members of its own.
/// </summary>
internal class DefaultRecordSpecFactory:RecordSpecFactory
{
}
