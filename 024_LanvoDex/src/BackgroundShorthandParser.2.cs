/*
 * Sorts the tokens of a background shorthand into four groups by token type: colour-like, line
 * keywords, style keywords and skip keywords. It then adds one longhand property for each
 * non-empty group to the caller's ValueList. CreateDefaults supplies one default for each of the
 * same four properties. CreateEmpty returns a bare instance for the base class to fill.
 */
using System;
using System.Collections.Generic;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;

internal class BackgroundShorthandParser : ListPropertyParser
{
	internal BackgroundShorthandParser(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.Background, value, s)
	{ }

	private BackgroundShorthandParser()
		: base(PropertyType.Background)
	{ }

	protected override ValueList ParseValue(IList<ValueDescriptor> values, ValueList cmd)
	{
		// Every other token either joins a group or throws, so a non-empty list always adds at
		// least one property.
		if (values.Count == 0)
		{
			throw new RuleException(ikz());
		}

		var colors = new List<ValueDescriptor>();
		var lines = new List<ValueDescriptor>();
		var styles = new List<ValueDescriptor>();
		var skips = new List<ValueDescriptor>();
		int i = 0;
		while (i < values.Count)
		{
			var curr = values[i];
			switch (curr.wgm())
			{
				case TokenType.Ident:
				case TokenType.Hexcolor:
				case TokenType.Color:
					colors.Add(curr);
					break;
				case TokenType.KeywordNone:
				case TokenType.KeywordUnderline:
				case TokenType.KeywordOverline:
				case TokenType.KeywordLineThrough:
				case TokenType.KeywordBlink:
					lines.Add(curr);
					break;
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordWavy:
					styles.Add(curr);
					break;
				case TokenType.KeywordObjects:
				case TokenType.KeywordSpaces:
				case TokenType.KeywordInk:
				case TokenType.KeywordEdges:
					skips.Add(curr);
					break;
				// Any unlisted token type aborts the whole parse with that value. Properties are
				// added only after the loop, so a rejected list adds nothing to cmd.
				default:
					throw new RuleException(curr);
			}
			i++;
		}

		// Groups keep input order, and repeated types are not rejected. For example, two Ident
		// tokens both go into one TextDecorationColorProperty.
		if (colors.Count != 0)
		{
			cmd.Add(new TextDecorationColorProperty(ikz(), colors));
		}
		if (lines.Count != 0)
		{
			cmd.Add(new BackgroundProperty2(ikz(), lines));
		}
		if (styles.Count != 0)
		{
			cmd.Add(new BackgroundOriginProperty(ikz(), styles));
		}
		if (skips.Count != 0)
		{
			cmd.Add(new TextDecorationProperty(ikz(), skips));
		}

		return cmd;
	}

	protected override ValueList CreateDefaults()
	{
		var cmd = new ValueList();
		cmd.Add(TextDecorationColorProperty.DefaultBlack());
		cmd.Add(BackgroundProperty2.aiwc());
		cmd.Add(BackgroundOriginProperty.ahez());
		cmd.Add(TextDecorationProperty.aiwb());
		return cmd;
	}

	protected override Property<AnimationValue> CreateEmpty()
	{
		return new BackgroundShorthandParser();
	}
}
