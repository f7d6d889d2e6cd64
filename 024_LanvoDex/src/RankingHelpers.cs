/// <summary>
/// Orders selectors and declarations by numeric weight, so the two Compare overloads can serve as
/// sort comparisons. Rank scores a selector tree by summing leaf scores through binary nodes, and
/// Cost adds fixed bonuses for important declarations and for user sheets.
/// </summary>
static class RankingHelpers
{
    public static int Compare(SelectorBase A_0, SelectorBase A_1)
    {
    	return Rank(A_0).CompareTo(Rank(A_1));
    }

    public static int Compare(Declaration A_0, Declaration A_1)
    {
    	return Cost(A_0).CompareTo(Cost(A_1));
    }

    public static int Cost(Declaration A_0)
    {
    	int a = Rank(A_0.Selector());
    	if (A_0.IsImportant())
    	{
    		a += 1000;
    	}
    	// GetSourceType unwraps indexed sources first, so a user sheet reached through an index
    	// still gets the 10000 bonus.
    	if (GetSourceType(A_0.Rule().Sheet().Source()) == StyleSource.SourceType.User)
    	{
    		a += 10000;
    	}
    	return a;
    }

    public static StyleSource.SourceType GetSourceType(StyleSource A_0)
    {
    	if (A_0.Type() == StyleSource.SourceType.Indexed)
    	{
    		return GetSourceType(((IIndexedSource)A_0).Source());
        }
    	return A_0.Type();
    }

    public static int Rank(SelectorBase A_0)
    {
    	if (A_0 is WrapperNode)
    	{
    		A_0 = ((WrapperNode)A_0).Inner();
    	}
    	if (A_0 is NodeMatchRule)
    	{
    		return 0;
    	}
    	if (A_0 is NamedActionRule)
    	{
    		return 100;
    	}
    	if (A_0 is DescriptorMatcher)
    	{
    		return 10;
    	}
    	if (A_0 is ColumnRef)
    	{
    		return 10;
    	}
    	if (A_0 is AttributeSelector)
    	{
    		return 10;
    	}
    	if (A_0 is ElementTypeSelector2)
    	{
    		return 1;
    	}
    	if (A_0 is ConstNode)
    	{
    		return 1;
    	}
    	// Any other selector is read as a binary node, so one side worth 1 and another worth 10
    	// give 11.
    	BinaryExpression last = A_0 as BinaryExpression;
    	return Rank(last.Left()) + Rank(last.Right());
    }
}
