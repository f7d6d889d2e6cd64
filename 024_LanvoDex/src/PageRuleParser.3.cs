/*
 * Turns the tokens of an @page rule into a PageRule. ParsePageRule chains page selector tokens
 * into one selector until an opening curly bracket. It then hands off to ParsePageBody, which
 * collects declarations and, recursing once per margin-box at-keyword, the nested margin boxes
 * into a PageBody. Each property is checked by ValidateProperty. A failing declaration is logged,
 * recorded as a ParseError in the shared DocumentContext registry and skipped up to the next
 * semicolon or closing bracket. The result holds one declaration with the page properties plus one
 * MarginBoxRule per margin box.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parses @page rules with their declarations and margin boxes
/// </summary>
internal class PageRuleParser
{
	/// <summary>
	/// Shared with term matching in ParsePageBody and used to register parse errors.
	/// </summary>
	private DocumentContext context;

	public PageRuleParser(DocumentContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Parse the page selectors and the body of a page rule
	/// </summary>
	/// <param name="stream">token stream</param>
	/// <returns>page rule</returns>
	public AtRule ParsePageRule(TokenStream stream)
	{
		CssSelector selector;
		PageBody body;
		bool bodyRead;

		ParseContext.Skip(stream, ParseContext.Use.PageRules);

		// The page tokens are chained onto this start selector, e.g. PageRuleFirst then
		// PageRuleLeft give CompoundSelector(CompoundSelector(start, first), left).
		selector = CssSelector.CreateFirstChildSelector(CssToken.Empty());
		body = null;
		bodyRead = false;

		// The loop also ends when the stream runs out before a bracket; body then stays null and
		// the rule gets a declaration with no terms.
		while (bodyRead == false)
		{
			if (stream.MoveNext(true) == false)
			{
				break;
			}

			CssToken token = stream.Current();
			TokenType tokenType = token.GetTokenType();

			if (tokenType == TokenType.LeftCurlyBracket)
			{
				body = this.ParsePageBody(stream);
				bodyRead = true;
				continue;
			}

			if (tokenType == TokenType.PageRuleFirst ||
				tokenType == TokenType.PageRuleLeft ||
				tokenType == TokenType.PageRuleRight)
			{
				selector = new CompoundSelector(selector, CssSelector.CreateSelector(token));
				continue;
			}

			// Any token other than the three page kinds or the opening bracket aborts the rule;
			// the exception is not caught here.
			throw new ParseException2(token);
		}

		PageRule pageRule = new PageRule();
		Declaration2 declaration = new Declaration2(selector);

		if (body != null)
		{
			declaration.Terms().Assign(body.Properties);
		}

		// The declaration is added even without a body, so the rule always carries its selector.
		pageRule.GetBody().Add(declaration);

		if (body != null)
		{
			pageRule.GetRules().AddRange(body.MarginBoxes);
		}

		return pageRule;
	}

	/// <summary>
	/// Parse the declarations and margin boxes inside curly brackets
	/// </summary>
	/// <param name="stream">token stream</param>
	/// <returns>page body</returns>
	private PageBody ParsePageBody(TokenStream stream)
	{
		PageBody pageBody;

		// The same skip-and-sync sequence as in the finally block, run once before the first
		// declaration is read.
		ParseContext.Skip(stream, ParseContext.Use.Properties);
		ParseContext.Skip(stream);
		stream.Sync(false);

		pageBody = new PageBody();

		// Reading ends at the closing bracket or at the end of the stream, returning whatever was
		// gathered so far.
		while (stream.MoveNext(true) == true)
		{
			TokenType tokenType = stream.Current().GetTokenType();

			if (tokenType == TokenType.RigthCurlyBracket)
			{
				break;
			}

			// Comments, CDO/CDC markers and stray semicolons between declarations are ignored.
			if (tokenType == TokenType.Comment ||
				tokenType == TokenType.BadComment ||
				tokenType == TokenType.Cdo ||
				tokenType == TokenType.Cdc ||
				tokenType == TokenType.Semicolon)
			{
				continue;
			}

			// Every token that is not an at-keyword is taken as a property name.
			if (TokenChecker.IsAtKeyword(stream.Current()) == false)
			{
				string propertyName = stream.Current().GetText();
				Vendor vendor;

				// The name returned by the parser, not the raw token text, is used for the term
				// lookup.
				PropertyNameParser.Parse(propertyName, out vendor, out propertyName);

				CssValueTerm term = CssValueTerm.ForProperty(propertyName);

				// This throw sits outside the try, so an unknown property is not recovered here
				// and leaves ParsePageBody.
				if (term == null)
				{
					throw new ParseException2(stream.Current());
				}

				try
				{
					// Validation runs before any values are read, so a property not allowed on
					// pages sends the whole declaration down the skip path in the catch.
					ValidateProperty(term.GetPropertyType(), stream.Current());
					ParseContext.Skip(stream, term);
					pageBody.Properties.Add(term.Match(stream.Current(), ValueReader.ReadValues(stream), this.context));

					// The finally block still runs before this return, so the stream is re-synced
					// even when the body ends right after a value.
					if (stream.Current().GetTokenType() == TokenType.RigthCurlyBracket)
					{
						return pageBody;
					}
				}
				catch (ParseException2 exception)
				{
					// The error is logged and registered, then tokens are skipped to the next
					// semicolon or closing bracket, so parsing resumes with the next declaration.
					Logger.Log(exception);
					this.context.Registry().AddError(new ParseError(exception.GetToken()));

					ParseContext.SkipUntil(stream, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
					stream.Sync(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
				}
				finally
				{
					// Runs after success, failure and the early return alike, leaving the stream
					// at the next declaration.
					ParseContext.Skip(stream, ParseContext.Use.Properties);
					ParseContext.Skip(stream);
					stream.Sync(false);
				}
			}
			else
			{
				// Any at-keyword inside the body is read as a margin box name.
				MarginBox marginBox = EnumParser.For<MarginBox>().Parse(stream.Current());

				// Moves to the margin box's opening bracket and requires it before recursing.
				ParseContext.Skip(stream, new TokenType[] { TokenType.LeftCurlyBracket });
				stream.MoveNext(true);
				TokenChecker.Expect(stream.Current(), TokenType.LeftCurlyBracket);

				// The recursive call reads the margin box up to its own closing bracket. Its
				// properties are put into a single declaration under a fresh first-child selector.
				PageBody innerBody = this.ParsePageBody(stream);
				ElementList elements = new ElementList();
				Declaration2 declaration = new Declaration2(CssSelector.CreateFirstChildSelector(CssToken.Empty()));

				declaration.Terms().Assign(innerBody.Properties);
				elements.Add(declaration);

				MarginBoxRule marginBoxRule = new MarginBoxRule(marginBox, elements);
				pageBody.MarginBoxes.Add(marginBoxRule);
			}
		}

		return pageBody;
	}

	/// <summary>
	/// Only properties allowed in a page context pass
	/// </summary>
	/// <param name="propertyType">property type</param>
	/// <param name="token">token of the property</param>
	private static void ValidateProperty(PropertyType propertyType, CssToken token)
	{
		// Listed types fall through to break; every other type throws with the property token,
		// which ParsePageBody's catch turns into a registered error.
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
				throw new ParseException2(token);
		}
	}

	/// <summary>
	/// Properties and margin boxes of a page body
	/// </summary>
	private class PageBody
	{
		private List<CssTerm> properties;
		private List<MarginBoxRule> marginBoxes;

		public PageBody()
		{
			properties = new List<CssTerm>();
			marginBoxes = new List<MarginBoxRule>();
		}

		public List<CssTerm> Properties
		{
			get
			{
				return properties;
			}
		}

		public List<MarginBoxRule> MarginBoxes
		{
			get
			{
				return marginBoxes;
			}
		}
	}
}
