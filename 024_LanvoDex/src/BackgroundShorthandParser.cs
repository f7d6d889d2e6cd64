/*
 * Sorts the value tokens of a property created with PropertyType.Background into four groups
 * (colors, line keywords, style keywords and skip keywords) and turns each non-empty group into
 * one value. ParseLayers does the sorting. It throws ParseException2 on empty input, on url tokens
 * and on any token kind it does not list. DefaultValues gives one default per group, in the same
 * order ParseLayers adds them, and CreateParserList returns a new instance made with the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundShorthandParser : RuleBlock {
    internal BackgroundShorthandParser(CssToken token, IList<CssToken> tokens):base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, tokens){ }

    /// <summary>
    /// Private, so only code in this class can call it; CreateParserList does.
    /// </summary>
    private BackgroundShorthandParser() { }

	override protected ValueList ParseLayers(IList<CssToken> valueTokens, ValueList values) {
		// An empty token list is an error, not a request for defaults; the exception carries the
		// value jrx() returns.
		if (valueTokens.Count == 0)
			throw new ParseException2(jrx());

		IList<CssToken> colorTokens = new List<CssToken>();
		IList<CssToken> lineTokens = new List<CssToken>();
		IList<CssToken> styleTokens = new List<CssToken>();
		IList<CssToken> skipTokens = new List<CssToken>();

		for (int i = 0; i < valueTokens.Count; i++) {
			var token = valueTokens[i]; LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.zcw();
			// Ident is tested before any keyword type, so every token typed as Ident goes to the
			// color group.
			if(tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Ident)
				colorTokens.Add(token);
			else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Color || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor)
				colorTokens.Add(token);
			else {
				// A url token or an unlisted type aborts the whole parse, and because values are
				// only added after the loop, nothing partial reaches values.
				if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.Url)
							throw new ParseException2(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) lineTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted) styleTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed) styleTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble) styleTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid) styleTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy) styleTokens.Add(token);
                else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects) skipTokens.Add(token);
                else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces) skipTokens.Add(token);
                else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk) skipTokens.Add(token);
                else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges) skipTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline) lineTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline) lineTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough) lineTokens.Add(token);
				else if(tokenType==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink) lineTokens.Add(token);
				else throw new ParseException2(token);
			}
		}

		// Output order is fixed (color, line, style, skip) whatever the input order, and empty
		// groups add nothing. For "solid red underline", with red as an Ident, this gives
		// ColorValue2(red), TextDecorationValue(underline), BorderStyleValue(solid).
		if (colorTokens.Count > 0) values.Add(new ColorValue2(jrx(), colorTokens));
		if (lineTokens.Count > 0) values.Add(new TextDecorationValue(jrx(), lineTokens));
		if (styleTokens.Count > 0) values.Add(new BorderStyleValue(jrx(), styleTokens));
		if (skipTokens.Count > 0) values.Add(new TextDecorationSkipProperty(jrx(), skipTokens));
	   return values;
	}

    override protected ValueList DefaultValues()
    {
        // A new list is built on each call, so adding to one result does not change another.
        ValueList tokes = new ValueList();
        tokes.Add(ColorValue2.ahtz());
        tokes.Add(TextDecorationValue.ankr());
        tokes.Add(BorderStyleValue.alnz());
        tokes.Add(TextDecorationSkipProperty.ankq());
        return tokes;
    }
    override protected PropertyBase<CssValue> CreateParserList() {
        return new BackgroundShorthandParser();
    }

}
