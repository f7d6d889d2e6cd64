/*
 * Decides for each node whether it passes a filter, either by a name read from the node or by its
 * (prefix, base URI) pair, with Accept returning 1 for a pass and 3 otherwise. Whichever list is
 * non-null picks the mode, and a wildcard entry lets every node pass.
 */
using System.Collections.Generic;

internal class AttributeFilter : ElementState
{
    // Fields
    private readonly IList<string> names;
    private readonly IList<KeyValuePair<string, string>> pairs;
    private readonly bool matchesAllNames;
    private readonly bool matchesAllPairs;

    // Methods
    public AttributeFilter(IEnumerable<string> names, string wildcard)
    {
        this.names = new List<string>(names);
        this.pairs = null;
        // Only an exact wildcard entry switches to match-all; every other entry is compared
        // literally.
        this.matchesAllNames = this.names.Contains(wildcard);
    }

    public AttributeFilter(IEnumerable<KeyValuePair<string, string>> pairs, string wildcard)
    {
        this.names = null;
        this.pairs = new List<KeyValuePair<string, string>>(pairs);
        // Only a pair with the wildcard on both sides matches all; a pair with the wildcard on one
        // side is compared literally.
        this.matchesAllPairs = this.pairs.Contains(new KeyValuePair<string, string>(wildcard, wildcard));
    }

    /// <summary>
    /// Chains with an empty list, so the flag starts false and is set here from the single name.
    /// </summary>
    public AttributeFilter(string name, string wildcard) : this(new List<string>(), wildcard)
    {
        this.names.Add(name);
        this.matchesAllNames = name == wildcard;
    }

    public AttributeFilter(string first, string second, string wildcard) : this(new List<KeyValuePair<string, string>>(), wildcard)
    {
        this.pairs.Add(new KeyValuePair<string, string>(first, second));
        this.matchesAllPairs = (second == wildcard) && (first == wildcard);
    }

    public virtual short Accept(DomNode2 node)
    {
        if (this.names != null)
        {
            if (!this.matchesAllNames)
            {
                if (this.names.Contains(node.__nb1556dea32e9d0cdbfed038f()))
                {
                    return 1;
                }
                return 3;
            }
            return 1;
        }
        // The key is compared with the node's prefix and the value with its base URI.
        KeyValuePair<string, string> item = new KeyValuePair<string, string>(node.GetPrefix(), node.GetBaseUri());
        if (!this.matchesAllPairs)
        {
            if (this.pairs.Contains(item))
            {
                return 1;
            }
            return 3;
        }
        return 1;
    }
}
