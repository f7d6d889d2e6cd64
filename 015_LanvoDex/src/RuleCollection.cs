/*
 * Keeps declarations in insertion order and resolves styles from them. The context indexer merges
 * the blocks of matching declarations into one StyleSet, in list order. It skips user-source rules
 * unless includeUser is set.
 */
using System.Collections.Generic;
using System.Text;

internal class RuleCollection : IKeyedCollection
{
    private readonly List<Declaration> _rules;

    public RuleCollection()
    {
        this._rules = new List<Declaration>();
    }

    public int Count
    {
        get { return this._rules.Count; }
    }

    public void Add(Declaration rule)
    {
        this._rules.Add(rule);
    }

    StyleSet IKeyedCollection.this[MatchContext context, bool includeUser]
    {
        get
        {
            var prd = new StyleSet();

            foreach (var value in this)
            {
                var source = SpecificityComparer.GetSourceType(value.Selector.Token.Context.Source);
                if (!includeUser && source == CssSource.SourceType.User) continue;
                if (value.IsMatch(context) == false) continue;

                var style = value.Block as DeclarationBlock;
                prd.Merge(style.GetStyles(), context);
            }
            // Callers get null rather than an empty set when the merge produced no styles.
            if (prd.Count == 0) return null;
            return prd;
        }
    }

    public IEnumerator<Declaration> GetEnumerator()
    {
        return this._rules.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        foreach (var rule in this._rules)
        {
            sb.Append(rule + LanvoDex.Actions.PdfNamedAction.b("", 71));
        }
        if (sb.Length == 0)
        {
            return string.Empty;
        }
        // Drops the last character of the text, which comes from what was appended after the final
        // rule.
        return sb.ToString(0, sb.Length - 1);
    }

    public StyleSet this[ActionFilterBase selectorContext]
    {
        get
        {
            // Returns the styles of the first declaration whose selector equals the given one.
            // When none matches, it returns a new empty set, not null.
            foreach (var rule in this)
            {
                if (!rule.Selector.Equals(selectorContext))
                {
                    continue;
                }
                return (rule.Block as DeclarationBlock).GetStyles();
            }

            return new StyleSet();
        }
    }

    public Declaration this[int index]
    {
        get { return this._rules[index]; }
    }
}
