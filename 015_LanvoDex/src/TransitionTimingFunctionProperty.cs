/*
 * Represents transition-timing-function, whose value TimingFunctionValue builds from the full
 * token list; the transition shorthand creates it with a one-token list. The default is whatever
 * TimingFunctionValue.CreateDefault returns.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TransitionTimingFunctionProperty : CssPropertyValue<TimingFunctionValue>
{
	internal TransitionTimingFunctionProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.TransitionTimingFunction, token, tokens)
	{
	}

	private TransitionTimingFunctionProperty()
	{
	}

	internal TransitionTimingFunctionProperty(TimingFunctionValue value)
		: base(Model.PropertyType.TransitionTimingFunction, value)
	{
	}

	internal override TimingFunctionValue ParseValue(IList<Token> tokens)
	{
		// The whole list is passed on unchanged, with no Validate call, so TimingFunctionValue
		// decides which tokens are accepted.
		return new TimingFunctionValue(tokens);
	}

	protected override CssPropertyValue<TimingFunctionValue> CreateInstance()
	{
		return new TransitionTimingFunctionProperty();
	}

	public static TransitionTimingFunctionProperty CreateDefault()
	{
		return new TransitionTimingFunctionProperty(TimingFunctionValue.CreateDefault());
	}
}
