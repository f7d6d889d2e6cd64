using LanvoDex.General.Paper.Css.Model;

// The scoped merge the resolver calls (StyleResolver: parent/sheet/rule/inline sets merged under their ScopeType) and the
// class's own MergeFrom(other, comparer) calls as Combine(other, ScopeType.None, comparer): every declaration of the other
// set goes through the per-declaration Combine with that scope (a shorthand's parts one by one, as Combine does for a
// MultiValueProperty's items).
internal partial class CascadedStyleSet
{
    internal void MergeFrom(CascadedStyleSet other, ScopeType scope, MatchContext comparer)
    {
        Combine(other, scope, comparer);
    }

    private void Combine(CascadedStyleSet other, ScopeType scope, MatchContext comparer)
    {
        foreach (StyleEntry entry in other._globalPropertyNameMappingStyleDeclarations.Values)
        {
            MultiValueProperty shorthand = entry.Value() as MultiValueProperty;
            if (shorthand != null)
                Combine(shorthand, comparer, scope);
            else
                Combine(entry.Value(), comparer, scope);
        }
    }
}
