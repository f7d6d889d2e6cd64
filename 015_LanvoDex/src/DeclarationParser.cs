/*
 * Turns a CSS declaration block in a token stream into a list of resolved property objects,
 * recovering from bad declarations. ParseDeclarations skips comments, CDO/CDC and semicolons,
 * looks up the definition for each property name and passes the value tokens from ParseValueList
 * to definition.Resolve. On CssUnexpectedTokenException it records a ParseError in the model's
 * Config and moves on to the next declaration. A finally block resets the reader's grammar mode
 * before every next token.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class DeclarationParser
{
	#region fields

	private DocumentModel m_model;
	/// <summary>
	/// When true, every reader setup also passes a Src token pattern to akfj, both before the loop
	/// and after each declaration.
	/// </summary>
	private bool m_forSelector;

	#endregion fields

	#region constructs

	/// <summary>
	/// Defaults forSelector to false, so no Src pattern is applied.
	/// </summary>
	public DeclarationParser(DocumentModel model)
		: this(model, false)
	{
	}

	public DeclarationParser(DocumentModel model, bool forSelector)
	{
		this.m_model = model;
		this.m_forSelector = forSelector;
	}

	#endregion constructs

	#region functions

	public IList<CssPropertyBase> ParseDeclarations(TokenReader reader)
	{
		// Property mode is set again in the finally block, so each declaration starts from it
		// whatever ParseCachedTokens changed.
		CssGrammar.ParseByUse(reader, CssGrammar.Use.Properties);
		if (this.m_forSelector)
		{
			reader.akfj(TokenPattern.GetOrCreate(TokenType.Src));
		}

		List<CssPropertyBase> declarations = new List<CssPropertyBase>();
		while (reader.akfk(true))
		{
			TokenType type = reader.__ne7f6c011776e8db7cd330b54().Type;
			// A closing brace ends the block; without one the loop ends when akfk(true) returns
			// false, and the list gathered so far is returned.
			if (type == TokenType.RigthCurlyBracket)
			{
				return declarations;
			}
			if (type == TokenType.Comment || type == TokenType.BadComment || type == TokenType.Cdo || type == TokenType.Cdc || type == TokenType.Semicolon)
			{
				continue;
			}

			try
			{
				string name = reader.__ne7f6c011776e8db7cd330b54().Value;
				Vendor vendor;
				// ybr writes back into name, so the definition lookup sees ybr's output rather
				// than the raw token text.
				spr5882.ybr(name, out vendor, out name);
				CssPropertyDefinition definition = CssPropertyDefinition.__ne7f6c011776e8db7cd330b54(name);
				// An unknown property name raises the same exception as a syntax error, so it
				// takes the same recovery path below.
				if (definition == null)
				{
					throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
				}

				CssGrammar.ParseCachedTokens(reader, definition);
				// C# evaluates arguments left to right, so Resolve receives the token that was
				// current before ParseValueList advanced the reader, followed by the value tokens.
				declarations.Add(definition.Resolve(reader.__ne7f6c011776e8db7cd330b54(), ParseValueList(reader), this.m_model));
				if (reader.__ne7f6c011776e8db7cd330b54().Type == TokenType.RigthCurlyBracket)
				{
					return declarations;
				}
			}
			catch (CssUnexpectedTokenException e)
			{
				string text = reader.__ne7f6c011776e8db7cd330b54().Value;
				// For a token starting with a quote, the reader advances one token and the error
				// is reported at that next token instead of the exception's token.
				if (text[0] == '\'' || text[0] == '"')
				{
					reader.akfk(true);
					this.m_model.Config.yba(new ParseError(reader.__ne7f6c011776e8db7cd330b54()));
				}
				else
				{
					this.m_model.Config.yba(new ParseError(e.Token));
				}

				// A '{' opens a nested block; a parser with a fresh DocumentModel consumes it, so
				// its declarations and errors go to that model, not m_model.
				if (reader.__ne7f6c011776e8db7cd330b54().Value[0] == '{')
				{
					new DeclarationParser(new DocumentModel()).ParseDeclarations(reader);
				}
				else if (reader.__ne7f6c011776e8db7cd330b54().Type != TokenType.Semicolon)
				{
					// Otherwise the semicolon and right-brace types are passed to ExpectAndReset
					// and akfj; if a right brace is then current, the block is finished.
					CssGrammar.ExpectAndReset(reader, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
					reader.akfj(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
					if (reader.__ne7f6c011776e8db7cd330b54().Type == TokenType.RigthCurlyBracket)
					{
						return declarations;
					}
				}
			}
			finally
			{
				CssGrammar.ParseByUse(reader, CssGrammar.Use.Properties);
				if (this.m_forSelector)
				{
					reader.akfj(TokenPattern.GetOrCreate(TokenType.Src));
				}
			}
		}
		return declarations;
	}

	/// <summary>
	/// Expects a colon and then collects tokens up to the first semicolon or right brace, which
	/// stays current and is not added; for "color: red;" the list holds the tokens between ':' and
	/// ';'. It throws if the stream ends before the colon, the token is not a colon, or an Invalid
	/// token appears.
	/// </summary>
	internal static IList<CssToken> ParseValueList(TokenReader reader)
	{
		if (reader.akfj(TokenType.String) && !reader.akfj(TokenType.BadString))
		{
			reader.akfj(TokenPattern.GetOrCreate(TokenType.BadString));
		}

		List<CssToken> values = new List<CssToken>();
		if (!reader.akfk(true))
		{
			throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
		}
		if (reader.__ne7f6c011776e8db7cd330b54().Type != TokenType.Colon)
		{
			throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
		}

		while (reader.akfk(true))
		{
			TokenType type = reader.__ne7f6c011776e8db7cd330b54().Type;
			if (type == TokenType.Invalid)
			{
				throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
			}
			if (type == TokenType.Semicolon || type == TokenType.RigthCurlyBracket)
			{
				return values;
			}
			values.Add(reader.__ne7f6c011776e8db7cd330b54());
		}

		// Reached only when the stream ends with no terminator: a trailing BadString is closed by
		// appending its first character, so "'abc" becomes "'abc'" and is retyped as String.
		if (values.Count > 0)
		{
			CssToken last = values[values.Count - 1];
			if (last.Type == TokenType.BadString)
			{
				values[values.Count - 1] = new CssToken(last.Value + last.Value[0], TokenType.String, last.Context);
			}
		}
		return values;
	}

	#endregion functions
}
