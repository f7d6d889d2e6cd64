/*
 * Parses the body of a keyframes rule. The first loop accepts at most one identifier as the name
 * and stops at the opening brace. The second loop reads each from, to or percentage selector
 * followed by a braced declaration block, and adds a frame built from them to the named value's
 * collection. A closing brace or the end of input ends parsing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using LanvoDex.General.Paper.Css.Parser;

internal class KeyframesParser
{
	private DocumentModel document;

	public KeyframesParser(DocumentModel document)
	{
		this.document = document;
	}

	public FunctionValue ParseKeyframes(TokenReader reader)
	{
		FunctionValue val2 = null;
		CssGrammar.ParseByUse(reader, CssGrammar.Use.KeyframesRules);
		while (reader.akfk(true))
		{
			// Tokens for which ukr returns true are skipped before any checks in both loops.
			if (BoxSideSplitter.ukr(reader.__ne7f6c011776e8db7cd330b54()))
			{
				continue;
			}
			if (TokenType.Ident == reader.__ne7f6c011776e8db7cd330b54().Type())
			{
				// A second identifier before the brace is rejected, so a rule carries at most one
				// name.
				if (val2 != null)
				{
					throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
				}
				val2 = new spr4006(reader.__ne7f6c011776e8db7cd330b54());
				continue;
			}
			// Any token other than an identifier or "{" in the header is an error, and "{" ends
			// the header loop.
			if (TokenType.LeftCurlyBracket != reader.__ne7f6c011776e8db7cd330b54().Type())
			{
				throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
			}
			break;
		}
		reader.akfk(TokenPattern.GetOrCreate(TokenType.Ident));
		while (reader.akfk(true))
		{
			if (BoxSideSplitter.ukr(reader.__ne7f6c011776e8db7cd330b54()))
			{
				continue;
			}
			if (TokenType.KeywordFrom != reader.__ne7f6c011776e8db7cd330b54().Type() && TokenType.KeywordTo != reader.__ne7f6c011776e8db7cd330b54().Type() && TokenType.ValuePercent != reader.__ne7f6c011776e8db7cd330b54().Type())
			{
				// A token that is not a frame selector is valid only as the closing "}", which
				// returns the finished value.
				if (TokenType.RigthCurlyBracket == reader.__ne7f6c011776e8db7cd330b54().Type())
				{
					return val2;
				}
				throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
			}
			CssToken val = reader.__ne7f6c011776e8db7cd330b54();
			// A selector at the end of the input is reported using the selector token itself,
			// since no following token exists.
			if (!reader.akfk(true))
			{
				throw new CssUnexpectedTokenException(val);
			}
			if (TokenType.LeftCurlyBracket != reader.__ne7f6c011776e8db7cd330b54().Type())
			{
				throw new CssUnexpectedTokenException(reader.__ne7f6c011776e8db7cd330b54());
			}
			// The declarations inside the braces become a new StyleSet. A frame pairs that set
			// with its selector token and is appended in source order.
			IList<CssPropertyBase> val3 = new DeclarationParser(document).ParseDeclarations(reader);
			StyleSet val4 = new StyleSet();
			val4.AddRange(val3);
			IMeasured val5 = new spr3530(val, val4);
			val2.__n4e07408562bedb8b60ce05c1().sul(val5);
			// After each frame, the grammar context and reader position are set up again before
			// the next selector is looked at.
			CssGrammar.ParseByUse(reader, CssGrammar.Use.KeyframesRules);
			reader.akfk(TokenPattern.GetOrCreate(TokenType.Ident));
			reader.akfj(TokenPattern.GetOrCreate(TokenType.RigthCurlyBracket));
		}
		return val2;
	}
}
