/*
 * Parses a list of tokens by sorting each one, by its type, into one of four groups. Each group
 * that is not empty becomes its own sub-property in the result, and a token of any other type
 * rejects the whole list. CreateDefaults supplies one default for each of the four sub-properties.
 * CreateInstance returns a blank instance made through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class BackgroundProperty : CssPropertyParser
{
	internal BackgroundProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.Background, token, values)
	{
	}

	private BackgroundProperty()
	{
	}

	protected override ComponentValueList ParseValues(IList<ComponentValue> values, ComponentValueList result)
	{
		// An empty list is refused outright rather than returning an empty result.
		if (values.Count == 0)
		{
			throw new InvalidValueException(ium());
		}
		IList<ComponentValue> list = new List<ComponentValue>();
		IList<ComponentValue> list2 = new List<ComponentValue>();
		IList<ComponentValue> list3 = new List<ComponentValue>();
		IList<ComponentValue> list4 = new List<ComponentValue>();
		// Tokens keep their input order inside each group; for example, a solid token, a colour
		// and then a dashed token give the colour group one entry and the third group two.
		for (int num = 0; num < values.Count; num++)
		{
			ComponentValue current = values[num];
			switch (current.xvm())
			{
			case TokenType.Ident:
			case TokenType.Hexcolor:
			case TokenType.Color:
				list.Add(current);
				break;
			case TokenType.KeywordNone:
			case TokenType.KeywordUnderline:
			case TokenType.KeywordOverline:
			case TokenType.KeywordLineThrough:
			case TokenType.KeywordBlink:
				list2.Add(current);
				break;
			case TokenType.KeywordDotted:
			case TokenType.KeywordDashed:
			case TokenType.KeywordSolid:
			case TokenType.KeywordDouble:
			case TokenType.KeywordWavy:
				list3.Add(current);
				break;
			case TokenType.KeywordObjects:
			case TokenType.KeywordSpaces:
			case TokenType.KeywordInk:
			case TokenType.KeywordEdges:
				list4.Add(current);
				break;
			default:
				// Parsing stops at the first unlisted type, before any group has been added to
				// result.
				throw new InvalidValueException(current);
			}
		}
		// Groups are added in a fixed order, whatever the input order. Since every token either
		// joins a group or throws, result gains between one and four items.
		if (list.Count != 0)
		{
			result.Add(new TextDecorationColorProperty(ium(), list));
		}
		if (list2.Count != 0)
		{
			result.Add(new BorderItem(ium(), list2));
		}
		if (list3.Count != 0)
		{
			result.Add(new ShadowItem(ium(), list3));
		}
		if (list4.Count != 0)
		{
			result.Add(new DecorationItem(ium(), list4));
		}
		return result;
	}

	protected override ComponentValueList CreateDefaults()
	{
		ComponentValueList spr = new ComponentValueList();
		spr.Add(TextDecorationColorProperty.CreateDefault());
		spr.Add(BorderItem.alus());
		spr.Add(ShadowItem.ajyh());
		spr.Add(DecorationItem.alur());
		return spr;
	}

	protected override PropertyBase<BackgroundValue> CreateInstance()
	{
		return new BackgroundProperty();
	}
}
