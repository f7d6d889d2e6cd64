/*
 * Splits a background shorthand's component values into separate declarations. The declaration
 * type comes from each token's type and, for numbers and lengths, from the value's position in the
 * list. Parsing appends to the given list and throws CssParseException if that list ends up empty.
 * DefaultValues lists one default of each emitted kind.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPropertyParser : ShorthandPropertyBase
{
	internal BackgroundPropertyParser(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, name, values)
	{
	}

	private BackgroundPropertyParser()
	{
	}

	protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations)
	{
		// Zero-based position of the current value; it advances for every token, including
		// unmatched ones, so unrecognised tokens still shift later positions.
		int index = 0;
		foreach (ComponentValue2 value in values)
		{
			TokenType type = value.wit();
			switch (type)
			{
				case TokenType.Number:
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
				case TokenType.ValuePercent:
					// Only positions 1 to 3 map to declarations; for [url(x), 10px, 2em, 5%] the
					// url becomes a UrlValue, 10px a slice, 2em a width and 5% a position, while a
					// number at index 0 or past 3 adds nothing.
					if (index == 1)
					{
						declarations.Add(new BorderImageSliceParser(ilz(), new ComponentValue2[] { value }));
					}
					else if (index == 2)
					{
						declarations.Add(new BorderImageWidthProperty(ilz(), new ComponentValue2[] { value }));
					}
					else if (index == 3)
					{
						declarations.Add(new BackgroundPositionValue(ilz(), new ComponentValue2[] { value }));
					}
					break;
				case TokenType.Url:
				case TokenType.KeywordNone:
					declarations.Add(new UrlValue(ilz(), new ComponentValue2[] { value }));
					break;
				case TokenType.KeywordFill:
					declarations.Add(new BorderImageSliceParser(ilz(), new ComponentValue2[] { value }));
					break;
				case TokenType.KeywordAuto:
					declarations.Add(new BorderImageWidthProperty(ilz(), new ComponentValue2[] { value }));
					break;
				case TokenType.KeywordRepeat:
				case TokenType.KeywordStretch:
				case TokenType.KeywordRound:
				case TokenType.KeywordSpace:
					declarations.Add(new RepeatValue(ilz(), new ComponentValue2[] { value }));
					break;
			}
			index++;
		}
		// Counts the whole list, so this throws only when no token matched and the passed-in list
		// was already empty.
		if (declarations.__n6b86b273ff34fce19d6b804e() == 0)
		{
			throw new CssParseException(ilz());
		}
		return declarations;
	}

	protected override DeclarationList DefaultValues()
	{
		DeclarationList list = new DeclarationList();
		list.Add(UrlValue.aoex());
		list.Add(BorderImageSliceParser.CreateDefault());
		list.Add(BackgroundPositionValue.nrj());
		list.Add(BorderImageWidthProperty.CreateDefault());
		list.Add(RepeatValue.aane());
		return list;
	}

	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
	{
		return new BackgroundPropertyParser();
	}
}
