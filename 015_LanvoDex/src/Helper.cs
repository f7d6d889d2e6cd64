/*
 * Expands a set of allowed states: for each state that is a key in the transition table, it
 * appends the state that key maps to.
 */
using System.Collections;

internal abstract class Helper : IParser
{
    /// <summary>
    /// Keys and values are used as ints, so both must be boxed ints.
    /// </summary>
    readonly Hashtable transitions;

    protected Helper(Hashtable transitions)
    {
        this.transitions = transitions;
    }

    internal override void Yield(ArrayList allowed)
    {
        // Followers are gathered first because adding to allowed while enumerating it would throw.
        // Appended followers are not expanded again, and duplicates are not filtered.
        var followers = new ArrayList();

        foreach (int s in allowed)
        {
            if (transitions.ContainsKey(s))
                followers.Add(transitions[s]);
        }

        foreach (int c in followers)
            allowed.Add(c);
    }
}
