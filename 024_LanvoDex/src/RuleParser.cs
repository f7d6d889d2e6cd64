/*
 * Parses a CSS page rule from a token reader. Page pseudo-class tokens build the selector, and the
 * first left curly bracket starts a declaration block. Each declaration in the block is checked
 * against a page allow list, and margin-box names recurse into nested blocks that become
 * sub-rules. A failing declaration is logged and recorded in the shared context, then parsing
 * moves on to the next one.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleParser
{
	/// <summary>
	/// Shared parse state, handed to each property's value parser and given a TokenWrapper for each
	/// failed declaration.
	/// </summary>
	private ParseContext3 context;

	public RuleParser(ParseContext3 context)
	{
		this.context = context;
	}

	/// <summary>
	/// Each PageRuleFirst, PageRuleLeft or PageRuleRight token wraps the selector in one more
	/// CompoundSelector, so two such tokens nest two deep. Any other token before the bracket
	/// throws. If the reader ends before a left curly bracket, block stays null and the rule has no
	/// declarations or sub-rules.
	/// </summary>
	public CssRule ParsePageRules(TokenReader reader)
	{
		ParseContext2.aite(reader, ParseContext2.Use.PageRules);
		CssSelector selector = CssSelector.ivp(CssToken.yjs());
		RuleParser.RuleBlock block = null;
		bool done = false;
		// done stops the loop right after the block, so tokens after its closing bracket stay
		// unread.
		while (!done && reader.aomv(true))
		{
			CssToken token = reader.__ne7f6c011776e8db7cd330b54();
			TokenType t = token.yjq();
			if (t == TokenType.PageRuleFirst || t == TokenType.PageRuleLeft || t == TokenType.PageRuleRight)
			{
				selector = new CompoundSelector(selector, CssSelector.__n7902699be42c8a8e46fbbb45(token));
			}
			else if (TokenType.LeftCurlyBracket == t)
			{
				block = this.ParseDeclarationBlock(reader);
				done = true;
			}
			else
			{
				throw new CssParseException(token);
			}
		}
		spr3491 rule = new spr3491();
		DeclarationWrapper wrapper = new DeclarationWrapper(selector);
		if (block != null)
		{
			wrapper.lmk().__n6b86b273ff34fce19d6b804e(block.Declarations());
		}
		rule.adcf().__n4e07408562bedb8b60ce05c1(wrapper);
		if (block != null)
		{
			rule.adcj().AddRange(block.Rules());
		}
		return rule;
	}

	/// <summary>
	/// Runs from just after a left curly bracket and returns at the matching right curly bracket,
	/// or with what it has if the reader ends first. Tokens accepted by TokenGrouping.wlg are
	/// margin-box names, and every other token starts a property declaration.
	/// </summary>
	private RuleParser.RuleBlock ParseDeclarationBlock(TokenReader reader)
	{
		ParseContext2.aite(reader, ParseContext2.Use.Properties);
		ParseContext2.aite(reader);
		reader.aomu(false);
		RuleParser.RuleBlock block = new RuleParser.RuleBlock();
		while (reader.aomv(true))
		{
			if (TokenType.RigthCurlyBracket == reader.__ne7f6c011776e8db7cd330b54().yjq())
			{
				return block;
			}
			// These tokens carry no declaration and are skipped.
			if (TokenType.Comment == reader.__ne7f6c011776e8db7cd330b54().yjq()
				|| TokenType.BadComment == reader.__ne7f6c011776e8db7cd330b54().yjq()
				|| TokenType.Cdo == reader.__ne7f6c011776e8db7cd330b54().yjq()
				|| TokenType.Cdc == reader.__ne7f6c011776e8db7cd330b54().yjq()
				|| TokenType.Semicolon == reader.__ne7f6c011776e8db7cd330b54().yjq())
			{
				continue;
			}
			if (!TokenGrouping.wlg(reader.__ne7f6c011776e8db7cd330b54()))
			{
				string name = reader.__ne7f6c011776e8db7cd330b54().yjn();
				Vendor vendor;
				spr3487.aaqw(name, out vendor, out name);
				CssStringHelper property = CssStringHelper.__ne7f6c011776e8db7cd330b54(name);
				// This throw sits outside the try, so an unknown property name is not recovered
				// and ends the whole parse.
				if (property == null)
				{
					throw new CssParseException(reader.__ne7f6c011776e8db7cd330b54());
				}
				try
				{
					// A property outside the page allow list throws here and is recovered like a
					// bad value.
					RuleParser.EnsurePagePropertyAllowed(property.ula(), reader.__ne7f6c011776e8db7cd330b54());
					ParseContext2.aite(reader, property);
					block.Declarations().Add(property.__ne7f6c011776e8db7cd330b54(reader.__ne7f6c011776e8db7cd330b54(), ValueResolver.aonm(reader), this.context));
					// The value parser can stop on the block's closing bracket, so the block ends
					// here, after the finally block has run.
					if (TokenType.RigthCurlyBracket == reader.__ne7f6c011776e8db7cd330b54().yjq())
					{
						return block;
					}
				}
				catch (CssParseException ex)
				{
					// Recovery logs the error, records the failing token, and gives both calls
					// below RigthCurlyBracket and Semicolon, the tokens that end a declaration.
					ErrorLogger.shn(ex);
					this.context.aomi().aaqf(new TokenWrapper(ex.aitk()));
					ParseContext2.aitf(reader, new TokenType[]
					{
						TokenType.RigthCurlyBracket,
						TokenType.Semicolon
					});
					reader.aomu(new TokenType[]
					{
						TokenType.RigthCurlyBracket,
						TokenType.Semicolon
					});
				}
				finally
				{
					// Runs on success, failure and early return, restoring the same reader setup
					// as the method's start.
					ParseContext2.aite(reader, ParseContext2.Use.Properties);
					ParseContext2.aite(reader);
					reader.aomu(false);
				}
			}
			else
			{
				// The converter maps the token to a MarginBox, and one token is read and checked
				// by wlf against LeftCurlyBracket before the nested block is parsed.
				MarginBox marginBox = Converters.wng<MarginBox>().__n5feceb66ffc86f38d952786c(reader.__ne7f6c011776e8db7cd330b54());
				ParseContext2.aite(reader, new TokenType[]
				{
					TokenType.LeftCurlyBracket
				});
				reader.aomv(true);
				TokenGrouping.wlf(reader.__ne7f6c011776e8db7cd330b54(), TokenType.LeftCurlyBracket);
				RuleParser.RuleBlock innerBlock = this.ParseDeclarationBlock(reader);
				spr2836 declarations = new spr2836();
				// The inner declarations sit under a fresh selector from CssToken.yjs().
				DeclarationWrapper wrapper = new DeclarationWrapper(CssSelector.ivp(CssToken.yjs()));
				wrapper.lmk().__n6b86b273ff34fce19d6b804e(innerBlock.Declarations());
				declarations.__n4e07408562bedb8b60ce05c1(wrapper);
				spr6618 item = new spr6618(marginBox, declarations);
				block.Rules().Add(item);
			}
		}
		return block;
	}

	/// <summary>
	/// Only the listed types pass. Any other type throws CssParseException with the declaration's
	/// token, which the caller's catch handles.
	/// </summary>
	private static void EnsurePagePropertyAllowed(PropertyType propertyType, CssToken token)
	{
		switch (propertyType)
		{
		case PropertyType.Background:
		case PropertyType.BackgroundAttachment:
		case PropertyType.BackgroundColor:
		case PropertyType.BackgroundImage:
		case PropertyType.BackgroundPosition:
		case PropertyType.BackgroundRepeat:
		case PropertyType.Bleed:
		case PropertyType.Border:
		case PropertyType.BorderBottom:
		case PropertyType.BorderBottomColor:
		case PropertyType.BorderBottomStyle:
		case PropertyType.BorderBottomWidth:
		case PropertyType.BorderColor:
		case PropertyType.BorderLeft:
		case PropertyType.BorderLeftColor:
		case PropertyType.BorderLeftStyle:
		case PropertyType.BorderLeftWidth:
		case PropertyType.BorderRight:
		case PropertyType.BorderRightColor:
		case PropertyType.BorderRightStyle:
		case PropertyType.BorderRightWidth:
		case PropertyType.BorderStyle:
		case PropertyType.BorderTop:
		case PropertyType.BorderTopColor:
		case PropertyType.BorderTopStyle:
		case PropertyType.BorderTopWidth:
		case PropertyType.BorderWidth:
		case PropertyType.Color:
		case PropertyType.Content:
		case PropertyType.CounterIncrement:
		case PropertyType.CounterReset:
		case PropertyType.Direction:
		case PropertyType.Fit:
		case PropertyType.FitPosition:
		case PropertyType.Font:
		case PropertyType.FontFamily:
		case PropertyType.FontSize:
		case PropertyType.FontStyle:
		case PropertyType.FontVariant:
		case PropertyType.FontWeight:
		case PropertyType.Height:
		case PropertyType.LetterSpacing:
		case PropertyType.LineHeight:
		case PropertyType.Margin:
		case PropertyType.MarginBottom:
		case PropertyType.MarginLeft:
		case PropertyType.MarginRight:
		case PropertyType.MarginTop:
		case PropertyType.Marks:
		case PropertyType.MaxHeight:
		case PropertyType.MaxWidth:
		case PropertyType.MinHeight:
		case PropertyType.MinWidth:
		case PropertyType.Outline:
		case PropertyType.OutlineColor:
		case PropertyType.OutlineOffset:
		case PropertyType.OutlineStyle:
		case PropertyType.OutlineWidth:
		case PropertyType.Overflow:
		case PropertyType.Padding:
		case PropertyType.PaddingBottom:
		case PropertyType.PaddingLeft:
		case PropertyType.PaddingRight:
		case PropertyType.PaddingTop:
		case PropertyType.Quotes:
		case PropertyType.Size:
		case PropertyType.TextAlign:
		case PropertyType.TextDecoration:
		case PropertyType.TextIndent:
		case PropertyType.TextTransform:
		case PropertyType.UnicodeBidi:
		case PropertyType.VerticalAlign:
		case PropertyType.Visibility:
		case PropertyType.WhiteSpace:
		case PropertyType.Width:
		case PropertyType.WordSpacing:
		case PropertyType.ZIndex:
			break;
		default:
			throw new CssParseException(token);
		}
	}

	/// <summary>
	/// Holds one block's declarations and margin-box rules. Both lists start empty and are handed
	/// out by reference, so callers add to them directly.
	/// </summary>
	private class RuleBlock
	{
		private List<ValueItem> declarations;

		private List<spr6618> rules;

		public RuleBlock()
		{
			this.declarations = new List<ValueItem>();
			this.rules = new List<spr6618>();
		}

		public List<ValueItem> Declarations()
		{
			return this.declarations;
		}

		public List<spr6618> Rules()
		{
			return this.rules;
		}
	}
}
