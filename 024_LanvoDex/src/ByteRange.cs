/// <summary>
/// Carries a single int length with no accompanying offset or data.
/// </summary>
internal struct ByteRange
{
    public int Length;
}
