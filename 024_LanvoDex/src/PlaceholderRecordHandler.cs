/// <summary>
/// Adds no members of its own; its constructor only hands the spr3097 owner to RecordHandlerBase.
/// </summary>
internal class PlaceholderRecordHandler : RecordHandlerBase
{
    internal PlaceholderRecordHandler(spr3097 owner)
        : base(owner)
    {
    }
}
