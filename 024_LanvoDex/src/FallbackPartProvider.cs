/// <summary>
/// Returns a new EmptyContentPart as the ContentPart on every CreatePart call.
/// </summary>
class FallbackPartProvider : PartBase
{
    public ContentPart CreatePart()
    {
        return new EmptyContentPart();
    }
}
