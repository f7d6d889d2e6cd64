/// <summary>
/// Value struct pairing a PairKey with an IntPtrPair.
/// </summary>
internal struct PairEntry
{
    public PairKey Key;
    public IntPtrPair Value;
}
