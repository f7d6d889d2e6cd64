/*
 * Models the overflow property as a pair of axis components, not as a single value. Expand maps
 * one or two terms onto a FirstAxisComponent and a SecondAxisComponent, appending both to the
 * supplied list. InitialValue builds the same pair from each component's Default. CreateEmpty
 * returns a blank instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class OverflowXProperty : CssPropertyParser
{
	#region ctor

	internal OverflowXProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.OverflowX, value, terms)
	{

	}

	private OverflowXProperty()
		: base()
	{ }

	#endregion

	protected override AnimationItemList Expand(IList<ComponentValue> terms, AnimationItemList combinedTerms)
	{
		// A single term is shared, so both axes receive the whole term list.
		if (terms.Count == 1)
		{
			combinedTerms.Add(new FirstAxisComponent(GetPropertyType(), terms));
			combinedTerms.Add(new SecondAxisComponent(GetPropertyType(), terms));
		}
		else if (terms.Count == 2)
		{
			// With two terms, the evaluator first checks whether they form one expression. If they
			// do, both axes get the same evaluated value. If not, the first term goes to the first
			// axis and the second term to the second axis.
			ExpressionEvaluator evaluator = new ExpressionEvaluator(this.GetPropertyType(), terms);
			if (evaluator.IsExpression())
			{
				combinedTerms.Add(new FirstAxisComponent(GetPropertyType(), new List<ComponentValue>() { evaluator.Evaluate() }));
				combinedTerms.Add(new SecondAxisComponent(GetPropertyType(), new List<ComponentValue>() { evaluator.Evaluate() }));
			}
			else
			{
				combinedTerms.Add(new FirstAxisComponent(GetPropertyType(), new List<ComponentValue>() { terms[0] }));
				combinedTerms.Add(new SecondAxisComponent(GetPropertyType(), new List<ComponentValue>() { terms[1] }));
			}
		}
		else
		{
			// Three or more terms are rejected, and the error points at the third term.
			throw new ParseException2(terms[2]);
		}
		return combinedTerms;
	}

	protected override AnimationItemList InitialValue()
	{
		AnimationItemList items = new AnimationItemList();
		items.Add(FirstAxisComponent.Default());
		items.Add(SecondAxisComponent.Default());
		return items;
	}

	protected override ParserList<ComponentValue2> CreateEmpty()
	{
		return new OverflowXProperty();
	}
}
