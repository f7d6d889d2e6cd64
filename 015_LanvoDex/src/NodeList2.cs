/*
 * Holds an ordered list of selector holders and turns them into cascaded style sets. One indexer
 * looks up a single holder by its selector. The interface indexer merges the flattened styles of
 * every holder that matches a context.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class NodeList2 : IIndexedCollection
{
    private readonly List<SelectorHolder> selectors;

    public NodeList2()
    {
        this.selectors = new List<SelectorHolder>();
    }

    public int Count
    {
        get { return this.selectors.Count; }
    }

    public void Add(SelectorHolder holder)
    {
        this.selectors.Add(holder);
    }

    public CascadedStyleSet this[AttributeSequence attributes]
    {
        get
        {
            // Linear scan in insertion order: the first holder whose selector equals the
            // attributes wins, and no match yields a new empty set rather than null.
            foreach (SelectorHolder holder in this.selectors)
            {
                if (holder.Selector().Equals((object)attributes))
                {
                    return (holder.CompiledSelector as NodeCollection2).Flatten();
                }
            }
            return new CascadedStyleSet();
        }
    }

    public SelectorHolder this[int index]
    {
        get { return this.selectors[index]; }
    }

    CascadedStyleSet IIndexedCollection.this[MatchContext context, bool includeUserStyles]
    {
        get
        {
            CascadedStyleSet result = new CascadedStyleSet();
            foreach (SelectorHolder holder in this)
            {
                StyleSource.SourceType sourceType = SelectorSpecificity.ToSourceType(holder.Selector().SourceToken.Origin.Kind);
                // Selectors of user origin are dropped unless the caller asks for them.
                if (!includeUserStyles && sourceType == StyleSource.SourceType.User)
                {
                    continue;
                }
                if (holder.MatchesContext(context))
                {
                    result.MergeFrom((holder.CompiledSelector as NodeCollection2).Flatten(), context);
                }
            }
            // Unlike the other indexer, an empty merge gives null, so callers must check for it.
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }
    }

    public IEnumerator<SelectorHolder> GetEnumerator()
    {
        return this.selectors.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (SelectorHolder holder in this.selectors)
        {
            builder.Append(string.Concat(holder, PdfNamedAction.b("", 4)));
        }
        // The last character appended is cut off; an empty list returns early, since ToString(0,
        // -1) would throw.
        if (builder.Length == 0)
        {
            return string.Empty;
        }
        return builder.ToString(0, builder.Length - 1);
    }
}
