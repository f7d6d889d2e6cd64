/*
 * Parses the body of a keyframes rule from a CSS tokenizer into a content node. A first loop reads
 * an optional name identifier, skipping comments, until the opening brace. A second loop reads
 * each from, to or percentage selector, parses its declaration block into a cascaded style set and
 * appends a keyframe selector to the node. The tokenizer's matchers are changed between phases, so
 * which token kinds it reports depends on where in this sequence it is.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class KeyframesRuleParser
{
	private ReportDocument document;

	public KeyframesRuleParser(ReportDocument document)
	{
		this.document = document;
	}

	public ContentNode ParseKeyframes(CssTokenizer tokenizer)
	{
		ContentNode node = null;
		// The keyframes grammar must be set before the first token is read so the name and the
		// opening brace are recognised.
		CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.KeyframesRules);
		while (tokenizer.MoveNextToken(true))
		{
			if (CssParsingHelper.IsCommentToken(tokenizer.__ne7f6c011776e8db7cd330b54()))
			{
				continue;
			}
			if (tokenizer.__ne7f6c011776e8db7cd330b54().Kind() != TokenType.Ident)
			{
				if (tokenizer.__ne7f6c011776e8db7cd330b54().Kind() != TokenType.LeftCurlyBracket)
				{
					throw new UnexpectedTokenException(tokenizer.__ne7f6c011776e8db7cd330b54());
				}
				break;
			}
			// A second identifier throws, so at most one name is accepted.
			if (node != null)
			{
				throw new UnexpectedTokenException(tokenizer.__ne7f6c011776e8db7cd330b54());
			}
			node = new spr154(tokenizer.__ne7f6c011776e8db7cd330b54());
		}
		// Once the name is read, identifiers stop being matched, so the second loop should see
		// only selector keywords, percentages, braces and comments.
		tokenizer.RemoveMatcher(TokenPattern.GetPattern(TokenType.Ident));
		while (tokenizer.MoveNextToken(true))
		{
			if (CssParsingHelper.IsCommentToken(tokenizer.__ne7f6c011776e8db7cd330b54()))
			{
				continue;
			}
			TokenType kind = tokenizer.__ne7f6c011776e8db7cd330b54().Kind();
			if (kind == TokenType.KeywordFrom || kind == TokenType.KeywordTo || kind == TokenType.ValuePercent)
			{
				Token selector = tokenizer.__ne7f6c011776e8db7cd330b54();
				// A selector followed by the end of input throws with the selector token, because
				// there is no current token left to report.
				if (!tokenizer.MoveNextToken(true))
				{
					throw new UnexpectedTokenException(selector);
				}
				if (tokenizer.__ne7f6c011776e8db7cd330b54().Kind() != TokenType.LeftCurlyBracket)
				{
					throw new UnexpectedTokenException(tokenizer.__ne7f6c011776e8db7cd330b54());
				}
				IList<CssProperty> declarations = new ComplexSelectorParser(document).ParseDeclarations(tokenizer);
				CascadedStyleSet styles = new CascadedStyleSet();
				styles.Store(declarations);
				ISeriesInfo keyframe = new KeyframeSelector(selector, styles);
				node.__n4e07408562bedb8b60ce05c1().sze(keyframe);
				// After each declaration block the grammar is reapplied, identifiers are removed
				// again and the right brace is added, so the rule's closing brace ends the loop
				// below.
				CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.KeyframesRules);
				tokenizer.RemoveMatcher(TokenPattern.GetPattern(TokenType.Ident));
				tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.RigthCurlyBracket));
				continue;
			}
			// Any token that is neither a selector nor the closing brace throws.
			if (kind != TokenType.RigthCurlyBracket)
			{
				throw new UnexpectedTokenException(tokenizer.__ne7f6c011776e8db7cd330b54());
			}
			break;
		}
		return node;
	}
}
