/*
 * Parses a comma-separated CSS media query list into conditions, stopping at the opening brace of
 * the rule body. Each query is a media type, possibly prefixed by 'not' or 'only', or a
 * parenthesized feature test, optionally followed by 'and' and further feature tests. The three
 * parsers walk one shared tokenizer position, each consuming tokens with MoveNextToken before
 * handing off.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser; 
using System;
using System.Collections.Generic;
using System.Text;


internal class MediaQueryParser
{
  public IList<ICondition> ParseMediaRules(CssTokenizer tokenizer)
  {
    CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.MediaRules);
    List<ICondition> conditions = new List<ICondition>();
    // Advancing first steps over the comma that ended the previous query.
    while (tokenizer.MoveNextToken(true))
    {
      try
      {
        CssCondition condition = this.ParseMediaQuery(tokenizer);
        conditions.Add(condition);
        if (tokenizer.CurrentToken().Kind == TokenType.LeftCurlyBracket)
          break;
      }
      catch (UnexpectedTokenException)
      {
        // A failed query is dropped; parsing resumes at the next query only when MatchesAny
        // reports a comma or brace and the current token is not '{', otherwise the conditions
        // gathered so far are returned.
        if (!tokenizer.MatchesAny(new TokenType[] { TokenType.Comma, TokenType.LeftCurlyBracket }) || tokenizer.CurrentToken().Kind == TokenType.LeftCurlyBracket)
          return conditions;
      }
    }
    return conditions;
  }

  private CssCondition ParseMediaQuery(CssTokenizer tokenizer)
  {
    CssCondition mediaQuery = this.ParseMediaType(tokenizer);
    if (!tokenizer.MoveNextToken(true))
      return mediaQuery;
    // End of input, a comma or '{' ends the query; only 'and' may follow a media type.
    if (TokenType.Comma == tokenizer.CurrentToken().Kind || TokenType.LeftCurlyBracket == tokenizer.CurrentToken().Kind)
      return mediaQuery;
    if (TokenType.And != tokenizer.CurrentToken().Kind)
      throw new UnexpectedTokenException(tokenizer.CurrentToken());
    tokenizer.MoveNextToken(true);
    mediaQuery = mediaQuery.And(this.ParseMediaExpression(tokenizer));
    return mediaQuery;
  }

  private CssCondition ParseMediaType(CssTokenizer tokenizer)
  {
    switch (tokenizer.CurrentToken().Kind)
    {
      case TokenType.LeftRoundBracket:
        return this.ParseMediaExpression(tokenizer);
      // 'not' negates the type that follows, so 'not screen' becomes a negated screen selector,
      // while 'only' is skipped without effect.
      case TokenType.Not:
        tokenizer.MoveNextToken(true);
        return this.ParseMediaType(tokenizer).Not();
      case TokenType.KeywordAll:
      case TokenType.KeywordBraille:
      case TokenType.KeywordEmbossed:
      case TokenType.KeywordHandheld:
      case TokenType.KeywordPrint:
      case TokenType.KeywordProjection:
      case TokenType.KeywordScreen:
      case TokenType.KeywordSpeech:
      case TokenType.KeywordTty:
      case TokenType.KeywordTv:
        // The token is left on the keyword; ParseMediaQuery advances past it.
        MediaType mediaType = CssConverterRegistry.GetConverter<MediaType>().Parse(tokenizer.CurrentToken());
        return new MediaTypeSelector(mediaType);
      case TokenType.Only:
        tokenizer.MoveNextToken(true);
        return this.ParseMediaType(tokenizer);
      default:
        throw new UnexpectedTokenException(tokenizer.CurrentToken());
    }
  }

  private CssCondition ParseMediaExpression(CssTokenizer tokenizer)
  {
    Token feature = null;
    Token value = null;
    if (TokenType.LeftRoundBracket != tokenizer.CurrentToken().Kind)
      throw new UnexpectedTokenException(tokenizer.CurrentToken());
    tokenizer.MoveNextToken(true);
    feature = tokenizer.CurrentToken();
    tokenizer.MoveNextToken(true);
    if (TokenType.Colon == tokenizer.CurrentToken().Kind)
    {
      tokenizer.MoveNextToken(true);
      value = tokenizer.CurrentToken();
      tokenizer.MoveNextToken(true);
    }
    if (TokenType.RigthRoundBracket != tokenizer.CurrentToken().Kind)
      throw new UnexpectedTokenException(tokenizer.CurrentToken());
    // '(color)' has no value and uses the one-argument Create, while '(min-width: 600px)' passes
    // both feature and value.
    CssCondition mediaQuery = value == null ? CssActionBase.Create(feature) : CssActionBase.Create(feature, value);
    if (!tokenizer.MoveNextToken(true))
      return mediaQuery;
    if (TokenType.Comma == tokenizer.CurrentToken().Kind || TokenType.LeftCurlyBracket == tokenizer.CurrentToken().Kind)
      return mediaQuery;
    if (TokenType.And != tokenizer.CurrentToken().Kind)
      throw new UnexpectedTokenException(tokenizer.CurrentToken());
    tokenizer.MoveNextToken(true);
    // Recursing makes chains nest to the right: '(a) and (b) and (c)' becomes a.And(b.And(c)).
    mediaQuery = mediaQuery.And(this.ParseMediaExpression(tokenizer));
    return mediaQuery;
  }
}
