/*
 * Models the nav-down property as a ParserList of NavigationTargetValue items. Create evaluates
 * the terms into one target, and Default gives an auto target.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class NavDownProperty : ParserList<NavigationTargetValue>
{
	#region ctors and init
	internal NavDownProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.NavDown, value, terms)
	{ }

	/// <summary>
	/// This constructor is private, so a preset instance can only come from Default.
	/// </summary>
	private NavDownProperty(NavigationTargetValue values)
		: base(PropertyType.NavDown, values)
	{ }
	private NavDownProperty()
		: base()
	{ }
	#endregion

	internal override NavigationTargetValue Create(IList<ComponentValue> terms)
	{
		// No Validate call comes before Evaluate, so whatever the evaluator yields is wrapped
		// directly.
		var term = new ExpressionEvaluator(this.GetPropertyType(), terms);
		return new NavigationTargetValue(term.Evaluate());
	}
	protected override ParserList<NavigationTargetValue> CreateEmpty()
	{
		return new NavDownProperty();
	}

	internal static NavDownProperty Default()
	{
		return new NavDownProperty(NavigationTargetValue.Auto());
	}
}
