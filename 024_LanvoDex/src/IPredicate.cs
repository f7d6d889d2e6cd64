/// <summary>
/// Tests whether an item candidate matches, returning true or false.
/// </summary>
internal interface IPredicate
{
    bool Matches(IItemCandidate candidate);
}
