/*
 * Wraps a TokenNode list that only internal code can append to. Callers read it by count, index or
 * enumeration, and HasItems turns true once any child is added.
 */
using System.Collections;
using System.Collections.Generic;

class ItemList : IEnumerable<TokenNode>
{
    private List<TokenNode> children = new List<TokenNode>();

    internal void Add(TokenNode child)
    {
       children.Add(child);
    }

    public bool HasItems
    {
        get { return children.Count != 0; }
    }

    public int Count
    {
        get { return children.Count; }
    }

    public TokenNode this[int i]
    {
        // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the underlying
        // List.
        get { return children[i]; }
    }

    public IEnumerator<TokenNode> GetEnumerator()
    {
            return children.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
