/// <summary>
/// Returns the value of the first matcher, in array order, that accepts both code-name pairs, so
/// earlier entries win over later ones; returns 0 when none matches.
/// </summary>
internal class MatcherChain
{
    internal belsarel98[] matchers;

    internal MatcherChain(belsarel98[] matchers)
    {
        this.matchers = matchers;
    }

    internal virtual float FindValue(int firstCode, int secondCode, string firstName, string secondName)
    {
        for (int i = 0; i < matchers.Length; i++)
        {
            if (matchers[i].__n6b86b273ff34fce19d6b804e(firstCode, firstName) && matchers[i].__n5feceb66ffc86f38d952786c(secondCode, secondName))
            {
                return matchers[i].__n5feceb66ffc86f38d952786c();
            }
        }
        return 0f;
    }
}
