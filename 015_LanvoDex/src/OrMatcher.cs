/// <summary>
/// Matches when either wrapped matcher matches, and tries the second only after the first rejects
/// the value.
/// </summary>
class OrMatcher<T0>: IMatcher<T0>
{
    private IMatcher<T0> first;
    private IMatcher<T0> second;

    internal OrMatcher(IMatcher<T0> A_0, IMatcher<T0> A_1)
    {
        first=A_0;
        second=A_1;
    }

    public bool Matches(T0 A_0)
    {
        if (!first.Matches(A_0))
            return second.Matches(A_0);
        return true;
    }
}
