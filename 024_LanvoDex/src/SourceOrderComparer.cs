/*
 * Orders expressions and declarations by a numeric weight: expression ranks come from node kind
 * and are summed over composites, and declarations add fixed bonuses on top. Both comparers sort
 * ascending by these weights.
 */
using System;

internal static class SourceOrderComparer
{
	public static int CompareExpressions(ActionHelper left, ActionHelper right)
	{
		return GetExpressionRank(left).CompareTo(GetExpressionRank(right));
	}

	public static int CompareDeclarations(Declaration2 left, Declaration2 right)
	{
		return GetDeclarationWeight(left).CompareTo(GetDeclarationWeight(right));
	}

	/// <summary>
	/// The bonuses dwarf the ranks: a flagged declaration of rank 101 from a User source weighs
	/// 11101, while an unflagged one stays at 101.
	/// </summary>
	public static int GetDeclarationWeight(Declaration2 declaration)
	{
		int weight = GetExpressionRank(declaration.jak());
		if (!declaration.__n3fdba35f04dc8c462986c992())
		{
			return weight;
		}
		weight += 1000;
		if (GetSourceType(declaration.jai().ylb().aarz()) != CssError.SourceType.User)
		{
			return weight;
		}
		weight += 10000;
		return weight;
	}

	/// <summary>
	/// Indexed sources are unwrapped recursively until a non-Indexed type is reached.
	/// </summary>
	public static CssError.SourceType GetSourceType(CssError source)
	{
		if (source.__n9400f1b21cb527d7fa3d3eab() != CssError.SourceType.Indexed)
		{
			return source.__n9400f1b21cb527d7fa3d3eab();
		}
		return GetSourceType(((IndexedSourceInfo)source).sis());
	}

	public static int GetExpressionRank(ActionHelper expression)
	{
		// A negation is unwrapped once and ranked as its operand.
		if (expression is NegatedSelector)
		{
			expression = ((NegatedSelector)expression).sen();
		}
		if (expression is UnaryNode)
		{
			return 0;
		}
		if (expression is ListNode)
		{
			return 100;
		}
		if (expression is StringNode || expression is AttributeSelector || expression is ActionBase)
		{
			return 10;
		}
		if (expression is ConstantNode || expression is ParenthesizedNode)
		{
			return 1;
		}
		// A composite's rank adds both sides, so a list plus a constant gives 101.
		CompositeNode composite = expression as CompositeNode;
		return GetExpressionRank(composite.uma()) + GetExpressionRank(composite.ulz());
	}
}
