/*
 * Parses one declaration block from a token reader. The next token must be a left curly bracket;
 * BlockParser then reads the items using the shared context, and BlockBuilder turns them into the
 * returned DeclarationBlock.
 */
using System.Collections.Generic;

internal class CssBlockParser
{
	private CssContext context;

	public CssBlockParser(CssContext cssContext)
	{
		context = cssContext;
	}

	public ParseResult ParseBlock(TokenReader reader)
	{
		// When aouv(true) returns true, nothing is parsed and the exception at the end is thrown.
		if (!reader.aouv(true))
		{
			if (reader.__ne7f6c011776e8db7cd330b54().yrr() != LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket)
			{
				throw new CssParseException2(reader.__ne7f6c011776e8db7cd330b54());
			}
			BlockParser blockParser = new BlockParser(context, true);
			IList<CssItem> il = blockParser.aovl(reader);
			BlockBuilder builder = new BlockBuilder();
			builder.albm(il);
			return new DeclarationBlock(builder);
		}
		throw new CssParseException2(reader.__ne7f6c011776e8db7cd330b54());
	}
}
