/*
 * Models the CSS word-spacing property: Evaluate resolves the tokens through a TokenReader into a
 * WordSpacingValue, and Default supplies normal spacing.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : PropertyBase<WordSpacingValue>
{
	internal WordSpacingProperty(CssToken context, IList<CssToken> valueList)
		: base(PropertyType.WordSpacing, context, valueList)
	{
	}

	internal WordSpacingProperty(WordSpacingValue spacing) : base(PropertyType.WordSpacing, spacing)
	{
	}

	private WordSpacingProperty()
	{
	}

	internal override WordSpacingValue Evaluate(IList<CssToken> valueList)
	{
		TokenReader queue = new TokenReader(this.Context, valueList);
		queue.ResolveValueExp();

		// The reader's context is copied back after the expression is resolved.
		this.Context = queue.Context;

		return new WordSpacingValue(queue.ResolveResultValue());
	}

	protected override PropertyBase<WordSpacingValue> CreateEmpty()
	{
		return new WordSpacingProperty();
	}

	public static WordSpacingProperty Default
	{
		// Each access builds a new instance, so callers never share one default object.
		get { return new WordSpacingProperty(WordSpacingValue.CreateNormal()); }
	}
}
