/*
 * Builds a keyframes rule from a token stream in two passes, skipping comment tokens in both. The
 * first pass reads up to the opening brace and turns the one identifier it finds into the
 * KeyframesRule that is returned. The second pass reads selector-and-block pairs until a closing
 * brace. Each block's declarations are read by a BlockReader sharing this parser's context,
 * gathered into a StyleCollection2 and appended as a KeyframeRule.
 */
#region Using directives

using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

#endregion

/// <summary>
/// KeyFrameRule Creator
/// </summary>
internal class KeyframesRuleParser {
  /// <summary>
  /// The same context is handed to every BlockReader created for a keyframe block.
  /// </summary>
  private ParseContext2 context;
    
  public KeyframesRuleParser(ParseContext2 context)
    : base() {
    this.context = context;
  }
  
  public ValueParser ParseKeyframes(TokenStream stream) {
    ComponentValue2 selector = null;
    ValueParser result = null;
    ParseContext.SkipIgnorable(stream, ParseContext.Use.KeyframesRules);
    while (stream.MoveNext(true)) {
      if (CssSelectorHelper.IsCommentToken(stream.Current)) {
        continue;
      }
      // Only one identifier may name the rule; for the tokens "a b" before the brace, the parse
      // throws at "b".
      if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident == stream.Current.Type) {
        if (result != null) {
          throw new TokenException(stream.Current);
        }
        result = new KeyframesRule(stream.Current);
      } else if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == stream.Current.Type) {
        break;
      } else {
        throw new TokenException(stream.Current);
      }
    }
    stream.MoveNext(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
    while (stream.MoveNext(true)) {
      if (CssSelectorHelper.IsCommentToken(stream.Current)) {
        continue;
      }
      // A keyframe selector is from, to or a percentage, and the token that MoveNext(true) yields
      // next must be an opening brace, or the parse throws.
      if (LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFrom == stream.Current.Type
          || LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTo == stream.Current.Type
          || LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent == stream.Current.Type) {
        selector = stream.Current;
        if (!stream.MoveNext(true)) {
          throw new TokenException(selector);
        }
        if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket != stream.Current.Type) {
          throw new TokenException(stream.Current);
        }
        // The block's declarations are read from the stream and merged into a fresh
        // StyleCollection2 through PutAll.
        IList<Declaration2> declarations = new BlockReader(this.context).ReadDeclarations(stream);
        StyleCollection2 styles = new StyleCollection2();
        styles.PutAll(declarations);
        KeyframeRuleBase keyframe = new KeyframeRule(selector, styles);
        result.Keyframes.Add(keyframe);
        // Before the loop reads its next token, the stream is moved with SkipIgnorable, an
        // identifier matcher and SkipTo on a right curly bracket.
        ParseContext.SkipIgnorable(stream, ParseContext.Use.KeyframesRules);
        stream.MoveNext(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
        stream.SkipTo(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket));
      } else if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket == stream.Current.Type) {
        break;
      } else {
        throw new TokenException(stream.Current);
      }
    }
    return result;
  }
}
