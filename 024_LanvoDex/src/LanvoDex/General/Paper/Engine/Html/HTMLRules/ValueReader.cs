/*
 * Reads a CSS declaration block from a token stream into a list of CssTerm values, one per
 * recognised property. ParseDeclarations walks tokens up to a right curly bracket, skipping
 * comments, CDO/CDC and semicolons, resolves each property name through PropertyNameParser and
 * CssValueTerm, and matches the term against the tokens ParseValues collects after the colon. A
 * failed declaration is logged in the context's registry and skipped, so the rest of the block is
 * still read.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Engine.Css;

namespace LanvoDex.General.Paper.Engine.Html.HTMLRules
{
	internal class ValueReader
	{
		/// <summary>
		/// Passed to every Match call; its registry collects parse errors.
		/// </summary>
		private DocumentContext context;

		/// <summary>
		/// When true, a Src token pattern is set on the stream before the first declaration and
		/// again after each one.
		/// </summary>
		private bool expectSource;

		public ValueReader(DocumentContext context)
			: this(context, false)
		{
		}

		public ValueReader(DocumentContext context, bool expectSource)
		{
			this.context = context;
			this.expectSource = expectSource;
		}

		public IList<CssTerm> ParseDeclarations(TokenStream stream)
		{
			ParseContext.ajmm(stream, ParseContext.Use.Properties);
			if (expectSource)
			{
				stream.apgc(TokenPattern.ForType(TokenType.Src));
			}
			List<CssTerm> list = new List<CssTerm>();
			while (stream.apgd(true))
			{
				TokenType type = stream.apgd().zcw();
				if (type == TokenType.RigthCurlyBracket)
				{
					break;
				}
				if (type == TokenType.Comment || type == TokenType.BadComment || type == TokenType.Cdo
					|| type == TokenType.Cdc || type == TokenType.Semicolon)
				{
					continue;
				}
				try
				{
					string text = stream.apgd().zct();
					Vendor vendor;
					PropertyNameParser.abkd(text, out vendor, out text);
					// A null term means the property name is unknown, which is handled like any
					// other syntax error.
					CssValueTerm term = CssValueTerm.__ne7f6c011776e8db7cd330b54(text);
					if (term == null)
					{
						throw new ParseException2(stream.apgd());
					}
					ParseContext.ajmm(stream, term);
					list.Add(term.Match(stream.apgd(), ParseValues(stream), context));
					// ParseValues stops on a semicolon or a closing bracket; a bracket means this
					// declaration ended the block.
					if (stream.apgd().zcw() == TokenType.RigthCurlyBracket)
					{
						return list;
					}
				}
				catch (ParseException2 ex)
				{
					// For a quoted token, the error is reported at the following token instead.
					char first = stream.apgd().zct()[0];
					if (first == '\'' || first == '"')
					{
						stream.apgd(true);
						context.Registry().abjm(new ParseError(stream.apgd()));
					}
					else
					{
						context.Registry().abjm(new ParseError(ex.ajms()));
					}
					// An opening brace starts a nested block, read by a separate reader with a
					// fresh context so its terms are dropped.
					if (stream.apgd().zct()[0] == '{')
					{
						new ValueReader(new DocumentContext()).ParseDeclarations(stream);
					}
					else if (stream.apgd().zcw() != TokenType.Semicolon)
					{
						// Otherwise tokens are skipped up to the next semicolon or closing
						// bracket, and a bracket ends the block.
						ParseContext.ajmn(stream, new TokenType[2]
						{
							TokenType.RigthCurlyBracket,
							TokenType.Semicolon
						});
						stream.apgc(new TokenType[2]
						{
							TokenType.RigthCurlyBracket,
							TokenType.Semicolon
						});
						if (stream.apgd().zcw() == TokenType.RigthCurlyBracket)
						{
							return list;
						}
					}
				}
				finally
				{
					// Runs after every declaration, success or failure, so each one is read under
					// the same setup as the first.
					ParseContext.ajmm(stream, ParseContext.Use.Properties);
					if (expectSource)
					{
						stream.apgc(TokenPattern.ForType(TokenType.Src));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Expects a colon, then gathers tokens until a semicolon or closing bracket; throws
		/// ParseException2 on an exhausted stream, a missing colon or an Invalid token.
		/// </summary>
		internal static IList<CssToken> ParseValues(TokenStream stream)
		{
			if (stream.apgc(TokenType.String) && !stream.apgc(TokenType.BadString))
			{
				stream.apgc(TokenPattern.ForType(TokenType.BadString));
			}
			IList<CssToken> list = new List<CssToken>();
			if (!stream.apgd(true))
			{
				throw new ParseException2(stream.apgd());
			}
			if (stream.apgd().zcw() != TokenType.Colon)
			{
				throw new ParseException2(stream.apgd());
			}
			while (stream.apgd(true))
			{
				TokenType type = stream.apgd().zcw();
				if (type == TokenType.Invalid)
				{
					throw new ParseException2(stream.apgd());
				}
				if (type == TokenType.Semicolon || type == TokenType.RigthCurlyBracket)
				{
					return list;
				}
				list.Add(stream.apgd());
			}
			// Reached only when the stream ran out before any terminator.
			if (list.Count > 0)
			{
				CssToken last = list[list.Count - 1];
				if (last.zcw() == TokenType.BadString)
				{
					// A BadString left last by an unterminated quote gets a closing quote matching
					// its opening one and becomes a String, e.g. 'abc becomes 'abc', so Match still
					// gets a usable value.
					last = new CssToken(last.zct() + last.zct()[0], TokenType.String, last.zcx());
					list[list.Count - 1] = last;
				}
			}
			return list;
		}
	}
}
