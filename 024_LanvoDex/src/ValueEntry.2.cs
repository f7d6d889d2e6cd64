/// <summary>
/// Pairs an integer rank with an IValue payload.
/// </summary>
internal struct ValueEntry
{
    public int Rank;
    public IValue Payload;
}
