/*
 * Matches filter items either by name or by key and value pair, returning 1 on a match and 3
 * otherwise. Each instance uses one mode: the name constructors leave pairs null and the pair
 * constructors leave names null, and Evaluate picks the mode by testing names for null. A wildcard
 * entry, checked once at construction, makes every item match.
 */
using System;
using System.Collections.Generic;

internal class NameFilter : ItemFilter
{
    private readonly IList<string> names;
    private readonly IList<KeyValuePair<string, string>> pairs;
    private readonly bool namesMatchAll;
    private readonly bool pairsMatchAll;

    public NameFilter(IEnumerable<string> names, string wildcard)
    {
        this.names = new List<string>(names);
        pairs = null;
        namesMatchAll = this.names.Contains(wildcard);
    }

    public NameFilter(IEnumerable<KeyValuePair<string, string>> pairs, string wildcard)
    {
        names = null;
        this.pairs = new List<KeyValuePair<string, string>>(pairs);
        pairsMatchAll = this.pairs.Contains(new KeyValuePair<string, string>(wildcard, wildcard));
    }

    public NameFilter(string name, string wildcard) : this(new List<string>(), wildcard)
    {
        names.Add(name);
        // Recomputed here because the chained constructor tested the wildcard against an empty
        // list.
        namesMatchAll = name == wildcard;
    }

    public NameFilter(string key, string value, string wildcard) : this(new List<KeyValuePair<string, string>>(), wildcard)
    {
        pairs.Add(new KeyValuePair<string, string>(key, value));
        // Only a pair whose key and value both equal the wildcard matches everything; a wildcard
        // in just one half is compared literally.
        pairsMatchAll = value == wildcard && key == wildcard;
    }

    public virtual short Evaluate(FilterItem item)
    {
        if (names != null)
        {
            if (namesMatchAll)
            {
                return 1;
            }

            if (names.Contains(item.GetName()))
            {
                return 1;
            }
            else
            {
                return 3;
            }
        }

        KeyValuePair<string, string> k = new KeyValuePair<string, string>(item.GetKey(), item.GetValue());

        if (pairsMatchAll)
        {
            return 1;
        }

        if (pairs.Contains(k))
        {
            return 1;
        }

        return 3;
    }
}
