/*
 * Parses a block headed by media queries: each query becomes its own RuleNode, then every selector
 * list and declaration block inside is copied onto all those nodes until a right curly bracket
 * ends the block.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleSetParser
{
	public RuleSetParser(CssParent parent)
	{
		this.parent = parent;
	}

	public IList<DirectiveBase> ParseRules(TokenStream stream)
	{
		IList<sprỆ> mediaQueries = new MediaQueryParser().ParseMediaQueries(stream);
		IList<DirectiveBase> rules = new List<DirectiveBase>();
		foreach (sprỆ mediaQuery in mediaQueries)
		{
			rules.Add(new RuleNode(mediaQuery));
		}
		sprἎ.ᜀ(stream, sprἎ.Use.Rules);
		sprἎ.ᜀ(stream, new TokenType[]
		{
			TokenType.RigthCurlyBracket
		});
		while (stream.ᜁ(true))
		{
			TokenType tokenType = stream.ᜃ().ᜅ();
			if (tokenType == TokenType.Invalid)
			{
				// This throw sits outside the try, so an Invalid token ends the whole parse
				// instead of being recovered.
				throw new CssParseException(stream.ᜃ());
			}
			if (tokenType == TokenType.Comment || tokenType == TokenType.BadComment || tokenType == TokenType.Cdo || tokenType == TokenType.Cdc)
			{
				continue;
			}
			if (tokenType == TokenType.RigthCurlyBracket)
			{
				return rules;
			}
			try
			{
				IList<SelectorBase> selectors = new DeclarationParser2().ᜄ(stream);
				IList<Declaration> declarations = new DeclarationParser(this.parent).ParseDeclarations(stream);
				// With 2 media queries and 3 selectors, 6 ItemType objects are added, each built
				// from the same declarations.
				foreach (DirectiveBase rule in rules)
				{
					foreach (SelectorBase selector in selectors)
					{
						ItemType item = new ItemType(selector);
						item.ᜁ().ᜀ(declarations);
						rule.ᜂ().ᜀ(item);
					}
				}
			}
			catch (CssParseException ex)
			{
				sprỚ.ᜀ(ex);
				this.parent.ᜃ().ᜀ(new sprề(ex.ᜀ()));
				stream.ᜀ(new TokenType[]
				{
					TokenType.RigthCurlyBracket
				});
			}
			finally
			{
				// Runs on success and failure alike, repeating the pre-loop steps before the next
				// token is checked.
				sprἎ.ᜀ(stream, sprἎ.Use.Rules);
				sprἎ.ᜀ(stream, new TokenType[]
				{
					TokenType.RigthCurlyBracket
				});
			}
		}
		return rules;
	}

	private readonly CssParent parent;
}
