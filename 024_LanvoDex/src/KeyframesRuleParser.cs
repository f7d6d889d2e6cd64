/*
 * Parses a keyframes rule: a single identifier before the opening brace creates the rule, and each
 * from, to or percent selector with its braced block is then added to it until a closing brace
 * ends the loop.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class KeyframesRuleParser
{
	private spr៨ context;

	public KeyframesRuleParser(spr៨ context)
	{
		this.context = context;
	}

	public ajw Parse(sprᰠ parser)
	{
		ajw rule = null;
		sprἎ.ᜀ(parser, sprἎ.Use.KeyframesRules);
		while (parser.ᜁ(true))
		{
			if (sprẶ.ᜂ(parser.ᜃ()))
			{
				continue;
			}
			if (TokenType.Ident == parser.ᜃ().ᜅ())
			{
				// A second identifier before the brace is rejected.
				if (rule != null)
				{
					throw new bln(parser.ᜃ());
				}
				rule = new ajx(parser.ᜃ());
				continue;
			}
			// Any other token that the skip check lets through must be the left brace.
			if (TokenType.LeftCurlyBracket != parser.ᜃ().ᜅ())
			{
				throw new bln(parser.ᜃ());
			}
			break;
		}
		parser.ᜁ(cea.ᜀ(TokenType.Ident));
		while (parser.ᜁ(true))
		{
			if (sprẶ.ᜂ(parser.ᜃ()))
			{
				continue;
			}
			if (TokenType.KeywordFrom == parser.ᜃ().ᜅ() || TokenType.KeywordTo == parser.ᜃ().ᜅ() || TokenType.ValuePercent == parser.ᜃ().ᜅ())
			{
				aoi selector = parser.ᜃ();
				// A selector must be followed by another token, and that token must be the left
				// brace.
				if (!parser.ᜁ(true))
				{
					throw new bln(selector);
				}
				if (TokenType.LeftCurlyBracket != parser.ᜃ().ᜅ())
				{
					throw new bln(parser.ᜃ());
				}
				// The parsed declarations are wrapped with the selector and appended to the rule's
				// list.
				IList<sprᬜ> list = new cak(context).ᜁ(parser);
				bqh bqh = new bqh();
				bqh.ᜀ(list);
				afj item = new bwk(selector, bqh);
				rule.ᜁ().ᜀ(item);
				sprἎ.ᜀ(parser, sprἎ.Use.KeyframesRules);
				parser.ᜁ(cea.ᜀ(TokenType.Ident));
				parser.ᜀ(cea.ᜀ(TokenType.RigthCurlyBracket));
				continue;
			}
			if (TokenType.RigthCurlyBracket == parser.ᜃ().ᜅ())
			{
				break;
			}
			throw new bln(parser.ᜃ());
		}
		return rule;
	}
}
