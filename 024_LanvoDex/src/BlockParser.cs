/*
 * Parses one block that must begin with a left curly bracket. Its declarations are read through a
 * ValueReader bound to the shared DocumentContext and wrapped in a StyleCollection inside a
 * CssBlock.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class BlockParser
{
	private readonly DocumentContext pagesStyleDefinitions;

	public BlockParser(DocumentContext pagesStyleDefinitions)
	{
		this.pagesStyleDefinitions = pagesStyleDefinitions;
	}

	public Annotation ParseBlock(TokenStream csspReader)
	{
		CssToken startToken = csspReader.apgd();
		// If apgd(true) returns false, the error reports the token read before the call, not the
		// current one.
		if (!csspReader.apgd(true)) {
			throw new ParseException2(startToken);
		}
		// Any token other than a left curly bracket is rejected and reported as the offending
		// token.
		if (csspReader.apgd().zcw() != TokenType.LeftCurlyBracket) {
			throw new ParseException2(csspReader.apgd());
		}
		ValueReader parser = new ValueReader(pagesStyleDefinitions, true);
		IList<CssTerm> rules = parser.ParseDeclarations(csspReader);
		StyleCollection pageRule = new StyleCollection();
		pageRule.AddRange(rules);
		return new CssBlock(pageRule);
	}
}
