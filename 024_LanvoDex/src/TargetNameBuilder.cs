/*
 * Represents the TargetName CSS property with a ParsedValue as its value. Build parses a token
 * list through CssParser.ParseTargetName and wraps the result; CreateEmpty returns a parameterless
 * instance, and Create returns one holding ParsedValue.Create().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class TargetNameBuilder : CssProperty<ParsedValue>
{
	internal TargetNameBuilder(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.TargetName, A_0, A_1)
	{
	}

	internal TargetNameBuilder(ParsedValue A_0)
		: base(PropertyType.TargetName, A_0)
	{
	}

	private TargetNameBuilder()
	{
	}

	internal override ParsedValue Build(IList<CssTokenReader> A_0)
	{
		// A new parser is made on each Build call, pairing GetContext() with the given token list.
		CssParser parser = new CssParser(GetContext(), A_0);
		return new ParsedValue(parser.ParseTargetName());
	}

	protected override CssProperty<ParsedValue> CreateEmpty()
	{
		return new TargetNameBuilder();
	}

	[SpecialName]
	public static TargetNameBuilder Create()
	{
		return new TargetNameBuilder(ParsedValue.Create());
	}
}
